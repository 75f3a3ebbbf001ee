/*
 * Fetches the region's certificates and service settings through the shared ManagerProxy, always
 * passing the same fixed region code.
 */
using Elvetia.Sylenor.Contract;
using System.Security.Cryptography.X509Certificates;

namespace DAO.Sylenor
{
    public static class PiemonteUtility
    {
        public static readonly string PIEMONTE_REGION_CODE = "010";

        /// <summary>
        /// Tries the first certificate path and falls back to the second only when the first
        /// returns null.
        /// </summary>
        public static X509Certificate2 GetSSLCertificateName()
        {
            X509Certificate2 cert = ManagerProxy.getInstance().CertManager.getResourceForRegion(@"cert\SIRPE\CASistemaPiemonte.cer", PIEMONTE_REGION_CODE);
            if(cert != null)
                return cert;
            else
                return ManagerProxy.getInstance().CertManager.getResourceForRegion(@"cert\SIRPE\svc-sanita-internet.reteunitaria.piemonte.it.crt", PIEMONTE_REGION_CODE);
        }

        /// <summary>
        /// Same fallback pattern: the second certificate is requested only when the first lookup
        /// yields null.
        /// </summary>
        public static X509Certificate2 GetCriptoCertificateName()
        {
            X509Certificate2 cert = ManagerProxy.getInstance().CertManager.getResourceForRegion(@"cert\SIRPE\SIRPE_TEST_publicKey.cer", PIEMONTE_REGION_CODE);
            if (cert != null)
                return cert;
            else
                return ManagerProxy.getInstance().CertManager.getResourceForRegion(@"cert\SIRPE\REL_PROD_PUBKEY.cer", PIEMONTE_REGION_CODE);
        }
        
        /// <summary>
        /// Looks up RegStr under the "mw_gate" section for this region. A missing value becomes an
        /// empty string, while a value that is not a string becomes null through the "as" cast.
        /// </summary>
        public static string UrlFromRegistry(string RegStr)
        {            
            object registryVal = ManagerProxy.getInstance().PropertiesManager.getResourceForRegion("mw_gate", RegStr, PIEMONTE_REGION_CODE);
            if (registryVal == null)
            {
                return string.Empty;
            }
            else
                return registryVal as string;
        }
    }

}
