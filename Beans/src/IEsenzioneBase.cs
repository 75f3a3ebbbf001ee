namespace Beans
{
    /// <summary>
    /// Contiene le informazioni di esenzione ticket di base quali codice , numero , nome.
    /// </summary>
    public interface IEsenzioneBase
    {
        /// <summary>
        /// Codice dell'esenzione
        /// </summary>
        string Codice { get; set; }
        /// <summary>
        /// Numero di nota del'esenzione
        /// </summary>
        string Numero { get; set; }
        /// <summary>
        /// Nome in chiaro dell'esenzione
        /// </summary>
        string Nome { get; set; }
        /// <summary>
        /// Ad alcune esenzioni è associata una sigla di due lettere
        /// </summary>
        string Sigla { get; set; }
    }

}
