/*
 * A plain settings holder for one user's login, signing, proxy and printing options. Each private
 * field is read and written through a matching property with no validation, conversion or side
 * effect, so whatever a caller assigns, including null, comes back unchanged. Strings start as
 * null, and flags and numbers start as false and 0, until they are set.
 */
namespace Beans
{
    /// <summary>
    /// No property reads or updates another, so callers must keep related values consistent
    /// themselves, such as the proxy group.
    /// </summary>
    public class Credenziali
    {
        private string username;
        public string Username
        {
            get { return username; }
            set { username = value; }
        }

        private string password;
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        private string pincode;
        public string Pincode
        {
            get { return pincode; }
            set { pincode = value; }
        }

        /// <summary>
        /// The renewal date is kept as text, not as a DateTime, so any parsing or format checking
        /// belongs to the code that reads or writes it.
        /// </summary>
        private string datarinnovo;
        public string DataRinnovo
        {
            get { return datarinnovo; }
            set { datarinnovo = value; }
        }

        /// <summary>
        /// This is also a string rather than a number, so a value such as "30" must be converted by
        /// the caller before any arithmetic.
        /// </summary>
        private string giorniAllaScadenza;
        public string GiorniAllaScadenza
        {
            get { return giorniAllaScadenza; }
            set { giorniAllaScadenza = value; }
        }

        private string proxyserver;
        public string ProxyServer
        {
            get { return proxyserver; }
            set { proxyserver = value; }
        }

        private string proxyusername;
        public string ProxyUsername
        {
            get { return proxyusername; }
            set { proxyusername = value; }
        }

        private string proxypassword;
        public string ProxyPassword
        {
            get { return proxypassword; }
            set { proxypassword = value; }
        }

        /// <summary>
        /// ProxyEnabled is a separate switch. Setting ProxyServer, ProxyUsername or ProxyPassword
        /// does not turn it on, and turning it on does not require them to be filled.
        /// </summary>
        private bool proxyenabled;

        public bool ProxyEnabled
        {
            get { return proxyenabled; }
            set { proxyenabled = value; }
        }

        private string numeroIscrizioneOrdine;

        public string NumeroIscrizioneOrdine
        {
            get { return numeroIscrizioneOrdine; }
            set { numeroIscrizioneOrdine = value; }
        }
        private string ultimoLuogoFirma;

        public string UltimoLuogoFirma
        {
            get { return ultimoLuogoFirma; }
            set { ultimoLuogoFirma = value; }
        }

        private string provinciaIscrizioneAlbo;

        public string ProvinciaIscrizioneAlbo
        {
            get { return provinciaIscrizioneAlbo; }
            set { provinciaIscrizioneAlbo = value; }
        }

        private string codiceSpecializzazione;

        public string CodiceSpecializzazione
        {
            get { return codiceSpecializzazione; }
            set { codiceSpecializzazione = value; }
        }

        private bool useSmartCard;

        public bool UseSmartCard
        {
            get { return useSmartCard; }
            set { useSmartCard = value; }
        }

        private bool askMailSmsInfo;

        public bool AskMailSmsInfo
        {
            get { return askMailSmsInfo; }
            set { askMailSmsInfo = value; }
        }

        /// <summary>
        /// It starts at 0 when never assigned, and nothing here stops a zero or negative limit from
        /// being stored.
        /// </summary>
        private int maxDayPrognosi;

        public int MaxDayPrognosi
        {
            get { return maxDayPrognosi; }
            set { maxDayPrognosi = value; }
        }

        private bool collabSendPrescr;

        public bool CollabSendPrescr
        {
            get { return collabSendPrescr; }
            set { collabSendPrescr = value; }
        }

        private bool riproponiInps;

        public bool RiproponiInps
        {
            get { return riproponiInps; }
            set { riproponiInps = value; }
        }
		
		private bool disabilitaInvioMef;

        public bool DisabilitaInvioMef
        {
            get { return disabilitaInvioMef; }
            set { disabilitaInvioMef = value; }
        }

        /// <summary>
        /// The print flags, like the other booleans here, are false until assigned.
        /// </summary>
        private bool stampa_fasciac_rossa;

        public bool StampaFasciaCRossa
        {
            get { return stampa_fasciac_rossa;  }
            set { stampa_fasciac_rossa = value;  }
        }

        private bool stampa_barcode;

        public bool StampaBarcode
        {
            get { return stampa_barcode; }
            set { stampa_barcode = value; }
        }

    }
}
