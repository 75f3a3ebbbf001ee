/*
 * Extends Intolleranza with an allergy kind, a name and an optional date, and the constructor
 * passes the code type on to the base.
 */
using System;

namespace Beans
{
    public class Allergia : Intolleranza
    {
        public Allergia(TipoCodice tipo) : base(tipo) { }

        public TipoAllergia Tipo { get; set; }
        public string Nome { get; set; }
        public DateTime? DataRilievo { get; set; }
    }
}
