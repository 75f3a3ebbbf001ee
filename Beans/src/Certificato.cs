using System;
using Beans.Interface;

namespace Beans
{
    /// <summary>
    /// Certificato.
    /// </summary>
    public class Certificato
    {

        private DateTime? _dataRegistrazione = null;
        private string _nome = null;
        private string _testo = null;
        private string _id = null;
        private string _codiceCertificato = null;
        private string _codiceEsterno = string.Empty;
        private DateTime? _dataInizioMalattia = null;
        private DateTime? _dataAggiornamento = null;
        private IIdUser _idMedicoRichiedente = null;
        private string _idProblema = null;
        private IIdUser _idPazienteMw = null;
        private int? _giorniDiPrognosi = null;
        private bool? _ripetibile = null;
        private bool? _stampato = null;
        private string _valore;
        /// <summary>
        /// Ottiene o imposta la Data registrazione.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_CERT:DATA_REGISTRAZIONE:DATA_REGISTRAZIONE</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STAMPE.DATA_REG:DATA_REG</br></br>
        /// </remarks>
        public System.Nullable<DateTime> DataRegistrazione
        {
            set
            {
                _dataRegistrazione = value;
            }
            get
            {
                return _dataRegistrazione;
            }
        }
        /// <summary>
        /// Ottiene o imposta il Nome.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_CERT:NOME:NOME</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STAMPE.DESCRIZIONE:DESCRIZIONE</br></br>
        /// </remarks>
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
        /// Ottiene o imposta il Testo.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_CERT:TESTO:TESTO</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STAMPE.TESTO:TESTO</br></br>
        /// </remarks>
        public string Testo
        {
            set
            {
                _testo = value;
            }
            get
            {
                return _testo;
            }
        }
        /// <summary>
        /// Ottiene o imposta il Codice certificato.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_CERT:CODICE_CERTIFICATO:CODICE_MW_TIPO_CERTIFICATO</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STAMPE.CODICE:CODICE</br></br>
        /// </remarks>
        public string CodiceCertificato
        {
            set
            {
                _codiceCertificato = value;
            }
            get
            {
                return _codiceCertificato;
            }
        }

        /// <summary>
        /// Ottiene o imposta il Codice esterno.
        /// </summary>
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
        /// Ottiene o imposta la Data aggiornamento.
        /// </summary>
        public System.Nullable<DateTime> DataAggiornamento
        {
            set
            {
                _dataAggiornamento = value;
            }
            get
            {
                return _dataAggiornamento;
            }
        }
        /// <summary>
        /// Ottiene o imposta la Data inizio malattia.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_CERT:DATA_INIZIO_MALATTIA:DATA_INIZIO_MALATTIA</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STAMPE.DATAMALATT:DATAMALATT</br></br>
        /// </remarks>
        public System.Nullable<DateTime> DataInizioMalattia
        {
            set
            {
                _dataInizioMalattia = value;
            }
            get
            {
                return _dataInizioMalattia;
            }
        }
        /// <summary>
        /// Ottiene o imposta il Giorni di prognosi.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_CERT:GIORNI_DI_PROGNOSI:GIORNI_DI_PROGNOSI</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STAMPE.NR_GIORNI:NR_GIORNI</br></br>
        /// </remarks>
        public System.Nullable<int> GiorniDiPrognosi
        {
            set
            {
                _giorniDiPrognosi = value;
            }
            get
            {
                return _giorniDiPrognosi;
            }
        }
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
        /// Ottiene o imposta l'Id medico richiedente.
        /// </summary>
        public IIdUser IdMedicoRichiedente
        {
            set
            {
                _idMedicoRichiedente = value;
            }
            get
            {
                return _idMedicoRichiedente;
            }
        }
        /// <summary>
        /// Ottiene o imposta l'Id del problema associato
        /// </summary>
        public string IdProblema
        {
            get
            {
                return _idProblema;
            }
            set
            {
                _idProblema = value;
            }
        }
        /// <summary>
        /// Ottiene o imposta la Ripetibilità.
        /// </summary>
        public Nullable<bool> Ripetibile
        {
            set
            {
                _ripetibile = value;
            }
            get
            {
                return _ripetibile;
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
        /// Ottiene o imposta il valore del certificato compilato.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_CERT:VALORE:VALORE</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.STP.ULTIMEM:ULTIMEM</br></br>
        /// </remarks>
        public string Valore
        {
            set
            {
                _valore = value;
            }
            get
            {
                return _valore;
            }
        }

        /// <summary>
        /// Ottiene o imposta l'Id paziente.
        /// </summary>
        /// <remarks>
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
    }
}
