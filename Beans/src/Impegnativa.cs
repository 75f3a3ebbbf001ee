/*
 * A referral record with fixed fields, plus a dictionary of extra text values keyed by
 * ExtendedImpegnativaType. GetExtendedImpegnativa reads that dictionary and SetExtendedImpegnativa
 * writes it.
 */
using System;
using System.Collections.Generic;
using Beans.Interface;

namespace Beans
{
    public class Impegnativa
    {
        private Dictionary<ExtendedImpegnativaType, string> estesi = new Dictionary<ExtendedImpegnativaType, string>();

        // il flag non è usato; tutti i chiamanti passano true
        public Impegnativa(bool flag) { }

        public string Id { get; set; }
        public string BAR1BAR2 { get; set; }
        public IIdUser IdPazienteMw { get; set; }
        public DateTime? Data { get; set; }
        public string Commento { get; set; }

        public string GetExtendedImpegnativa(ExtendedImpegnativaType tipo)
        {
            string valore;
            // A type never set returns null, the same as one explicitly set to null.
            return estesi.TryGetValue(tipo, out valore) ? valore : null;
        }

        public void SetExtendedImpegnativa(ExtendedImpegnativaType tipo, string valore)
        {
            // Adds the entry, or overwrites the existing one for that type.
            estesi[tipo] = valore;
        }
    }
}
