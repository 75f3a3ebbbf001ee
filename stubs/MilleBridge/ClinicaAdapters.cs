// Stand-in for MilleBridge.dll: adapters of a patient's clinical record, read from the host program's database
// (problema, intolleranza_da_farmaco, cart_accert, pressione, cart_paz_ese, cart_terap, vaccino,
// annotazione_problema, cart_visite); exams, PPIP and prescriptions are in PrescrizioniAdapters.cs.
using System;
using System.Collections.Generic;
using Beans;
using Beans.Interface;
using MilleBridge.Adapter.Interface;
using Utility;
using Riga = System.Collections.Generic.Dictionary<string, string>;

namespace MilleBridge.Adapter
{
    public class ProblemaPrescrAdapter : HostAdapter, IProblemaPrescrAdapter<Problema>
    {
        public ProblemaPrescrAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public List<Problema> GetProblemiByPatient(bool tutti, string idPaziente, string idMedico, bool soloEvidenze, bool soloAttivi, bool conDettagli, bool escludiNonCodificati)
        {
            string sql = "SELECT rowid, * FROM problema WHERE codice = @p0" + (soloEvidenze ? " AND profondita = 'I'" : "")
                + (soloAttivi ? " AND attivo = 'true'" : "") + (escludiNonCodificati ? " AND codice_icd9_cm <> ''" : "");
            List<Problema> lista = new List<Problema>();
            foreach (Riga r in Leggi(sql + " ORDER BY data_inizio DESC, rowid", idPaziente))
            {
                Problema p = new Problema();
                p.IdPazienteMw = new IdMwPatient(idPaziente);
                p.Id = p.IdProblemaMw = r["rowid"];
                p.IdMedico = IdMwUser.GetIdMw(r["userid"] ?? "");
                p.DataInizio = Data(r, "data_inizio");
                p.DataRegistrazione = Data(r, "data_registrazione");
                p.Descrizione = r["nome_problema"];
                p.Icd9 = r["codice_icd9_cm"];
                p.Icd9_sub = r["codice_mw_estensione_icd9"];
                p.Stato = r["stato"];
                p.Certezza = r["certezza"];
                p.Modalita = r["modalita"];
                p.Evidenza = r["profondita"] == "I";
                lista.Add(p);
            }
            return lista;
        }
    }

    public class AllergiaAdapter : HostAdapter, IAllergiaAdapter<Allergia>
    {
        public AllergiaAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        /// <summary>Problemi della classe di patologia "allergie".</summary>
        public List<Allergia> GetAllergieByPatient(string idPaziente, string idMedico, bool soloEvidenze, bool soloAttive)
        {
            string sql = "SELECT rowid, * FROM problema WHERE codice = @p0 AND classe_patologia = 'allergie'"
                + (soloEvidenze ? " AND profondita = 'I'" : "") + (soloAttive ? " AND attivo = 'true'" : "");
            List<Allergia> lista = new List<Allergia>();
            foreach (Riga r in Leggi(sql + " ORDER BY rowid", idPaziente))
            {
                Allergia a = new Allergia(TipoCodice.ICD9);
                a.Id = a.IdProblemaMw = r["rowid"];
                a.IdPazienteMw = new IdMwPatient(idPaziente);
                a.IdMedico = IdMwUser.GetIdMw(r["userid"] ?? "");
                a.Tipo = TipoAllergia.Problema;
                a.Codice = a.Icd9 = (r["codice_icd9_cm"] ?? "").Trim();
                a.Nome = a.Descrizione = (r["nome_problema"] ?? "").Trim();
                a.DataRilievo = a.DataInizio = Data(r, "data_inizio");
                a.Rilevante = r["profondita"] == "I";
                lista.Add(a);
            }
            return lista;
        }
    }

    public class IntolleranzeAdapter : HostAdapter, IIntolleranzaAdapter<Intolleranza>
    {
        public IntolleranzeAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public List<Intolleranza> GetIntolleranzeByPatient(string idPaziente, string idMedico, bool soloEvidenze, bool soloAttive)
        {
            string sql = "SELECT rowid, * FROM intolleranza_da_farmaco WHERE codice = @p0" + (soloEvidenze ? " AND profondita = 'I'" : "");
            List<Intolleranza> lista = new List<Intolleranza>();
            foreach (Riga r in Leggi(sql + " ORDER BY rowid", idPaziente))
            {
                Intolleranza i = new Intolleranza(TipoCodice.Minsan);
                i.Id = r["rowid"];
                i.IdPazienteMw = new IdMwPatient(idPaziente);
                i.IdMedico = IdMwUser.GetIdMw(r["userid"] ?? "");
                i.Codice = i.CodiceMinsan = (r["codice_minsan"] ?? "").Trim();
                i.Descrizione = (r["nome_intolleranza"] ?? "").Trim();
                i.DataInizio = i.DataRegistrazione = Data(r, "data_registrazione");
                i.Reazione = r["breve_nota_intolleranza"];
                i.Rilevante = r["profondita"] == "I";
                lista.Add(i);
            }
            return lista;
        }
    }

    /// <summary>Misure registrate come accertamenti con risultato (ac_code: height, weight, 2609 = BMI, 697 = glicemia).</summary>
    public class MisureAdapter : HostAdapter
    {
        public MisureAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public List<Altezza> GetAltezzeByPatient(string idPaziente, string idMedico, bool numeriche)
        {
            return Misure(idPaziente, "height", numeriche).ConvertAll(r => new Altezza { Id = r["rowid"], DataEsecuzione = Data(r, "data_esecuzione"), Valore = r["risultato_valore_breve"] });
        }

        public List<BMI> GetBmiByPatient(string idPaziente, string idMedico, bool numeriche)
        {
            return Misure(idPaziente, "2609", numeriche).ConvertAll(r => new BMI { Id = r["rowid"], DataEsecuzione = Data(r, "data_esecuzione"), Valore = r["risultato_valore_breve"] });
        }

        public List<Glicemia> GetGlicemieByPatient(string idPaziente, string idMedico, bool numeriche)
        {
            return Misure(idPaziente, "697", false).ConvertAll(r => new Glicemia { Id = r["rowid"], DataEsecuzione = Data(r, "data_esecuzione"), Valore = r["risultato_valore_breve"] });
        }

        public List<Peso> GetMisurePesoByPatient(string idPaziente, string idMedico, bool numeriche)
        {
            return Misure(idPaziente, "weight", numeriche).ConvertAll(r => new Peso { Id = r["rowid"], DataEsecuzione = Data(r, "data_esecuzione"), Valore = r["risultato_valore_breve"] });
        }

        private List<Riga> Misure(string idPaziente, string codice, bool numeriche)
        {
            string sql = "SELECT rowid, data_esecuzione, risultato_valore_breve FROM cart_accert WHERE codice = @p0 AND trim(ac_code) = @p1 AND risultato_valore_breve <> ''"
                + (numeriche ? " AND risultato_valore_breve GLOB '[0-9]*'" : "");
            return Leggi(sql + " ORDER BY data_esecuzione DESC", idPaziente, codice);
        }
    }

    public class PressioneAdapter : HostAdapter, IPressioneAdapter<MisurePressione>
    {
        public PressioneAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public List<MisurePressione> GetPressioneByPatient(string idPaziente, string idMedico, bool soloConRisultato)
        {
            string sql = "SELECT rowid, * FROM pressione WHERE codice = @p0" + (soloConRisultato ? " AND (pressione_minima <> '' OR pressione_massima <> '')" : "");
            return Leggi(sql + " ORDER BY data_esecuzione DESC", idPaziente).ConvertAll(r => new MisurePressione
            {
                Id = r["rowid"], DataEsecuzione = Data(r, "data_esecuzione"), Minima = r["pressione_minima"], Massima = r["pressione_massima"],
                FrequenzaCardiaca = r["frequenza_cardiaca"], Nota = r["breve_nota_pressione"]
            });
        }
    }

    public class EsenzioniPrescrAdapter : HostAdapter, IEsenzioniPrescrAdapter<Esenzione>
    {
        public EsenzioniPrescrAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        /// <summary>Esenzioni del paziente (anche le disattivate, sigla_si 'b'); nonScadute: scadenza assente o non passata.</summary>
        public List<Esenzione> GetEsenzioniByPatient(string idPaziente, string idMedico, bool nonScadute, bool soloScadute)
        {
            string sql = "SELECT rowid, * FROM cart_paz_ese WHERE codice = @p0"
                + (nonScadute ? " AND (dscdese IS NULL OR dscdese = '' OR dscdese >= date('now'))" : "")
                + (soloScadute ? " AND dscdese <> '' AND dscdese < date('now')" : "");
            return Leggi(sql + " ORDER BY rowid", idPaziente).ConvertAll(r => new Esenzione
            {
                IdPazienteMw = new IdMwPatient(idPaziente), Id = r["rowid"], DataRilascio = Data(r, "dese"), DataScadenza = Data(r, "dscdese"),
                Codice = r["cod_ese"], Numero = r["numese"], Nome = r["motese"], Sigla = r["sigla_si"], Icd9 = r["cp_code"],
                Disattivata = r["sigla_si"] == "b"
            });
        }
    }

    public class TerapiaAdapter : HostAdapter, ITerapiaAdapter<Terapia>
    {
        public TerapiaAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public List<Terapia> GetTerapieByPatient(string idPaziente, DateTime? dal, DateTime? al, bool soloContinuativi, bool ordinaPerData)
        {
            string sql = "SELECT rowid, * FROM cart_terap WHERE codice = @p0 AND (@p1 IS NULL OR data_open >= @p1) AND (@p2 IS NULL OR data_open <= @p2)"
                + (soloContinuativi ? " AND upper(te_c_flag) = 'C'" : "");
            List<Terapia> lista = new List<Terapia>();
            foreach (Riga r in Leggi(sql + (ordinaPerData ? " ORDER BY data_open DESC, rowid" : " ORDER BY rowid"), idPaziente, Giorno(dal), Giorno(al)))
            {
                Terapia t = new Terapia();
                t.Id = r["rowid"];
                t.IdPazienteMw = new IdMwPatient(idPaziente);
                t.IdMedico = IdMwUser.GetIdMw(r["userid"] ?? "");
                t.CodiceMinsan = r["co_codifa"];
                t.Nome = r["nome_prescrizione"];
                t.CodiceAtc = r["codice_atc"];
                t.CodicePa = r["codice_principio_attivo"];
                t.DataPrecrizione = Data(r, "data_open");
                t.DataFine = Data(r, "data_fine");
                t.CodiceMwContinuativo = r["te_c_flag"];
                t.Posologia = r["posologia"];
                int quantita;
                t.Quantita = int.TryParse(r["quantita"], out quantita) ? quantita : 0;
                t.Fascia = r["farmaco_fascia"];
                t.Prezzo = r["prezzo_unitario_euro"];
                t.IdProblema = r["id_problema_mw"];
                t.Stampato = r["stampato"] == "1";
                lista.Add(t);
            }
            return lista;
        }
    }

    public class VaccinoAdapter : HostAdapter, IVaccinoAdapter<Vaccino>
    {
        public VaccinoAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        /// <summary>Vaccini eseguiti (con data di esecuzione) o da fare (senza).</summary>
        public List<Vaccino> GetVaccinoByPatient(string idPaziente, string idMedico, TipoEstrazioneVaccino tipo)
        {
            string sql = "SELECT rowid, * FROM vaccino WHERE codice = @p0"
                + (tipo == TipoEstrazioneVaccino.Eseguiti ? " AND data_esecuzione <> ''" : tipo == TipoEstrazioneVaccino.DaFare ? " AND ifnull(data_esecuzione, '') = ''" : "");
            return Leggi(sql + " ORDER BY rowid", idPaziente).ConvertAll(r => new Vaccino
            {
                Id = r["rowid"], IdPazienteMw = new IdMwPatient(idPaziente), DataEsecuzione = Data(r, "data_esecuzione"), DataScadenza = Data(r, "data_scadenza"),
                Nome = r["nome_vaccino"], CodiceCatRischio = r["codice_regionale_categoria_rischio_vaccino"],
                DescrizioneCatRischio = r["nome_categoria_rischio_vaccino"], Note = r["breve_nota_vaccino"], Lotto = r["lotto"]
            });
        }

        public string GetAtc(Vaccino vaccino)
        {
            List<Riga> r = Leggi("SELECT codice_atc FROM vaccino WHERE rowid = @p0", vaccino.Id);
            return r.Count == 0 ? null : r[0]["codice_atc"];
        }
    }

    public class DescrizioniAdpater : HostAdapter, IDescrizioniAdapter<SOVP>
    {
        public DescrizioniAdpater(DBConnectionParams backEnd) : base(backEnd) { }

        public List<SOVP> GetDescrizioniByPatient(string idPaziente, string idMedico, string codiceProblema)
        {
            string sql = "SELECT * FROM annotazione_problema WHERE codice = @p0 AND (@p1 IS NULL OR id_problema_mw = @p1)";
            return Leggi(sql + " ORDER BY data_registrazione, rowid", idPaziente, codiceProblema).ConvertAll(r => new SOVP
            {
                Descrizione = r["testo_annotazione"], DataOpen = Data(r, "data_registrazione"), Tipo = Beans.Utils.StringToSovpType(r["tipo_annotazione"]),
                CodiceProblema = r["id_problema_mw"], IdPazienteMw = new IdMwPatient(idPaziente), IdMedico = IdMwUser.GetIdMw(r["userid"] ?? "")
            });
        }
    }

    public class VisitaAdapter : HostAdapter, IVisitaAdapter<Visita>
    {
        public VisitaAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        /// <summary>Visite ai pazienti del titolare userIdStr nel periodo; IdPrestazioneOvisita è il tipo di visita.</summary>
        public List<Visita> GetVisiteByPatient(string userIdStr, string idPaziente, string tipo, DateTime dal, DateTime al)
        {
            string sql = "SELECT v.rowid, v.codice, v.data_open, v.tipo FROM cart_visite v JOIN nos_002 n ON n.codice = v.codice "
                + "WHERE n.pa_medi = @p0 AND v.data_open >= @p1 AND v.data_open <= @p2 ORDER BY v.data_open";
            List<Visita> lista = new List<Visita>();
            foreach (Riga r in Leggi(sql, userIdStr, Giorno(dal), Giorno(al)))
                if (Data(r, "data_open").HasValue)
                    lista.Add(new Visita { Id = r["rowid"], IdPaziente = new IdMwPatient(r["codice"]), DataEffettuazione = Data(r, "data_open").Value, IdPrestazioneOvisita = r["tipo"] });
            return lista;
        }
    }
}
