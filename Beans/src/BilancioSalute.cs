/*
 * Extends Visita with Codice and Descrizione strings, both null until set; every other member
 * comes from the Visita base class.
 */
namespace Beans
{
    public class BilancioSalute : Visita
    {
        private string codice;
        private string descrizione;

        public string Codice
        {
            get { return this.codice; }
            set { this.codice = value; }
        }
        public string Descrizione
        {
            get { return this.descrizione; }
            set { this.descrizione = value; }
        }
    }
}
