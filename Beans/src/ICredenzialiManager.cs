namespace Beans
{
    /// <summary>
    /// Interfaccia per la gestione delle credenziali 
    /// </summary>
    public interface ICredenzialiManager
    {
        /// <summary>
        /// Ritorna le crendenziali
        /// </summary>
        Credenziali GetCredenziali();
        /// <summary>
        /// Memorizza le credenziali nel database di sylenor
        /// </summary>
        void SetCredenziali(Credenziali cred);
    }
}
