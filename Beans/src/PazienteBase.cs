using System;
using Beans.Interface;

namespace Beans
{
    #region ENUMS
    /// <summary>
    /// Indica il sesso del paziente, M=MASCHIO F=FEMMINA
    /// </summary>
    public enum Sesso { 
        Maschio, /// maschi
        Femmina  /// donne
    }
    /// <summary>
    /// Lista delle lingue previste dal sistema
    /// </summary>
    public enum Lingua {
        Italiano, /// Lingua italiana
        Tedesco   /// Lingua tedesca
    }
    /// <summary>
    /// Lista delle convenzioni di queste il sistema puo' gestire.
    /// </summary>
    public enum Convenzione
    {
        /// <summary>
        /// Sistema sanitario nazionale
        /// </summary>
        SSN,
        /// <summary>
        /// Libera professione
        /// </summary>
        Libera_Professione,
        /// <summary>
        /// Prestazioni speciali
        /// </summary>
        Speciali,
        /// <summary>
        /// Convenzione non prevista dal sistema
        /// </summary>
        Altro
    }
    /// <summary>
    /// Per le convenzioni SSN identifica il tipo di assistiti.
    /// I nomi finiscono per sé a quelli usati dalla regione Alto Adige.
    /// </summary>
    public enum TipoAssistito
    { 
        ApolideSSN,
        AssistitiSASNAmbulatoriale,
        AssistitiSASNDomiciliare,
        ItalianiResEsteroSSN,
        ItalianiResEsteroMob,
        SASNIstEstereEur,
        SASNIstEstereExtraEur,
        AssicuratiEuropei,
        AssicuratiExtraEuropei,
        FamigliaOlimpica,
        StranieriTemp,
        StranieriTempCaricoMin,
        StranieriTempCaricoSSN
    }

    public enum StatoAffiliazione {
        NonRevocato,
        Revocato,
        Trasferito,
        Militare,
        Scadenza,
        Deceduto,
        Ultraquattordicenne,
        Altro
    }

    public enum ePrescriptionErrorType
    {
        ServerUnreachable,
        InvalidParameters,
        NoDataReturned,
        NoError,
        Unauthorized,
        RejectedByPolicy,
        PasswordExpired,
        UserDisabled
    }

    public enum tipoErrore
    {
        ErrCodiceFiscale, ErrCodiceICD9, ErrDtNascita, ErrComuneNascita, ErrValueNonValido
    }
    #endregion
}

namespace Beans.Beans
{
    /// <summary>
    /// Classe che racchiude tutte le informazioni anagrafiche relative ad un paziente
    /// </summary>
    public class PazienteBase : IPazienteBase
    {
        #region VARiAble
        private IdMwPatient idMw;
        private string cognome;
        private string nome;
        private DateTime? datanascita;
        private string codicefiscale;
        private string comunenascita;
        private string provincianascita;
        private string codicecomunenascita;
        private string codicecatastalecomunenascita;
        private Sesso sesso;
        private IIndirizzo residenza = new Indirizzo();
        private IIndirizzo domicilio = new Indirizzo();
        private Interface.IAsl appartenenza = new Asl();
        private Interface.IAsl assistenza = new Asl();
        private string codiceSanitario;
        private string email = string.Empty;
        private string cellulare = string.Empty;
        private string telefono;
        private Lingua lingua;
        private string errormessage;
        private Convenzione? _convenzione = null;
        private TipoAssistito? _dettaglioConvenzione = null;
        private DateTime? mmg_data_scelta = null;
        private DateTime? mmg_data_revoca = null;
        private string titolo;
        private string istruzione;
        private string statoCivile;
        private StatoAffiliazione statoRevoca;
        private Morte decesso;

        #endregion
        #region Properties

        /// <summary>
        /// Identificativo aggiuntivo di Sylenor
        /// </summary>
        [Obsolete]
        public string Id { get { return idMw == null ? null : idMw.IdStr; } set { if (idMw == null) idMw = new IdMwPatient(); idMw.IdStr = value; } }
        public IdMwPatient IdMw { get { return idMw; } set { idMw = value; } }
        /// <summary>
        /// Cognome del paziente
        /// </summary>
        public string Cognome { get { return cognome; } set { cognome = value; } }
        /// <summary>
        /// Nome del paziente
        /// </summary>
        public string Nome { get { return nome; } set { nome = value; } }
        /// <summary>
        /// Data di nascita del paziente
        /// </summary>
        public DateTime? DataNascita { get { return datanascita; } set { datanascita = value; } }
        /// <summary>
        /// Codice fiscale del paziente 
        /// </summary>
        public string CodiceFiscale { get { return codicefiscale; } set { codicefiscale = value; } }
        /// <summary>
        /// Comune di nascita del paziente 
        /// </summary>
        public string ComuneNascita { get { return comunenascita; } set { comunenascita = value; } }
        /// <summary>
        /// Codice comune di nascita del paziente 
        /// </summary>
        public string CodiceComuneNascita { get { return codicecomunenascita; } set { codicecomunenascita = value; } }
        /// <summary>
        /// Codice istat del comune di nascita 
        /// </summary>
        public string CodiceCatastaleComuneNascita { get { return codicecatastalecomunenascita; } set { codicecatastalecomunenascita = value; } }
        /// <summary>
        /// Provincia di nascita del paziente 
        /// </summary>
        public string ProvinciaNascita { get { return provincianascita; } set { provincianascita = value; } }
        /// <summary>
        /// Residenza del paziente 
        /// </summary>
        public IIndirizzo Residenza { get { return residenza; } set { residenza = value; } }
        /// <summary>
        /// Domicilio del paziente
        /// </summary>
        public IIndirizzo Domicilio { get { return domicilio; } set { domicilio = value;} }
        /// <summary>
        /// Sesso del paziente
        /// </summary>
        public Sesso Sesso { get { return sesso; } set { sesso = value; } }
        /// <summary>
        /// ASL di appartenenza del paziente
        /// </summary>
        public Interface.IAsl Appartenenza { get { return appartenenza; } set { appartenenza = value; } }
        /// <summary>
        /// ASL di assistenza del paziente
        /// </summary>
        public Interface.IAsl Assistenza { get { return assistenza; } set { assistenza = value; } }
        /// <summary>
        /// Codice sanitario del paziente
        /// </summary>
        public string CodiceSanitario { get { return codiceSanitario; } set { codiceSanitario = value; } }
        /// <summary>
        /// Indirizzo e-mail
        /// </summary>
        public string Email { get { return email; } set { email = value; } }
        /// <summary>
        /// Numero di cellulare
        /// </summary>
        public string Cellulare { get { return cellulare; } set { cellulare = value; } }
        public string Telefono { get { return telefono; } set { telefono = value; } }
        /// <summary>
        /// Lingua utilizzata per la stampa del report
        /// </summary>
        public Lingua Lingua { get { return lingua; }set { lingua = value; } }
        /// <summary>
        /// Conterrà dei messaggi di errore su eventuali operazioni effettuate sugli assititi
        /// </summary>
        public string ErrorMessage { get { return errormessage; } set { errormessage = value; } }
        public Convenzione? TipoConvenzione { get { return _convenzione; } set { _convenzione = value; } }
        public TipoAssistito? DettaglioConvenzione { get { return _dettaglioConvenzione; } set { _dettaglioConvenzione = value; } }
        public Morte Decesso { get { return decesso; } set { decesso = value; } }
        [Obsolete]
        public bool IsSSN
        {
            get
            {
                if (_convenzione == Convenzione.SSN)
                    return true;
                return false;
            }
            set
            {
                if (value)
                    _convenzione = Convenzione.SSN;
                else if(_convenzione == Convenzione.SSN)
                    _convenzione = null;
            }
        }

        /// <summary>
        /// Data di inizio convenzione con il proprio MMG
        /// </summary>
        public DateTime? MmgDataScelta { get { return mmg_data_scelta; } set { mmg_data_scelta = value; } }

        /// <summary>
        /// Data di fine affiliazione con MMG
        /// </summary>
        public DateTime? MmgDataRevoca { get { return mmg_data_revoca; } set { mmg_data_revoca = value; } }

        /// <summary>
        /// Stato delle affiliazione con il proprio MMG
        /// </summary>
        public StatoAffiliazione StatoRevoca { get { return statoRevoca; } set { statoRevoca = value; } }

        public string Titolo { get { return titolo; } set { titolo = value; } }

        public string Istruzione { get { return istruzione; } set { istruzione = value; } }

        public string StatoCivile { get { return statoCivile; } set { statoCivile = value; } }

        #endregion
        public override string ToString()
        {
            return Cognome + " " + Nome;
        }
    }
}
