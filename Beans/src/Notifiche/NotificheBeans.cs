/*
 * Defines the request and response shapes for two patient operations: identifying an existing
 * patient and asking for a new patient to be created. Every field is a public string
 * auto-property, even where the value is a date, a boolean or a list. No parsing, formatting or
 * validation happens here, so producers and consumers must agree on the text forms. Property names
 * are lowercase with underscores, unlike the other beans, and any serializer that maps by property
 * name will use them exactly as written. TitolareAnagrafica is the only nested object; it carries
 * the holder's two possible keys.
 */
using System;

namespace Beans.Notifiche
{
    /// <summary>
    /// Fields marked required are not enforced. Every property starts null, and nothing here checks
    /// that any has been filled.
    /// </summary>
    public class PazienteAggiungiPazientiRequest                            
    {
        public String id { get; set; }                                      // ID univoco (ad uso del SIS) della richiesta di creazione di un nuovo paziente [string] [OBBLIGATORIO]
        public String cognome { get; set; }                                 // Cognome del paziente da creare [string] [OBBLIGATORIO]
        public String nome { get; set; }                                    // Nome del paziente da creare [string] [OBBLIGATORIO]
        public String sesso { get; set; }                                   // Sesso del paziente da creare (maschile: M, femminile: F) [string] [OBBLIGATORIO]
        public String identificativo_privato { get; set; }                  // Identificativo del paziente da creare attribuito dal software gestionale con garanzia di unicità per la propria utenza [string] [OBBLIGATORIO]
        public String fonte { get; set; }                                   // Indica la fonte che ha prodotto il paziente da creare [string] [OBBLIGATORIO]
        public String codice_fiscale { get; set; }                          // Codice fiscale del paziente da creare [string] [OBBLIGATORIO]
        public String codice_sanitario { get; set; }                        // Codice sanitario del paziente da creare [string] [OPZIONALE]
        /// <summary>
        /// Held as a string with no fixed format here. Paziente.ValueFromKey writes birth dates as
        /// yyyy-MM-dd, so that form is one source a caller could copy from.
        /// </summary>
        public String dnascita { get; set; }                                // Data di nascita del paziente da creare [date] [OBBLIGATORIO]
        public String useridcreatore { get; set; }                          // Nel caso il paziente sia creato successivamente alla sua identificazione cioè fuori dal contesto della notifica di identificazione, è obbligatorio indicare per conto di chi il paziente è stato creato [string] [OBBLIGATORIO se date_idnotification non è specificato]
        public String useridtitolare { get; set; }                          // Nel caso il paziente sia creato successivamente alla sua identificazione cioè fuori dal contesto della notifica di identificazione, è obbligatorio indicare da quale titolare si è giunti allo stabilimento di creazione del paziente [string] [OBBLIGATORIO se date_idnotification non è specificato]
        public String convenzione{ get; set; }                              //indica il codice regionale della convenzione identificativa del paziente

        /// <summary>
        /// Leaves every property null.
        /// </summary>
        public PazienteAggiungiPazientiRequest()
        { }

    }

    /// <summary>
    /// Carries two strings: the request id and the resulting patient code.
    /// </summary>
    public class PazienteAggiungiPazientiResponse
    {
        public String id { get; set; }                                      // ID della richiesta di creazione paziente [string]
        public String codicemw { get; set; }                                // ID paziente in galneno [string]

        public PazienteAggiungiPazientiResponse()
        { }
    }


    /// <summary>
    /// Every search field is a string. The holder is the only nested object.
    /// </summary>
    public class PazienteIdentificaPazientiRequest
    {
        public String id { get; set; }                                      // ID univoco (adl uso del SIS) della richiesta di identificazione [string] [OBBLIGATORIO]
        public String fonte { get; set; }                                   // Indica la fonte che ha prodotto il paziente da identificare [string] [OBBLIGATORIO]
        public String identificativo_privato { get; set; }                  // Identificativo personale del paziente su cui effettuare la ricerca [string] [OBBLIGATORIO]
        public String codice_fiscale { get; set; }                          // Codice fiscale del paziente su cui effettuare la ricerca [string] [OBBLIGATORIO]
        public String codice_sanitario { get; set; }                        // Codice sanitario del paziente su cui effettuare la ricerca [string] [OBBLIGATORIO]
        public String cognome { get; set; }                                 // Cognome del paziente su cui effettuare la ricerca [string] [OBBLIGATORIO]
        public String nome { get; set; }                                    // Nome del paziente su cui effettuare la ricerca [string] [OBBLIGATORIO]
        public String dnascita { get; set; }                                // Data di nascita del paziente su cui effettuare la ricerca [date] [OBBLIGATORIO]
        /// <summary>
        /// Both keys of the object can be set; this class does not choose between them.
        /// </summary>
        public TitolareAnagrafica titolare { get; set; }                        // Campo di configurazione della chiave primaria dell'anagrafe del titolare (può essere uno tra CodRegionale e CF in ordine di priorità) [object] [OBBLIGATORIO]

        public PazienteIdentificaPazientiRequest()
        { 
        
        }
    }

    /// <summary>
    /// Every result field, including dates, flags and the list of similar patients, arrives as a
    /// string and is not parsed here.
    /// </summary>
    public class PazienteIdentificaPazientiResponse
    {
        public String id { get; set; }                                      // ID della richiesta di identificazione [string]
        public String idmw { get; set; }                                    // ID paziente in galneno [string]
        public String identificativo { get; set; }                          // Identificativo personale del paziente [string]
        public String codice_fiscale { get; set; }                          // Codice fiscale del paziente [string]
        public String codice_sanitario { get; set; }                        // Codice sanitario del paziente [string]
        public String cognome { get; set; }                                 // Cognome del paziente [string]   
        public String nome { get; set; }                                    // Nome del paziente [string]
        public String data_nascita { get; set; }                            // Data di nascita del paziente [date]        
        public String mmg_data_scelta { get; set; }                         // Data inizio scelta medico [string]
        public String mmg_data_revoca { get; set; }                         // Data fine scelta medico [string]
        public String mmg_motivo_revoca { get; set; }                       // Motivo revoca
        public String data_decesso { get; set; }                            // Data decesso del paziente, il campo viene sempre restituito quindi segnalare in caso la data fosse nulla [string]
        public String sesso { get; set; }                                   // Sesso del paziente [string]
        /// <summary>
        /// A boolean sent as text; this class does no conversion.
        /// </summary>
        public String trovatoviaidentificativo { get; set; }                // Indica se il risultato è stato ottenuto in base all'identificativo personale [boolean]
        public String errore { get; set; }                                  // Eventuale codice di errore [string]
        /// <summary>
        /// A list held in a single string; any split or parse has to be done by the reader.
        /// </summary>
        public String listasimili { get; set; }                             // Risultato anomalo contente la lista di pazienti simili individuati tramite il codice fiscale o il codice sanitario [array di pazienti]
        public String usermmg { get; set; }                                 // Codice della regionale dell'attuale medico del paziente [string]

        public PazienteIdentificaPazientiResponse()
        { }
    }

    /// <summary>
    /// Two keys for the holder. Either, both or neither may be set.
    /// </summary>
    public class TitolareAnagrafica
    {
        public String codice_fiscale { get; set; }
        public String codice_regionale { get; set; }

    }


}
