namespace Beans
{
    public interface IIndirizzo
    {
        /// <summary>
        /// Via dell'indirizzo
        /// </summary>
        string Via { get; set; }
        /// <summary>
        /// Numero civico dell'indirizzo
        /// </summary>
        string Numero { get; set; }
        /// <summary>
        /// Comune a cui appartiene l'indirizzo
        /// </summary>
        IComune Comune { get; set; }
        /// <summary>
        /// Cap dell'indirizzo
        /// </summary>
        string Cap { get; set; }
        /// <summary>
        /// provincia dell'indirizzo
        /// </summary>
        string Provincia { get; set; }

        bool IsValid();
    }
}
