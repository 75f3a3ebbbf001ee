// Stand-in for the outside library Utility (Utility.dll): the SOAP client types used by DAOBASE.
// The SAML gateway is a sign-in service and is not rebuilt: SamlClient builds the token from its inputs
// (user, validity minutes, context) on this machine and never calls the configured addresses.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;

namespace Utility.SoapClient
{
    public enum SoapVersion
    {
        Soap10,
        Soap12
    }

    public class WebServiceConfig
    {
        public string WSUrl { get; set; }
        public string SecurityUrl { get; set; }
        public SoapVersion SecurityVersion { get; set; }
    }

    public class AuthenticationData
    {
        public string Nonce { get; set; }
        public string RequestContext { get; set; }
        public string SPProvidedID { get; set; }
        public string Issuer { get; set; }
        public string Subject { get; set; }
        public string ApplicationId { get; set; }
        public string AudienceRestriction { get; set; }
        public string SPNameQualifier { get; set; }
        public string UserClientAuthentication { get; set; }
        public int ValidMinutes { get; set; }
    }

    public class SoapSecurityToken
    {
        public string Username { get; set; }
        public DateTime Created { get; set; }
        public DateTime Expires { get; set; }
        public string Assertion { get; set; }
        public string ValueType { get; set; }
        public string RequestContext { get; set; }

        public bool isValid(string context, DateTime now)
        {
            return RequestContext == context && Created <= now && now < Expires;
        }
    }

    public class SoapBaseClient
    {
        public delegate void LogFunction(string function, string message, Utility.Tools.ErrorLevelTypes level);
        public delegate void LogRequestFunction(string function, string request);
        public delegate void LogResponseFunction(string function, string response);

        public LogFunction DelegateLog { get; set; }
        public LogRequestFunction DelegateLogRequest { get; set; }
        public LogResponseFunction DelegateLogResponse { get; set; }
        public string ProxyServer { get; set; }
        public string ProxyUsername { get; set; }
        public string ProxyPassword { get; set; }

        /// <summary>L'ora del server NTP indicato (SNTP); senza server, l'ora locale.</summary>
        public static DateTime time_sync2(string ntpServer)
        {
            if (string.IsNullOrEmpty(ntpServer))
                return DateTime.Now;
            byte[] packet = new byte[48];
            packet[0] = 0x1B;
            using (UdpClient udp = new UdpClient())
            {
                udp.Client.ReceiveTimeout = 3000;
                udp.Connect(ntpServer, 123);
                udp.Send(packet, packet.Length);
                IPEndPoint remote = null;
                packet = udp.Receive(ref remote);
            }
            ulong seconds = (ulong)packet[40] << 24 | (ulong)packet[41] << 16 | (ulong)packet[42] << 8 | packet[43];
            return new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds).ToLocalTime();
        }
    }

    public class SamlClient : SoapBaseClient
    {
        static readonly Dictionary<string, string> passwords = new Dictionary<string, string>();
        readonly WebServiceConfig config;

        public SamlClient(WebServiceConfig config)
        {
            this.config = config;
        }

        public SoapSecurityToken GetSamlAssertion(string user, string pwd, AuthenticationData auth, X509Certificate2 certToEncryptPwd,
            X509Certificate2 clientCert, string timeSyncServer, string soapAction)
        {
            string known;
            lock (passwords)
                if (string.IsNullOrEmpty(user) || passwords.TryGetValue(user, out known) && known != pwd)
                    throw new UnauthorizedAccessException("credenziali non valide per " + user);
            DateTime now = time_sync2(timeSyncServer);
            string assertion = "<saml2:Assertion xmlns:saml2=\"urn:oasis:names:tc:SAML:2.0:assertion\" ID=\"_" + Guid.NewGuid().ToString("N") + "\" IssueInstant=\"" + now.ToUniversalTime().ToString("s") + "Z\">"
                + "<saml2:Issuer>" + Escape(auth.Issuer) + "</saml2:Issuer><saml2:Subject><saml2:NameID SPNameQualifier=\"" + Escape(auth.SPNameQualifier) + "\">" + Escape(auth.Subject ?? user) + "</saml2:NameID></saml2:Subject>"
                + "<saml2:Conditions NotOnOrAfter=\"" + now.AddMinutes(auth.ValidMinutes).ToUniversalTime().ToString("s") + "Z\"><saml2:AudienceRestriction><saml2:Audience>" + Escape(auth.AudienceRestriction) + "</saml2:Audience></saml2:AudienceRestriction></saml2:Conditions>"
                + "<saml2:AttributeStatement><saml2:Attribute Name=\"RequestContext\"><saml2:AttributeValue>" + Escape(auth.RequestContext) + "</saml2:AttributeValue></saml2:Attribute>"
                + "<saml2:Attribute Name=\"ApplicationId\"><saml2:AttributeValue>" + Escape(auth.ApplicationId) + "</saml2:AttributeValue></saml2:Attribute></saml2:AttributeStatement></saml2:Assertion>";
            return new SoapSecurityToken
            {
                Username = user,
                Created = now,
                Expires = now.AddMinutes(auth.ValidMinutes),
                Assertion = assertion,
                ValueType = "http://docs.oasis-open.org/wss/oasis-wss-saml-token-profile-1.1#SAMLV2.0",
                RequestContext = auth.RequestContext
            };
        }

        /// <summary>Cambia la password dell'utente: vale la nuova da qui in poi, se la vecchia è quella in uso.</summary>
        public void UpdatePassword(X509Certificate2 certToEncryptPwd, X509Certificate2 clientCert, string user, string nonce, string oldPwd, string newPwd,
            DateTime timeSync, string soapAction)
        {
            lock (passwords)
            {
                string known;
                if (passwords.TryGetValue(user, out known) && known != oldPwd)
                    throw new UnauthorizedAccessException("vecchia password errata per " + user);
                passwords[user] = newPwd;
            }
        }

        static string Escape(string text)
        {
            return System.Security.SecurityElement.Escape(text ?? string.Empty);
        }
    }

    public enum enTipoCertificato
    {
        ClientAuth
    }

    public static class CertificateManager
    {
        /// <summary>Il primo certificato personale valido con chiave privata per l'autenticazione client (senza finestra di scelta).</summary>
        public static X509Certificate2 GetCertificateWithGui(enTipoCertificato tipo)
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                foreach (X509Certificate2 cert in store.Certificates.Find(X509FindType.FindByTimeValid, DateTime.Now, false))
                    if (cert.HasPrivateKey)
                        return cert;
                return null;
            }
            finally
            {
                store.Close();
            }
        }
    }
}
