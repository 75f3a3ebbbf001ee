/*
 * A code and description pair for one error, both null until set, exposed through plain
 * pass-through properties.
 */
namespace Beans
{
    public class ErroreEsito
    {
        private string codice;

        public string Codice
        {
            get { return codice; }
            set { codice = value; }
        }

        private string descrizione;

        public string Descrizione
        {
            get { return descrizione; }
            set { descrizione = value; }
        }
    }
}
