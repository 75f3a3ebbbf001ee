using System;
using Beans.Interface;

namespace Beans
{
    /// <summary>
    /// BMI.
    /// </summary>
    public class BMI
    {
        private string _idProblema = string.Empty;
        private string id;
        private string _nota = string.Empty;
        private DateTime? data_esecuzione;
        private string _unitaMisura = string.Empty;
        private string valore;
        private string _idEsterno = string.Empty;
        private IIdUser _idPazienteMw;
        private DateTime? data_aggiornamento;
        private IIdUser _idMedico;

        /// <summary>
        /// Ottiene o imposta l'Id del problema
        /// </summary>
        public string IdProblema
        {
            set
            {
                _idProblema = value;
            }
            get
            {
                return _idProblema;
            }
        }
        /// <summary>
        /// Ottiene o imposta l'Id.
        /// </summary>
        public string Id
        {
            set
            {
                id = value;
            }
            get
            {
                return id;
            }
        }
        /// <summary>
        /// Ottiene o imposta la Data esecuzione.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_MISURA:DATA_ESECUZIONE:DATA_ESECUZIONE</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.IANTROPO.DATAESEC:DATAESEC</br></br>
        /// </remarks>
        public System.Nullable<DateTime> DataEsecuzione
        {
            set
            {
                data_esecuzione = value;
            }
            get
            {
                return data_esecuzione;
            }
        }
        /// <summary>
        /// Ottiene o imposta il Valore.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_MISURA:VALORE:VALORE</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.IANTROPO.VALORE:VALORE</br></br>
        /// </remarks>
        public string Valore
        {
            set
            {
                valore = value;
            }
            get
            {
                return valore;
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
        /// Ottiene o imposta l'Id paziente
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
        /// <summary>
        /// Ottiene o imposta la Data aggiornamento.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_MISURA:DATA_AGGIORNAMENTO:DATA_AGGIORNAMENTO</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.IANTROPO.DATAMODIF:DATAMODIF</br></br>
        /// </remarks>
        public System.Nullable<DateTime> DataAggiornamento
        {
            set
            {
                data_aggiornamento = value;
            }
            get
            {
                return data_aggiornamento;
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
        /// Ottiene o imposta la Nota.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_MISURA:NOTA:NOTA</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.IANTROPORemark.REMARK</br></br>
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
        /// Ottiene o imposta l'Unità di misura.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_MISURA:UNITA_MISURA:CODICE_MW_UNITA_DI_MISURA</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.IANTROPO.TIPOVAL:TIPOVAL</br></br>
        /// </remarks>
        public string UnitaMisura
        {
            set
            {
                _unitaMisura = value;
            }
            get
            {
                return _unitaMisura;
            }
        }
        /// <summary>
        /// Ottiene o imposta l'Id esterno.
        /// </summary>
        /// <remarks>
        /// La proprietà ha un'associazione fissata nel database.<br></br>La proprietà non tiene conto dell'associazione.<br></br><br>Associazione fissata: MAP WITH: MG9:STORE:HW_MISURA:ID_ESTERNO:REFERTO_PDF</br><br>MAP WITH: MG8:SCAN:M2000.DBF:M2000.IANTROPO.CODCUP:CODCUP</br></br>
        /// </remarks>
        public string IdEsterno
        {
            set
            {
                _idEsterno = value;
            }
            get
            {
                return _idEsterno;
            }
        }
    }
}
