namespace Beans
{
    /// <summary>
    /// Identifica il luogo di esecuzione del vaccino
    /// </summary>
    public enum LuogoEsecuzioneVaccino 
    {
        /// <summary>
        /// Il vaccino viene eseguito in ambulatorio
        /// </summary>
        InOffice,
        /// <summary>
        /// il vaccino viene eseguito in casa, in seguito ad una richiesta
        /// </summary>
        Domicilio,

        /// <summary>
        /// Il vaccino viene eseguito in una RSA
        /// </summary>
        Rsa
    }

    /// <summary>
    /// Identifica il tipo di estrazione da effettuare in seguito ad una richiesta
    /// </summary>
    public enum TipoEstrazioneVaccino
    {
        /// <summary>
        /// recuperare tutti
        /// </summary>
        Tutti, 
        /// <summary>
        /// Recuperare solo quelli eseguiti
        /// </summary>
        Eseguiti,
        /// <summary>
        /// Recuperare o da fare
        /// </summary>
        DaFare,
        SOMMINISTRATE = Eseguiti, NON_SOMMINISTRATE = DaFare
    }
}
