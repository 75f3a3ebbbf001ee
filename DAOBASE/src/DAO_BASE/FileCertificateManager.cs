/*
 * Supplies X509 certificates either from files relative to the application base directory or, by
 * serial number, from the current user's personal store. The region and nation lookups forward to
 * getResourceForAsl with nulls, and that method ignores region and asl, so every level resolves to
 * the same file. remove and add report success without changing anything.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using log4net;

namespace DAO_BASE
{
	class FileCertificateManager : Elvetia.Sylenor.Contract.ICertificateManager
	{
        /// <summary>
        /// A single logger is shared by all instances and records missing files and store lookups.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(FileCertificateManager));

		public FileCertificateManager()
		{
		}

        // ************************************************************************
        // public methods
        // ************************************************************************

        public X509Certificate2 getResourceForRegion(string keyName, string region)
        {
            return getResourceForAsl(keyName, region, null);
        }

        public X509Certificate2 getResourceForNation(string keyName)
        {
            return getResourceForAsl(keyName, null, null);
        }

        public X509Certificate2 getResourceForAsl(string keyName, string region, string asl)
        {
            // build the filename complete path.
            string certificateFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, keyName);

            // gets the certificate
            if (File.Exists(certificateFile) == false)
            {
                // A missing file is logged and returns null instead of throwing. Errors from
                // loading an existing file are not caught here.
                logger.Warn("File not found " + certificateFile);
                return null;
            }

            return new X509Certificate2(certificateFile);
        }

        public bool remove(string keyName, string region, string asl)
        {
            return true;
        }

        public bool add(string keyName, string region, string asl, X509Certificate2 value, bool replace = false)
        {
            return true;
        }

        public X509Certificate2 getResourceFromStore(string SerialNumber)
        {
            // Looks only in the current user's personal store, opened read-only.
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);

            // Passing false for validOnly means expired or untrusted certificates match as well.
            X509Certificate2Collection col = store.Certificates.Find(X509FindType.FindBySerialNumber, SerialNumber, false);

            X509Certificate2 cert = null;
            if (col.Count > 0)
            {
                // When several certificates share the serial number, the first one is returned.
                X509Certificate2Enumerator en = col.GetEnumerator();
                en.MoveNext();
                cert = en.Current;

                logger.Info("Found " + cert.SerialNumber + " " + cert.FriendlyName);
            }
            else
            {
                logger.Warn("Not Found " + SerialNumber);
            }

            store.Close();
 
            return cert;
        }
    }
}
