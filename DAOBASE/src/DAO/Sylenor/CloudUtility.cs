/*
 * Reads nation-level cloud and sync settings and falls back to built-in defaults when a value is
 * missing or cannot be parsed; it also builds the cloud service URL from scheme, host and an
 * optional port. Flags go through Boolean.TryParse, so only "true" or "false", in any letter case,
 * count.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Utility;
using Utility.SoapClient;
using DAO.Sylenor;

namespace DAO.Sylenor
{
    public class CloudUtility
    {

        public static string GetCloudUrl(bool useHttps, string baseUrl, string portNumber)
        {
            string url = useHttps ? "https://" : "http://";
            url += baseUrl;

            if (!string.IsNullOrEmpty(portNumber))
            {
                url += ":";
                url += portNumber;
            }

            return url;

        }

        /// <summary>
        /// Each out value comes from its own setting; a null or unparsable flag takes its default,
        /// which is false for Enabled but true for UseHttps.
        /// </summary>
        public static void ReadCloudProperties(out string CLOUD_Endpoint, out string CLOUD_Port, out bool CLOUD_Enabled, out bool CLOUD_UseHttps)
        {

            string tmp = null;

            CLOUD_Endpoint = (string)ManagerProxy.getInstance().PropertiesManager.getResourceForNation("", "CLOUD_Endpoint");
            if (String.IsNullOrEmpty(CLOUD_Endpoint))
            {
                CLOUD_Endpoint = "api.cloud-service.example";
            }

            CLOUD_Port = (string)ManagerProxy.getInstance().PropertiesManager.getResourceForNation("", "CLOUD_Port");
            if (String.IsNullOrEmpty(CLOUD_Port))
            {
                // With an empty port, GetCloudUrl adds no port to the URL.
                CLOUD_Port = "";
            }

            tmp = (string)ManagerProxy.getInstance().PropertiesManager.getResourceForNation("", "CLOUD_Enabled");
            if (!Boolean.TryParse(tmp, out CLOUD_Enabled))
            {
                CLOUD_Enabled = false;
            }

            tmp = (string)ManagerProxy.getInstance().PropertiesManager.getResourceForNation("", "CLOUD_UseHttps");
            if (!Boolean.TryParse(tmp, out CLOUD_UseHttps))
            {
                CLOUD_UseHttps = true;
            }
        }
    }

    public class SyncUtility
    {
        /// <summary>
        /// A missing or non-boolean SYNC_Enabled counts as false.
        /// </summary>
        public static void ReadSyncProperties(out bool SYNC_Enabled)
        {
            string tmp = null;

            tmp = (string)ManagerProxy.getInstance().PropertiesManager.getResourceForNation("", "SYNC_Enabled");
            if (!Boolean.TryParse(tmp, out SYNC_Enabled))
            {
                SYNC_Enabled = false;
            }
        }

        /// <summary>
        /// Reads the same CLOUD_Enabled setting as CloudUtility.ReadCloudProperties, with the same
        /// default of false.
        /// </summary>
        public static void ReadCloudProperties(out bool Cloud_Enabled)
        {
            string tmp = null;

            tmp = (string)ManagerProxy.getInstance().PropertiesManager.getResourceForNation("", "CLOUD_Enabled");
            if (!Boolean.TryParse(tmp, out Cloud_Enabled))
            {
                Cloud_Enabled = false;
            }
        }
    }
}
