/*
 * Holds one therapy record on top of FarmacoBase, mostly as plain properties over private backing
 * fields. Most strings start as empty strings, while the dates, counts, flags and identifiers that
 * may be missing start as null. Three obsolete string properties pass reads and writes through to
 * the ATC and Principio_Attivo objects, creating them on first write, and IdPaziente wraps a text
 * id into an IdMwPatient object. ValueFromKey and SetValuey map the same eight text keys to fields
 * as a read/write pair, and Load feeds parallel key and value arrays through SetValuey one pair at
 * a time.
 */
using System;

namespace Beans
{
    /// <summary>
    /// Nearly every member is a pass-through property, so setting one has no side effects on any
    /// other member. The exceptions are the obsolete wrappers, which share nested objects, and
    /// IdPaziente with IdPazienteMw, which share one field.
    /// </summary>
    public class Terapia : FarmacoBase
    {
        /// <summary>
        /// The getter returns an empty string instead of throwing when ATC is null. The setter
        /// creates an ATCcode first, so after any write, even of null or an empty string, ATC is no
        /// longer null.
        /// </summary>
        [System.Obsolete("Usare ATC.CodiceAtc")]
        public string CodiceAtc
        {
            get
            {
                if (ATC == null)
                    return string.Empty;
                return this.ATC.CodiceAtc;
            }
            set
            {
                if (ATC == null)
                    ATC = new ATCcode();
                ATC.CodiceAtc = value;
            }
        }

        /// <summary>
        /// CodicePa and DesPa read and write the same Principio_Attivo object. Writing either one
        /// on a fresh instance creates the PrincipioAttivo that the other then reads, and until
        /// then each getter returns an empty string.
        /// </summary>
        [System.Obsolete("Usare Principio_Attivo.CodicePrincipioAttivo")]
        public string CodicePa
        {
            get
            {
                if (Principio_Attivo == null)
                    return string.Empty;
                return Principio_Attivo.CodicePrincipioAttivo;
            }
            set
            {
                if (Principio_Attivo == null)
                    Principio_Attivo = new PrincipioAttivo();
                Principio_Attivo.CodicePrincipioAttivo = value;
            }
        }

        /// <summary>
        /// Writing DesPa alone leaves CodicePrincipioAttivo at whatever a new PrincipioAttivo
        /// holds, so code and description can be set independently and in either order.
        /// </summary>
        [System.Obsolete("Usare Principio_Attivo.Descrizione")]
        public string DesPa
        {
            get
            {
                if (Principio_Attivo == null)
                    return string.Empty;
                return Principio_Attivo.Descrizione;
            }
            set
            {
                if (Principio_Attivo == null)
                    Principio_Attivo = new PrincipioAttivo();
                Principio_Attivo.Descrizione = value;
            }
        }

        /// <summary>
        /// These three fields are declared apart from their properties, and _confezione backs
        /// Confezione further down.
        /// </summary>
        private string _id = string.Empty;
        private string _confezione = string.Empty;
        private string _riga_id = string.Empty;

        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public string RigaId
        {
            get
            {
                return _riga_id;
            }
            set
            {
                _riga_id = value;
            }
        }

        private string _cod_ese = string.Empty;
        public string CodiceEsenzione
        {
            get
            {
                return _cod_ese;
            }
            set
            {
                _cod_ese = value;
            }
        }

        /// <summary>
        /// A null value means no prescription date. ValueFromKey shows it as "[N/A]", and SetValuey
        /// turns that same text back into null because it does not parse as a date.
        /// </summary>
        private DateTime? data_prescrizione = null;
        public DateTime? DataPrecrizione
        {
            get
            {
                return data_prescrizione;
            }
            set
            {
                data_prescrizione = value;
            }
        }

        private string _sigla_ese = string.Empty;
        public string SiglaEsenzione
        {
            get
            {
                return _sigla_ese;
            }
            set
            {
                _sigla_ese = value;
            }
        }

        private string _codice_forma = string.Empty;
        public string CodiceForma
        {
            get
            {
                return _codice_forma;
            }
            set
            {
                _codice_forma = value;
            }
        }

        private string _codice_mw_continuativo = string.Empty;

        public string CodiceMwContinuativo
        {
            get
            {
                return _codice_mw_continuativo;
            }
            set
            {
                _codice_mw_continuativo = value;
            }
        }

        private string _codice_tipo_ricetta = string.Empty;
        public string CodiceTipoRicetta
        {
            get
            {
                return _codice_tipo_ricetta;
            }
            set
            {
                _codice_tipo_ricetta = value;
            }
        }

        private string _codice_prescrivibilita = string.Empty;
        public string CodicePrescrivibilita
        {
            get
            {
                return _codice_prescrivibilita;
            }
            set
            {
                _codice_prescrivibilita = value;
            }
        }

        private string _codice_particolarita = string.Empty;
        public string CodiceParticolarita
        {
            get
            {
                return _codice_particolarita;
            }
            set
            {
                _codice_particolarita = value;
            }
        }

        private string _te_tipo_iniziale = string.Empty;
        public string TipoIniziale
        {
            get
            {
                return _te_tipo_iniziale;
            }
            set
            {
                _te_tipo_iniziale = value;
            }
        }

        private string _te_tipo_finale = string.Empty;
        public string TipoFinale
        {
            get
            {
                return _te_tipo_finale;
            }
            set
            {
                _te_tipo_finale = value;
            }
        }

        private string _id_problema_mw = string.Empty;

        public string IdProblema
        {
            get
            {
                return _id_problema_mw;
            }
            set
            {
                _id_problema_mw = value;
            }
        }


        private string _codice_icd9 = string.Empty;
        public string CodiceIcd9
        {
            get
            {
                return _codice_icd9;
            }
            set
            {
                _codice_icd9 = value;
            }
        }

        private string _codice_icd9_sub = string.Empty;
        public string CodiceIcd9sub
        {
            get
            {
                return _codice_icd9_sub;
            }
            set
            {
                _codice_icd9_sub = value;
            }
        }


        /// <summary>
        /// Plain flag that defaults to false, so an unset record reads as not registered.
        /// </summary>
        private bool _registro_asl = false;
        public bool RegistroAsl
        {
            get
            {
                return _registro_asl;
            }
            set
            {
                _registro_asl = value;
            }
        }

        private string _nota_ssn = string.Empty;
        public string NotaSSN
        {
            get
            {
                return _nota_ssn;
            }
            set
            {
                _nota_ssn = value;
            }
        }

        /// <summary>
        /// Starts at zero, and SetValuey also stores zero for text that is not a valid integer. A
        /// zero here can therefore mean either never set or unparseable input.
        /// </summary>
        private int _quantita = 0;
        public int Quantita
        {
            get
            {
                return _quantita;
            }
            set
            {
                _quantita = value;
            }
        }

        private string _prezzo_rif_generico = string.Empty;
        public string PrezzoRifGenerico
        {
            get
            {
                return _prezzo_rif_generico;
            }
            set
            {
                _prezzo_rif_generico = value;
            }
        }

        private string _tipo_prodotto = string.Empty;
        public string TipoProdotto
        {
            get
            {
                return _tipo_prodotto;
            }
            set
            {
                _tipo_prodotto = value;
            }
        }

        private string _codice_tabella_ssn = string.Empty;
        public string CodiceTabellaSsn
        {
            get
            {
                return _codice_tabella_ssn;
            }
            set
            {
                _codice_tabella_ssn = value;
            }
        }

        private string _raggruppa = string.Empty;
        public string Raggruppa
        {
            get
            {
                return _raggruppa;
            }
            set
            {
                _raggruppa = value;
            }
        }

        private string _tipo_ricetta = string.Empty;
        public string TipoRicetta
        {
            get
            {
                return _tipo_ricetta;
            }
            set
            {
                _tipo_ricetta = value;
            }
        }

        private string _dpc = string.Empty;
        public string DPC
        {
            get
            {
                return _dpc;
            }
            set
            {
                _dpc = value;
            }
        }

        public string Confezione
        {
            get
            {
                return _confezione;
            }
            set
            {
                _confezione = value;
            }
        }

        private string _posologia = string.Empty;

        public string Posologia
        {
            get
            {
                return _posologia;
            }
            set
            {
                _posologia = value;
            }
        }

        private string _codice_mw_indotto = string.Empty;
        public string CodiceMwIndotto
        {
            get
            {
                return _codice_mw_indotto;
            }
            set
            {
                _codice_mw_indotto = value;
            }
        }

        private string _fascia = string.Empty;
        public string Fascia
        {
            get
            {
                return _fascia;
            }
            set
            {
                _fascia = value;
            }
        }

        /// <summary>
        /// The getter returns IdStr of whatever IIdUser is stored, including one assigned through
        /// IdPazienteMw, so its text comes from that object and not from the last string written
        /// here. The setter clears the id on null or an empty string, and otherwise replaces it
        /// with a new IdMwPatient built from the text.
        /// </summary>
        [System.Obsolete("Usare IdPazienteMW")]
        public string IdPaziente
        {
            get
            {
                if (_id_paziente_mw == null)
                    return string.Empty;
                else
                    return _id_paziente_mw.IdStr;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                    _id_paziente_mw = null;
                else
                    _id_paziente_mw = new IdMwPatient(value);
            }
        }

        /// <summary>
        /// Backing field shared by IdPaziente and IdPazienteMw, so a write through either one is
        /// seen by both.
        /// </summary>
        private Interface.IIdUser _id_paziente_mw = null;
        public Interface.IIdUser IdPazienteMw
        {
            get
            {
                return _id_paziente_mw;
            }
            set
            {
                _id_paziente_mw = value;
            }
        }

        private Interface.IIdUser _idMedico = null;
        public Interface.IIdUser IdMedico
        {
            get
            {
                return _idMedico;
            }
            set
            {
                _idMedico = value;
            }
        }

        private string _codiceEsterno = string.Empty;
        public string CodiceEsterno
        {
            get
            {
                return _codiceEsterno;
            }
            set
            {
                _codiceEsterno = value;
            }
        }

        /// <summary>
        /// Starts as a new EsenzioneBase, so EsenzioneTerapia is non-null unless a caller assigns
        /// null to it.
        /// </summary>
        private EsenzioneBase _eseBase = new EsenzioneBase();

        public EsenzioneBase EsenzioneTerapia
        {
            get
            {
                return _eseBase;
            }
            set
            {
                _eseBase = value;
            }
        }

        private DateTime? data_aggiornamento = null;
        public DateTime? DataAggiornamento
        {
            get
            {
                return data_aggiornamento;
            }
            set
            {
                data_aggiornamento = value;
            }
        }
        private DateTime? data_fine = null;
        public DateTime? DataFine
        {
            get
            {
                return data_fine;
            }
            set
            {
                data_fine = value;
            }
        }
        /// <summary>
        /// Nullable flag with three states: null stays distinct from false, so callers must check
        /// HasValue before reading Value.
        /// </summary>
        private bool? _stampato = null;
        public bool? Stampato
        {
            get
            {
                return _stampato;
            }
            set
            {
                _stampato = value;
            }
        }
        /// <summary>
        /// Unlike Fascia, which starts as an empty string, this defaults to null, so callers
        /// comparing the two must handle null.
        /// </summary>
        private string _fasciaOriginale = null;
        public string FasciaOriginale
        {
            get
            {
                return _fasciaOriginale;
            }
            set
            {
                _fasciaOriginale = value;
            }
        }

        /// <summary>
        /// Defaults to null, unlike IdProblema, which starts empty.
        /// </summary>
        private string _id_problema_originale = null;
        public string IdProblemaOriginale
        {
            get
            {
                return _id_problema_originale;
            }
            set
            {
                _id_problema_originale = value;
            }
        }
        /// <summary>
        /// Null means no duration was given. No code here links it to Tipo_Durata_Mw or
        /// SomministrazioneGiornaliera, so keeping them consistent is up to callers.
        /// </summary>
        private int? _durata = null;
        public int? Durata
        {
            get
            {
                return _durata;
            }
            set
            {
                _durata = value;
            }
        }
        private int? _somministrazioneGiornaliera = null;
        public int? SomministrazioneGiornaliera
        {
            get
            {
                return _somministrazioneGiornaliera;
            }
            set
            {
                _somministrazioneGiornaliera = value;
            }
        }
        /// <summary>
        /// Defaults to null, unlike most string properties in this class.
        /// </summary>
        private string _unitaPerSomministrazione = null;
        public string UnitaPerSomministrazione
        {
            get
            {
                return _unitaPerSomministrazione;
            }
            set
            {
                _unitaPerSomministrazione = value;
            }
        }

        private TipoDurataTerapia? _tipo_Durata_Mw = null;
        public TipoDurataTerapia? Tipo_Durata_Mw
        {
            get
            {
                return _tipo_Durata_Mw;
            }
            set
            {
                _tipo_Durata_Mw = value;
            }
        }

        /// <summary>
        /// Both flags default to false and have no key in ValueFromKey or SetValuey, so Load never
        /// changes them.
        /// </summary>
        private bool _non_sostituibile = false;
        public bool NonSostituibile
        {
            get
            {
                return _non_sostituibile;
            }
            set
            {
                _non_sostituibile = value;
            }
        }

        private bool _continuazione = false;
        public bool Continuazione
        {
            get
            {
                return _continuazione;
            }
            set
            {
                _continuazione = value;
            }
        }

        /// <summary>
        /// Looks up key_name with an exact, case-sensitive match and reads the backing fields
        /// directly. An unknown or null key returns an empty string. Only these eight keys are
        /// handled, so most properties cannot be read this way.
        /// </summary>
        public string ValueFromKey(string key_name)
        {
            string val = string.Empty;
            switch (key_name)
            {
                case "codice_minsan": { val = CodiceMinsan; } break;
                case "nome_prescrizione": { val = Nome; } break;
                case "farmaco_fascia": { val = _fascia; } break;
                case "posologia": { val = _posologia; } break;
                case "codice_mw_farmaco_continuativo": { val = _codice_mw_continuativo; } break;
                // Converted with int.ToString(), so for example 3 becomes "3", and SetValuey
                // parses that text back to the same number.
                case "quantita": { val = _quantita.ToString(); } break;
                case "nota_cuf_assegnata": { val = _nota_ssn; } break;
                // Written as a four-digit year, two-digit month and two-digit day joined by
                // hyphens, with the time dropped. A value with a time of day therefore reads back
                // from SetValuey as midnight of the same day.
                case "data_prescrizione": { val = data_prescrizione.HasValue ? data_prescrizione.Value.ToString("yyyy-MM-dd") : "[N/A]"; } break;
            }

            return val;
        }

        /// <summary>
        /// keys and values are treated as parallel arrays indexed by the length of keys. values
        /// must have at least as many entries as keys, or indexing throws IndexOutOfRangeException,
        /// and any extra values are ignored. When a key repeats, the later pair wins because each
        /// call overwrites the field.
        /// </summary>
        public void Load(string[] keys, string[] values)
        {
            for (int index = 0; index < keys.Length; index++)
            {
                SetValuey(keys[index], values[index]);
            }
        }

        /// <summary>
        /// Counterpart of ValueFromKey with the same eight keys and the same fields. A key that
        /// matches no case, including null, is silently ignored, and a value of null is stored
        /// as-is for the string fields.
        /// </summary>
        public void SetValuey(string key_name, string value)
        {
            switch (key_name)
            {
                case "codice_minsan":
                    {
                        CodiceMinsan = value;
                    }
                    break;
                case "nome_prescrizione":
                    {
                        Nome = value;
                    }
                    break;
                case "farmaco_fascia":
                    {
                        _fascia = value;
                    }
                    break;
                case "posologia":
                    {
                        _posologia = value;
                    }
                    break;
                case "codice_mw_farmaco_continuativo":
                    {
                        _codice_mw_continuativo = value;
                    }
                    break;
                case "quantita":
                    {
                        // int.TryParse sets quantita to zero on failure, so null, "", "abc" or a
                        // number too large for int all store 0, while "12" stores 12.
                        int quantita = 0;
                        int.TryParse(value, out quantita);
                        _quantita = quantita;
                    }
                    break;
                case "nota_cuf_assegnata":
                    {
                        _nota_ssn = value;
                    }
                    break;
                case "data_prescrizione":
                    {
                        // DateTime.TryParse reads the text with the current culture, so the day
                        // and month order in text like "03/04" depends on that culture. A null,
                        // empty or unparseable value clears the date to null instead of keeping
                        // the old value.
                        DateTime data;
                        data_prescrizione = DateTime.TryParse(value, out data) ? data : (DateTime?)null;
                    }
                    break;
            }
        }
    }
}
