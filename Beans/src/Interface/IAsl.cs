namespace Beans.Interface
{
    /// <summary>
    /// Contiene la definizione di un asl sotto forma di codice, codice regionale e provincia.
    /// </summary>
    public interface IAsl
    {
        /// <summary>
        /// Codice Asl 
        /// </summary>
        string Codice { get; set; }
        /// <summary>
        /// Codice regione dell asl
        /// </summary>
        string CodiceRegione { get; set; }
        /// <summary>
        /// Provincia dell'asl
        /// </summary>
        string Provincia { get; set; }
        /// <summary>
        /// Distretto dell'Asl
        /// </summary>
        string Distretto { get; set; }

        bool IsValid();
    }

}
