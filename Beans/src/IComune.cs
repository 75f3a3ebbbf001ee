namespace Beans
{
    /// <summary>
    /// Contiene la definizione di un comune indipendentemente  dal suo innesto in una località.
    /// </summary>
    public interface IComune
    {
        /// <summary>
        /// Nome del comune
        /// </summary>
        string Nome { get; set; }
        /// <summary>
        /// Codice del comune nel catasto italiano
        /// </summary>
        string CodiceCatastale { get; set; }
        /// <summary>
        /// Codice istat associato al comune
        /// </summary>
        string CodiceIstat { get; set; }
        /// <summary>
        /// Targa del comune
        /// </summary>
        string Provincia { get; set; }
        /// <summary>
        /// Cap del comune ATTENZIONE ! puo' variare all'interno dell'indirizzo
        /// </summary>
        string Cap { get; set; }
        /// <summary>
        /// Codice della regione in cui appartiene il comune
        /// </summary>
        string CodiceRegione { get; set; }

        bool IsValid();
    }

}
