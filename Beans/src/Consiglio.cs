/*
 * Holds one piece of advice tied to a patient: start and update dates, a problem link,
 * description, text, reference, external id, and the physician and patient identities. The patient
 * link is stored once, in idPazienteMw, and both IdPaziente and IdPazienteMw use that field.
 */
using System;
using Beans.Interface;

namespace Beans
{
    public class Consiglio
    {
        /// <summary>
        /// The dates start null, and every string field starts empty rather than null.
        /// </summary>
        private System.Nullable<DateTime> datainizio;
        private String id = String.Empty;
        private String _idProblema = String.Empty;

        private String descrizione = String.Empty;
        private System.Nullable<DateTime> dataAggiornamento;
        /// <summary>
        /// Nullable, so an unknown print state (null) stays distinct from false.
        /// Richiesta.Stampato, by contrast, is a plain bool that defaults to false.
        /// </summary>
        private System.Nullable<bool> _stampato = null;
        private String _riferimento = String.Empty;
        private String _testo = String.Empty;
        private String _idEsterno = String.Empty;

        /// <summary>
        /// Typed as IIdUser rather than string, so any implementation, such as IdUserGeneric or
        /// IdMwPatient, can be stored here.
        /// </summary>
        IIdUser idMedico = null;

        public IIdUser IdMedico
        {
            get { return this.idMedico; }
            set { idMedico = value; }
        }

        IIdUser idPazienteMw = null;
        /// <summary>
        /// Writing null or empty clears the patient link; any other text becomes a new IdMwPatient.
        /// Reading returns String.Empty when nothing is linked, and otherwise the linked object's
        /// IdStr. For text whose length is not 22, that IdStr differs from the text that was set.
        /// </summary>
        [Obsolete("Usare IdPazienteMW")]
        public String IdPaziente
        {
            get
            {
                if (idPazienteMw == null)
                    return String.Empty;
                else
                    return idPazienteMw.IdStr;
            }
            set
            {
                if (String.IsNullOrEmpty(value))
                    idPazienteMw = null;
                else
                    idPazienteMw = new IdMwPatient(value);
            }
        }
        public IIdUser IdPazienteMw
        {
            get { return this.idPazienteMw; }
            set { idPazienteMw = value; }
        }

        public System.Nullable<DateTime> DataInizio
        {
            get { return datainizio; }
            set { datainizio = value; }
        }

        public System.Nullable<DateTime> DataAggiornamento
        {
            get { return dataAggiornamento; }
            set { dataAggiornamento = value; }
        }

        public String Id
        {
            get { return id; }
            set { id = value; }
        }
        public String IdProblema
        {
            get { return _idProblema; }
            set { _idProblema = value; }
        }
        public String Descrizione
        {
            get { return descrizione; }
            set { descrizione = value; }
        }
        public System.Nullable<bool> Stampato
        {
            get { return _stampato; }
            set { _stampato = value; }
        }
        
        public String Riferimento
        {
            get { return this._riferimento; }
            set { this._riferimento = value; }
        }
        
        public String Testo
        {
            get { return this._testo; }
            set { this._testo = value; }
        }
        
        public String IdEsterno
        {
            get { return this._idEsterno; }
            set { this._idEsterno = value; }
        }
        
    }
}
