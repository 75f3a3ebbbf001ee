namespace Beans
{
    #region ENUM
    /// <summary>
    /// Definisce tutte le informazioni medico-burocatiche di un'utente di Sylenor.
    /// </summary>
    public interface IPdsUserExt
    {
        /// <summary>
        /// Visualizzazione del tipo di utente secondo la seguente codifica S|T|C|CLM.
        /// Tipo non gestito null type
        /// </summary>
        string Tipo_s { get; set; }
        /// <summary>
        /// Chiave del sostituto in caso di Titolare o null in caso contrario
        /// </summary>
        string SostitutoAttualeIdMw_s { get; set; }
        /// <summary>
        /// Richiamo interno dell per la restituzione dell'id del database di esa cloud
        /// </summary>
        string IdMw_s { get; set; }
        /// <summary>
        /// Nome utente sogei associato
        /// </summary>
        string SogeiUsr { get; set; }
        /// <summary>
        /// Password sogei associata
        /// </summary>
        string SogeiPwd { get; set; }
        /// <summary>
        /// Pin sogei associato
        /// </summary>
        string SogeiPin { get; set; }
        string Contratto_s { get; set; } 
    }
    #endregion
}
