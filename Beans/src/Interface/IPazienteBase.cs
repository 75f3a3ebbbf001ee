using System;

namespace Beans.Interface
{
    /// <summary>
    /// Contiene la definizione di base di un paziente.
    /// </summary>
    public interface IPazienteBase
    {
        /// <summary>
        /// Identificativo aggiuntivo di Sylenor
        /// </summary>
        [Obsolete]
        string Id { get; set; }
        IdMwPatient IdMw { get; set; }
        /// <summary>
        /// Cognome del paziente
        /// </summary>
        string Cognome { get; set; }
        /// <summary>
        /// Nome del paziente
        /// </summary>
        string Nome { get; set; }
        /// <summary>
        /// Data di nascita del paziente
        /// </summary>
        DateTime?  DataNascita { get; set; }
        /// <summary>
        /// Sesso del paziente
        /// </summary>
        Sesso Sesso { get; set; }
        /// <summary>
        /// Codice fiscale del paziente 
        /// </summary>
        string CodiceFiscale { get; set; }
        /// <summary>
        /// Comune di nascita del paziente 
        /// </summary>
        string ComuneNascita { get; set; }
        /// <summary>
        /// Provincia di nascita del paziente 
        /// </summary>
        string ProvinciaNascita { get; set; }
        /// <summary>
        /// Codice comune di nascita del paziente 
        /// </summary>
        string CodiceComuneNascita { get; set; }
        /// <summary>
        /// Codice istat del comune di nascita 
        /// </summary>
        string CodiceCatastaleComuneNascita { get; set; }
        /// <summary>
        /// Residenza del paziente 
        /// </summary>
        IIndirizzo Residenza { get; set; }
        /// <summary>
        /// Domicilio del paziente
        /// </summary>
        IIndirizzo Domicilio { get; set; }
        /// <summary>
        /// ASL di appartenenza del paziente
        /// </summary>
        IAsl Appartenenza { get; set; }
        /// <summary>
        /// ASL di assistenza del paziente
        /// </summary>
        IAsl Assistenza { get; set; }
        /// <summary>
        /// Codice sanitario del paziente
        /// </summary>
        string CodiceSanitario { get; set; }
        /// <summary>
        /// Indirizzo e-mail
        /// </summary>
        string Email { get; set; }
        /// <summary>
        /// Numero di cellulare
        /// </summary>
        string Cellulare { get; set; }
        string Telefono { get; set; }
        /// <summary>
        /// Lingua utilizzata per la stampa del report
        /// </summary>
        Lingua Lingua { get; set; }
        /// <summary>
        /// Conterrà dei messaggi di errore su eventuali operazioni effettuate sugli assititi
        /// </summary>
        string ErrorMessage { get; set; }
        [Obsolete]
        bool IsSSN { get; set; }
        Convenzione? TipoConvenzione { get; set; }
        TipoAssistito? DettaglioConvenzione { get; set; }
        /// <summary>
        /// Data di inizio convenzione con il proprio MMG
        /// </summary>
        DateTime? MmgDataScelta { get; set; }
        /// <summary>
        /// Data di fine affiliazione con MMG
        /// </summary>
        DateTime? MmgDataRevoca { get; set; }
        /// <summary>
        /// Stato delle affiliazione con il proprio MMG
        /// </summary>
        StatoAffiliazione StatoRevoca { get; set; }
        /// <summary>
        /// su sylenor i titoli non vengono definiti da una tabella ma possono essere più valori di stringa non
        /// pertanto è indispensabile questo campo per il reperimento dei dati
        /// </summary>
        string Titolo { get; set; }
        string Istruzione { get; set; }
        string StatoCivile { get; set; }
        /// <summary>
        /// Dati del decesso
        /// </summary>
        Morte Decesso { get; set; }
    }
}
