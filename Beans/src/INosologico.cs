namespace Beans
{
    /// <summary>
    /// Contiene i dati di un nosologico unificati in un'unica strutture
    /// </summary>
    public interface INosologico
    {
        /// <summary>
        /// Codice associato ad un nosologico
        /// </summary>
        string Codice { get; set; }
        /// <summary>
        /// Descrizione associata al codice percepita dall'utente
        /// </summary>
        string Descrizione { get; set; }
    }
}
