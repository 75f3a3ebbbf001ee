/*
 * Extends Problema with code fields, a reaction note and a relevance flag, and maps key/value text
 * onto its fields through Load, SetValuey and ValueFromKey. CodiceTipo decides where the shared
 * Codice property reads and writes: AIC routes it to _codice_minsan, and any other type routes it
 * to the inherited Icd9. IdIntolleranzaMw and Nota are obsolete aliases of Id and Reazione, backed
 * by the same storage.
 */
using System;
using Beans.Interface;

namespace Beans
{
    public class Intolleranza : Problema, IProblemaPrescritto, IReazione
    {
        #region Variabili

        private string _codice_minsan = String.Empty;
        private string _codice_atc = String.Empty;
        private string _codice_pa = String.Empty;
        private string _nota = String.Empty;
		/// <summary>
		/// A new instance counts as relevant unless this flag is set otherwise.
		/// </summary>
		private bool _rilevante = true;
		
		private TipoCodice _codice_tipo;
        #endregion

        [Obsolete("Usa Id")]
        public String IdIntolleranzaMw
        {
            get { return this.Id; }
            set { this.Id = value; }
        }
		
        /// <summary>
        /// Reads and writes _codice_minsan directly, whatever CodiceTipo is. Under a non-AIC type
        /// it therefore does not see what Codice stores.
        /// </summary>
        [Obsolete("Usa Codice")]
        public string CodiceMinsan
        {
            get { return this._codice_minsan; }
            set { this._codice_minsan = value; }
        }
        [Obsolete("Usa reazione")]
        public string Nota
        {
            get { return this.Reazione; }
            set { this.Reazione = value; }
        }

        public string CodicePa
        {
            get { return this._codice_pa; }
            set { this._codice_pa = value; }
        }
		
		/// <summary>
		/// Example: with CodiceTipo set to AIC, setting Codice to "X" fills CodiceMinsan. After
		/// CodiceTipo changes to another value, Codice returns Icd9, and "X" can no longer be seen
		/// through it.
		/// </summary>
		public string Codice
		{
			get {
				if(_codice_tipo==TipoCodice.AIC)
					return _codice_minsan;
				else
					return Icd9;
			}
			set {
				if(_codice_tipo==TipoCodice.AIC)
					_codice_minsan=value;
				else
					Icd9=value;
			}
		}
		
		public string CodiceAtc
		{
			get{ return _codice_atc; }
			set { _codice_atc=value; }
		}
		public string Reazione
		{
			get{ return _nota; }
			set{ _nota=value; }
		}

		public bool Rilevante
		{
			get{ return _rilevante;}
			set { _rilevante=value;}
		}
		
		public TipoCodice CodiceTipo
		{
			get{ return _codice_tipo;}
			set{_codice_tipo=value;}
		}

        #region Costruttori

        public Intolleranza(TipoCodice tipo) {
            _codice_tipo = tipo;
        }
        /// <summary>
        /// Defaults to AIC, so Codice maps to _codice_minsan.
        /// </summary>
        public Intolleranza()
        {
            _codice_tipo = TipoCodice.AIC;
        }

        /// <summary>
        /// Does not set _codice_tipo, so the field keeps the default value of TipoCodice, and the
        /// Codice assignment below follows whichever branch that value selects.
        /// </summary>
        public Intolleranza(string id_intolleranza_mw, string codice_minsan,
            string codice_atc, string codice_pa, string descrizione)
            : base()
        {
            this.Id = id_intolleranza_mw;
            this.Codice = codice_minsan;
            this._codice_atc = codice_atc;
            this._codice_pa = codice_pa;
            this.Descrizione = descrizione;
        }
        #endregion

        /// <summary>
        /// Pairs keys with values by index. If values is shorter than keys, an
        /// IndexOutOfRangeException is thrown; unknown keys are ignored, and a repeated key keeps
        /// its last value.
        /// </summary>
        public void Load(String[] keys, String[] values)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                this.SetValuey(keys[i], values[i]);
            }
        }

        public void SetValuey(String key_name, String value)
        {
            switch (key_name)
            {

                case "breve_nota_intolleranza":
                    this._nota = value;
                    break;

                case "nome_intolleranza":
                    this.Descrizione = value;
                    break;

                // Text that does not parse, including the "[N/A]" that ValueFromKey returns for a
                // missing date, sets the date to null.
                case "data_registrazione":
                    DateTime tmp;
                    this.DataRegistrazione = DateTime.TryParse(value, out tmp) ? tmp : (DateTime?)null;
                    break;

                // Goes through Codice, so under a non-AIC CodiceTipo this key fills Icd9 instead
                // of _codice_minsan.
                case "codice_minsan":
                    this.Codice = value;
                    break;

                case "codice_atc":
                    this._codice_atc = value;
                    break;

            }
        }

        /// <summary>
        /// Reads back the same five keys that SetValuey accepts; an unknown key gives an empty
        /// string.
        /// </summary>
        public String ValueFromKey(String key_name)
        {
            String valore = String.Empty;
            switch (key_name)
            {

                case "breve_nota_intolleranza":
                    valore = this._nota;
                    break;

                case "nome_intolleranza":
                    valore = this.Descrizione;
                    break;

                case "data_registrazione":
                    valore = this.DataRegistrazione.HasValue ? this.DataRegistrazione.Value.ToString("yyyy-MM-dd") : "[N/A]";
                    break;

                case "codice_minsan":
                    valore = this.Codice;
                    break;

                case "codice_atc":
                    valore = this._codice_atc;
                    break;

            }
            return valore;
        }
    }
}
