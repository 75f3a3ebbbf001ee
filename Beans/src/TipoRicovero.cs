namespace Beans
{
    /// <summary>
    /// classificazione dei diversi tipi di ricovero previsti .
    /// </summary>
    public enum TipoRicovero { 
        ///ricovero programmato di tipo ordinario.
        Programmato,
        /// ricovero nella lista di tipo probabile.
        Suggerito,
        /// ricovero nella lista di tipo speciale
        SuggeritoEProgrammato,
        /// ricovero d'urgenza
        Urgente,
        FuoriLea, Big5,
        Ordinario = Programmato
    }
}
