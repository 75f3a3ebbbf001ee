namespace Elvetia.Sylenor.Contract
{
    public interface IPds
    {
        string GetChatStatus();

        bool Login(string username, string password, string userId, string role, bool startThinChatClient, bool LoginClient, string LoginMsg, IMilleWebManager webmanager);

        bool Logout(string userId);

        bool PrescriptionPush(string qDataExt, string qDataInt, string senderId, string patientId, string prescriptionId, string qDataPrint,
            string receiverId, string project, string dataSetVersion, string iup, bool noCheck);

        void AddUser(string userId, string username, string password, string role);

        void ClearUsers(bool dummy);

        void Verbose();

        /// <summary>
        /// Genera l'anteprima amministrativa della prescrizione
        /// </summary>
        string PrescriptionPreview(string printBuffer, string CDA, string projectName, bool deleteButton, string xsl,
            bool printButton, string customButton1, string customButton2, string customButton3);

        /// <summary>
        /// Genera una prescrizione in formato dematerializzato
        /// </summary>
        string PrescriptionDematPreview(string fileName, string assemblyName, string parameters);

        /// <summary>
        /// Richiama manualmente l'invio del flusso IVAQC se il PDS è configurato per l'accesso diretto
        /// </summary>
        void InvioFlussoIVAQC();

        /// <summary>
        /// Notifica il pds di un inizio ciclo prescrittivo, viene gestito il flusso IVAQC
        /// </summary>
        void InizioCicloPrescrittivo();

        /// <summary>
        /// Notifica il pds di un fine ciclo prescrittivo, viene gestito il flusso IVAQC
        /// </summary>
        void FineCicloPrescrittivo();

        /// <summary>
        /// Recupera lo IdMwEsa del soggetto sostituito
        /// </summary>
        /// <param name="userId">id del sostituto</param>
        /// <returns>IdMwEsa del soggetto sostituito</returns>
        string GetMySostituteIdMwEsa(string userId);
    }
}
