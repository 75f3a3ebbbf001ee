/*
 * Obtains SAML security tokens from the gateway and changes the gateway password, laying
 * per-region and per-ASL settings stored under mw_gate\projectId over built-in defaults.
 * GetSamlAssertion loads those settings first and returns null when SAML auth is off. Otherwise it
 * reuses a cached token while it is still valid, or builds a request from the settings, the
 * caller's credentials and the client certificate, then caches the answer. UpdatePassword follows
 * a similar path, with only a URL override and an encryption certificate. GetX509Certificate finds
 * the client certificate by a serial number kept in a file, or asks through a dialog and saves the
 * chosen serial. Failures are logged through an optional delegate and rethrown, except a failed
 * read of the serial file.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Utility.SoapClient;
using System.Reflection;
using Beans;
using System.IO;

namespace DAO_BASE
{
    public class SoapConfigurationManager
    {

        public const string SOAP_ACTION_INVIA_DEMAT = "XML_DEMAT";
        public const string SOAP_ACTION_ANNULLA_DEMAT = "XML_ANNULLA_DEMAT";
        public const string SOAP_ACTION_ANNULLA_VISUALIZZA_DEMAT = "XML_DEMAT_VISALIZZA_PRESCRITTO";

        /// <summary>
        /// Action names passed to the SAML client for the assertion request and the password-change
        /// request.
        /// </summary>
        public const string SOAP_ACTION_GET_ASSERTION = "XML_SAML_ASSERTION";
        public const string SOAP_ACTION_UPDATE_PASSWORD = "XML_SAML_UPDATEPWD";

        /// <summary>
        /// Forwards to the caller's log delegate and does nothing when none is given, so every log
        /// call below is optional.
        /// </summary>
        private static void Log(string function, string message, Utility.Tools.ErrorLevelTypes Level, SoapBaseClient.LogFunction _delegate_log)
        {
            if (_delegate_log != null)
                _delegate_log(function, message, Level);
        }

        /// <summary>
        /// Returns null when use_saml_auth is not "1" for the holder's region and ASL. The
        /// configured request context replaces the caller's before the cache key is built, so
        /// cached tokens are keyed by the context actually sent.
        /// </summary>
        public static SoapSecurityToken GetSamlAssertion(string projectId, string requestContext, string cfUtenteCorrente, Credenziali credentialWithProxy, User intestatarioCredenzialiSAML, SoapBaseClient.LogFunction _delegateLog = null,
            SoapBaseClient.LogRequestFunction _delegateLogRequest = null,
            SoapBaseClient.LogResponseFunction _delegateLogResponse = null)
        {
            SoapSecurityToken token = null;
            try
            {
                {
                    Log(MethodBase.GetCurrentMethod().Name, "CF utente mw loggato: " + cfUtenteCorrente, Utility.Tools.ErrorLevelTypes.Info, _delegateLog);
                    Log(MethodBase.GetCurrentMethod().Name, "CF intestatario credenziali: " + intestatarioCredenzialiSAML.CodiceFiscale, Utility.Tools.ErrorLevelTypes.Info, _delegateLog);
                }
                // Settings must be loaded first: they decide whether SAML applies at all, and
                // loading throws when the default encryption certificate is not found.
                RegValuesForGetSamlAssertion vals = LoadConfigurationForGetSamlAssertion(projectId, intestatarioCredenzialiSAML.CodiceRegione, intestatarioCredenzialiSAML.CodiceAsl ,_delegateLog);
                // RequestContext is only filled in test mode, so outside test mode the caller's
                // context is kept.
                if (!String.IsNullOrEmpty(vals.RequestContext))
                    requestContext = vals.RequestContext;

                if (!vals.UseSAMLAuth)
                {
                    return null;
                }

                // ReadSyncServer gives null when no ntp_url is set; the same value is passed on to
                // the SAML client below.
                string timeSyncServer = ReadSyncServer(projectId, intestatarioCredenzialiSAML.CodiceRegione);
                DateTime timeNow = SoapBaseClient.time_sync2(timeSyncServer);

                // For example, projectId "P1" and context "CTX" give "secToken_P1_CTX"; the
                // holder's fiscal code is passed to the token store as a second key.
                string key = "secToken_" + projectId + "_" + requestContext;

                token = DAO.Sylenor.ManagerProxy.getInstance().TokenManager.GetToken<SoapSecurityToken>(key, intestatarioCredenzialiSAML.CodiceFiscale);
                // A cached token is reused only if it reports itself valid for this context at the
                // synced time; otherwise a new token is requested.
                if (token != null && token.isValid(requestContext, timeNow))
                {
                    return token;
                }
                // Can open a certificate selection dialog when no serial number is stored for the
                // project.
                X509Certificate2 cert = GetX509Certificate(projectId, _delegateLog);

                AuthenticationData authenticationData = new AuthenticationData();
                // The nonce is the current local tick count, so each request carries a different
                // value.
                authenticationData.Nonce = DateTime.Now.Ticks.ToString();
                authenticationData.RequestContext = requestContext;

                authenticationData.SPProvidedID = intestatarioCredenzialiSAML.IdMw.IdEsa;
                
                // Issuer is the credential holder and Subject is the logged-in user; the two can
                // differ, as the separate log lines above show.
                authenticationData.Issuer = intestatarioCredenzialiSAML.CodiceFiscale;  //agency provider

                authenticationData.Subject = cfUtenteCorrente;

                authenticationData.ApplicationId = vals.ApplicationId;
                // This default audience is replaced only by test_audiencerestriction, which is
                // read in test mode only.
                authenticationData.AudienceRestriction = "http://X-ServiceProvider";
                if (!string.IsNullOrEmpty(vals.TestAudienceRestriction))
                    authenticationData.AudienceRestriction = vals.TestAudienceRestriction;

                authenticationData.SPNameQualifier = "Ambulatorio MMG";
                if (!string.IsNullOrEmpty(vals.SPNameQualifier))
                    authenticationData.SPNameQualifier = vals.SPNameQualifier;

                authenticationData.UserClientAuthentication = "A.1"; // PrincipalSearchMode.SubjectOnly
                if (!string.IsNullOrEmpty(vals.UserClientAuthentication))
                    authenticationData.UserClientAuthentication = vals.UserClientAuthentication;

                // A configured auth_valid_min of 30 gives 30, while 0 or a negative value keeps
                // the default of 240.
                authenticationData.ValidMinutes = 240;
                if (vals.AuthenticationValidMinutes > 0)
                    authenticationData.ValidMinutes = vals.AuthenticationValidMinutes;


                WebServiceConfig authConfig = new WebServiceConfig();
                // Both endpoints come from settings and default to the same built-in gateway
                // address.
                authConfig.WSUrl = vals.Url;
                authConfig.SecurityUrl = vals.SecurityUrl;

                authConfig.SecurityVersion = SoapVersion.Soap10;
                SamlClient authClient = new SamlClient(authConfig);
                authClient.DelegateLog = _delegateLog;
                authClient.DelegateLogRequest = _delegateLogRequest;
                authClient.DelegateLogResponse = _delegateLogResponse;

                // The proxy is applied only when the credential marks it enabled; otherwise no
                // proxy values are set here.
                if (credentialWithProxy.ProxyEnabled)
                {
                    authClient.ProxyServer = credentialWithProxy.ProxyServer;
                    authClient.ProxyUsername = credentialWithProxy.ProxyUsername;
                    authClient.ProxyPassword = credentialWithProxy.ProxyPassword;
                }

                token = authClient.GetSamlAssertion(credentialWithProxy.Username, credentialWithProxy.Password, authenticationData,
                                                            vals.CertificateToEncryptPassword, cert, timeSyncServer, SOAP_ACTION_GET_ASSERTION);

                // The token is cached until its own Expires time, under the same key that was
                // checked above.
                DAO.Sylenor.ManagerProxy.getInstance().TokenManager.PutToken<SoapSecurityToken>(token, key, intestatarioCredenzialiSAML.CodiceFiscale, token.Expires);
            }
            catch (Exception e)
            {
                // Any failure, including a missing certificate or a bad number in the settings, is
                // logged and then rethrown to the caller.
                Log(MethodBase.GetCurrentMethod().Name, e.Message, Utility.Tools.ErrorLevelTypes.Error, _delegateLog);
                throw e;
            }

            return token;
        }

        /// <summary>
        /// The url is used as given unless password_renew_url is configured for the holder's region
        /// and ASL.
        /// </summary>
        public static void UpdatePassword(string projectId, string url, string certificateToEncryptPwd_filename, string username, string oldPassword, string newPassword, string codiceRegioneIntestatarioCredenziali, string codiceAslIntestatarioCredenziali, string proxyServer, string proxyUsername, string proxyPassword,
            SoapBaseClient.LogFunction _delegateLog = null,
            SoapBaseClient.LogRequestFunction _delegateLogRequest = null,
            SoapBaseClient.LogResponseFunction _delegateLogResponse = null)
        {
            // These checks run before the try block, so their exceptions reach the caller without
            // being logged.
            if (String.IsNullOrEmpty(username))
                throw new Exception("Utente Vuoto!");
            if (String.IsNullOrEmpty(oldPassword))
                throw new Exception("Vecchia Password Vuota!");
            if (String.IsNullOrEmpty(newPassword))
                throw new Exception("Nuova Password Vuota!");

            try
            {
                string urlOverride = LoadConfigurationForUpdatePassword(projectId, codiceRegioneIntestatarioCredenziali, codiceAslIntestatarioCredenziali);

                X509Certificate2 cert = GetX509Certificate(projectId, _delegateLog);

                if (!String.IsNullOrEmpty(urlOverride))
                    url = urlOverride;

                // An empty file name falls back to the same default encryption certificate path
                // that the assertion settings start from.
                if (String.IsNullOrEmpty(certificateToEncryptPwd_filename))
                    certificateToEncryptPwd_filename = "SOGEI\\cert.cer";

                X509Certificate2 certificateToEncryptPwd = DAO.Sylenor.ManagerProxy.getInstance().CertManager.getResourceForAsl(certificateToEncryptPwd_filename, codiceRegioneIntestatarioCredenziali, codiceAslIntestatarioCredenziali);

                WebServiceConfig authConfig = new WebServiceConfig();
                authConfig.WSUrl = url;
                // A password change uses one address for both the service endpoint and the
                // security endpoint.
                authConfig.SecurityUrl = url;
                authConfig.SecurityVersion = SoapVersion.Soap10;
                SamlClient authClient = new SamlClient(authConfig);
                authClient.DelegateLog = _delegateLog;
                authClient.DelegateLogRequest = _delegateLogRequest;
                authClient.DelegateLogResponse = _delegateLogResponse;

                // Unlike GetSamlAssertion, the proxy is used whenever a proxy server name is
                // given.
                if (!String.IsNullOrEmpty(proxyServer))
                {
                    authClient.ProxyServer = proxyServer;
                    authClient.ProxyUsername = proxyUsername;
                    authClient.ProxyPassword = proxyPassword;
                }

                // The nonce is built from local ticks, as in GetSamlAssertion.
                string nonce = DateTime.Now.Ticks.ToString();
                DateTime timeSyncServer = Utility.SoapClient.SoapBaseClient.time_sync2("");

                // Order matters here: the encryption certificate comes first, then the client
                // certificate.
                authClient.UpdatePassword(certificateToEncryptPwd, cert, username, nonce, oldPassword, newPassword, timeSyncServer, SOAP_ACTION_UPDATE_PASSWORD);
            }
            catch (Exception e)
            {
                Log(MethodBase.GetCurrentMethod().Name, e.Message, Utility.Tools.ErrorLevelTypes.Error, _delegateLog);
                // A bare throw keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Starts from built-in defaults and overlays the mw_gate\projectId resource for the region
        /// and ASL; when the resource is missing, every default stays, and that leaves SAML off.
        /// </summary>
        public static RegValuesForGetSamlAssertion LoadConfigurationForGetSamlAssertion(string projectId, string codiceRegione, string codiceAsl, SoapBaseClient.LogFunction _delegateLog = null)
        {
            var values = new RegValuesForGetSamlAssertion();
            values.Url = "https://access.bit4id.org:8006/ws"; // valori applicazione Sogei
            values.SecurityUrl = "https://access.bit4id.org:8006/ws"; // valori applicazione Sogei
            // Throws at once when the default certificate is not found, even if cert_file would
            // replace it later.
            values.CertificateToEncryptPassword = DAO.Sylenor.ManagerProxy.getInstance().CertManager.getResourceForAsl("SOGEI\\cert.cer", codiceRegione, codiceAsl);
            if (values.CertificateToEncryptPassword == null)
                throw new Exception("AUTENTICAZIONE FALLITA: certificato non trovato (\"SOGEI\\cert.cer\"), impossibile effettuare la richiesta del token SAML");


            values.UseSAMLAuth = false;
            values.UseTestValues = false;

            Dictionary<string, object> rd = DAO.Sylenor.ManagerProxy.getInstance().PropertiesManager.getResource("mw_gate\\" + projectId, codiceRegione, codiceAsl);

            string tmp = null;
            if (rd != null)
            {
                // Each key overrides its default only when it is present and non-empty; every
                // value is cast to string.
                if ((rd.ContainsKey("url")) && (!String.IsNullOrEmpty(tmp = (string)rd["url"])))
                    values.Url = tmp;

                if ((rd.ContainsKey("security_url")) && (!String.IsNullOrEmpty(tmp = (string)rd["security_url"])))
                    values.SecurityUrl = tmp;

                if ((rd.ContainsKey("cert_file")) && (!String.IsNullOrEmpty(tmp = (string)rd["cert_file"])))
                    values.CertificateToEncryptPassword = DAO.Sylenor.ManagerProxy.getInstance().CertManager.getResourceForAsl(tmp, codiceRegione, codiceAsl);
                if (values.CertificateToEncryptPassword == null)
                    throw new Exception("AUTENTICAZIONE FALLITA: certificato non trovato (\"" + tmp + "\"), impossibile effettuare la richiesta del token SAML");

                Log(MethodBase.GetCurrentMethod().Name, "Cert Serial number " + values.CertificateToEncryptPassword.SerialNumber, Utility.Tools.ErrorLevelTypes.Info, _delegateLog);
                if ((rd.ContainsKey("application_id")) && (!String.IsNullOrEmpty(tmp = (string)rd["application_id"])))
                    values.ApplicationId = tmp;

                if ((rd.ContainsKey("user_cli_auth")) && (!String.IsNullOrEmpty(tmp = (string)rd["user_cli_auth"])))
                    values.UserClientAuthentication = tmp;

                // Only the exact string "1" turns SAML on; "true" or "yes" leave it off.
                if ((rd.ContainsKey("use_saml_auth")) && (!String.IsNullOrEmpty(tmp = (string)rd["use_saml_auth"])))
                    values.UseSAMLAuth = "1".Equals(tmp);

                if ((rd.ContainsKey("sp_name_qual")) && (!String.IsNullOrEmpty(tmp = (string)rd["sp_name_qual"])))
                    values.SPNameQualifier = tmp;

                // For example, "30" gives 30; text that is not a whole number throws, is logged
                // and rethrown, so one bad value makes GetSamlAssertion fail.
                if ((rd.ContainsKey("auth_valid_min")) && (!String.IsNullOrEmpty(tmp = (string)rd["auth_valid_min"])))
                {
                    try
                    {
                        values.AuthenticationValidMinutes = Convert.ToInt32(tmp);
                    }
                    catch (Exception e)
                    {
                        Log(MethodBase.GetCurrentMethod().Name, "parameter fail " + e.Message + values.CertificateToEncryptPassword.SerialNumber, Utility.Tools.ErrorLevelTypes.Error, _delegateLog);
                        throw;
                    }
                }
                   
                // Test values, including request_context, are read only when use_test_values is
                // exactly "1".
                if ((rd.ContainsKey("use_test_values")) && (!String.IsNullOrEmpty(tmp = (string)rd["use_test_values"])))
                    values.UseTestValues = "1".Equals(tmp);

                if (values.UseTestValues)
                {
                    if ((rd.ContainsKey("test_issuer")) && (!String.IsNullOrEmpty(tmp = (string)rd["test_issuer"])))
                        values.TestIssuer = tmp;

                    if ((rd.ContainsKey("test_patientid")) && (!String.IsNullOrEmpty(tmp = (string)rd["test_patientid"])))
                        values.TestPatientId = tmp;


                    if ((rd.ContainsKey("test_subject")) && (!String.IsNullOrEmpty(tmp = (string)rd["test_subject"])))
                        values.TestSubject = tmp;

                    if ((rd.ContainsKey("test_audiencerestriction")) && (!String.IsNullOrEmpty(tmp = (string)rd["test_audiencerestriction"])))
                        values.TestAudienceRestriction = tmp;

                    if ((rd.ContainsKey("request_context")) && (!String.IsNullOrEmpty(tmp = (string)rd["request_context"])))
                        values.RequestContext = tmp;
                }
            }

            return values;
        }

        /// <summary>
        /// Returns the password_renew_url override, or an empty string when the resource or the key
        /// is missing or empty; UpdatePassword treats an empty string as no override.
        /// </summary>
        public static string LoadConfigurationForUpdatePassword(string projectId, string codiceRegione, string codiceAsl, SoapBaseClient.LogFunction _delegateLog = null)
        {
            var calcUrl = String.Empty;
            Dictionary<string, object> rd = DAO.Sylenor.ManagerProxy.getInstance().PropertiesManager.getResource("mw_gate\\" + projectId, codiceRegione, codiceAsl);
            string tmp = null;
            if (rd != null)
            {
                string registryKey = "password_renew_url";
                if ((rd.ContainsKey(registryKey)) && (!String.IsNullOrEmpty(tmp = (string)rd[registryKey])))
                {
                    calcUrl = tmp;

                    Log(MethodBase.GetCurrentMethod().Name, "Url for update password from registry: mw_gate\\" + projectId + "\\" + registryKey + " = " + calcUrl, Utility.Tools.ErrorLevelTypes.Remark, _delegateLog);
                }
            }
            return calcUrl;
        }

        /// <summary>
        /// A serial number stored in PDS\projectId\_aut.tmp under the application directory picks
        /// the client certificate from the store; without one, the user picks it in a dialog.
        /// </summary>
        public static X509Certificate2 GetX509Certificate(string projectId, SoapBaseClient.LogFunction _delegateLog = null)
        {
            X509Certificate2 cert = null;
            string certSerialNumber = String.Empty;
            // Read here, and written after the dialog picks a certificate.
            string fileTemp = null;
            try
            {
                // Errors here are only logged: certSerialNumber stays empty and the dialog path
                // runs instead.
                fileTemp = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.Combine("PDS\\" + projectId, "_aut.tmp"));
                FileInfo fi = new FileInfo(fileTemp);
                if (fi.Exists)
                {
                    // The file content is used as the serial number exactly as read.
                    certSerialNumber = File.ReadAllText(fileTemp);
                }
            }
            catch (Exception e)
            {
                Log(MethodBase.GetCurrentMethod().Name, "Failed to read Serial Number: " + e.Message, Utility.Tools.ErrorLevelTypes.Error, _delegateLog);
            }

            try
            {
                if (!String.IsNullOrEmpty(certSerialNumber))
                {
                    // Looks the certificate up by serial number; no dialog is shown on this path.
                    cert = DAO.Sylenor.ManagerProxy.getInstance().CertManager.getResourceFromStore(certSerialNumber);
                }
                else
                { 
                    cert = CertificateManager.GetCertificateWithGui(enTipoCertificato.ClientAuth);
                    // The serial is saved only when the dialog returns a certificate that has a
                    // serial; otherwise nothing is saved and the next call asks again.
                    if ((cert != null) && (!String.IsNullOrEmpty(cert.SerialNumber)))
                    {
                        Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.Combine("PDS", projectId)));
                        File.WriteAllText(fileTemp, cert.SerialNumber);
                    }
                }

                Log(MethodBase.GetCurrentMethod().Name, "Serial number is " + (cert != null ? cert.SerialNumber : String.Empty) + " and certificate was " + (cert != null).ToString() + " loaded", Utility.Tools.ErrorLevelTypes.Info, _delegateLog);
            }
            catch (Exception e)
            {
                // Errors from the store lookup or the dialog are logged and rethrown.
                Log(MethodBase.GetCurrentMethod().Name, "Failed to read certificate: " + e.Message, Utility.Tools.ErrorLevelTypes.Error, _delegateLog);
                throw e;
            }

            // Can be null when no certificate was found or picked.
            return cert;

        }


        /// <summary>
        /// Reads the region-level ntp_url and returns null, not an empty string, when it is unset.
        /// </summary>
        public static string ReadSyncServer(string projectId, string codiceRegione)
        {
            string timeSyncServer = null;
            string tmp = (string)DAO.Sylenor.ManagerProxy.getInstance().PropertiesManager.getResourceForRegion(@"mw_gate\" + projectId, "ntp_url", codiceRegione);
            if (!string.IsNullOrEmpty(tmp))
                timeSyncServer = tmp;
            
            return timeSyncServer;
        }
    }
}
