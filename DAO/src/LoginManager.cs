using System;
using Beans;
using Elvetia.Sylenor.Contract;
using Utility;

namespace DAO
{
    /// <summary>
    /// Accesso dell'utente al Sylenor e controllo delle sue licenze
    /// </summary>
    public class LoginManager : IDisposable
    {
        public const string LICENSE_NAME = "integrazione_sogei";
        public const string LICENSE_NAME_ONLY_INPS = "integrazione_sogei_inps";
        private const string LICENSE_NAME_ONLY_MEF = "integrazione_sogei_mef";
        private const string OPZIONE_PROGRESSIVO_CERT = "progressivo_invio_cert_malattia";
        private const string OPZIONE_PROGRESSIVO_CERT_INVALIDITA = "progressivo_invio_cert_invalidita";

        private ISylenor sylenor;

        public LoginManager(ISylenor Sylenor)
        {
            this.sylenor = Sylenor;
        }

        /// <summary>
        /// Connette l'utente al Sylenor e imposta Globals.User; se fallisce restituisce false con il motivo in message
        /// </summary>
        public bool bAccept(string user, string password, ref string message, DBConnectionParams backEnd)
        {
            try
            {
                sylenor.Connetti("CregManagerApp", string.Empty, user, password, backEnd);
                if (sylenor.User == null)
                {
                    message = "Utente o password non validi";
                    return false;
                }
                ACNUser acnUser = new ACNUser(sylenor.User);
                acnUser.HaLicenza = ControlloLicenza(acnUser.CodiceFiscale, LICENSE_NAME);
                acnUser.HaLicenza_solo_inps = ControlloLicenza(acnUser.CodiceFiscale, LICENSE_NAME_ONLY_INPS);
                acnUser.HaLicenza_solo_mef = ControlloLicenza(acnUser.CodiceFiscale, LICENSE_NAME_ONLY_MEF);
                int progressivo;
                if (int.TryParse(sylenor.GetOpzione(TipoOpzione.Utente, OPZIONE_PROGRESSIVO_CERT), out progressivo))
                    acnUser.ProgressivoInvioCertMalattia = progressivo;
                if (int.TryParse(sylenor.GetOpzione(TipoOpzione.Utente, OPZIONE_PROGRESSIVO_CERT_INVALIDITA), out progressivo))
                    acnUser.ProgressivoInvioCertInvalidita = progressivo;
                Globals.User = acnUser;
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// La licenza è uno dei progetti attivi per il codice fiscale sul gestore progetti
        /// </summary>
        public bool ControlloLicenza(string codiceFiscale, string licenza)
        {
            try
            {
                return sylenor.GetListaProgetti(codiceFiscale).Contains(licenza.ToLower());
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Salva il contatore dei certificati di malattia inviati tra le opzioni dell'utente
        /// </summary>
        public void UpdateIllnessCertificateCount(int progressivo)
        {
            sylenor.SetOpzione(TipoOpzione.Utente, OPZIONE_PROGRESSIVO_CERT, progressivo.ToString());
        }

        /// <summary>
        /// Salva il contatore dei certificati di invalidità inviati tra le opzioni dell'utente
        /// </summary>
        public void UpdateInvaliditaCertificateCount(int progressivo)
        {
            sylenor.SetOpzione(TipoOpzione.Utente, OPZIONE_PROGRESSIVO_CERT_INVALIDITA, progressivo.ToString());
        }

        public void Dispose()
        {
            sylenor = null;
        }
    }
}
