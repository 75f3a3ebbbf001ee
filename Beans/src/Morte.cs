/*
 * Records a death's date, cause code and description. Data is a non-nullable DateTime, so an unset
 * date reads as DateTime.MinValue, not null.
 */
using System;

namespace Beans
{
    public class Morte
    {
        private DateTime dataMorte;
        private string codiceCausa;
        private string descrizione;
        public DateTime Data
        {
            get { return this.dataMorte; }
            set { this.dataMorte = value; }
        }

        public string CodiceCausa
        {
            get { return this.codiceCausa; }
            set { this.codiceCausa = value; }
        }
        public string Descrizione
        {
            get { return this.descrizione; }
            set { this.descrizione = value; }
        }
    }
}
