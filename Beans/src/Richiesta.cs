/*
 * Holds one request tied to a patient: request codes, request and update dates, links to the
 * patient, the physician and two problem ids, a description, quantity, applied exemption, note,
 * type, state, cost and flags. The patient link is stored once, in _idPazienteMw, and is shared by
 * IdPaziente and IdPazienteMw. Most members avoid null by default: strings start empty, Costo at
 * 0, the flags at false and EsenzioneApplicata at a new EsenzioneBase. The dates, Quantita and
 * both identity links start null.
 */
using System;
using Beans.Interface;


namespace Beans
{
	public class Richiesta
    {
        private string _id = String.Empty;
        private string _codeRichiesta=String.Empty;
        private string _codeNtRichiesta = String.Empty;
        private Nullable<DateTime> _dataRichiesta = null;
        private Nullable<DateTime> _dataAggiornamento = null;

		#region id_paziente_mw
        private IIdUser _idPazienteMw = null;
		/// <summary>
		/// Writing null or empty clears the link; any other text becomes a new IdMwPatient. Reading
		/// returns String.Empty when there is no link, and otherwise the link's IdStr, which
		/// differs from the text set when that text's length is not 22.
		/// </summary>
		[Obsolete("Usare IdPazienteMw")]
		public string IdPaziente
		{
			get {
				if(_idPazienteMw==null)
					return String.Empty;
				else
					return _idPazienteMw.IdStr;
			}
			set {
				if(String.IsNullOrEmpty(value))
					_idPazienteMw=null;
				else
					_idPazienteMw = new IdMwPatient(value);
			}
		}
		public IIdUser IdPazienteMw
        {
            get { return this._idPazienteMw; }
            set { this._idPazienteMw = value; }
        }
		#endregion
		
		/// <summary>
		/// Accepts any IIdUser implementation; it starts null and stays independent of the patient
		/// link.
		/// </summary>
		private IIdUser _idMedico = null;
		public IIdUser IdMedico
        {
            get { return this._idMedico; }
            set { this._idMedico = value; }
        }

        private string _idProblema = String.Empty;
        public string IdProblema
        {
            get { return this._idProblema; }
            set { this._idProblema = value; }
        }

        /// <summary>
        /// A separate field from IdProblema, so setting one does not change the other.
        /// </summary>
        private String _idProblemaOriginario = String.Empty;
        public String IdProblemaOriginario
        {
            get { return this._idProblemaOriginario; }
            set { this._idProblemaOriginario = value; }
        }

        private string _descrizione=String.Empty;
        public string Descrizione
        {
            get { return this._descrizione; }
            set { this._descrizione = value; }
        }

        /// <summary>
        /// Nullable, so a missing quantity (null) stays distinct from zero.
        /// </summary>
        private Nullable<int> _quantita = null;
        public Nullable<int> Quantita
        {
            get { return this._quantita; }
            set { this._quantita = value; }
        }

        /// <summary>
        /// Starts as a new EsenzioneBase, so EsenzioneApplicata is non-null on a new request even
        /// though its own fields are null. Assigning null through the setter removes that
        /// guarantee.
        /// </summary>
        private EsenzioneBase _esenzione=new EsenzioneBase();
        public EsenzioneBase EsenzioneApplicata
        {
            get { return this._esenzione; }
            set { this._esenzione = value; }
        }
        
        private String _nota=String.Empty;
        public String Nota
        {
            get { return this._nota; }
            set { this._nota = value; }
        }
        
        private String _idNota=String.Empty;
        public String IdNota
        {
            get { return this._idNota; }
            set { this._idNota = value; }
        }
        
        
        private string _tipo = String.Empty;
        public string Tipo
        {
            get { return this._tipo; }
            set { this._tipo = value; }
        }

        private string _stato = String.Empty;
        public string Stato
        {
            get { return this._stato; }
            set { this._stato = value; }
        }

        /// <summary>
        /// A decimal starting at 0, so a cost that was never set reads the same as a cost of zero.
        /// </summary>
        private decimal _costo=0;
        public decimal Costo
        {
            get { return this._costo; }
            set { this._costo = value; }
        }

        private string _indotto = String.Empty;
        public string Indotto
        {
            get { return this._indotto; }
            set { this._indotto = value; }
        }

        private Boolean _evidenza = false;
        public bool Evidenza
        {
            get { return this._evidenza; }
            set { this._evidenza = value; }
        }

        /// <summary>
        /// A plain bool defaulting to false, so unlike Consiglio.Stampato it cannot hold an unknown
        /// print state.
        /// </summary>
        private Boolean _stampato = false;
        public Boolean Stampato
        {
            get { return this._stampato; }
            set { this._stampato = value; }
        }
        
        private String _idEsterno = String.Empty;
        public String IdEsterno
        {
            get { return this._idEsterno; }
            set { this._idEsterno = value; }
        }
        
        public DateTime? DataRichiesta
        {
            get { return this._dataRichiesta; }
            set { this._dataRichiesta = value; }
        }
        
        public DateTime? DataAggiornamento
        {
            get { return this._dataAggiornamento; }
            set { this._dataAggiornamento = value; }
        }
        
        public String CodiceRichiesta
        {
            get { return this._codeRichiesta; }
            set { this._codeRichiesta = value; }
        }
        
        public String CodiceNtRichiesta
        {
            get { return this._codeNtRichiesta; }
            set { this._codeNtRichiesta = value; }
        }
        
         public String Id
         {
             get { return this._id; }
             set { this._id = value; }
         }
     
         }
}
