/*
 * Stores one height reading as text, with its unit kept apart, plus execution and update dates and
 * links to a problem, a physician and an external record. The patient link is held once, as an
 * IIdUser in _idPazienteMw. IdPaziente and IdPazienteMw both read and write that field, so setting
 * either one replaces what the other returns.
 */
using System;
using Beans.Interface;

namespace Beans
{
    public class Altezza
    {
        /// <summary>
        /// Id and Valore start as null, while IdProblema, Nota, UnitaMisura and IdEsterno start as
        /// empty strings, so a check for a missing value should use String.IsNullOrEmpty.
        /// </summary>
        string id;
        System.Nullable<DateTime> data_esecuzione = null;
        string valore;

        private IIdUser _idPazienteMw = null;
        System.Nullable<DateTime> data_aggiornamento = null;
        private IIdUser _idMedico = null;

        public string Id
        {
            get { return this.id; }
            set { this.id = value; }
        }
        public System.Nullable<DateTime> DataEsecuzione
        {
            get { return this.data_esecuzione; }
            set { this.data_esecuzione = value; }
        }
        public string Valore
        {
            get { return this.valore; }
            set { this.valore = value; }
        }
        
        public System.Nullable<DateTime> DataAggiornamento
        {
            get { return this.data_aggiornamento; }
            set { this.data_aggiornamento = value; }
        }
        
        public IIdUser IdMedico
        {
            get { return this._idMedico; }
            set { this._idMedico = value; }
        }

        private String _idProblema = String.Empty;
        public String IdProblema
        {
            get { return this._idProblema; }
            set { this._idProblema = value; }
        }
        
        private String _nota = String.Empty;
        public String Nota
        {
            get { return this._nota; }
            set { this._nota = value; }
        }
        
        private String _unitaMisura = String.Empty;
        public String UnitaMisura
        {
            get { return this._unitaMisura; }
            set { this._unitaMisura = value; }
        }
        
         private String _idEsterno = String.Empty;
        public String IdEsterno
        {
            get { return this._idEsterno; }
            set { this._idEsterno = value; }
        }
        
        /// <summary>
        /// Gives a string view of _idPazienteMw. Writing null or empty clears the link; any other
        /// text is wrapped in a new IdMwPatient. Reading returns that object's IdStr, so text whose
        /// length is not 22 reads back as Utils.ConvertHexToString of the input, not the same text.
        /// </summary>
        [Obsolete("Usare IdPazienteMw")]
        public String IdPaziente {
            get {
                if (_idPazienteMw == null)
                    return String.Empty;
                else
                    return _idPazienteMw.IdStr;
            }
            set {
                if (String.IsNullOrEmpty(value))
                    _idPazienteMw = null;
                else
                    _idPazienteMw = new IdMwPatient(value);
            }
        }
        public IIdUser IdPazienteMw
        {
            get { return this._idPazienteMw; }
            set { this._idPazienteMw = value; }
        }
    }
}
