namespace Beans
{
    #region ENUM

    /// <summary>
    /// Definisce il tipi di utente gestiti da sylenor per l'accesso 
    /// </summary>
    public enum TipoUtente
    {
        /// <summary>
        /// L'utente è un amministratore
        /// </summary>
        Amministratore,
        /// <summary>
        /// L'utente è un medico di base titolare
        /// </summary>
        Titolare, 
        /// <summary>
        /// L'utente è un medico di base temporaneo
        /// </summary>
        Sostituto,
        /// <summary>
        /// L'utente è un infermiere amministrativo
        /// </summary>
        Collaboratore,
        CLM = 5,
        Infermiere = 6,
        MEDICO, TS, SPECIALISTA, Anonimo, Estraneo, Professionista,
        SOSTITUTO = Sostituto, sostituto = Sostituto, titolare = Titolare, PDS = Titolare
    }
    public enum TipoContratto
    {
        MMG = 0,
        PLS = 1,
        MCA = 2,
        MSP = 3,
        MSA = 4,
        MTI = 5,
        Mmg = MMG, Pls = PLS, MedicoCardiologo = MCA, MedicoServizioPronto = MSP, MedicoSerivizioAssociato = MSA, MedicoTipoInferniera = MTI
    }
    #endregion

    /// <summary>
    /// Contiene i dati di un utente generico di pds.
    /// </summary>
    public interface IPdsUser
    {
        /// <summary>
        /// Chiave di accesso a pds
        /// </summary>
        string Username { get; set; }
        string Cognome { get; set; }
        string Nome { get; set; }
        string CodiceRegionale { get; set; }
        /// <summary>
        /// Codice regione di appartenza dell'utente
        /// </summary>
        string CodiceRegione { get; set; }
        string CodiceFiscale { get; set; }
        string CodiceAsl { get; set; }
        string CodiceDistretto { get; set; }
        string Password { get; set; }
        string Email { get; set; }
        bool SonoOspite { get;set; }
        string CodiceStrutturaSanitaria { get; set; }
        bool IsSostitutoCensitoAsl { get; set; }
    }
}
