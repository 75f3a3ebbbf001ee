namespace Beans.Interface
{
    /// <summary>
    /// Contiene i campi base di Farmaco.
    /// </summary>
    public interface IFarmacoBase
    {
        /// <summary>
        /// Codice MINSAN del farmaco.
        /// </summary>
        string CodiceMinsan { get; set; }
        /// <summary>
        /// Codice ATC del farmaco.
        /// </summary>
        ATCcode ATC { get; set; }
        /// <summary>
        /// Principio attivo del farmaco.
        /// </summary>
        PrincipioAttivo Principio_Attivo { get; set; }
        /// <summary>
        /// Nome commerciale del farmaco.
        /// </summary>
        string Nome { get; set; }
        /// <summary>
        /// Prezzo del farmaco.
        /// </summary>
        string Prezzo { get; set; }
    }
}
