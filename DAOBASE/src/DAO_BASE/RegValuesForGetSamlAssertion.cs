/*
 * Holds, with no logic or validation, the settings for requesting a SAML token: service URLs, a
 * certificate for encrypting the password, on/off switches, identifiers, a validity in minutes and
 * test values.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace DAO_BASE
{
    /// <summary>
    /// Valori di configurazione letti da mw_gate\projectId per la richiesta del token SAML
    /// </summary>
    public class RegValuesForGetSamlAssertion
    {
        public string Url { get; set; }
        public string SecurityUrl { get; set; }
        public X509Certificate2 CertificateToEncryptPassword { get; set; }
        public bool UseSAMLAuth { get; set; }
        public bool UseTestValues { get; set; }
        public string ApplicationId { get; set; }
        public string UserClientAuthentication { get; set; }
        public string SPNameQualifier { get; set; }
        /// <summary>
        /// Stays 0 when not assigned, since the class sets no defaults.
        /// </summary>
        public int AuthenticationValidMinutes { get; set; }
        public string TestIssuer { get; set; }
        public string TestPatientId { get; set; }
        public string TestSubject { get; set; }
        public string TestAudienceRestriction { get; set; }
        public string RequestContext { get; set; }
    }
}
