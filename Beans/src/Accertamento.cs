using System;
using System.Collections.Generic;
using Beans.Interface;
using System.Xml.Serialization;

namespace Beans
{
    ///Classe che rappresenta le prescrizioni

    public class Accertamento : IAccertamento
    {
        private string _id = string.Empty;
        private string _riga_id = string.Empty;
        private string _nome = string.Empty;
        private string _acc_code = string.Empty;
        private string _acc_nt_code = string.Empty;
        private string _codice_mw_fuori_norma = string.Empty;
        private string _branca_iniziale = string.Empty;
        private string _branca_finale = string.Empty;
        private string _prn = string.Empty;
        private string _id_problema_mw = string.Empty;
        private string _codice_icd9 = string.Empty;
        private string _codice_icd9_sub = string.Empty;
        private int _quantita = 0;
        private int _max_ciclo = 0;
        private bool _isPngla = false;
        private string _codiceAggiuntivo = string.Empty;
        private string _ciclo_o_gruppo = string.Empty;
        private string _nota = string.Empty;
        private int _num_prestazioni = 0;
        private List<string> _lista_branche = new List<string>();
        private string _prezzo = string.Empty;
        private string _origine_spesa = string.Empty;
        private DateTime? _data_richiesta = null;
        private DateTime? _data_esecuzione = null;
        private DateTime? _data_esecuzione_presunta = null;
        private string _risultato = string.Empty;
        private string _valore_breve = string.Empty;
        private string _ac_um = string.Empty;
        private string _codiceEsterno = string.Empty;
        private string _codiceProblemaEsterno = string.Empty;
        private bool? _codificato = null;
        private DateTime? dataRegistrazione = null;
        private DateTime? dataAggiornamento = null;
        private EsenzioneBase _esenzione = new EsenzioneBase();
        private string _idAccertamentoPadre = string.Empty;
        private IIdUser _idMedico = null;
        private IIdUser _idPazienteMw = null;
        private Nullable<bool> inEvidenza = null;
        private string _rowidProbOrig = string.Empty;
        private bool? _pagato = null;
        private string _valore_normale = string.Empty;
        private bool? _stampato = null;

        /// <summary>
        /// codice giustificativo
        /// </summary>
        private string _codiceRao = string.Empty;
        /// <summary>
        /// PRESCR.prn
        /// </summary>
        private string _fonteNomenclatore = string.Empty;
        /// <summary>
        /// Inizializza una nuova istanza della classe <see cref="Accertamento"/>.
        /// </summary>
        public Accertamento()
        {

        }

        /// <summary>
        /// Inizializza una nuova istanza della classe <see cref="Accertamento"/>.
        /// </summary>
        /// <param name="riga_id">Id.</param>
        /// <param name="nome">Nome.</param>
        /// <param name="code_ese">Codice esenzione.</param>
        /// <param name="sigla_ese">Sigla esenzione.</param>
        /// <param name="acc_code">Codice accertamento.</param>
        /// <param name="acc_nt_code">Codice nomenclatore.</param>
        /// <param name="branca_iniziale">Branca iniziale.</param>
        /// <param name="branca_finale">Branca finale.</param>
        /// <param name="prn">Prn.</param>
        /// <param name="id_problema_mw">Id problema mw.</param>
        /// <param name="codice_icd9">Codice icd9.</param>
        /// <param name="codice_icd9_sub">Codice icd9 subordinata.</param>
        /// <param name="quantita">Quantità.</param>
        /// <param name="max_ciclo">Max ciclo.</param>
        /// <param name="ciclo_o_gruppo">Ciclo o gruppo.</param>
        /// <param name="nota">Nota.</param>
        /// <param name="num_prestazioni">Num. prestazioni.</param>
        /// <param name="prezzo">Prezzo.</param>
        /// <param name="origine_spesa">Origine spesa.</param>
        /// <param name="ac_um">Ac um.</param>
        public Accertamento(string riga_id, string nome, string code_ese, string sigla_ese, string acc_code, string acc_nt_code, string branca_iniziale, string branca_finale, string prn, string id_problema_mw, string codice_icd9, string codice_icd9_sub, int quantita, int max_ciclo, string ciclo_o_gruppo, string nota, int num_prestazioni, string prezzo, string origine_spesa, string ac_um)
        {
            _riga_id = riga_id;
            _nome = nome;
            CodiceEsenzione = code_ese;
            SiglaEsenzione = sigla_ese;
            _acc_code = acc_code;
            _acc_nt_code = acc_nt_code;
            _branca_iniziale = branca_iniziale;
            _branca_finale = branca_finale;
            _prn = prn;
            _id_problema_mw = id_problema_mw;
            _codice_icd9 = codice_icd9;
            _codice_icd9_sub = codice_icd9_sub;
            _quantita = quantita;
            _max_ciclo = max_ciclo;
            _ciclo_o_gruppo = ciclo_o_gruppo;
            _nota = nota;
            _num_prestazioni = num_prestazioni;
            _prezzo = prezzo;
            _origine_spesa = origine_spesa;
            _ac_um = ac_um;
            _lista_branche.Add(_branca_iniziale);
        }

        #region Proprietà

        /// <summary>
        /// Ottiene o imposta l'Id.
        /// </summary>
        public string Id
        {
            set
            {
                _id = value;
            }
            get
            {
                return _id;
            }
        }
        /// <summary>
        /// Ottiene o imposta la riga ID.
        /// </summary>
        public string RigaId
        {
            set
            {
                _riga_id = value;
            }
            get
            {
                return _riga_id;
            }
        }
        /// <summary>
        /// Ottiene o imposta il Nome.
        /// </summary>
        public string Nome
        {
            set
            {
                _nome = value;
            }
            get
            {
                return _nome;
            }
        }
        /// <summary>
        /// Ottiene o imposta il Codice esenzione.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:CODE_ESE:CODICE_MW_TIPO_ESENZIONE</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.CODICE_MW:CODICE</br></br>
        /// <br></br>
        /// Usare EsenzioneApplicata.Codice
        /// </remarks>
        [Obsolete("Usare EsenzioneApplicata.Codice")]
        public string CodiceEsenzione
        {
            set
            {
                if (EsenzioneApplicata == null)
                    EsenzioneApplicata = new EsenzioneBase();
                EsenzioneApplicata.Codice = value;
            }
            get
            {
                if (EsenzioneApplicata != null)
                    return EsenzioneApplicata.Codice;
                else
                    return null;
            }
        }
        /// <summary>
        /// Ottiene o imposta la Sigla esenzione.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:SIGLA_ESE:SIGLA_MW_TIPO_ESENZIONE</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.SIGLA_MW:SIGLA</br></br>
        /// Usare EsenzioneApplicata.Sigla
        /// </remarks>
        [Obsolete("Usare EsenzioneApplicata.Sigla")]
        public string SiglaEsenzione
        {
            set
            {
                if (EsenzioneApplicata == null)
                    EsenzioneApplicata = new EsenzioneBase();
                EsenzioneApplicata.Sigla = value;
            }
            get
            {
                if (EsenzioneApplicata != null)
                    return EsenzioneApplicata.Sigla;
                else
                    return null;
            }
        }
        /// <summary>
        /// Ottiene o imposta il Codice accertamento.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:ACC_CODE:CODICE_MW_ACCERTAMENTO</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.CODICE_MW:CODICE</br></br>
        /// </remarks>
        public string CodiceAccertamento
        {
            set
            {
                _acc_code = value;
            }
            get
            {
                return _acc_code;
            }
        }

        /// <summary>
        /// Ottiene o imposta il Codice accertamento nomenclatore.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:ACC_NT_CODE:CODICE_NOMENCLATORE_TARIFFARIO</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.CODICE:CODICE</br></br>
        /// </remarks>
        public string CodiceAccertamentoNomenclatore
        {
            set
            {
                _acc_nt_code = value;
            }
            get
            {
                return _acc_nt_code;
            }
        }
        /// <summary>
        /// Ottiene o imposta la Branca iniziale.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:BRANCA_INIZIALE:CODICE_MW_TIPO_PRESTAZIONE</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.CODICE_MW:CODICE</br></br>
        /// </remarks>
        public string BrancaIniziale
        {
            set
            {
                _branca_iniziale = value;
            }
            get
            {
                return _branca_iniziale;
            }
        }
        /// <summary>
        /// Ottiene o imposta la Branca finale.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:BRANCA_FINALE:CODICE_MW_TIPO_PRESCRIZIONE</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.CODICE_MW:CODICE</br></br>
        /// </remarks>
        public string BrancaFinale
        {
            set
            {
                _branca_finale = value;
            }
            get
            {
                return _branca_finale;
            }
        }
        /// <summary>
        /// Ottiene o imposta l'Associabilità espresso come codici PRN di Zaldenor separati da virgola
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:PRN:CODICE_MW_PRN</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.NOMEN.PRN:CODICE</br></br>
        /// </remarks>
        public string Associabilita
        {
            set
            {
                _prn = value;
            }
            get
            {
                return _prn;
            }
        }

        /// <summary>
        /// determina la fonte del codice prestazione riferito
        /// nel campo Codice dell'istanza. valori possibili: ['AC','AS','AU','QTDR']
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:FONTE_NOMENCLATORE :PRN</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.NOMEN.PRN</br></br>
        /// </remarks>
        public string FonteNomenclatore
        {
            set
            {
                _fonteNomenclatore = value;
            }
            get
            {
                return _fonteNomenclatore;
            }
        }
        /// <summary>
        /// Ottiene o imposta l'Id del problema
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:ID_PROBLEMA_MW:CODICE_MW_ID_PROBLEMA</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.IDSTRUTT:IDPROBLEMA</br></br>
        /// </remarks>
        public string IdProblema
        {
            set
            {
                _id_problema_mw = value;
            }
            get
            {
                return _id_problema_mw;
            }
        }
        /// <summary>
        /// Ottiene o imposta il Codice ICD9.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:CODICE_ICD9:CODICE_MW_ICD9_CM</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.CODICE_ICD9:CODICE</br></br>
        /// </remarks>
        public string CodiceIcd9
        {
            set
            {
                _codice_icd9 = value;
            }
            get
            {
                return _codice_icd9;
            }
        }
        /// <summary>
        /// Ottiene o imposta il Codice ICD9 aggiunto alla ricetta dal prescrittore.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:CODICE_ICD9_SUB:CODICE_MW_DIAGNOSI_SUB</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STAMPE.ICD9DEC3:CODICE_SUB</br></br>
        /// </remarks>
        public string CodiceIcd9sub
        {
            set
            {
                _codice_icd9_sub = value;
            }
            get
            {
                return _codice_icd9_sub;
            }
        }
        /// <summary>
        /// Ottiene o imposta la quantità di prestazioni.
        /// </summary>
        public int Quantita
        {
            set
            {
                _quantita = value;
            }
            get
            {
                return _quantita;
            }
        }
        /// <summary>
        /// Ottiene o imposta il MaxCiclo.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:MAX_CICLO:MAX_CICLO</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.MAXCICLO:MAXCICLO</br></br>
        /// </remarks>
        public int MaxCiclo
        {
            set
            {
                _max_ciclo = value;
            }
            get
            {
                return _max_ciclo;
            }
        }
        /// <summary>
        /// Ottiene o imposta IsPngla.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:ISPNGLA:PNGLA_FLAG</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.PNGLA.FLAG:FLAG</br></br>
        /// </remarks>
        public bool IsPngla
        {
            set
            {
                _isPngla = value;
            }
            get
            {
                return _isPngla;
            }
        }
        /// <summary>
        /// Ottiene o imposta il Ciclo o gruppo.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:CICLO_O_GRUPPO:CODICE_MW_CICLO_GRUPPO_ACCERTAMENTO</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STAMPE.GRUPPOPN:GRUPPOPN</br></br>
        /// </remarks>
        public string CicloGruppo
        {
            set
            {
                _ciclo_o_gruppo = value;
            }
            get
            {
                return _ciclo_o_gruppo;
            }
        }
        /// <summary>
        /// Ottiene o imposta la Nota.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:NOTA:NOTA</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STAMPE.NOTA</br><br>MAP WITH: MG9:STORE:HW_PRESCR_NOTA:NOTA:REF_NOTA</br></br>
        /// </remarks>
        public string Nota
        {
            set
            {
                _nota = value;
            }
            get
            {
                return _nota;
            }
        }
        /// <summary>
        /// Ottiene o imposta il numero di prestazioni.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:NUM_PRESTAZIONI:NUM_PRESTAZIONI</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.NUMPRESTAZ:NUMPRESTAZ</br></br>
        /// </remarks>
        public int NumPrestazioni
        {
            set
            {
                _num_prestazioni = value;
            }
            get
            {
                return _num_prestazioni;
            }
        }
        public List<string> ListaBranche
        {
            set
            {
                _lista_branche = value;
            }
            get
            {
                return _lista_branche;
            }
        }
        /// <summary>
        /// Ottiene o imposta il Prezzo.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:PREZZO:PREZZO</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.PREZZO:PREZZO</br></br>
        /// </remarks>
        public string Prezzo
        {
            set
            {
                _prezzo = value;
            }
            get
            {
                return _prezzo;
            }
        }
        /// <summary>
        /// Ottiene o imposta l'Ac um.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:AC_UM:CODICE_MW_AC_UM</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STAMPE.ACUM:ACUM</br></br>
        /// </remarks>
        public string AcUm
        {
            set
            {
                _ac_um = value;
            }
            get
            {
                return _ac_um;
            }
        }
        /// <summary>
        /// Ottiene o imposta l'Origine spesa.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:ORIGINE_SPESA:CODICE_MW_ORIGINE_SPESA</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.ORIGSPESA:ORIGSPESA</br></br>
        /// </remarks>
        public string OrigineSpesa
        {
            set
            {
                _origine_spesa = value;
            }
            get
            {
                return _origine_spesa;
            }
        }

        public bool? GetOrigineSpesaIndotto()
        {
            if (string.IsNullOrEmpty(_origine_spesa))
                return false;

            switch (_origine_spesa.ToUpper())
            {
                case "S":
                    return true;
                case "D":
                case "H":
                case "E":
                case "L":
                case "O":
                case "P":
                    return false;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Ottiene o imposta la Data richiesta.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:DATA_RICHIESTA:DATA_RICHIESTA</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.DATARICH:DATARICH</br></br>
        /// </remarks>
        public System.Nullable<DateTime> DataRichiesta
        {
            set
            {
                _data_richiesta = value;
            }
            get
            {
                return _data_richiesta;
            }
        }
        /// <summary>
        /// Ottiene o imposta la Data esecuzione.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:DATA_ESECUZIONE:DATA_ESECUZIONE</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.DATAESEC:DATAESEC</br></br>
        /// </remarks>
        public System.Nullable<DateTime> DataEsecuzione
        {
            set
            {
                _data_esecuzione = value;
            }
            get
            {
                return _data_esecuzione;
            }
        }
        /// <summary>
        /// Ottiene o imposta la Data esecuzione presunta.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:DATA_ESECUZIONE_PRESUNTA:DATA_ESECUZIONE_PRESUNTA</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.DATAPRES:DATAPRES</br></br>
        /// </remarks>
        public System.Nullable<DateTime> DataEsecuzionePresunta
        {
            set
            {
                _data_esecuzione_presunta = value;
            }
            get
            {
                return _data_esecuzione_presunta;
            }
        }

        public string Risultato
        {
            set
            {
                _risultato = value;
            }
            get
            {
                return _risultato;
            }
        }

        public string ValoreBreve
        {
            set
            {
                _valore_breve = value;
            }
            get
            {
                return _valore_breve;
            }
        }
        /// <summary>
        /// Ottiene o imposta il codice della causale FN (fuori nomenclatore)
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:COD_MW_FUORI_NOR:ID_CAUSALE_FN</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.FN_MOTIVO:CODICE</br></br>
        /// </remarks>
        public string CodiceMwRisultatoFuoriNorma
        {
            set
            {
                _codice_mw_fuori_norma = value;
            }
            get
            {
                return _codice_mw_fuori_norma;
            }
        }

        public string CodiceEsterno
        {
            set
            {
                _codiceEsterno = value;
            }
            get
            {
                return _codiceEsterno;
            }
        }

        /// <summary>
        /// Ottiene o imposta il codice aggiuntivo
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:CODICE_AGGIUNTIVO:CODICE_AGGIUNTIVO</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.CICLO:CICLO</br></br>
        /// </remarks>
        public string CodiceAggiuntivo
        {
            set
            {
                _codiceAggiuntivo = value;
            }
            get
            {
                return _codiceAggiuntivo;
            }
        }

        public string CodiceProblemaEsterno
        {
            set
            {
                _codiceProblemaEsterno = value;
            }
            get
            {
                return _codiceProblemaEsterno;
            }
        }
        /// <summary>
        /// Ottiene o imposta la Codificato.
        /// </summary>
        public System.Nullable<bool> Codificato
        {
            set
            {
                _codificato = value;
            }
            get
            {
                return _codificato;
            }
        }
        /// <summary>
        /// Ottiene o imposta la Data registrazione.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:DATA_REGISTRAZIONE:DATA_REGISTRAZIONE</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.DATA_REG:DATA_REG</br></br>
        /// </remarks>
        public System.Nullable<DateTime> DataRegistrazione
        {
            set
            {
                dataRegistrazione = value;
            }
            get
            {
                return dataRegistrazione;
            }
        }
        /// <summary>
        /// Ottiene o imposta la Data aggiornamento.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:DATA_AGGIORNAMENTO:DATA_AGGIORNAMENTO</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.DATAMODIF:DATAMODIF</br></br>
        /// </remarks>
        public System.Nullable<DateTime> DataAggiornamento
        {
            set
            {
                dataAggiornamento = value;
            }
            get
            {
                return dataAggiornamento;
            }
        }
        /// <summary>
        /// Ottiene o imposta la Esenzione applicata.
        /// </summary>
        public EsenzioneBase EsenzioneApplicata
        {
            set
            {
                _esenzione = value;
            }
            get
            {
                return _esenzione;
            }
        }
        /// <summary>
        /// Ottiene o imposta l'Id accertamento padre.
        /// </summary>
        public string IdAccertamentoPadre
        {
            set
            {
                _idAccertamentoPadre = value;
            }
            get
            {
                return _idAccertamentoPadre;
            }
        }
        /// <summary>
        /// Ottiene o imposta l'Id utente.
        /// </summary>
        public IIdUser IdMedico
        {
            set
            {
                _idMedico = value;
            }
            get
            {
                return _idMedico;
            }
        }
        /// <summary>
        /// Ottiene o imposta l'Id paziente.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:ID_PAZIENTE:MW_OID_ASSISTITO</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.SOSTITUTO:SOSTITUTO</br></br>
        /// Usare IdPazienteMw
        /// </remarks>
        [Obsolete("Usare IdPazienteMw")]
        public string IdPaziente
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                    _idPazienteMw = null;
                else
                    _idPazienteMw = new IdMwPatient(value);
            }
            get
            {
                if (_idPazienteMw == null)
                    return string.Empty;

                return _idPazienteMw.IdStr;
            }
        }
        /// <summary>
        /// Ottiene o imposta l'Id paziente.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:ID_PAZIENTE:MW_OID_ASSISTITO</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.SOSTITUTO:SOSTITUTO</br></br>
        /// </remarks>
        public IIdUser IdPazienteMw
        {
            set
            {
                _idPazienteMw = value;
            }
            get
            {
                return _idPazienteMw;
            }
        }
        /// <summary>
        /// Ottiene o imposta la In evidenza.
        /// </summary>
        public Nullable<bool> InEvidenza
        {
            set
            {
                inEvidenza = value;
            }
            get
            {
                return inEvidenza;
            }
        }
        /// <summary>
        /// Ottiene o imposta il Stampato.
        /// </summary>
        public Nullable<bool> Stampato
        {
            set
            {
                _stampato = value;
            }
            get
            {
                return _stampato;
            }
        }
        /// <summary>
        /// Ottiene o imposta il Pagato.
        /// </summary>
        public bool? Pagato
        {
            set
            {
                _pagato = value;
            }
            get
            {
                return _pagato;
            }

        }
        /// <summary>
        /// Ottiene o imposta l'Id del problema originale.
        /// </summary>
        public string RowidProblemaOriginale
        {
            set
            {
                _rowidProbOrig = value;
            }
            get { return _rowidProbOrig; }
        }
        /// <summary>
        /// Ottiene o imposta il Valore normale.
        /// </summary>
        public string ValoreNormale
        {
            get { return _valore_normale; }
            set { _valore_normale = value; }
        }

        /// <summary>
        /// Ottiene o imposta il codice ragionato che giustifica o meno l’effettuazione di tale accertamento
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_PRESCR:CODICE_RAO:CODICE_MW_RAO</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.RAO:RAO</br></br>
        /// </remarks>
        public string CodiceGiustificativo
        {
            get { return _codiceRao; }
            set { _codiceRao = value; }
        }
        #endregion
        #region Metodi

        /// <summary>
        /// Load.
        /// </summary>
        /// <param name="keys">Keys.</param>
        /// <param name="values">Values.</param>
        public void Load(string[] keys, string[] values)
        {
            for (int c = 0; c < keys.Length; c++)
            {
                SetValuey(keys[c], values[c]);
            }
        }
        /// <summary>
        /// Imposta value.
        /// </summary>
        /// <param name="key_name">Chiave nome.</param>
        /// <param name="value">Value.</param>
        public void SetValuey(string key_name, string value)
        {
            switch (key_name)
            {
                case "codice_mw_tipo_prescrizione":
                    _branca_finale = value;
                    break;
                case "nome_prescrizione":
                    _nome = value;
                    break;
                case "data_richiesta":
                    DateTime data_r;
                    _data_richiesta = DateTime.TryParse(value, out data_r) ? data_r : (DateTime?)null;
                    break;
                case "data_esecuzione":
                    DateTime data_e;
                    _data_esecuzione = DateTime.TryParse(value, out data_e) ? data_e : (DateTime?)null;
                    break;
                case "data_esecuzione_presunta":
                    DateTime data_ep;
                    _data_esecuzione_presunta = DateTime.TryParse(value, out data_ep) ? data_ep : (DateTime?)null;
                    break;
                case "codice_mw_tipo_esenzione":
                    SiglaEsenzione = value;
                    break;
                case "codice_mw_fuori_norma":
                    _codice_mw_fuori_norma = value;
                    break;
                case "codice_nomenclatore_tariffario":
                    _acc_nt_code = value;
                    break;
                case "risultato_referto":
                    _risultato = value;
                    break;
                case "risultato_valore_breve":
                    _valore_breve = value;
                    break;
                case "ac_um":
                    _ac_um = value;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Values from key.
        /// </summary>
        /// <returns>The from key.</returns>
        /// <param name="key_name">Key name.</param>
        public string ValueFromKey(string key_name)
        {
            string ret = string.Empty;
            switch (key_name)
            {
                case "codice_mw_tipo_prescrizione":
                    ret = _branca_finale;
                    break;
                case "nome_prescrizione":
                    ret = _nome;
                    break;
                case "data_richiesta":
                    if (_data_richiesta != null)
                    {
                        ret = _data_richiesta.Value.ToString("yyyy-MM-dd");
                    }
                    break;
                case "data_esecuzione":
                    if (_data_esecuzione != null)
                    {
                        ret = _data_esecuzione.Value.ToString("yyyy-MM-dd");
                    }
                    break;
                case "data_esecuzione_presunta":
                    if (_data_esecuzione_presunta != null)
                    {
                        ret = _data_esecuzione_presunta.Value.ToString("yyyy-MM-dd");
                    }
                    break;
                case "codice_mw_tipo_esenzione":
                    ret = SiglaEsenzione;
                    break;
                case "codice_mw_fuori_norma":
                    ret = _codice_mw_fuori_norma;
                    break;
                case "codice_nomenclatore_tariffario":
                    ret = _acc_nt_code;
                    break;
                case "risultato_referto":
                    ret = _risultato;
                    break;
                case "risultato_valore_breve":
                    ret = _valore_breve;
                    break;
                case "ac_um":
                    ret = _ac_um;
                    break;
                default:
                    break;
            }
            return ret;
        }
        #endregion
    }
}
