/*
 * Stores a municipality's name, codes, province, postal code and region code behind IComune.
 * IsValid reports whether any of them was filled.
 */
using System;

namespace Beans
{
    public class Comune : IComune
    {

        /// <summary>
        /// All six fields start null.
        /// </summary>
        String nome;
        String codicecatastale;
        String codiceistat;
        String provincia;
        String cap;
        String codiceregione;

        public String Nome
        {
            get { return this.nome; }
            set { this.nome = value; }
        }
        public String CodiceCatastale
        {
            get { return this.codicecatastale; }
            set { this.codicecatastale = value; }
        }
        public String CodiceIstat
        {
            get { return this.codiceistat; }
            set { this.codiceistat = value; }
        }
        public String Provincia
        {
            get { return this.provincia; }
            set { this.provincia = value; }
        }
        public String Cap
        {
            get { return this.cap; }
            set { this.cap = value; }
        }
        public String CodiceRegione
        {
            get { return this.codiceregione; }
            set { this.codiceregione = value; }
        }

        /// <summary>
        /// Returns true when at least one of the six fields is non-empty, and false only when all
        /// of them are null or empty. For example, a Comune with only Cap set is valid, while a new
        /// Comune with nothing set is not.
        /// </summary>
        public bool IsValid()
        {
            if (
                 !(String.IsNullOrEmpty(this.nome) &&
                  String.IsNullOrEmpty(this.codicecatastale) &&
                  String.IsNullOrEmpty(this.codiceistat) &&
                  String.IsNullOrEmpty(this.cap) &&
                  String.IsNullOrEmpty(this.provincia)) ||
                    !String.IsNullOrEmpty(this.codiceregione))
            {
                return true;
            }
            return false;
        }
    }
}
