/*
 * Tests the data-access base layer: settings read from a registry, cloud and sync flags,
 * stylesheet lookup and transformation, SAML assertion caching and password change, token expiry,
 * request/response logging and mail sending, then DaoTools against a database. Before any test
 * runs, the module initializer points the registry at a new temporary folder, so settings written
 * by one test persist for the rest of the process. DaoBaseTests reaches every service through the
 * ManagerProxy.getInstance() managers. DaoBaseHostTests opens a new database file in its
 * constructor, publishes the connection in Globals.Sylenor and deletes the file in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using DAO.Sylenor;
using DAO_BASE;
using Elvetia.Queue.Consumer;
using Xunit;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Declares the attribute under the namespace and name the C# compiler looks for, so
    /// [ModuleInitializer] compiles even on a target framework whose library lacks the type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute { }
}

namespace CregManagerApp.Tests
{
    /// <summary>
    /// Holds the module initializer, which runs once when the test assembly is loaded, before any
    /// test touches the registry.
    /// </summary>
    static class AmbienteTest
    {
        /// <summary>Mono legge MONO_REGISTRY_PATH al primo uso del registro: i test usano un registro tutto loro, in una cartella temporanea.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Inizializza()
        {
            // Sets the variable only when it is unset, so a path given from outside the run is
            // kept; the Guid in "N" format (32 hex digits, no dashes) gives each run its own
            // folder.
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "creg_reg_" + Guid.NewGuid().ToString("N")));
        }
    }

    /// <summary>
    /// Tests that need no database: each works through ManagerProxy's managers and the registry
    /// prepared by AmbienteTest.
    /// </summary>
    public class DaoBaseTests
    {
        /// <summary>
        /// Asks ManagerProxy for the properties manager on every use; tests write through its
        /// setResourceForNation or setResourceForRegion and read back through getResource.
        /// </summary>
        static Elvetia.Sylenor.Contract.IPropertiesManager Registro { get { return ManagerProxy.getInstance().PropertiesManager; } }

        [Fact]
        public void PiemonteLeggeUrlECertificatiDelleImpostazioni()
        {
            // Before anything is written, UrlFromRegistry gives an empty string rather than null,
            // while getResource on a section that does not exist gives null.
            Assert.Equal("", PiemonteUtility.UrlFromRegistry("sirpe_url"));
            Assert.Null(Registro.getResource(@"mw_gate\NESSUNO", "010", null));

            // A region-scoped write with region code "010" is what UrlFromRegistry then finds; the
            // same value also appears in the dictionary getResource returns for the mw_gate
            // section with no region or default given.
            Assert.True(Registro.setResourceForRegion("mw_gate", "sirpe_url", "010", "https://127.0.0.1:8443/sirpe"));
            Assert.Equal("https://127.0.0.1:8443/sirpe", PiemonteUtility.UrlFromRegistry("sirpe_url"));
            Assert.Equal("https://127.0.0.1:8443/sirpe", Registro.getResource("mw_gate", null, null)["sirpe_url"]);

            // il certificato di test manca: vale quello di produzione; nessuno dei due certificati SSL c'è
            Assert.Equal("CN=gateway-prova", PiemonteUtility.GetCriptoCertificateName().Subject);
            Assert.Null(PiemonteUtility.GetSSLCertificateName());
        }

        [Fact]
        public void CloudUtilityConESenzaImpostazioni()
        {
            // Before any cloud setting is written, GetCloudUrl falls back to a default HTTPS
            // address and the cloud flag reads false.
            string endpoint, port; bool enabled, https, sync;
            CloudUtility.ReadCloudProperties(out endpoint, out port, out enabled, out https);
            Assert.Equal("https://api.cloud-service.example", CloudUtility.GetCloudUrl(https, endpoint, port));
            Assert.False(enabled);

            // Nation-level entries in the section with an empty name; every value is a string and
            // is parsed by the reader that uses it.
            Registro.setResourceForNation("", "CLOUD_Endpoint", "127.0.0.1");
            Registro.setResourceForNation("", "CLOUD_Port", "8080");
            Registro.setResourceForNation("", "CLOUD_Enabled", "True");
            Registro.setResourceForNation("", "CLOUD_UseHttps", "false");
            Registro.setResourceForNation("", "SYNC_Enabled", "si");
            CloudUtility.ReadCloudProperties(out endpoint, out port, out enabled, out https);
            Assert.Equal("http://127.0.0.1:8080", CloudUtility.GetCloudUrl(https, endpoint, port));
            // SyncUtility has its own reader for the cloud flag, and it reads the same "True" as
            // enabled.
            SyncUtility.ReadCloudProperties(out enabled);
            Assert.True(enabled);
            // SYNC_Enabled was written as "si", which this reader does not take as true.
            SyncUtility.ReadSyncProperties(out sync);
            Assert.False(sync);
        }

        [Fact]
        public void XsltDelProgrammaDallaCartellaXslt()
        {
            // A stylesheet name that is not found yields string.Empty, not null and not an
            // exception.
            Assert.Equal(string.Empty, ManagerProxy.getInstance().XsltManager.getResource("manca.xsl"));
            Assert.Contains("xsl:stylesheet", ManagerProxy.getInstance().XsltManager.getResource("MW_RICHIESTE_to_ACCERTAMENTI.xsl"));

            XmlDocument ricetta = new XmlDocument();
            // Minimal input: one IMPEGNATIVA carrying id_aggiuntivo and an empty
            // Elenco_prescrizioni_accertamenti.
            ricetta.LoadXml("<Publ_Impegnativa><Elenco_impegnative><IMPEGNATIVA id_aggiuntivo='X'/></Elenco_impegnative><Elenco_prescrizioni_accertamenti/></Publ_Impegnativa>");
            XmlDocument uscita = DaoTools.XsltTransform(ricetta, "MW_RICHIESTE_to_ACCERTAMENTI.xsl");
            // The transform copies the IMPEGNATIVA attribute through unchanged, while the empty
            // prescriptions list is left out of the output altogether.
            Assert.Equal("X", uscita.SelectSingleNode("/Publ_Impegnativa/Elenco_impegnative/IMPEGNATIVA/@id_aggiuntivo").Value);
            Assert.Null(uscita.SelectSingleNode("//Elenco_prescrizioni_accertamenti"));
        }

        [Fact]
        public void SamlAssertionRiusataDallaCacheEPasswordCambiata()
        {
            // SAML on for the DOGE section, both URLs on a local port, and auth_valid_min of 30,
            // which fixes the assertion's lifetime.
            Registro.setResourceForNation(@"mw_gate\DOGE", "use_saml_auth", "1");
            Registro.setResourceForNation(@"mw_gate\DOGE", "url", "https://127.0.0.1:8006/ws");
            Registro.setResourceForNation(@"mw_gate\DOGE", "security_url", "https://127.0.0.1:8006/ws");
            Registro.setResourceForNation(@"mw_gate\DOGE", "auth_valid_min", "30");
            Beans.User intestatario = new Beans.User { CodiceFiscale = "RSSMRA70A01H501U", CodiceRegione = "050", CodiceAsl = "116", IdMw = new Beans.IdMwUser("0000001") };
            Beans.Credenziali credenziali = new Beans.Credenziali { Username = "rossi", Password = "vecchia" };

            var primo = SoapConfigurationManager.GetSamlAssertion("DOGE", "C.1.1", "BNCLGU80A01L219X", credenziali, intestatario);
            Assert.Contains("BNCLGU80A01L219X", primo.Assertion);
            // auth_valid_min "30" makes Expires exactly Created plus 30 minutes.
            Assert.Equal(primo.Created.AddMinutes(30), primo.Expires);
            // Identical arguments return the cached object itself; changing only the second
            // argument from "C.1.1" to "C.1.2" builds a new assertion, so that argument is part of
            // the cache key.
            Assert.Same(primo, SoapConfigurationManager.GetSamlAssertion("DOGE", "C.1.1", "BNCLGU80A01L219X", credenziali, intestatario));
            Assert.NotSame(primo, SoapConfigurationManager.GetSamlAssertion("DOGE", "C.1.2", "BNCLGU80A01L219X", credenziali, intestatario));

            // The first change from "vecchia" to "nuova" succeeds; a second attempt that still
            // presents "vecchia" as the current password throws UnauthorizedAccessException.
            SoapConfigurationManager.UpdatePassword("DOGE", "https://127.0.0.1:8006/ws", "", "rossi", "vecchia", "nuova", "050", "116", null, null, null);
            Assert.Throws<UnauthorizedAccessException>(() => SoapConfigurationManager.UpdatePassword("DOGE", "https://127.0.0.1:8006/ws", "", "rossi", "vecchia", "altra", "050", "116", null, null, null));

            // a cert_file that is not found stops the request with its name, not a null reference
            Registro.setResourceForNation(@"mw_gate\SENZACERT", "cert_file", @"MANCANTE\cert.cer");
            // Assert.Throws<Exception> passes only when the thrown type is exactly Exception, not
            // a subclass.
            Assert.Contains("MANCANTE", Assert.Throws<Exception>(() => SoapConfigurationManager.GetSamlAssertion("SENZACERT", "C.1.1", "BNCLGU80A01L219X", credenziali, intestatario)).Message);
        }

        [Fact]
        public void PrimoAccessoSamlSalvaIlSerialeDelCertificatoClienteERilegge()
        {
            // certmgr puts the certificate and its private key in Mono's personal store, where the sign-in picks it
            string pfx = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "medico.pfx"), pds = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PDS");
            // Loaded with the same empty password as the import, so its SerialNumber can be
            // compared with the saved file and the certificate removed from the store afterwards.
            var cert = new X509Certificate2(pfx, "");
            // WaitForExit makes the import finish before the sign-in searches the store for the
            // certificate.
            Process.Start("certmgr", "-add -c -p \"\" My " + pfx).WaitForExit();
            Registro.setResourceForNation(@"mw_gate\LIGURIA", "use_saml_auth", "1");
            Beans.User intestatario = new Beans.User { CodiceFiscale = "RSSMRA70A01H501U", CodiceRegione = "070", CodiceAsl = "101", IdMw = new Beans.IdMwUser("0000001") };
            Beans.Credenziali credenziali = new Beans.Credenziali { Username = "verdi", Password = "segreta" };
            // Kept so the finally block can restore the working folder the test moves.
            string cartellaDiLavoro = Environment.CurrentDirectory;
            try
            {
                // the serial goes beside the program, where it is read, whatever the working folder
                Environment.CurrentDirectory = Path.GetTempPath();
                Assert.NotNull(SoapConfigurationManager.GetSamlAssertion("LIGURIA", "C.1.1", "BNCLGU80A01L219X", credenziali, intestatario));
                // The serial is stored as plain text in PDS\LIGURIA\_aut.tmp under the program's
                // base folder, not under the temporary working folder.
                Assert.Equal(cert.SerialNumber, File.ReadAllText(Path.Combine(pds, "LIGURIA", "_aut.tmp")));
                // A second request with another second argument cannot come from the assertion
                // cache, so it must sign in again and reread the saved serial.
                Assert.NotNull(SoapConfigurationManager.GetSamlAssertion("LIGURIA", "C.1.2", "BNCLGU80A01L219X", credenziali, intestatario));
            }
            finally
            {
                Environment.CurrentDirectory = cartellaDiLavoro;
                // Takes the imported certificate out of the current user's personal store and
                // deletes PDS, so the next run starts with no certificate and no saved serial.
                var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadWrite);
                store.Remove(cert);
                store.Close();
                if (Directory.Exists(pds))
                    Directory.Delete(pds, true);
            }
        }

        [Fact]
        public void TokenScadutoNonPiuRestituito()
        {
            MemoryTokenManager tokens = new MemoryTokenManager();
            // Stored under the key and fiscal code with an expiry 30 minutes ahead, so GetToken
            // still returns it.
            tokens.PutToken("valido", "secToken_DOGE_C.1.1", "RSSMRA70A01H501U", DateTime.Now.AddMinutes(30));
            Assert.Equal("valido", tokens.GetToken<string>("secToken_DOGE_C.1.1", "RSSMRA70A01H501U"));
            // A second put with the same key and fiscal code replaces the first; its expiry is
            // already a minute past, so GetToken returns null instead of either value.
            tokens.PutToken("scaduto", "secToken_DOGE_C.1.1", "RSSMRA70A01H501U", DateTime.Now.AddMinutes(-1));
            Assert.Null(tokens.GetToken<string>("secToken_DOGE_C.1.1", "RSSMRA70A01H501U"));
        }

        [Fact]
        public void LogDiRichiestaERispostaNelleCartelleDelProgetto()
        {
            // il log va in Temp\Log accanto all'eseguibile (qui il testhost): la cartella creata dal test viene tolta
            string temp = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Temp"), log = Path.Combine(temp, "Log");
            // Notes whether Temp existed before the test, so cleanup removes the whole Temp folder
            // only when the test created it and otherwise just Log.
            bool nuova = !Directory.Exists(temp);
            // Turns request and response logging on; the finally block writes "no" back so later
            // tests do not produce log files.
            Registro.setResourceForNation("mw_gate", "debug", "yes");
            try
            {
                // Each call writes into Log\<project>_request or Log\<project>_response, naming
                // the file after the operation with a _request.xml or _response.xml suffix.
                ManagerProxy.getInstance().DebugLogManager.LogRequest("<richiesta/>", "DOGE", "GetAssertion", false);
                ManagerProxy.getInstance().DebugLogManager.LogResponse("<risposta/>", "DOGE", "GetAssertion", false);
                Assert.True(File.Exists(Path.Combine(log, "DOGE_request", "GetAssertion_request.xml")));
                Assert.True(File.Exists(Path.Combine(log, "DOGE_response", "GetAssertion_response.xml")));
            }
            finally
            {
                Registro.setResourceForNation("mw_gate", "debug", "no");
                // Deletes nothing when Log was never created, so a failed write leaves nothing to
                // clean up.
                if (Directory.Exists(log))
                    Directory.Delete(nuova ? temp : log, true);
            }
        }

        [Fact]
        public void MailManagerInviaAlServerSmtpDelleImpostazioni()
        {
            // Port 0 lets the operating system pick a free port, which is read back from
            // LocalEndpoint after Start.
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            // The SMTP responder runs on a pool thread so it can answer while sendEmail runs on
            // the test thread.
            Task<string> ricevuto = Task.Run(() => RiceviMail(server));
            // The mail host comes from the SMTP_HOST environment variable and the port from the
            // smtpMailServerPort setting written next.
            Environment.SetEnvironmentVariable("SMTP_HOST", "127.0.0.1");
            Registro.setResourceForNation("", "smtpMailServerPort", ((IPEndPoint)server.LocalEndpoint).Port.ToString());

            // The attachment is a small in-memory stream holding a PDF header, sent under the name
            // referto.pdf.
            MailManager.sendEmail("studio@medico.it", "paziente@posta.it", "Referto", new MemoryStream(Encoding.ASCII.GetBytes("%PDF-1.4")), "referto.pdf", "In allegato il referto");

            // Waits up to 10 seconds for the client to send QUIT or close the connection; false
            // fails the test instead of letting it hang.
            Assert.True(ricevuto.Wait(10000));
            Assert.Contains("RCPT TO:<paziente@posta.it>", ricevuto.Result);
            Assert.Contains("Subject: Referto", ricevuto.Result);
            Assert.Contains("referto.pdf", ricevuto.Result);
            server.Stop();
        }

        /// <summary>Risponde al dialogo SMTP di un solo client e restituisce comandi e dati ricevuti.</summary>
        static string RiceviMail(TcpListener server)
        {
            // Collects every line received, commands and message body alike, in arrival order.
            StringBuilder ricevuto = new StringBuilder();
            using (TcpClient client = server.AcceptTcpClient())
            using (StreamReader reader = new StreamReader(client.GetStream()))
            using (StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
            {
                // The 220 greeting must come first, because an SMTP client sends nothing until the
                // server has greeted it.
                writer.WriteLine("220 localhost");
                // True between DATA and the line holding a single "."; in that state lines are
                // message content and get no reply.
                bool dati = false;
                // ReadLine returns null once the client closes the connection, which also ends the
                // loop when no QUIT arrives.
                for (string riga = reader.ReadLine(); riga != null; riga = reader.ReadLine())
                {
                    ricevuto.AppendLine(riga);
                    if (dati)
                    {
                        // A line holding only "." ends the message body, and "250 OK" acknowledges
                        // the whole message.
                        if (riga == ".") { dati = false; writer.WriteLine("250 OK"); }
                    }
                    else if (riga.StartsWith("DATA")) { dati = true; writer.WriteLine("354 avanti"); }
                    else if (riga.StartsWith("QUIT")) { writer.WriteLine("221 ciao"); break; }
                    else writer.WriteLine("250 OK");
                }
            }
            // Built after the using blocks have closed the client, so it holds the complete
            // dialogue.
            return ricevuto.ToString();
        }
    }

    /// <summary>I lavori di DaoTools su DAO.Sylenor collegato al programma ospite sostituto, ognuno su un suo nuovo DB.</summary>
    [Collection("SYLENOR_DB")]
    public class DaoBaseHostTests : IDisposable
    {
        /// <summary>
        /// CF_MEDICO followed by NRE is the id extension expected in the CDA and at the end of the
        /// document uniqueId; BIANCHI is the patient id string passed to the connection.
        /// </summary>
        const string CF_MEDICO = "RSSMRA70A01H501U", NRE = "030A012345678901", BIANCHI = "30303030303030303030303030303030303030303031";
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so every test gets its own
        /// connection and its own database file.
        /// </summary>
        readonly DAO.Sylenor.Sylenor sylenor = new DAO.Sylenor.Sylenor();
        readonly string db = Path.Combine(Path.GetTempPath(), "sylenor_" + Guid.NewGuid().ToString("N") + ".db3");

        public DaoBaseHostTests()
        {
            // Set before Connetti so the connection opens this test's file.
            Environment.SetEnvironmentVariable("SYLENOR_DB", db);
            sylenor.Connetti("test", "1", "medico", "medico");
            // Published as the process-wide connection, so code that reads Globals.Sylenor uses
            // this test's database.
            Elvetia.Sylenor.Contract.Globals.Sylenor = sylenor;
        }

        public void Dispose()
        {
            // Disconnects before deleting the file the connection was using.
            sylenor.Disconnetti();
            File.Delete(db);
        }

        static Dictionary<string, QueueParameter> Parametri(string impegnativa, string publ)
        {
            // valori alternates name and value, so i steps by 2 and pairs valori[i] with valori[i
            // + 1]. PublImpegnativa is the XML text encoded as ISO-8859-1 and then Base64; an
            // empty string gives an empty Base64 value.
            var parametri = new Dictionary<string, QueueParameter>();
            string[] valori = { "Servizio", "SATPE", "Nre", NRE, "Progetto", "DOGE", "InviaRicetteATestoLibero", "false", "IdAssistitoMw", BIANCHI,
                "IdImpegnativaMw", impegnativa, "PublImpegnativa", Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(publ)) };
            for (int i = 0; i < valori.Length; i += 2)
                parametri[valori[i]] = new QueueParameter { Nome = valori[i], Valore = valori[i + 1] };
            return parametri;
        }

        static XmlNamespaceManager Ns(XmlDocument xd)
        {
            // XPath needs a prefix for namespaced elements even where the document uses a default
            // namespace: h for the HL7 v3 CDA, rim for the ebXML registry metadata.
            var nsm = new XmlNamespaceManager(xd.NameTable);
            nsm.AddNamespace("h", "urn:hl7-org:v3");
            nsm.AddNamespace("rim", "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0");
            return nsm;
        }

        [Fact]
        public void CdaVenetoEMetadatiIheDellaPrescrizione()
        {
            // Selects the patient so that AggiungiAccertamento adds the exam to that patient.
            sylenor.SelectSingle(BIANCHI);
            // The new exam's id goes through esa2string before the impegnativa that holds the exam
            // is looked up.
            string impegnativa = sylenor.GetIdImpegnativaFromIdAccertamento(Utility.GenericUtils.esa2string(sylenor.AggiungiAccertamento("B123", "01")));
            // DOGE_xsl_path_pe names the stylesheet the CDA links to; the expected href is the
            // same path in lower case.
            ManagerProxy.getInstance().PropertiesManager.setResourceForNation("mw_gate", "DOGE_xsl_path_pe", "XSL/Cda_PE.xsl");
            // With an empty PublImpegnativa the CDA is built from the connection's data; the later
            // call shows that a non-empty PublImpegnativa is used instead.
            string cda = DaoTools.GetCdaVeneto(Parametri(impegnativa, ""), "DOGE", sylenor);

            // The declaration must match exactly: version 1.0, encoding "utf-8" in lower case,
            // double quotes.
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>", cda);
            XmlDocument xd = new XmlDocument(); xd.LoadXml(cda);
            var nsm = Ns(xd);
            Assert.Equal(CF_MEDICO + NRE, xd.SelectSingleNode("/h:ClinicalDocument/h:id/@extension", nsm).Value);
            Assert.Equal("57832-8", xd.SelectSingleNode("/h:ClinicalDocument/h:code/@code", nsm).Value);
            Assert.Equal("BNCLCU60E10H501X", xd.SelectSingleNode("//h:patientRole/h:id/@extension", nsm).Value);
            Assert.Equal(CF_MEDICO, xd.SelectSingleNode("//h:assignedAuthor/h:id/@extension", nsm).Value);
            Assert.Equal("B123", xd.SelectSingleNode("//h:entry/h:observation/h:code/@code", nsm).Value);
            Assert.Contains("href=\"xsl/cda_pe.xsl\"", xd.SelectSingleNode("/processing-instruction('xml-stylesheet')").Value);
            // An impegnativa with its prescriptions list emptied makes GetCdaVeneto throw
            // CDACommonDataException rather than produce a CDA.
            var senzaAccertamenti = System.Xml.Linq.XElement.Parse(sylenor.GeneraPublImpegnativaString(BIANCHI, impegnativa));
            senzaAccertamenti.Element("Elenco_prescrizioni_accertamenti").RemoveNodes();
            Assert.Throws<CDACommonDataException>(() => DaoTools.GetCdaVeneto(Parametri(impegnativa, senzaAccertamenti.ToString()), "DOGE", sylenor));

            // Per project: expected document type code and its display name. DOGE has a code of
            // its own, while CALEIDO uses the same code as the CDA's h:code.
            string[,] progetti = { { "DOGE", "doge_tc003", "Prescrizione Specialistica" }, { "CALEIDO", "57832-8", "Prescrizione specialistica" } };
            for (int i = 0; i < 2; i++)
            {
                XmlDocument metadati = new XmlDocument();
                metadati.LoadXml(DaoTools.GetMetadatiIHE(BIANCHI, sylenor.User.IdMw, progetti[i, 0], "SATPE", cda, DaoTools.DocumentTypes.CDA, sylenor));
                nsm = Ns(metadati);
                XmlNode tipo = metadati.SelectSingleNode("//rim:ExtrinsicObject/rim:Classification[@classificationScheme='urn:uuid:f0306f51-975f-434e-a61c-c59651d33983']", nsm);
                Assert.Equal(progetti[i, 1], tipo.Attributes["nodeRepresentation"].Value);
                Assert.Equal(progetti[i, 2], tipo.SelectSingleNode("rim:Name/rim:LocalizedString/@value", nsm).Value);
                // The Association must target the document entry, so its targetObject equals the
                // ExtrinsicObject id.
                Assert.Equal(metadati.SelectSingleNode("//rim:ExtrinsicObject/@id", nsm).Value, metadati.SelectSingleNode("//rim:Association/@targetObject", nsm).Value);
                // The document uniqueId ends with "^" and the same CF_MEDICO + NRE id that the CDA
                // carries.
                Assert.EndsWith("^" + CF_MEDICO + NRE, metadati.SelectSingleNode("//rim:ExtrinsicObject/rim:ExternalIdentifier[rim:Name/rim:LocalizedString/@value='XDSDocumentEntry.uniqueId']/@value", nsm).Value);
                Assert.StartsWith("2.16.840.1.113883.2.9.30.4.21.301.2.123456.", metadati.SelectSingleNode("//rim:RegistryPackage/rim:ExternalIdentifier[rim:Name/rim:LocalizedString/@value='XDSSubmissionSet.uniqueId']/@value", nsm).Value);
                Assert.StartsWith("BNCLCU60E10H501X^^^", metadati.SelectSingleNode("//rim:Slot[@name='sourcePatientId']/rim:ValueList/rim:Value", nsm).InnerText);
            }
            // "LAZIO" is not among the projects handled, and metadata generation fails; ThrowsAny
            // accepts any exception type, including subclasses.
            Assert.ThrowsAny<Exception>(() => DaoTools.GetMetadatiIHE(BIANCHI, sylenor.User.IdMw, "LAZIO", "SATPE", cda, DaoTools.DocumentTypes.CDA, sylenor));
            // The middleware version and the RC version, joined with a space.
            Assert.Equal("7.0.700.0 RC700", DaoTools.GetVersionMw() + " " + DaoTools.GetVersionRC());
        }

        [Fact]
        public void CredenzialiSalvateERilette()
        {
            Beans.User medico = sylenor.GetProfessionista(sylenor.User.IdMw);
            // Credentials are stored per project and fiscal code through the connection, including
            // the PIN.
            DaoTools.SetCredenziali("VENETO", CF_MEDICO, new Beans.Credenziali { Username = "rossi", Password = "segreta", Pincode = "1234" }, sylenor);

            Beans.Credenziali lette = DaoTools.GetCredenziali("VENETO", CF_MEDICO, true, sylenor);
            Assert.Equal(new[] { "rossi", "segreta", "1234" }, new[] { lette.Username, lette.Password, lette.Pincode });
            // A fiscal code with nothing stored gives credentials that IsCredenzialiComplete
            // reports as incomplete.
            Assert.False(DaoTools.IsCredenzialiComplete(DaoTools.GetCredenziali("VENETO", "BNCLGU80A01L219X", false, sylenor), false));
            // For the effective credential holder, given the doctor as user, the same object comes
            // back, not a copy.
            Assert.Same(medico, DaoTools.GetIntestatarioCorrente(DaoTools.IntestatarioTypes.INTESTATARIO_CREDENZIALI_EFFETTIVO, medico, null, "VENETO", sylenor, true));
        }

        [Fact]
        public void SostitutoSenzaTitolareDelPazienteIntestaAlTitolareDelMaster()
        {
            ((Beans.User)sylenor.User).Tipo = Beans.TipoUtente.Sostituto;
            Beans.User sostituto = new Beans.User { Tipo = Beans.TipoUtente.Sostituto, CodiceFiscale = "BNCLGU80A01L219X" };
            // The master holder option names user 0000001, the connected doctor whose fiscal code
            // is CF_MEDICO.
            sylenor.SetOpzione(Beans.TipoOpzione.Opzioni, "userid_titolare_master", "0000001");

            // Whether the patient holder id is an empty IdMwUser or null, a substitute with no
            // holder resolves to the master holder, so both calls give CF_MEDICO.
            Assert.Equal(CF_MEDICO, DaoTools.GetIntestatarioCorrente(DaoTools.IntestatarioTypes.INTESTATARIO_CREDENZIALI_POTENZIALE, sostituto, new Beans.IdMwUser(""), null, sylenor).CodiceFiscale);
            Assert.Equal(CF_MEDICO, DaoTools.GetIntestatarioCorrente(DaoTools.IntestatarioTypes.INTESTATARIO_CREDENZIALI_POTENZIALE, sostituto, null, null, sylenor).CodiceFiscale);
        }
    }
}
