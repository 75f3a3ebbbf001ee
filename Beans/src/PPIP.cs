/*
 * Extends Visita with four text properties: Codice, Descrizione, Esecutore and Stato.
 */
namespace Beans
{
    public class PPIP : Visita
    {
        public string Codice { get; set; }
        public string Descrizione { get; set; }
        public string Esecutore { get; set; }
        public string Stato { get; set; }
    }
}
