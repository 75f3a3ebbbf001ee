/*
 * Static helpers that turn a queued middleware prescription XML into a regional CDA document and
 * into ebXML submission metadata, and that decide which physician a submission is issued under.
 * GetCdaVeneto drives the prescription path. It decodes the XML and resolves the titolare and
 * firmatario. GetIntestatarioCorrente picks the intestatario, and GetMwPrescriptionPost with its
 * Add* helpers fills the header. Two XSLT steps follow, then RegionalizzaCdaVeneto attaches
 * stylesheet instructions read from the registry. GetMetadatiIHE builds the submission metadata
 * from the patient registry data and the finished CDA, choosing coding values per project and
 * service. Credentials are kept in per-user options keyed by fiscal code and project, and
 * GetSamlAssertionByCF combines them with proxy options to request a token; the log4net logger set
 * up in the static constructor is shared by the methods that use toolsLogger.
 */
using DAO_BASE;
using log4net;
using Microsoft.Win32;
using Elvetia.Log;
using Elvetia.Queue.Consumer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Xml;
using Utility;

namespace DAO.Sylenor
{
    /// <summary>
    /// Metodi accessori alle classi DAO_Impegnativa e DAO_PrescrizioneElettronica
    /// </summary>
    public static class DaoTools
    {
        public enum DocumentTypes
        {
            CDA,
            XML_ANNULLAMENTO_DEMAT,
            XML_ANNULLAMENTO_DPCM
        }
        
        /// <summary>
        /// Selects the rule GetIntestatarioCorrente applies. Only INTESTATARIO_INVIO_FROM_PDS and
        /// the two credential kinds have a rule; UNDEFINED, FIRMA, GATE and MEF only log a debug
        /// message and yield null.
        /// </summary>
        public enum IntestatarioTypes
        {
            UNDEFINED,
            INTESTATARIO_FIRMA,
            INTESTATARIO_GATE,
            INTESTATARIO_MEF,
            INTESTATARIO_INVIO_FROM_PDS,
            INTESTATARIO_CREDENZIALI_EFFETTIVO,
            INTESTATARIO_CREDENZIALI_POTENZIALE
        };

        /// <summary>
        /// Shared logger for the methods that report through toolsLogger; assigned once in the
        /// static constructor, so it is set before any static member runs.
        /// </summary>
        private static log4net.ILog toolsLogger;

        /// <summary>
        /// Checked by GetSetupVersion, which reads the registry only while this holds string.Empty.
        /// </summary>
        private static string setupVersion = string.Empty;

        /// <summary>
        /// Runs once, before the first use of DaoTools. It registers the DAO_BASE log4net
        /// configuration from the logCfg folder beside the application base directory, then
        /// resolves ToolsLogger from that repository. If either call throws, the type initializer
        /// fails and every later access to DaoTools throws TypeInitializationException.
        /// </summary>
        static DaoTools()
        {
            // Example: with base directory C:\App the configuration is read from
            // C:\App\logCfg\DAO_BASE.log.xml, independent of the current directory.
            string _pathLogCfg = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logCfg"), "DAO_BASE.log.xml");
            LoggerManager.AddToLogger("DAO_BASE", new FileInfo(_pathLogCfg));

            toolsLogger = LogManager.GetLogger("DAO_BASE", "ToolsLogger");
        }

        /// <summary>
        /// Builds the Veneto CDA for one queued prescription and returns it as text, including any
        /// stylesheet processing instructions. The steps run in a fixed order: decode or regenerate
        /// the source XML, check the patient, resolve the physicians, fill the header, stamp the
        /// NRE, transform to the intermediate format, reject free text when configured, transform
        /// to CDA and regionalize. Data problems surface as CDACommonDataException.
        /// </summary>
        public static string GetCdaVeneto(Dictionary<string, QueueParameter> parametri, string idProgetto, Elvetia.Sylenor.Contract.ISylenor sylenor)
        {
            // Queue parameters are read by name; Servizio later selects the regional stylesheet
            // key.
            string servizio = QueueUtils.GetParametro(parametri, "Servizio");
            string idImpegnativaMw = QueueUtils.GetParametro(parametri, "IdImpegnativaMw");
            string idAssistitoMw = QueueUtils.GetParametro(parametri, "IdAssistitoMw");
            Beans.IdMwUser idIntestatarioMw = Beans.IdMwUser.GetIdMw(QueueUtils.GetParametro(parametri, "IdIntestatarioMw"));
            string tipoImpegnativa = QueueUtils.GetParametro(parametri, "TipoImpegnativa");
            string inviaRicetteATestoLibero = QueueUtils.GetParametro(parametri, "InviaRicetteATestoLibero");

            // PublImpegnativa arrives Base64 encoded and is decoded as ISO-8859-1 text. An empty
            // parameter decodes to an empty string, which triggers the regeneration below.
            string xmlMwPrescriptionPre = System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(Convert.FromBase64String(QueueUtils.GetParametro(parametri, "PublImpegnativa")));
            // When nothing was queued, the XML is rebuilt from the patient and prescription ids
            // through the global Sylenor instance, not through the sylenor argument.
            if (string.IsNullOrEmpty(xmlMwPrescriptionPre))
                xmlMwPrescriptionPre = Elvetia.Sylenor.Contract.Globals.Sylenor.GeneraPublImpegnativaString(idAssistitoMw, idImpegnativaMw);

            XmlDocument xdXmlMwPrescriptionPre = new XmlDocument(); xdXmlMwPrescriptionPre.LoadXml(xmlMwPrescriptionPre);
            // The root element name prefixes every XPath that follows, so the queries work
            // whatever the root is called.
            string xpathPrescription = xdXmlMwPrescriptionPre.DocumentElement.Name;

            string idMwPazienteLetto = Tools.GetValue(xdXmlMwPrescriptionPre, xpathPrescription + "/Elenco_pazienti/PAZIENTE/id_paziente_mw");
            // An empty id_paziente_mw means the XML carries no patient, which the code treats as a
            // prescription already deleted from the database. The XML is logged under a file name
            // built from the prescription id (passed through ConvertToHexIfNeeded with 7) before
            // the exception stops the build.
            if (idMwPazienteLetto == string.Empty)
            {
                toolsLogger.Error(MethodBase.GetCurrentMethod().Name + ": GeneraPublImpegnativaString(" + idAssistitoMw + ", " + idImpegnativaMw + ") fallita (prescrizione già cancellata nel db)");
                Tools.Log(xdXmlMwPrescriptionPre.OuterXml, "GeneraPublImpegnativaString_" + Tools.ConvertToHexIfNeeded(idImpegnativaMw, 7) + ".xml");
                throw new CDACommonDataException("la prescrizione risulta già cancellata nel db");
            }

            // The titolare and firmatario ids are read from the XML, not from the queue
            // parameters, and each is resolved to a full user through sylenor.
            Beans.IdMwUser idTitolareProfessionistaMw = Beans.IdMwUser.GetIdMw(Tools.GetValue(xdXmlMwPrescriptionPre, xpathPrescription + "/Elenco_impegnative/IMPEGNATIVA/id_medico_titolare_mw"));
            Beans.User professionistaTitolare = sylenor.GetProfessionista(idTitolareProfessionistaMw);

            Beans.IdMwUser idFirmatarioProfessionistaMw = Beans.IdMwUser.GetIdMw(Tools.GetValue(xdXmlMwPrescriptionPre, xpathPrescription + "/Elenco_impegnative/IMPEGNATIVA/id_medico_firmatario_impegnativa_mw"));
            Beans.User professionistaFirmatario = sylenor.GetProfessionista(idFirmatarioProfessionistaMw);

            // The titolare's id is passed as the patient's holder. A non-professional sender
            // without own NRE lots is therefore replaced by the titolare or, for a guest titolare,
            // by its reference physician (see GetIntestatarioPerSostitutoNonIntestatario). The
            // result may be null, which GetMwPrescriptionPost tolerates.
            Beans.User intestatarioCorrente = GetIntestatarioCorrente(IntestatarioTypes.INTESTATARIO_INVIO_FROM_PDS, professionistaFirmatario, professionistaTitolare.IdMw, string.Empty, sylenor);

            // GetMwPrescriptionPost parses xmlMwPrescriptionPre again, so the document loaded
            // above is replaced and the header is filled starting from the original string.
            xdXmlMwPrescriptionPre = GetMwPrescriptionPost(xmlMwPrescriptionPre, parametri, professionistaTitolare, professionistaFirmatario, intestatarioCorrente);

            // Nre takes precedence; IupPreassegnato is read only when Nre is null or empty.
            string nre = QueueUtils.GetParametro(parametri, "Nre");
            if (string.IsNullOrEmpty(nre))
            {
                nre = QueueUtils.GetParametro(parametri, "IupPreassegnato");
            }
            if (!string.IsNullOrEmpty(nre))
            {
                // A 16-character value gets the firmatario's fiscal code prepended: fiscal code F
                // and a 16-character nre N give id_aggiuntivo FN. A value of any other length is
                // stored unchanged.
                if (nre.Length == 16)
                    Tools.SetValue(xdXmlMwPrescriptionPre, xpathPrescription + "/Elenco_impegnative/IMPEGNATIVA/@id_aggiuntivo", professionistaFirmatario.CodiceFiscale + nre);
                else
                    Tools.SetValue(xdXmlMwPrescriptionPre, xpathPrescription + "/Elenco_impegnative/IMPEGNATIVA/@id_aggiuntivo", nre);
            }
            else
            {
                // A missing NRE is only reported; the CDA is still built, without id_aggiuntivo
                // being set.
                ManagerProxy.getInstance().DebugMessageManager.MsgDbg("NRE non trovato nei parametri", Utility.Tools.ErrorLevelTypes.Error);
            }
            // This transform must run before the free-text check, which looks for the lists it
            // produces; the check reuses the root name read from the source XML.
            xdXmlMwPrescriptionPre = Tools.XsltTransform(xdXmlMwPrescriptionPre, "MW_RICHIESTE_to_ACCERTAMENTI.xsl");

            // A prescription with neither test nor drug lists counts as free text. It is rejected
            // only when InviaRicetteATestoLibero is exactly the string false; an empty or any
            // other value lets it through.
            if (Tools.GetOccurrences(xdXmlMwPrescriptionPre, xpathPrescription + "/Elenco_prescrizioni_accertamenti") == 0 &&
                Tools.GetOccurrences(xdXmlMwPrescriptionPre, xpathPrescription + "/Elenco_prescrizioni_farmaci") == 0)
            {
                if (inviaRicetteATestoLibero == "false")
                {
                    toolsLogger.Error(MethodBase.GetCurrentMethod().Name + ": ricetta a testo libero");
                    throw new CDACommonDataException("ricetta a testo libero");
                }
            }

            // Snapshot of the intermediate document, logged before the CDA transform replaces it.
            Tools.Log(xdXmlMwPrescriptionPre.InnerXml, "CdaVeneto_mw_prescription_post.xml");

            // Second transform: produces the CDA itself from the enriched intermediate XML.
            xdXmlMwPrescriptionPre = Tools.XsltTransform(xdXmlMwPrescriptionPre, "MW_PUBL_IMPEGNATIVA_to_CDA2_X1V1.xsl");
            
            // Regionalization only inserts processing instructions and swallows its own errors, so
            // the CDA comes back even when no stylesheet is configured.
            xdXmlMwPrescriptionPre = RegionalizzaCdaVeneto(xdXmlMwPrescriptionPre, idProgetto, servizio);

            Tools.Log(xdXmlMwPrescriptionPre.InnerXml, "CdaVeneto_external_prescription.xml");

            // OuterXml is used so the processing instructions placed before the root element are
            // part of the result.
            return xdXmlMwPrescriptionPre.OuterXml;
        }

        /// <summary>
        /// Adds xml-stylesheet processing instructions that name XSLT files configured in the
        /// registry. Any exception is logged and swallowed, including an unknown service or a
        /// missing registry entry from GetXsltPerCda, and the document is returned with whatever
        /// instructions were added before the failure. The document is changed in place and also
        /// returned.
        /// </summary>
        public static XmlDocument RegionalizzaCdaVeneto(XmlDocument xmlEndDoc, string idProgetto, string servizio)
        {
            //visualizzazione CDA
            try
            {
                // Every project except SICILIA gets one untitled stylesheet, whose registry key
                // has no suffix.
                if (idProgetto != "SICILIA")
                {
                    string xsltFileName = GetXsltPerCda(idProgetto, servizio, string.Empty);
                    if (!string.IsNullOrEmpty(xsltFileName))
                    {
                        XmlProcessingInstruction pi = xmlEndDoc.CreateProcessingInstruction("xml-stylesheet", "type=\"text/xsl\" href=\"" + xsltFileName + "\"");
                        // Inserting before the root element places the instruction in the document
                        // prolog, where xml-stylesheet instructions belong.
                        xmlEndDoc.InsertBefore(pi, xmlEndDoc.DocumentElement);
                    }
                }
                else
                {
                    // SICILIA gets two titled stylesheets, PRINT and VIEW, each looked up under
                    // its own registry suffix.
                    string titoloPrint = "PRINT";
                    string titoloView = "VIEW";

                    string suffissoPrint = "_" + titoloPrint;
                    string suffissoView = "_" + titoloView;
                    // For SATPE the CDA's code/@code goes in front of the title, so each document
                    // type can have its own stylesheets. With code C the suffixes become _C_PRINT
                    // and _C_VIEW; for other services they stay _PRINT and _VIEW.
                    if (servizio == "SATPE")
                    {
                        string code = Tools.GetValue(xmlEndDoc, xmlEndDoc.DocumentElement.Name + "/code/@code");
                        suffissoPrint = "_" + code + suffissoPrint;
                        suffissoView = "_" + code + suffissoView;
                    }

                    // Print is inserted first and view second, both before the root, so the prolog
                    // ends up print, view, then the root element. If the print lookup throws, the
                    // view instruction is never attempted.
                    string cda_print_xsltFileName = GetXsltPerCda(idProgetto, servizio, suffissoPrint);
                    if (!string.IsNullOrEmpty(cda_print_xsltFileName))
                    {
                        XmlProcessingInstruction pi = xmlEndDoc.CreateProcessingInstruction("xml-stylesheet", "type=\"text/xsl\" href=\"" + cda_print_xsltFileName + "\" title=\"" + titoloPrint + "\"");
                        xmlEndDoc.InsertBefore(pi, xmlEndDoc.DocumentElement);
                    }

                    string cda_view_xsltFileName = GetXsltPerCda(idProgetto, servizio, suffissoView);
                    if (!string.IsNullOrEmpty(cda_view_xsltFileName))
                    {
                        XmlProcessingInstruction pi = xmlEndDoc.CreateProcessingInstruction("xml-stylesheet", "type=\"text/xsl\" href=\"" + cda_view_xsltFileName + "\" title=\"" + titoloView + "\"");
                        xmlEndDoc.InsertBefore(pi, xmlEndDoc.DocumentElement);
                    }
                }
            }
            catch (Exception ex)
            {
                // The same message is logged whatever the exception was.
                toolsLogger.Error(MethodBase.GetCurrentMethod().Name + ": xslt di visualizzazione non trovato");
            }

            return xmlEndDoc;
        }

        /// <summary>
        /// Maps the service to a short type, then reads the value named idProgetto_xsl_path_ plus
        /// type plus suffix under HKLM\SOFTWARE\Elvetia-Teltaza\mw_gate and returns it lowercased.
        /// Example: VENETO with SATPS and no suffix reads VENETO_xsl_path_ps. An unknown service, a
        /// missing key or a missing value each throw.
        /// </summary>
        private static string GetXsltPerCda(string idProgetto, string servizio, string suffisso)
        {
            string regionalFileName = null;
            string tipoServizio = null;
            // Only four services are recognised: SATPS, SATSSI, SATPE and SATCER map to ps, ssi,
            // pe and cer.
            if (servizio == "SATPS")
            {
                tipoServizio = "ps";
            }
            else if (servizio == "SATSSI")
            {
                tipoServizio = "ssi";
            }
            else if (servizio == "SATPE")
            {
                tipoServizio = "pe";
            }
            else if (servizio == "SATCER")
            {
                // ProgID - Ricette upload (cer)
                tipoServizio = "cer";
            }
            else
            {
                toolsLogger.Error(MethodBase.GetCurrentMethod().Name + ": tipo servizio (" + servizio + ") non previsto");
                throw new Exception("tipo servizio (" + servizio + ") non previsto");
            }
            RegistryKey baseRegistryKey = Registry.LocalMachine;
            // Opened read-only. OpenSubKey returns null for a missing key, and the null
            // dereference on the next access happens inside the try, so it surfaces as the
            // configuration error.
            RegistryKey subKey = baseRegistryKey.OpenSubKey(@"SOFTWARE\Elvetia-Teltaza\mw_gate", false);
            try
            {
                // GetValue returns null for a missing value, so ToString throws and the catch
                // reports it. Lowercasing happens before the path is written into the processing
                // instruction.
                regionalFileName = subKey.GetValue(idProgetto + "_xsl_path_" + tipoServizio + suffisso).ToString().ToLower();
            }
            catch (Exception ex)
            {
                toolsLogger.Error(MethodBase.GetCurrentMethod().Name + ": eccezione");
                // The message leaves out the suffix, so the SICILIA print and view lookups report
                // the same key name.
                throw new Exception("errore di configurazione: xslt (" + idProgetto + "_xsl_path_" + tipoServizio + ") non trovato nei registri");
            }
            finally
            {
                // The key is closed on every path, including the rethrow from the catch.
                if (subKey != null)
                    subKey.Close();
            }

            return regionalFileName;
        }

        /// <summary>
        /// Fills the MEDICO_INVIANTE section with the firmatario's note, regional code, fiscal
        /// code, surname, first name, ASL code and region code. When the IdEsa matches the
        /// logged-in user's, sylenor.User is used directly instead of a lookup. Every field is read
        /// through a Beans.IPdsUser cast, so a user without that interface throws
        /// InvalidCastException.
        /// </summary>
        private static void AddFirmatario(XmlDocument cdaXd, Beans.IdMwUser idFirmatario, Elvetia.Sylenor.Contract.ISylenor sylenor)
        {
            string xpathPrescription = cdaXd.DocumentElement.Name;
            string tagProfessionista = "MEDICO_INVIANTE";

            string notaProfessionista = "medico firmatario (nel caso di utenti collaboratori è il medico che appare nel timbro, negli altri casi è l''utente corrente)";
            Beans.IUser professionista = new Beans.User();
            if (idFirmatario.IdEsa.Equals(sylenor.User.IdMw.IdEsa))
            {
                professionista = sylenor.User;
            }
            else
            {
                professionista = sylenor.GetProfessionista(idFirmatario);
            }

            Tools.SetValue(cdaXd, xpathPrescription + "/Intestazione/" + tagProfessionista + "/@nota", notaProfessionista);
            Tools.SetValue(cdaXd, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/codice_regionale_mmg", ((Beans.IPdsUser)professionista).CodiceRegionale);
            Tools.SetValue(cdaXd, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/PERSONA/codice_fiscale", ((Beans.IPdsUser)professionista).CodiceFiscale);
            Tools.SetValue(cdaXd, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/PERSONA/cognome", ((Beans.IPdsUser)professionista).Cognome);
            Tools.SetValue(cdaXd, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/PERSONA/nome_persona", ((Beans.IPdsUser)professionista).Nome);
            Tools.SetValue(cdaXd, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/ASL_DI_CONVENZIONE/ASL/codice_asl", ((Beans.IPdsUser)professionista).CodiceAsl);
            Tools.SetValue(cdaXd, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/ASL_DI_CONVENZIONE/ASL/codice_regione", ((Beans.IPdsUser)professionista).CodiceRegione);
        }

        /// <summary>
        /// Same fill as AddFirmatario, written into the MEDICO_INTESTATARIO section with its own
        /// note; the logged-in user is again matched by IdEsa only.
        /// </summary>
        private static void AddIntestatario(XmlDocument cdaXd, Beans.IdMwUser idIntestatarioMw, Elvetia.Sylenor.Contract.ISylenor sylenor)
        {
            string xpathPrescription = cdaXd.DocumentElement.Name;
            string tagProfessionista = "MEDICO_INTESTATARIO";

            string notaProfessionista = "medico censito dalla ASL, INTESTATARIO dei lotti NRE (coincide con firmatario tranne che nel caso di sostituti ''puri'')";
            Beans.IUser professionista = new Beans.User();
            if (idIntestatarioMw.IdEsa.Equals(sylenor.User.IdMw.IdEsa))
            {
                professionista = sylenor.User;
            }
            else
            {
                professionista = sylenor.GetProfessionista(idIntestatarioMw);
            }

            Tools.SetValue(cdaXd, xpathPrescription + "/Intestazione/" + tagProfessionista + "/@nota", notaProfessionista);
            Tools.SetValue(cdaXd, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/codice_regionale_mmg", ((Beans.IPdsUser)professionista).CodiceRegionale);
            Tools.SetValue(cdaXd, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/PERSONA/codice_fiscale", ((Beans.IPdsUser)professionista).CodiceFiscale);
            Tools.SetValue(cdaXd, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/PERSONA/cognome", ((Beans.IPdsUser)professionista).Cognome);
            Tools.SetValue(cdaXd, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/PERSONA/nome_persona", ((Beans.IPdsUser)professionista).Nome);
            Tools.SetValue(cdaXd, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/ASL_DI_CONVENZIONE/ASL/codice_asl", ((Beans.IPdsUser)professionista).CodiceAsl);
            Tools.SetValue(cdaXd, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/ASL_DI_CONVENZIONE/ASL/codice_regione", ((Beans.IPdsUser)professionista).CodiceRegione);
        }

        /// <summary>
        /// Builds the ebXML submission metadata for one document and returns it as text. Work runs
        /// in stages, each in its own try that logs a numbered message and rethrows. The stages
        /// are: patient data into the submission skeleton, the intestatario's codes, UUIDs that
        /// link package, document and association, the submission-set unique id, the document
        /// unique id and code, per-project coding values, writing those values, and Umbria's
        /// status. Later stages read variables set by earlier ones, so the order matters.
        /// </summary>
        public static string GetMetadatiIHE(string idAssistitoMw, Beans.IdMwUser idIntestatarioMw, string idProgetto, string servizio, string document, DocumentTypes documentTypes, Elvetia.Sylenor.Contract.ISylenor sylenor)
        {
            Beans.IUser intestatario = new Beans.User();
            XmlDocument inputXd; XmlNamespaceManager imputNsm;
            string xpath;
            string idRegione, idASL, idStruttura;
            string uniqueId, documentCode;

            string docAdtId = string.Empty;
            string docProviderPrefix;
            string docProviderTypeCode;
            string docInfRomotaTypeCode = string.Empty;
            string docInfRomotaTypeCodeDisplayName = string.Empty;
            string docInfRomotaTypeCodeScheme = string.Empty;
            string docAdtTypeCodeDisplayName = string.Empty;
            string docAdtTypeCode = string.Empty;
            string docProviderId = string.Empty;
            string docProviderTypeCodeDisplayName = string.Empty;
            string docProviderTypeCodeScheme = string.Empty;

            string anagraficaString = string.Empty;
            try
            {
                // The patient id passes through Tools.ConvertToHexIfNeeded with 22 before the
                // registry XML is requested.
                anagraficaString = sylenor.GeneraXmlAnagraficaString(Tools.ConvertToHexIfNeeded(idAssistitoMw, 22));
            }
            catch (Exception ex)
            {
                toolsLogger.Error(MethodBase.GetCurrentMethod().Name + ": eccezione 1 (" + ex.Message + ")");
                throw ex;
            }
            try
            {
                // The patient XML is first turned into the anagrafica format, then given the
                // sending-software block and project id, then transformed into the submission
                // skeleton that the later stages fill in.
                string anagraficaXslt = ManagerProxy.getInstance().XsltManager.getResource("MW_PUBL_PAZIENTE_to_ANAGRAFICA.xsl");
                string anagraficaSatcpr = GenericUtils.TransformXml(anagraficaString, anagraficaXslt, ManagerProxy.getInstance().XmlResolver);

                inputXd = new XmlDocument(); inputXd.LoadXml(anagraficaSatcpr);
                // Both header additions are made before the second transform, so its input already
                // carries them.
                inputXd = AddSoftwareInvianteToXdMwPrescription(inputXd);
                Tools.SetValue(inputXd, Tools.DocumentElement(inputXd) + "/Intestazione/SOFTWARE_INVIANTE/id_progetto", idProgetto);
                
                string satcprElencoxslt = ManagerProxy.getInstance().XsltManager.getResource("TODO_X1V1_MW_to_SATCPR.xsl");
                string satcprConImpegnative = GenericUtils.TransformXml(inputXd.OuterXml, satcprElencoxslt, ManagerProxy.getInstance().XmlResolver);
                inputXd = new XmlDocument(); inputXd.LoadXml(satcprConImpegnative);
            }
            catch (Exception ex)
            {
                toolsLogger.Error(MethodBase.GetCurrentMethod().Name + ": eccezione 2 (" + ex.Message + ")");
                throw ex;
            }

            try
            {
                //recupero dati intestatario
                if (idIntestatarioMw != null)
                {
                    // Matching the logged-in user avoids a lookup. The whole IdMwUser is compared
                    // here, while AddFirmatario and AddIntestatario compare only IdEsa.
                    if (idIntestatarioMw.Equals(sylenor.User.IdMw))
                    {
                        intestatario = sylenor.User;
                    }
                    else
                    {
                        intestatario = sylenor.GetProfessionista(idIntestatarioMw);
                    }
                    // Leading zeros are stripped from the region and structure codes but not from
                    // the ASL code: region 050 becomes 50 and structure 00123 becomes 123. All
                    // three feed the default unique id below.
                    idRegione = ((Beans.IPdsUser)intestatario).CodiceRegione.TrimStart('0');
                    idStruttura = ((Beans.IPdsUser)intestatario).CodiceRegionale.TrimStart('0');
                    idASL = ((Beans.IPdsUser)intestatario).CodiceAsl;
                }
                else
                {
                    // A null intestatario id stops the method. The exception is caught by this
                    // stage's own catch and logged a second time before leaving.
                    toolsLogger.Error(MethodBase.GetCurrentMethod().Name + ": intestatario invio non definito");
                    throw new Exception("intestatario invio non definito");
                }
            }
            catch (Exception ex)
            {
                toolsLogger.Error(MethodBase.GetCurrentMethod().Name + ": eccezione 3 (" + ex.Message + ")");
                throw ex;
            }

            try
            {
                // Binding the lcm and rim prefixes lets every rim: step in the later XPaths
                // resolve against the ebXML namespaces.
                imputNsm = new XmlNamespaceManager(inputXd.NameTable);
                imputNsm.AddNamespace("lcm", "urn:oasis:names:tc:ebxml-regrep:xsd:lcm:3.0");
                imputNsm.AddNamespace("rim", "urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0");

                // All later XPaths start from RegistryObjectList under the root's qualified name.
                xpath = inputXd.DocumentElement.Name + "/rim:RegistryObjectList";
            }
            catch (Exception ex)
            {
                toolsLogger.Error(MethodBase.GetCurrentMethod().Name + ": eccezione 4 (" + ex.Message + ")");
                throw ex;
            }

            try
            {
                //generazione id
                string idPackage = "urn:uuid:" + Guid.NewGuid().ToString();
                // The package UUID is copied into every Classification and ExternalIdentifier
                // child, so each points back to the package. The loops use 1-based XPath positions
                // up to the counted number, and a count of zero skips them.
                Tools.SetValue(inputXd, imputNsm, xpath + "/rim:RegistryPackage/@id", idPackage);
                int lim = Tools.GetOccurrences(inputXd, imputNsm, xpath + "/rim:RegistryPackage/rim:Classification");
                for (int i = 1; i <= lim; i++)
                {
                    Tools.SetValue(inputXd, imputNsm, xpath + "/rim:RegistryPackage/rim:Classification[" + i.ToString() + "]/@classifiedObject", idPackage);
                }
                int idUniqueId = 0;
                lim = Tools.GetOccurrences(inputXd, imputNsm, xpath + "/rim:RegistryPackage/rim:ExternalIdentifier");
                for (int i = 1; i <= lim; i++)
                {
                    Tools.SetValue(inputXd, imputNsm, xpath + "/rim:RegistryPackage/rim:ExternalIdentifier[" + i.ToString() + "]/@registryObject", idPackage);
                    string name = Tools.GetValue(inputXd, imputNsm, xpath + "/rim:RegistryPackage/rim:ExternalIdentifier[" + i.ToString() + "]/rim:Name/rim:LocalizedString/@value");
                    // Remembers the position of the submission-set unique id: 0 means not found,
                    // and with several matches the last one wins.
                    if (name == "XDSSubmissionSet.uniqueId")
                    {
                        idUniqueId = i;
                    }
                }

                // The top-level Classification and the Association source also take the package
                // id; the Association target takes the document id below, linking package and
                // document.
                Tools.SetValue(inputXd, imputNsm, xpath + "/rim:Classification/@classifiedObject", idPackage);
                Tools.SetValue(inputXd, imputNsm, xpath + "/rim:Association/@sourceObject", idPackage);

                // A second UUID identifies the document entry and is propagated to its children
                // the same way.
                string idDocument = "urn:uuid:" + Guid.NewGuid().ToString();
                Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/@id", idDocument);
                lim = Tools.GetOccurrences(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification");
                for (int i = 1; i <= lim; i++)
                {
                    Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[" + i.ToString() + "]/@classifiedObject", idDocument);
                }
                lim = Tools.GetOccurrences(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:ExternalIdentifier");
                for (int i = 1; i <= lim; i++)
                {
                    Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:ExternalIdentifier[" + i.ToString() + "]/@registryObject", idDocument);
                }
                Tools.SetValue(inputXd, imputNsm, xpath + "/rim:Association/@targetObject", idDocument);

                // A 15-character id from Tools.GetNumericalId becomes the last segment of the
                // default unique id.
                string nre = Tools.GetNumericalId(15);
                string presctiptionType = "2";
                uniqueId = string.Empty;

                // AOSTA_FSE joins a fixed prefix, a caret, the patient's fiscal code and a local
                // timestamp: fiscal code F gives prefix^F.yyyyMMdd.HHmmss. Without a patient or
                // fiscal code, a random number from 0 to 999 takes the fiscal code's place.
                if (idProgetto.Equals("AOSTA_FSE"))
                {
                    string strDateTime = DateTime.Now.ToString("yyyyMMdd.HHmmss");
                    string cf;
                    Beans.Paziente paziente = sylenor.GetPaziente(idAssistitoMw);
                    if (paziente != null && !string.IsNullOrEmpty(paziente.CodiceFiscale))
                    {
                        cf = paziente.CodiceFiscale;
                    }
                    else
                    {
                        Random random = new Random();
                        cf = random.Next(0, 1000).ToString();
                    }

                    uniqueId = "2.16.840.1.113883.2.9.2.020.4.3^" + cf + "." + strDateTime;
                }
                else if (idProgetto.Equals("UMBRIA"))
                {
                    // UMBRIA joins its fixed prefix, authority 1, document type 2, the
                    // intestatario's fiscal code, the date and the time, all separated by dots.
                    string assigningAuthority = "1";
                    string documentType = "2";
                    uniqueId = "2.16.840.1.113883.2.9.2.100.4.5." + assigningAuthority + "." + documentType +
                                            "." + ((Beans.IPdsUser)intestatario).CodiceFiscale + "." + DateTime.Now.ToString("yyyyMMdd") + "." + DateTime.Now.ToString("HHmmss");
                }
                else
                {
                    // Default layout: prefix, region, 4.21, ASL, type 2, structure and the
                    // numerical id. Example: region 50, ASL 101, structure 123 and id N give
                    // 2.16.840.1.113883.2.9.50.4.21.101.2.123.N.
                    uniqueId = "2.16.840.1.113883.2.9." + idRegione + ".4.21." + idASL + "." + presctiptionType + "." + idStruttura + "." + nre;
                }

                // Without the submission-set identifier found above, the unique id has nowhere to
                // go, so the method fails.
                if (idUniqueId != 0)
                {
                    Tools.SetValue(inputXd, imputNsm, xpath + "/rim:RegistryPackage/rim:ExternalIdentifier[" + idUniqueId.ToString() + "]/@value", uniqueId);
                }
                else
                {
                    toolsLogger.Error(MethodBase.GetCurrentMethod().Name + ": SubmissionSet_uniqueId non definito");
                    throw new Exception("SubmissionSet_uniqueId non definito");
                }
            }
            catch (Exception ex)
            {
                toolsLogger.Error(MethodBase.GetCurrentMethod().Name + ": eccezione 5 (" + ex.Message + ")");
                throw ex;
            }

            try
            {
                // uniqueId is reused from here on: it now holds the document's unique id, written
                // to the XDSDocumentEntry identifier later, while the submission-set value is
                // already in the XML.
                if (documentTypes == DocumentTypes.CDA)
                {
                    XmlDocument documentXd = new XmlDocument(); documentXd.LoadXml(document);
                    XmlNamespaceManager documentNsm = new XmlNamespaceManager(documentXd.NameTable);
                    // The CDA is queried in the HL7 v3 namespace, and the root element name is
                    // written with the dns prefix.
                    documentNsm.AddNamespace("dns", "urn:hl7-org:v3");
                    documentNsm.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchemainstance");
                    string documentXpath = "dns:" + documentXd.DocumentElement.Name;

                    // documentCode decides the SATPE branches of the coding stage.
                    documentCode = Tools.GetValue(documentXd, documentNsm, documentXpath + "/dns:code/@code");

                    string root = Tools.GetValue(documentXd, documentNsm, documentXpath + "/dns:id/@root");
                    string extension = Tools.GetValue(documentXd, documentNsm, documentXpath + "/dns:id/@extension");

                    // ABRUZZO uses the id extension alone. Other projects use root^extension, or
                    // root alone when the extension is empty: root R with extension E gives R^E.
                    if (idProgetto == "ABRUZZO")
                    {
                        uniqueId = extension;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(extension))
                        {
                            uniqueId = root + "^" + extension;
                        }
                        else
                        {
                            uniqueId = root;
                        }
                    }

                    // AOSTA_FSE copies the CDA's confidentiality code and display name into the
                    // document classification with the matching scheme UUID, together with a fixed
                    // coding scheme.
                    if (idProgetto == "AOSTA_FSE")
                    {
                        string confidentialityCode = Tools.GetValue(documentXd, documentNsm, documentXpath + "/dns:confidentialityCode/@code");
                        string confidentialityCodeDisplayName = Tools.GetValue(documentXd, documentNsm, documentXpath + "/dns:confidentialityCode/@displayName");
                        Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[@classificationScheme=\"urn:uuid:f4f85eac-e6cb-4883-b524-f2705394840f\"]/@nodeRepresentation", confidentialityCode);
                        Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[@classificationScheme=\"urn:uuid:f4f85eac-e6cb-4883-b524-f2705394840f\"]/rim:Name/rim:LocalizedString/@value", confidentialityCodeDisplayName);
                        Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[@classificationScheme=\"urn:uuid:f4f85eac-e6cb-4883-b524-f2705394840f\"]/rim:Slot[@name=\"codingScheme\"]/rim:ValueList/rim:Value", "2.16.840.1.113883.5.25");
                    }
                }
                else
                {
                    // Non-CDA documents are not parsed, so their unique id and code are
                    // placeholders, and no code-specific SATPE branch below can match.
                    uniqueId = "TODO";
                    documentCode = "TODO";
                }
            }
            catch (Exception ex)
            {
                toolsLogger.Error(MethodBase.GetCurrentMethod().Name + ": eccezione 6 (" + ex.Message + ")");
                throw ex;
            }

            try
            {
                // Chooses coding values per project and service. Any field a branch leaves alone
                // keeps its string.Empty start value and is written as such by the next stage. A
                // service with no branch of its own keeps only the values set before the service
                // test.
                if (idProgetto == "ABRUZZO")
                {
                    // ABRUZZO: the provider prefix and type code share one value, and its class
                    // fields are set the same for every service.
                    docProviderPrefix = "RMMG_130";
                    docProviderTypeCode = "RMMG_130";
                    docInfRomotaTypeCodeDisplayName = "Clinical Patient Record";
                    docInfRomotaTypeCode = "Clinical Patient Record";
                    docInfRomotaTypeCodeScheme = docProviderTypeCode + " classCodes";
                    if (servizio == "SATPS")
                    {
                        docAdtTypeCodeDisplayName = "Patient Summary";
                        docAdtId = "MMG-PatientSummary";
                        docAdtTypeCode = docProviderTypeCode + " typeCodes";

                        docProviderTypeCodeDisplayName = docAdtTypeCodeDisplayName;
                        docProviderId = docProviderPrefix + "_ctc001";
                        docProviderTypeCodeScheme = docProviderTypeCode + " contentTypeCodes";
                    }
                    else if (servizio == "SATSSI")
                    {
                        docAdtTypeCodeDisplayName = "Scheda Sanitaria Individuale";
                        docAdtId = "MMG-SSI";
                        docAdtTypeCode = docProviderTypeCode + " typeCodes";

                        docProviderTypeCodeDisplayName = docAdtTypeCodeDisplayName;
                        docProviderId = docProviderPrefix + "_ctc002";
                        docProviderTypeCodeScheme = docProviderTypeCode + " contentTypeCodes";
                    }
                    else if (servizio == "SATPE")
                    {
                        // For SATPE the document code itself becomes the type id, and each
                        // recognised code picks a display name and a numbered content-type id. An
                        // unrecognised code leaves the display names and provider fields empty.
                        docAdtId = documentCode;
                        if (documentCode == "57833-6")
                        {
                            docAdtTypeCodeDisplayName = "Prescrizione Farmaceutica";
                            docAdtTypeCode = "LOINC";

                            docProviderTypeCodeDisplayName = docAdtTypeCodeDisplayName;
                            docProviderId = docProviderPrefix + "_ctc003";
                            docProviderTypeCodeScheme = docProviderTypeCode + " contentTypeCodes";
                        }
                        else if (documentCode == "57832-8")
                        {
                            docAdtTypeCodeDisplayName = "Prescrizione Specialistica";
                            docAdtTypeCode = "LOINC";

                            docProviderTypeCodeDisplayName = docAdtTypeCodeDisplayName;
                            docProviderId = docProviderPrefix + "_ctc004";
                            docProviderTypeCodeScheme = docProviderTypeCode + " contentTypeCodes";
                        }
                        else if (documentCode == "57831-0")
                        {
                            docAdtTypeCodeDisplayName = "Prescrizione Riabilitativa";
                            docAdtTypeCode = "LOINC";

                            docProviderTypeCodeDisplayName = docAdtTypeCodeDisplayName;
                            docProviderId = docProviderPrefix + "_ctc005";
                            docProviderTypeCodeScheme = docProviderTypeCode + " contentTypeCodes";
                        }
                        else if (documentCode == "57830-2")
                        {
                            docAdtTypeCodeDisplayName = "Prescrizione di Ricovero";
                            docAdtTypeCode = "LOINC";

                            docProviderTypeCodeDisplayName = docAdtTypeCodeDisplayName;
                            docProviderId = docProviderPrefix + "_ctc006";
                            docProviderTypeCodeScheme = docProviderTypeCode + " contentTypeCodes";
                        }
                        else if (documentCode == "57829-4")
                        {
                            docAdtTypeCodeDisplayName = "Presidi e Ausili";
                            docAdtTypeCode = "LOINC";

                            docProviderTypeCodeDisplayName = docAdtTypeCodeDisplayName;
                            docProviderId = docProviderPrefix + "_ctc007";
                            docProviderTypeCodeScheme = docProviderTypeCode + " contentTypeCodes";
                        }
                        else if (documentCode == "57834-4")
                        {
                            docAdtTypeCodeDisplayName = "Richiesta Trasporto";
                            docAdtTypeCode = "LOINC";

                            docProviderTypeCodeDisplayName = docAdtTypeCodeDisplayName;
                            docProviderId = docProviderPrefix + "_ctc008";
                            docProviderTypeCodeScheme = docProviderTypeCode + " contentTypeCodes";
                        }
                    }
                }
                else if (idProgetto == "DOGE" || idProgetto == "DOGE_INSIEL" || idProgetto == "DOGE_SOLINFO" || idProgetto == "DOGE_SIGMA" || idProgetto == "PD_ULSS16" || idProgetto == "PD_ULSS15" || idProgetto == "INTEROSP" || idProgetto == "VI_ULSS5" || idProgetto == "TORTONA" || idProgetto == "BOLZANO")
                {
                    docProviderTypeCode = "DOGE";
                    docProviderPrefix = "doge";
                    if (servizio == "SATPS")
                    {
                        docProviderTypeCodeDisplayName = "MMG";
                        docProviderId = docProviderPrefix + "_ctc_0130";
                        docProviderTypeCodeScheme = docProviderTypeCode + " contentTypeCodes v1";

                        docAdtTypeCodeDisplayName = "Patient Summary";
                        docAdtId = "MMG-PatientSummary";
                        docAdtTypeCode = docProviderTypeCode + " typeCodes";
                    }
                    else if (servizio == "SATSSI")
                    {
                        docProviderTypeCodeDisplayName = "MMG";
                        docProviderId = docProviderPrefix + "_ctc_0130";
                        docProviderTypeCodeScheme = docProviderTypeCode + " contentTypeCodes v1";

                        docAdtTypeCodeDisplayName = "Scheda Sanitaria Individuale";
                        docAdtId = "MMG-SSI";
                        docAdtTypeCode = docProviderTypeCode + " typeCodes";
                    }
                    else if (servizio == "SATPE")
                    {
                        docProviderTypeCodeDisplayName = "Prescrizione Elettronica";
                        docProviderId = docProviderPrefix + "_ctc003";
                        docProviderTypeCodeScheme = docProviderTypeCode + " contentTypeCodes";

                        if (documentCode == "57833-6")
                        {
                            docAdtTypeCodeDisplayName = "Prescrizione Farmaceutica";
                            docAdtId = docProviderPrefix + "_tc004";
                            docAdtTypeCode = docProviderTypeCode + " typeCodes";

                            docInfRomotaTypeCodeDisplayName = "Prescrizione Farmaceutica";
                            docInfRomotaTypeCode = docProviderPrefix + "_cc003";
                            docInfRomotaTypeCodeScheme = docProviderTypeCode + " classCodes";
                        }
                        else if (documentCode == "57832-8")
                        {
                            docAdtTypeCodeDisplayName = "Prescrizione Specialistica";
                            docAdtId = docProviderPrefix + "_tc003";
                            docAdtTypeCode = docProviderTypeCode + " typeCodes";

                            docInfRomotaTypeCodeDisplayName = "Prescrizione Specialistica";
                            docInfRomotaTypeCode = docProviderPrefix + "_cc002";
                            docInfRomotaTypeCodeScheme = docProviderTypeCode + " classCodes";
                        }
                        else if (documentCode == "57831-0")
                        {
                            docAdtTypeCodeDisplayName = "Prescrizione Riabilitativa";
                            docAdtId = docProviderPrefix + "_tc007";
                            docAdtTypeCode = docProviderTypeCode + " typeCodes";

                            docInfRomotaTypeCodeDisplayName = "Prescrizione Riabilitativa";
                            docInfRomotaTypeCode = docProviderPrefix + "_cc007";
                            docInfRomotaTypeCodeScheme = docProviderTypeCode + " classCodes";
                        }
                        else if (documentCode == "57830-2")
                        {
                            docAdtTypeCodeDisplayName = "Prescrizione di Ricovero";
                            docAdtId = docProviderPrefix + "_tc008";
                            docAdtTypeCode = docProviderTypeCode + " typeCodes";

                            docInfRomotaTypeCodeDisplayName = "Prescrizione di Ricovero";
                            docInfRomotaTypeCode = docProviderPrefix + "_cc008";
                            docInfRomotaTypeCodeScheme = docProviderTypeCode + " classCodes";
                        }
                        else if (documentCode == "57829-4")
                        {
                            docAdtTypeCodeDisplayName = "Prescrizione Presidi Ausili";
                            docAdtId = docProviderPrefix + "_tc009";
                            docAdtTypeCode = docProviderTypeCode + " typeCodes";

                            docInfRomotaTypeCodeDisplayName = "Prescrizione Presidi Ausili";
                            docInfRomotaTypeCode = docProviderPrefix + "_cc009";
                            docInfRomotaTypeCodeScheme = docProviderTypeCode + " classCodes";
                        }
                        else if (documentCode == "57834-4")
                        {
                            docAdtTypeCodeDisplayName = "Richiesta di Trasporto";
                            docAdtId = docProviderPrefix + "_tc010";
                            docAdtTypeCode = docProviderTypeCode + " typeCodes";

                            docInfRomotaTypeCodeDisplayName = "Richiesta di Trasporto";
                            docInfRomotaTypeCode = docProviderPrefix + "_cc010";
                            docInfRomotaTypeCodeScheme = docProviderTypeCode + " classCodes";
                        }
                    }
                }
                else if (idProgetto == "UMBRIA" || idProgetto == "SICILIA" || idProgetto == "CALEIDO" || idProgetto == "MILLEBRIDGE" || idProgetto == "AGRIGENTO" || idProgetto == "AOSTA_FSE" || idProgetto == "MARCHE")
                {
                    // UMBRIA has its own provider type and prefix, and the other six projects in
                    // this group share the X1V1 values. The provider fields are set before the
                    // service test, so every service here gets them unless the SATPS branch
                    // overrides them.
                    if (idProgetto == "UMBRIA")
                    {
                        docProviderTypeCode = "Regione Umbria";
                        docProviderPrefix = "100";
                    }
                    else
                    {
                        docProviderTypeCode = "X1V1";
                        docProviderPrefix = "x1v1";
                    }

                    docProviderTypeCodeDisplayName = "MMG";
                    docProviderId = docProviderPrefix + "_ctc_0130";
                    docProviderTypeCodeScheme = docProviderTypeCode + " contentTypeCodes v1";

                    if (servizio == "SATPS")
                    {
                        // UMBRIA and MARCHE replace the class, type and provider values with fixed
                        // codes. They also write the classification that has the a09d5840 scheme
                        // UUID: UMBRIA with fixed codes, MARCHE with CDAR2 values.
                        if ( idProgetto == "UMBRIA" || idProgetto == "MARCHE")
                        {
                            docInfRomotaTypeCodeDisplayName = "Sommario";
                            docInfRomotaTypeCode = "SUM";
                            docInfRomotaTypeCodeScheme = "2.16.840.1.113883.2.9.3.3.6.1.5";

                            docAdtTypeCodeDisplayName = "Profilo Sanitario Sintetico";
                            docAdtId = "60591-5";
                            docAdtTypeCode = "2.16.840.1.113883.6.1";

                            docProviderTypeCodeDisplayName = "Consulto";
                            docProviderId = "CON";
                            docProviderTypeCodeScheme = "2.16.840.1.113883.2.9.3.3.6.1.4";

                            if (idProgetto == "UMBRIA")
                            {
                                Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[@classificationScheme=\"urn:uuid:a09d5840-386c-46f2-b5ad-9c3699a4309d\"]/@nodeRepresentation", "2.16.840.1.113883.2.9.10.2.4.1.1");
                                Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[@classificationScheme=\"urn:uuid:a09d5840-386c-46f2-b5ad-9c3699a4309d\"]/rim:Name/rim:LocalizedString/@value", "Profilo Sanitario Sintetico");
                                Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[@classificationScheme=\"urn:uuid:a09d5840-386c-46f2-b5ad-9c3699a4309d\"]/rim:Slot[@name=\"codingScheme\"]/rim:ValueList/rim:Value", "2.16.840.1.113883.2.9.3.3.6.1.6");
                            }
                            else if (idProgetto == "MARCHE")
                            {
                                Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[@classificationScheme=\"urn:uuid:a09d5840-386c-46f2-b5ad-9c3699a4309d\"]/@nodeRepresentation", "CDAR2/IHE 1.0");
                                Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[@classificationScheme=\"urn:uuid:a09d5840-386c-46f2-b5ad-9c3699a4309d\"]/rim:Name/rim:LocalizedString/@value", "CDAR2");
                                Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[@classificationScheme=\"urn:uuid:a09d5840-386c-46f2-b5ad-9c3699a4309d\"]/rim:Slot[@name=\"codingScheme\"]/rim:ValueList/rim:Value", "RegioneMarche");                                
                            }
                        }
                        else
                        {
                            // For SATPS, the remaining projects of this group set only the type
                            // fields.
                            docAdtTypeCodeDisplayName = "Patient Summary";
                            docAdtId = "60591-5";
                            docAdtTypeCode = "2.16.840.1.113883.6.1";
                        }
                    }
                    else if (servizio == "SATSSI")
                    {
                        docAdtTypeCodeDisplayName = "Profilo Sanitario Sintetico";
                        docAdtId = "60591-3";
                        docAdtTypeCode = "2.16.840.1.113883.6.1";
                    }
                    else if (servizio == "SATCER")
                    {
                        // The SATCER type id includes the prefix: x1v1_tc_030001 for the X1V1
                        // projects, 100_tc_030001 for UMBRIA.
                        docAdtTypeCodeDisplayName = "Certificato di Malattia";
                        docAdtId = docProviderPrefix + "_tc_030001";
                        docAdtTypeCode = docProviderTypeCode + " typeCodes v1";
                    }
                    else if (servizio == "SATPE")
                    {
                        // Every SATPE document in this group gets the same class code; the type id
                        // starts out as the document code.
                        docInfRomotaTypeCodeDisplayName = "Prescrizione";
                        docInfRomotaTypeCode = docProviderPrefix + "_cc_2001";
                        docInfRomotaTypeCodeScheme = docProviderTypeCode + " classCodes v1";

                        docAdtId = documentCode;
                        // AOSTA_FSE writes PDF into the a09d5840 classification and replaces the
                        // type with one of two promemoria ids: the pharmaceutical one for 57833-6,
                        // the specialist one for any other code.
                        if (idProgetto == "AOSTA_FSE")
                        {
                            Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[@classificationScheme=\"urn:uuid:a09d5840-386c-46f2-b5ad-9c3699a4309d\"]/@nodeRepresentation", "PDF");
                            Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[@classificationScheme=\"urn:uuid:a09d5840-386c-46f2-b5ad-9c3699a4309d\"]/rim:Name/rim:LocalizedString/@value", "PDF");
                            Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[@classificationScheme=\"urn:uuid:a09d5840-386c-46f2-b5ad-9c3699a4309d\"]/rim:Slot[@name=\"codingScheme\"]/rim:ValueList/rim:Value", "2.16.840.1.113883.2.9.3.3.6.1.6");

                            if (documentCode == "57833-6")
                            {
                                docAdtTypeCodeDisplayName = "Promemoria Prescrizione Farmaceutica";
                                docAdtId = "x1v1_tc_700000";
                            }
                            else
                            {
                                docAdtTypeCodeDisplayName = "Promemoria Prescrizione Specialistica";
                                docAdtId = "x1v1_tc_700001";
                            }
                            docAdtTypeCode = "X1V1 typeCodes v1";
                        }
                        else
                        {
                            // The other projects keep the document code as type id and pick a
                            // display name per code; an unrecognised code leaves the display name
                            // empty.
                            docAdtTypeCode = "2.16.840.1.113883.6.1";
                            if (documentCode == "57833-6")
                            {
                                docAdtTypeCodeDisplayName = "Prescrizione farmaceutica";
                            }
                            else if (documentCode == "57832-8")
                            {
                                docAdtTypeCodeDisplayName = "Prescrizione specialistica";
                            }
                            else if (documentCode == "57831-0")
                            {
                                docAdtTypeCodeDisplayName = "Prescrizione riabilitativa";
                            }
                            else if (documentCode == "57830-2")
                            {
                                docAdtTypeCodeDisplayName = "Prescrizione ricovero";
                            }
                            else if (documentCode == "57829-4")
                            {
                                docAdtTypeCodeDisplayName = "Prescrizione presidi/ausili";
                            }
                            else if (documentCode == "57834-4")
                            {
                                docAdtTypeCodeDisplayName = "Prescrizione di trasporto";
                            }
                        }
                    }
                }
                else
                {
                    // An unlisted project throws. This stage's own catch logs it again before
                    // rethrowing.
                    toolsLogger.Error(MethodBase.GetCurrentMethod().Name + ": progetto (" + idProgetto + ") non implementato");
                    throw new Exception("progetto (" + idProgetto + ") non implementato");
                }
            }
            catch (Exception ex)
            {
                toolsLogger.Error(MethodBase.GetCurrentMethod().Name + ": eccezione 7 (" + ex.Message + ")");
                throw ex;
            }

            try
            {
                //generazione metadati
                Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:ExternalIdentifier[rim:Name/rim:LocalizedString/@value=\"XDSDocumentEntry.uniqueId\"]/@value", uniqueId);
                Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[@classificationScheme=\"urn:uuid:41a5887f-8865-4c09-adf7-e362475b143a\"]/@nodeRepresentation", docInfRomotaTypeCode);
                Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[@classificationScheme=\"urn:uuid:41a5887f-8865-4c09-adf7-e362475b143a\"]/rim:Name/rim:LocalizedString/@value", docInfRomotaTypeCodeDisplayName);
                Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[@classificationScheme=\"urn:uuid:41a5887f-8865-4c09-adf7-e362475b143a\"]/rim:Slot[@name=\"codingScheme\"]/rim:ValueList/rim:Value", docInfRomotaTypeCodeScheme);

                Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[@classificationScheme=\"urn:uuid:f0306f51-975f-434e-a61c-c59651d33983\"]/@nodeRepresentation", docAdtId);
                Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[@classificationScheme=\"urn:uuid:f0306f51-975f-434e-a61c-c59651d33983\"]/rim:Name/rim:LocalizedString/@value", docAdtTypeCodeDisplayName);
                Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[@classificationScheme=\"urn:uuid:f0306f51-975f-434e-a61c-c59651d33983\"]/rim:Slot[@name=\"codingScheme\"]/rim:ValueList/rim:Value", docAdtTypeCode);

                Tools.SetValue(inputXd, imputNsm, xpath + "/rim:RegistryPackage/rim:Classification[@classificationScheme=\"urn:uuid:aa543740-bdda-424e-8c96-df4873be8500\"]/@nodeRepresentation", docProviderId);
                Tools.SetValue(inputXd, imputNsm, xpath + "/rim:RegistryPackage/rim:Classification[@classificationScheme=\"urn:uuid:aa543740-bdda-424e-8c96-df4873be8500\"]/rim:Name/rim:LocalizedString/@value", docProviderTypeCodeDisplayName);
                Tools.SetValue(inputXd, imputNsm, xpath + "/rim:RegistryPackage/rim:Classification[@classificationScheme=\"urn:uuid:aa543740-bdda-424e-8c96-df4873be8500\"]/rim:Slot[@name=\"codingScheme\"]/rim:ValueList/rim:Value", docProviderTypeCodeScheme);
            }
            catch (Exception ex)
            {
                toolsLogger.Error(MethodBase.GetCurrentMethod().Name + ": eccezione 8 (" + ex.Message + ")");
                throw ex;
            }

            try
            {
                // UMBRIA also gets a process status: code 3 with ready-to-dispense text for SATPE,
                // code 4 with cancelled-by-prescriber text for any other service.
                if (idProgetto.Equals("UMBRIA"))
                {
                    string statusCode = servizio == "SATPE" ? "3" : "4";
                    string statusDescription = servizio == "SATPE" ? "Ricetta da erogare" : "Ricetta annullata dal prescrittore";
                    string statusSchemeName = "XDSDocumentEntry.statoProcesso";

                    Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[@classificationScheme=\"urn:uuid:8caa0d47-e7b0-41c2-b49a-1e273d48966f\"]/@nodeRepresentation", statusCode);
                    Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[@classificationScheme=\"urn:uuid:8caa0d47-e7b0-41c2-b49a-1e273d48966f\"]/rim:Name/rim:LocalizedString/@value", statusDescription);
                    Tools.SetValue(inputXd, imputNsm, xpath + "/rim:ExtrinsicObject/rim:Classification[@classificationScheme=\"urn:uuid:8caa0d47-e7b0-41c2-b49a-1e273d48966f\"]/rim:Slot[@name=\"codingScheme\"]/rim:ValueList/rim:Value", statusSchemeName);
                }
            }
            catch (Exception ex)
            {
                toolsLogger.Error(MethodBase.GetCurrentMethod().Name + ": eccezione 8 (" + ex.Message + ")");
                throw ex;
            }

            // The returned text carries the ids, unique ids and codes filled in by all stages.
            return inputXd.OuterXml;
        }

        /// <summary>
        /// Decides which physician a submission is issued under. For the three handled types a
        /// professional sender is returned directly, except that CREDENZIALI_EFFETTIVO with an
        /// empty source code returns null. A non-professional sender is returned only when the
        /// type's check passes (own NRE lots, complete credentials, or registration as an ASL
        /// substitute); otherwise the choice passes to GetIntestatarioPerSostitutoNonIntestatario.
        /// Unhandled types return null, so callers must handle null.
        /// </summary>
        public static Beans.User GetIntestatarioCorrente(IntestatarioTypes intestatarioType, Beans.User medicoInviante, Beans.IdMwUser idMwTitolareAssistito, string codiceFonteCredenziali, Elvetia.Sylenor.Contract.ISylenor sylenor, bool isPinRequired = false, string idAssistitoMw = "")
        {
            Beans.User intestatarioCorrente = null;
            bool sonoSostituto = idMwTitolareAssistito != null;
            // Only TipoUtente.Professionista counts as a professional; every other user type goes
            // through the checks below.
            bool sonoProfessionista = medicoInviante.Tipo == Beans.TipoUtente.Professionista;

            bool hoMieiNre = false;
            bool esistonoCredenziali = false;

            switch (intestatarioType)
            {
                case IntestatarioTypes.INTESTATARIO_FIRMA:
                    ManagerProxy.getInstance().DebugMessageManager.MsgDbg("ATTENZIONE: tipo intestatario " + intestatarioType.ToString() + " non gestito.", Utility.Tools.ErrorLevelTypes.Error);
                    break;

                case IntestatarioTypes.INTESTATARIO_GATE:
                    ManagerProxy.getInstance().DebugMessageManager.MsgDbg("ATTENZIONE: tipo intestatario " + intestatarioType.ToString() + " non gestito.", Utility.Tools.ErrorLevelTypes.Error);
                    break;

                case IntestatarioTypes.INTESTATARIO_MEF:
                    ManagerProxy.getInstance().DebugMessageManager.MsgDbg("ATTENZIONE: tipo intestatario " + intestatarioType.ToString() + " non gestito.", Utility.Tools.ErrorLevelTypes.Error);
                    break;

                case IntestatarioTypes.INTESTATARIO_INVIO_FROM_PDS:
                    if (sonoProfessionista)
                    {
                        intestatarioCorrente = medicoInviante;
                    }
                    else
                    {
                        // When a patient id is given, that patient is selected in sylenor before
                        // the option is read.
                        if (!string.IsNullOrEmpty(idAssistitoMw))
                        {
                            sylenor.SelectSingleLight(new Beans.IdMwPatient(idAssistitoMw));
                        }
                        // The sender keeps the submission only when their ho_miei_nre option is
                        // exactly the string true.
                        hoMieiNre = sylenor.GetOpzionePerAssociante(medicoInviante.CodiceFiscale, "ho_miei_nre") == "true";
                        intestatarioCorrente = sonoProfessionista ? medicoInviante : hoMieiNre ? medicoInviante : GetIntestatarioPerSostitutoNonIntestatario( idMwTitolareAssistito, sylenor);
                    }
                    break;

                case IntestatarioTypes.INTESTATARIO_CREDENZIALI_EFFETTIVO:
                    // Without a credential source no option key can be built, so the result stays
                    // null.
                    if (string.IsNullOrEmpty(codiceFonteCredenziali))
                    {
                        ManagerProxy.getInstance().DebugMessageManager.MsgDbg("Impossibile recuperare INTESTATARIO_CREDENZIALI in assenza del codice fonte", Utility.Tools.ErrorLevelTypes.Error);
                    }
                    else
                    {
                        // se l'utente è un sostituto che non é mai stato all'interno del paziente (e quindi non ha le credenziali generiche inserite)
                        // verifico che il prof da cui avviare la prescrizione abbia le credenziali SAC
                        // nel caso non le abbia li richiedo a lui, se non gliele dà allora il sistema ritornerà come intestatario, il titolare del paziente
                        // e le richiederò a lui
                        Beans.Credenziali credenziali = GetCredenziali(codiceFonteCredenziali, medicoInviante.CodiceFiscale, isPinRequired, sylenor);
                        // Credentials are read for the sender's fiscal code even when the sender
                        // is a professional; their completeness matters only for
                        // non-professionals.
                        esistonoCredenziali = IsCredenzialiComplete(credenziali, isPinRequired);
                        intestatarioCorrente = sonoProfessionista ? medicoInviante : esistonoCredenziali ? medicoInviante : GetIntestatarioPerSostitutoNonIntestatario(idMwTitolareAssistito, sylenor);
                    }
                    break;

                case IntestatarioTypes.INTESTATARIO_CREDENZIALI_POTENZIALE:
                    // IsSostitutoCensitoAsl lets a substitute registered with the ASL remain the
                    // intestatario without any credential check.
                    bool isPadreSostituto = medicoInviante.IsSostitutoCensitoAsl;
                    intestatarioCorrente = sonoProfessionista ? medicoInviante : isPadreSostituto ? medicoInviante : GetIntestatarioPerSostitutoNonIntestatario(idMwTitolareAssistito, sylenor);
                    break;

                default:
                    ManagerProxy.getInstance().DebugMessageManager.MsgDbg("ATTENZIONE: tipo intestatario " + intestatarioType.ToString() + " non gestito.", Utility.Tools.ErrorLevelTypes.Error);
                    break;
            }
            return intestatarioCorrente;
        }
        /// <summary>
        /// Picks the intestatario for a sender who cannot act in their own name. The patient's
        /// titolare is chosen when not a guest, and the guest's reference physician when the
        /// titolare is one. When no titolare is available and the logged-in user is a substitute,
        /// the master titolare from the options is used; otherwise the result is null.
        /// </summary>
        private static Beans.User GetIntestatarioPerSostitutoNonIntestatario(Beans.IdMwUser idMwTitolareAssistito, Elvetia.Sylenor.Contract.ISylenor sylenor)
        {
            Beans.User intestatarioCorrente = null;
            Beans.User titolareAssistito = null;
            Beans.User padreOspite = null;

            // se l'utente è un sostituto passivo verifico se il titolare è ospite, 
            // in questo caso come intestatario della prescrizione scelgo il padre dell'ospite, altrimenti il titolare stesso
            // recupero utente di cui sono sostituto
            if (idMwTitolareAssistito != null && !string.IsNullOrEmpty(idMwTitolareAssistito.IdEsa))
            {
                titolareAssistito = sylenor.GetProfessionista(idMwTitolareAssistito);
                if (titolareAssistito.SonoOspite)
                {
                    // vuol dire che ha il padre impostato in tabella ospiti -> lo vado a recuperare come intestatario
                    string idMwTitolareRiferimento = sylenor.LeggiAttributo("id_titolare_riferimento");
                    padreOspite = sylenor.GetProfessionista(Beans.IdMwUser.GetIdMw(idMwTitolareRiferimento));
                }
            }
            // se il titolare non ha l'ospitalità allora intestatario padre è il titolare dell'assistito 
            // se l'assistito è ospite recupero il padre
            if (titolareAssistito != null && !string.IsNullOrEmpty(titolareAssistito.IdMw.IdEsa) && !titolareAssistito.SonoOspite)
            {
                intestatarioCorrente = titolareAssistito;
            }
            else if (titolareAssistito != null && !string.IsNullOrEmpty(titolareAssistito.IdMw.IdEsa) && titolareAssistito.SonoOspite)
            {
                intestatarioCorrente = padreOspite;
            }
            // se il titolare dell'assistito è vuoto, potrei trovarmi in casi di migrazioni con titolare anomalo
            //  vado a prendere il titolare del master
            else if (sylenor.User.Tipo == Beans.TipoUtente.Sostituto)
            {
                // The master titolare id comes from the userid_titolare_master option.
                Beans.IdMwUser idMwMaster = new Beans.IdMwUser(sylenor.GetOpzione(Beans.TipoOpzione.Opzioni, "userid_titolare_master"));
                intestatarioCorrente = sylenor.GetProfessionista(idMwMaster);
            }

            return intestatarioCorrente;
        }

        /// <summary>
        /// Maps twelve six-digit structure codes to district names. Any other code, null included,
        /// logs a debug message and returns the empty string.
        /// </summary>
        public static string GetDescrizioneStrutturaDaCodiceStruttura(string codiceStruttura)
        {
            string desStruttura = string.Empty;
            switch (codiceStruttura)
            {
                case "100102":
                    desStruttura = "Distretto Alto Tevere Umbro";
                    break;
                case "100103":
                    desStruttura = "Distretto Alto Chiascio";
                    break;
                case "100203":
                    desStruttura = "Distretto di Perugia";
                    break;
                case "100204":
                    desStruttura = "Distretto di Assisi";
                    break;
                case "100206":
                    desStruttura = "Distretto Trasimeno";
                    break;
                case "100207":
                    desStruttura = "Distretto Todi-Marsciano";
                    break;
                case "100301":
                    desStruttura = "Distretto Valnerina";
                    break;
                case "100303":
                    desStruttura = "Distretto di Foligno";
                    break;
                case "100304":
                    desStruttura = "Distretto di Spoleto";
                    break;
                case "100410":
                    desStruttura = "Distretto di Orvieto";
                    break;
                case "100411":
                    desStruttura = "Distretto Narni-Amelia";
                    break;
                case "100412":
                    desStruttura = "Distretto di Terni";
                    break;
                default:
                    ManagerProxy.getInstance().DebugMessageManager.MsgDbg("ATTENZIONE: codice struttura " + codiceStruttura + " non gestito.", Utility.Tools.ErrorLevelTypes.Error);
                    break;
            }

            return desStruttura;
        }

        /// <summary>
        /// Reads the stored username, password and, when required, the PIN for a project from
        /// sylenor options. The key prefix is the project id when the fiscal code is the logged-in
        /// user's, and fiscal code, underscore, project id otherwise. Example: project VENETO and
        /// another physician's code F give the keys F_VENETO_uid, F_VENETO_pwd and F_VENETO_pin.
        /// </summary>
        public static Beans.Credenziali GetCredenziali(string projectId, string codiceFiscaleIntestatario, bool isPinRequired, Elvetia.Sylenor.Contract.ISylenor sylenor)
        {
            Beans.Credenziali credenziali = new Beans.Credenziali();

            // The comparison is exact, so a code that differs from the logged-in user's only in
            // letter case gets the prefixed key.
            string suffisso = codiceFiscaleIntestatario == ((Beans.IPdsUser)sylenor.User).CodiceFiscale ? string.Empty : codiceFiscaleIntestatario;
            string prefisso = (string.IsNullOrEmpty(suffisso) ? string.Empty : suffisso + "_") + projectId;

            credenziali.Username = sylenor.GetOpzione(Beans.TipoOpzione.Opzioni, prefisso + "_uid");
            credenziali.Password = sylenor.GetOpzione(Beans.TipoOpzione.Opzioni, prefisso + "_pwd");

            // The PIN is read only when required; otherwise Pincode keeps whatever the Credenziali
            // constructor set.
            if (isPinRequired)
            {
                credenziali.Pincode = sylenor.GetOpzione(Beans.TipoOpzione.Opzioni, prefisso + "_pin");
            }

            return credenziali;
        }

        /// <summary>
        /// Writes credentials under the same key scheme as GetCredenziali, so values stored here
        /// are found there. Returns the argument unchanged, null included.
        /// </summary>
        public static Beans.Credenziali SetCredenziali(string projectId, string codiceFiscaleIntestatario, Beans.Credenziali credenziali, Elvetia.Sylenor.Contract.ISylenor sylenor)
        {
            string suffisso = codiceFiscaleIntestatario == ((Beans.IPdsUser)sylenor.User).CodiceFiscale ? string.Empty : codiceFiscaleIntestatario;
            string prefisso = (string.IsNullOrEmpty(suffisso) ? string.Empty : suffisso + "_") + projectId;

            // Null credentials make the call write empty strings for username and password.
            string username = credenziali != null ? credenziali.Username : string.Empty;
            string password = credenziali != null ? credenziali.Password : string.Empty;
            string pincode = credenziali != null ? credenziali.Pincode : string.Empty;

            sylenor.SetOpzione(Beans.TipoOpzione.Opzioni, prefisso + "_uid", username);
            sylenor.SetOpzione(Beans.TipoOpzione.Opzioni, prefisso + "_pwd", password);

            // An empty PIN writes nothing, so a PIN already stored under that key is left alone by
            // this call.
            if (!string.IsNullOrEmpty(pincode))
            {
                sylenor.SetOpzione(Beans.TipoOpzione.Opzioni, prefisso + "_pin", pincode);
            }

            return credenziali;
        }

        /// <summary>
        /// True when username and password are non-empty and, if isPinRequired, the PIN as well.
        /// Example: username and password set but PIN empty gives true when no PIN is required and
        /// false when one is.
        /// </summary>
        public static bool IsCredenzialiComplete(Beans.Credenziali credenziali, bool isPinRequired)
        {
            return !(string.IsNullOrEmpty(credenziali.Username) || string.IsNullOrEmpty(credenziali.Password) || (isPinRequired && string.IsNullOrEmpty(credenziali.Pincode)));
        }

        /// <summary>
        /// Parses the source prescription XML and fills its Intestazione header: project, sending
        /// software, and transmission date and time. Then come the titolare, firmatario and
        /// intestatario sections, each followed by its structure code from the queue parameters. A
        /// null intestatario is reported and its section left as found. The titolare and firmatario
        /// always go through AddProfessionistaToXdMwPrescription, which skips nulls.
        /// </summary>
        public static System.Xml.XmlDocument GetMwPrescriptionPost(string xmlMwPrescriptionPre, Dictionary<string, QueueParameter> parametri, Beans.User titolare, Beans.User firmatario, Beans.User intestatario)
        {
            string tagProfessionista;
            string notaProfessionista;
            XmlDocument xdXmlMwPrescriptionPre = new XmlDocument(); xdXmlMwPrescriptionPre.LoadXml(xmlMwPrescriptionPre);
            string xpathPrescription = xdXmlMwPrescriptionPre.DocumentElement.Name;

            string progetto = QueueUtils.GetParametro(parametri, "Progetto");
            xdXmlMwPrescriptionPre = Tools.SetValue(xdXmlMwPrescriptionPre, xpathPrescription + "/Intestazione/Progetto", progetto);
            xdXmlMwPrescriptionPre = AddSoftwareInvianteToXdMwPrescription(xdXmlMwPrescriptionPre);
            // Local date as yyyy-MM-dd and local time as HH:mm:ss; each Tools.SetValue result
            // becomes the working document.
            xdXmlMwPrescriptionPre = Tools.SetValue(xdXmlMwPrescriptionPre, xpathPrescription + "/Intestazione/data_trasmissione", System.DateTime.Now.ToString("yyyy-MM-dd"));
            xdXmlMwPrescriptionPre = Tools.SetValue(xdXmlMwPrescriptionPre, xpathPrescription + "/Intestazione/ora_trasmissione", System.DateTime.Now.ToString("HH:mm:ss"));

            tagProfessionista = "MEDICO_TITOLARE";
            notaProfessionista = "medico titolare del paziente";
            // The boolean result is ignored, so the structure code is still added after a failed
            // professional fill.
            AddProfessionistaToXdMwPrescription(xdXmlMwPrescriptionPre, titolare, tagProfessionista, notaProfessionista);
            xdXmlMwPrescriptionPre = AddCodiceStrutturaToXdMwPrescription(xdXmlMwPrescriptionPre, parametri, tagProfessionista, "CodiceStrutturaTitolare", "DescrizioneStrutturaTitolare");

            tagProfessionista = "MEDICO_INVIANTE";
            notaProfessionista = "medico firmatario (nel caso di utenti collaboratori è il medico che appare nel timbro, negli altri casi è l'utente corrente)";
            AddProfessionistaToXdMwPrescription(xdXmlMwPrescriptionPre, firmatario, tagProfessionista, notaProfessionista);
            xdXmlMwPrescriptionPre = AddCodiceStrutturaToXdMwPrescription(xdXmlMwPrescriptionPre, parametri, tagProfessionista, "CodiceStrutturaFirmatarioPrescrizioneMw", "DescrizioneStrutturaFirmatarioPrescrizioneMw");

            tagProfessionista = "MEDICO_INTESTATARIO";
            notaProfessionista = "medico censito dalla ASL, INTESTATARIO dei lotti NRE (coincide con firmatario tranne che nel caso di sostituti ''puri'' privi di NRE propri) (NB: è calcolato al momento attuale, per i sostituti potrebbe non essere attendibile su prescrizioni dei giorni precedenti)";
            if (intestatario != null)
            {
                AddProfessionistaToXdMwPrescription(xdXmlMwPrescriptionPre, intestatario, tagProfessionista, notaProfessionista);
                xdXmlMwPrescriptionPre = AddCodiceStrutturaToXdMwPrescription(xdXmlMwPrescriptionPre, parametri, tagProfessionista, "CodiceStrutturaIntestatarioPrescrizioneMw", "DescrizioneStrutturaIntestatarioPrescrizioneMw");
            }
            else
            {
                ManagerProxy.getInstance().DebugMessageManager.MsgDbg("intestatario invio non definito", Utility.Tools.ErrorLevelTypes.Error);
            }

            return xdXmlMwPrescriptionPre;
        }

        /// <summary>
        /// Writes the note attribute and the professional's regional code, contract,
        /// health-structure code, fiscal code, names and ASL data under Intestazione/tag/MMG. A
        /// null professional writes nothing and still returns true. Any exception is logged and
        /// returns false, and fields written before the failure stay in the document.
        /// </summary>
        public static bool AddProfessionistaToXdMwPrescription(XmlDocument xdMwPrescription, Beans.User professionista, string tagProfessionista, string notaProfessionista)
        {
            try
            {
                if (professionista != null)
                {
                    string xpathPrescription = xdMwPrescription.DocumentElement.Name;
                    Tools.SetValue(xdMwPrescription, xpathPrescription + "/Intestazione/" + tagProfessionista + "/@nota", notaProfessionista);
                    Tools.SetValue(xdMwPrescription, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/codice_regionale_mmg", professionista.CodiceRegionale);
                    Tools.SetValue(xdMwPrescription, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/contratto", professionista.Contratto.ToString());
                    Tools.SetValue(xdMwPrescription, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/codice_struttura_sanitaria", professionista.CodiceStrutturaSanitaria.ToString());
                    Tools.SetValue(xdMwPrescription, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/PERSONA/codice_fiscale", professionista.CodiceFiscale);
                    Tools.SetValue(xdMwPrescription, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/PERSONA/cognome", professionista.Cognome);
                    Tools.SetValue(xdMwPrescription, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/PERSONA/nome_persona", professionista.Nome);
                    Tools.SetValue(xdMwPrescription, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/ASL_DI_CONVENZIONE/ASL/codice_asl", professionista.CodiceAsl);
                    Tools.SetValue(xdMwPrescription, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/ASL_DI_CONVENZIONE/ASL/codice_regione", professionista.CodiceRegione);
                }
            }
            catch (Exception ex)
            {
                ManagerProxy.getInstance().DebugMessageManager.MsgDbg("eccezione nel recupero dati professionista: " + ex.Message, Utility.Tools.ErrorLevelTypes.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies a structure code and description from the named queue parameters into the
        /// professional's PERSONA element. Both are written unless the code equals the empty
        /// string, and the description is written even when it is empty.
        /// </summary>
        public static XmlDocument AddCodiceStrutturaToXdMwPrescription(XmlDocument xd, Dictionary<string, QueueParameter> parametri, string tagProfessionista, string nomeParametroCodice, string nomeParametroDescrizione)
        {
            string xpathPrescription = xd.DocumentElement.Name;
            string codice = QueueUtils.GetParametro(parametri, nomeParametroCodice);
            string descrizione = QueueUtils.GetParametro(parametri, nomeParametroDescrizione);
            if (!String.Equals(codice, ""))
            {
                xd = Tools.SetValue(xd, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/PERSONA/codice_struttura", codice);
                xd = Tools.SetValue(xd, xpathPrescription + "/Intestazione/" + tagProfessionista + "/MMG/PERSONA/descrizione_struttura", descrizione);
            }
            return xd;
        }

        /// <summary>
        /// Stamps the product name, program and RC versions, MAC address and workstation id into
        /// SOFTWARE_INVIANTE. Each helper returns an empty string on failure, so a missing value is
        /// written empty instead of stopping the call.
        /// </summary>
        public static XmlDocument AddSoftwareInvianteToXdMwPrescription(XmlDocument xd)
        {
            string xpathPrescription = xd.DocumentElement.Name;
            xd = Tools.SetValue(xd, xpathPrescription + "/Intestazione/SOFTWARE_INVIANTE/nome_prodotto", "sylenor");
            xd = Tools.SetValue(xd, xpathPrescription + "/Intestazione/SOFTWARE_INVIANTE/versione_prodotto", GetVersionMw());
            xd = Tools.SetValue(xd, xpathPrescription + "/Intestazione/SOFTWARE_INVIANTE/versione_rc", GetVersionRC());
            xd = Tools.SetValue(xd, xpathPrescription + "/Intestazione/SOFTWARE_INVIANTE/mac_address", GetMacAddress());
            xd = Tools.SetValue(xd, xpathPrescription + "/Intestazione/SOFTWARE_INVIANTE/postazione_mw", GetMwPcIdentifier());
            return xd;
        }

        /// <summary>
        /// Text overload: parses, stamps through the XmlDocument overload, and serialises again
        /// with OuterXml.
        /// </summary>
        public static string AddSoftwareInvianteToXdMwPrescription(string xmlMwPrescriptionString)
        {
            XmlDocument xd = new XmlDocument();
            xd.LoadXml(xmlMwPrescriptionString);
            xd = AddSoftwareInvianteToXdMwPrescription(xd);
            return xd.OuterXml;
        }

        /// <summary>
        /// Maps a project id to a one-character code, for example PD_ULSS15 to 5 and DOGE to D.
        /// Unknown ids are reported and yield the empty string.
        /// </summary>
        public static string GetShortProjectIdByProjectId(string projectId)
        {
            string shortProjectId = string.Empty;
            try
            {
                if (projectId == "PD_ULSS15")
                {
                    shortProjectId = "5";
                }
                else if (projectId == "PD_ULSS16")
                {
                    shortProjectId = "6";
                }
                else if (projectId == "APSS")
                {
                    shortProjectId = "A";
                }
                else if (projectId == "BOLZANO")
                {
                    shortProjectId = "B";
                }
                else if (projectId == "LAZIO")
                {
                    shortProjectId = "C";
                }
                else if (projectId == "DOGE")
                {
                    shortProjectId = "D";
                }
                else if (projectId == "VENETO")
                {
                    shortProjectId = "F";
                }
                else if (projectId == "FVG")
                {
                    shortProjectId = "G";
                }
                else if (projectId == "INTEROSP")
                {
                    shortProjectId = "I";
                }
                else if (projectId == "LIGURIA")
                {
                    shortProjectId = "L";
                }
                else if (projectId == "MEF")
                {
                    shortProjectId = "M";
                }
                else if (projectId == "PIEMONTE")
                {
                    shortProjectId = "P";
                }
                else if (projectId == "SOLE")
                {
                    shortProjectId = "S";
                }
                else if (projectId == "SISS")
                {
                    shortProjectId = "R";
                }
                else if (projectId == "DEMAT_PUGLIA")
                {
                    shortProjectId = "W";
                }
                else if (projectId == "TOSCANA")
                {
                    shortProjectId = "T";
                }
                else if (projectId == "UMBRIA")
                {
                    shortProjectId = "U";
                }
                else if (projectId == "VI_ULSS5")
                {
                    shortProjectId = "V";
                }
                else if (projectId == "SISS")
                {
                    shortProjectId = "R";
                }
                else if (projectId == "DOGE_INSIEL")
                {
                    shortProjectId = "X";
                }
                else if (projectId == "DOGE_SIGMA")
                {
                    shortProjectId = "Y";
                }
                else if (projectId == "DOGE_SOLINFO")
                {
                    shortProjectId = "Z";
                }
                else if (projectId == "SARDEGNA")
                {
                    shortProjectId = "J";
                }
                else
                {
                    ManagerProxy.getInstance().DebugMessageManager.MsgDbg("projectId (" + projectId + ") non codificato", Utility.Tools.ErrorLevelTypes.Error);
                }
            }
            catch (Exception ex)
            {
                shortProjectId = string.Empty;
                ManagerProxy.getInstance().DebugMessageManager.MsgDbg("projectId (" + projectId + ") non codificato: " + ex.Message, Utility.Tools.ErrorLevelTypes.Error);
            }

            return shortProjectId;
        }

        /// <summary>
        /// Returns only the private part of mw_gate.ocx's file version, as text. The relative file
        /// name is resolved against the process's current directory; a missing file is logged and
        /// yields the empty string.
        /// </summary>
        public static string GetVersionMwGate()
        {
            string mwGateVersion = string.Empty;

            try
            {
                mwGateVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo("mw_gate.ocx").FilePrivatePart.ToString();
            }
            catch (Exception ex)
            {
                ManagerProxy.getInstance().DebugMessageManager.MsgDbg("recupero versione mw_gate.ocx fallito (" + ex.Message + ")", Utility.Tools.ErrorLevelTypes.Error);
            }

            return mwGateVersion;
        }

        /// <summary>
        /// Builds an RC label from the build and private parts of mw_gate.ocx's file version. Any
        /// failure is logged and returns the empty string.
        /// </summary>
        public static string GetVersionRC()
        {
            string mwGateVersion = string.Empty;
            string version = string.Empty;
            try
            {
                string buildVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo("mw_gate.ocx").FileBuildPart.ToString();
                string privateVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo("mw_gate.ocx").FilePrivatePart.ToString();
                // A zero private part is dropped: build 12 with private 0 gives RC12, while build
                // 12 with private 3 gives RC12.3.
                if (privateVersion.Equals("0"))
                {
                    mwGateVersion = "RC" + buildVersion;
                }
                else
                {
                    mwGateVersion = "RC" + buildVersion + "." + privateVersion;
                }
            }
            catch (Exception ex)
            {
                ManagerProxy.getInstance().DebugMessageManager.MsgDbg("recupero versione RC fallito (" + ex.Message + ")", Utility.Tools.ErrorLevelTypes.Error);
            }

            return mwGateVersion;
        }

        /// <summary>
        /// Returns the FileVersion text of sylenor.exe, resolved against the current directory; a
        /// failure is logged and gives the empty string.
        /// </summary>
        public static string GetVersionMw()
        {
            string mwVersion = string.Empty;
            string version = string.Empty;
            try
            {
                string fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo("sylenor.exe").FileVersion;
                mwVersion = fileVersion;
            }
            catch (Exception ex)
            {
                ManagerProxy.getInstance().DebugMessageManager.MsgDbg("recupero versione MW fallito (" + ex.Message + ")", Utility.Tools.ErrorLevelTypes.Error);
            }

            return mwVersion;
        }

        public static string GetVersionMwWithRC()
        {
            string mwVersion = string.Empty;
            string version = string.Empty;
            try
            {
                string fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo("sylenor.exe").FileVersion;
                string rc = GetVersionRC();
                mwVersion = fileVersion + " " + rc;
            }
            catch (Exception ex)
            {
                ManagerProxy.getInstance().DebugMessageManager.MsgDbg("recupero versione MW con RC fallito (" + ex.Message + ")", Utility.Tools.ErrorLevelTypes.Error);
            }

            return mwVersion;
        }

        /// <summary>
        /// Returns the physical address of the first operational interface that has one, written as
        /// two-digit uppercase hex bytes joined by hyphens: bytes 0A and FF give 0A-FF. With no
        /// address found, or on error, the empty string is returned.
        /// </summary>
        public static string GetMacAddress()
        {
            string macAddress = string.Empty;
            try
            {
                //Prima cercha interfacce di rete Up con indirizzo MAC non nullo
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    // Reset for each interface, so a skipped interface never leaves a partial
                    // value behind.
                    macAddress = string.Empty;
                    if (nic.OperationalStatus != OperationalStatus.Up)
                    {
                        continue;
                    }
                    // Interfaces without a hardware address, such as loopback, return zero bytes
                    // and are skipped.
                    byte[] bytes = nic.GetPhysicalAddress().GetAddressBytes();
                    if (bytes.Length <= 0)
                    {
                        continue;
                    }
                    for (int i = 0; i < bytes.Length; i++)
                    {
                        macAddress += bytes[i].ToString("X2");
                        if (i != bytes.Length - 1)
                        {
                            macAddress += "-";
                        }
                    }
                    // Stops at the first match, so enumeration order decides which adapter is
                    // reported when several qualify.
                    break;
                }
                //Se non ne troviamo una cerchiamo nuovamente MAC non nullo
                if (macAddress == string.Empty)
                {
                    // Second pass, used only when no interface that is up had an address: same
                    // formatting, but OperationalStatus is ignored.
                    foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        macAddress = string.Empty;
                        byte[] bytes = nic.GetPhysicalAddress().GetAddressBytes();
                        if (bytes.Length <= 0)
                        {
                            continue;
                        }
                        for (int i = 0; i < bytes.Length; i++)
                        {
                            macAddress += bytes[i].ToString("X2");
                            if (i != bytes.Length - 1)
                            {
                                macAddress += "-";
                            }
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                ManagerProxy.getInstance().DebugMessageManager.MsgDbg("recupero MAC address fallito (" + ex.Message + ")", Utility.Tools.ErrorLevelTypes.Error);
            }

            return macAddress;
        }

        /// <summary>
        /// Reads the workstation identifier from the OPZIONI resources through PropertiesManager; a
        /// failed lookup or cast is logged and returns the empty string.
        /// </summary>
        public static string GetMwPcIdentifier()
        {
            string pcId = string.Empty;

            try
            {
                pcId = (string)ManagerProxy.getInstance().PropertiesManager.getResourceForNation("OPZIONI", "mcchn_idntfctr");
            }
            catch (Exception ex)
            {
                ManagerProxy.getInstance().DebugMessageManager.MsgDbg("recupero PC identifier fallito (" + ex.Message + ")", Utility.Tools.ErrorLevelTypes.Error);
            }

            return pcId;
        }

        /// <summary>
        /// Reads Setup_MW and Patch_MW under HKLM\SOFTWARE\Elvetia-Teltaza\VERSIONI and formats
        /// them as Setup: S - Patch: P. A missing key, a missing value or any other error returns
        /// the empty string.
        /// </summary>
        public static string GetSetupVersion()
        {
            // The registry is read only while setupVersion is empty, and the formatted text is
            // returned directly from inside this block.
            if (setupVersion == string.Empty)
            {
                try
                {
                    RegistryKey baseRegistryKey = Registry.LocalMachine;
                    RegistryKey subKey = baseRegistryKey.OpenSubKey(@"SOFTWARE\Elvetia-Teltaza\VERSIONI", false);
                    // A missing key returns before any value is read.
                    if (subKey == null)
                        return "";

                    // A missing value makes ToString throw on null, which the catch turns into the
                    // empty string.
                    string patchMw = subKey.GetValue("Patch_MW").ToString();
                    string setupMw = subKey.GetValue("Setup_MW").ToString();
                    subKey.Close();

                    return String.Format("Setup: {0} - Patch: {1}", setupMw, patchMw);
                }
                catch (Exception e)
                {
                    return "";
                }
            }

            return "";
        }
        /// <summary>
        /// Wraps Tools.XsltTransform, logging input and output under the fixed names
        /// pds_xml_input.xml and pds_xml_output.xml on every call.
        /// </summary>
        public static XmlDocument XsltTransform(XmlDocument inputXdom, string xsltRelFileName)
        {
            Tools.Log(inputXdom, "pds_xml_input.xml");
            XmlDocument xdOutput = Tools.XsltTransform(inputXdom, xsltRelFileName);
            Tools.Log(xdOutput, "pds_xml_output.xml");

            return xdOutput;
        }

        /// <summary>
        /// Same logging around the Tools variant that enables the XSLT document() function, with
        /// the stylesheet given by relative file name.
        /// </summary>
        public static XmlDocument XsltTransformWithEnableDocumentFunction(XmlDocument inputXdom, string xsltRelFileName)
        {
            Tools.Log(inputXdom, "pds_xml_input.xml");
            XmlDocument xdOutput = Tools.XsltTransformWithEnableDocumentFunction(inputXdom, xsltRelFileName);
            Tools.Log(xdOutput, "pds_xml_output.xml");

            return xdOutput;
        }

        /// <summary>
        /// Same as the previous overload, but the stylesheet comes from an XmlReader.
        /// </summary>
        public static XmlDocument XsltTransformWithEnableDocumentFunction(XmlDocument inputXdom, XmlReader xslt)
        {
            Tools.Log(inputXdom, "pds_xml_input.xml");
            XmlDocument xdOutput = Tools.XsltTransformWithEnableDocumentFunction(inputXdom, xslt);
            Tools.Log(xdOutput, "pds_xml_output.xml");

            return xdOutput;
        }

        /// <summary>
        /// Text overload; enableDocumentFunction is passed through unchanged and defaults to false.
        /// </summary>
        public static string XsltTransform(string xml, string xsltRelFileName, bool enableDocumentFunction = false)
        {
            Tools.Log(xml, "pds_xml_input.xml");
            string strOutput = Tools.XsltTransform(xml, xsltRelFileName, enableDocumentFunction);
            Tools.Log(strOutput, "pds_xml_output.xml");

            return strOutput;
        }

        /// <summary>
        /// Requests a security token from SoapConfigurationManager.GetSamlAssertion with the DOGE
        /// configuration, using the current intestatario and the VENETO credentials stored for
        /// them. The ASL code sent may be replaced by the pre-merger code, and the original is put
        /// back on the user afterwards. Any exception is reported through _delegateLog when given,
        /// then rethrown.
        /// </summary>
        public static Utility.SoapClient.SoapSecurityToken GetSamlAssertionByCF(
            string cfTitolare,
            string projectId,
            Elvetia.Sylenor.Contract.ISylenor sylenor,
            Beans.IdMwUser idMwTitolareAssistito, string codiceAslPreAccorpamento,
            Utility.SoapClient.SoapBaseClient.LogFunction _delegateLog = null,
            Utility.SoapClient.SoapBaseClient.LogRequestFunction _delegateLogRequest = null,
            Utility.SoapClient.SoapBaseClient.LogResponseFunction _delegateLogResponse = null)
        {
            try
            {
                // Service C.1.1 when the logged-in user's fiscal code equals cfTitolare, ignoring
                // case and surrounding spaces; C.1.2 otherwise.
                string typeOfService = ((Beans.IPdsUser)sylenor.User).CodiceFiscale.ToLower().Trim() == cfTitolare.ToLower().Trim() ? "C.1.1" : "C.1.2";
                // The intestatario is chosen with the credential rule and the VENETO source, so a
                // non-professional without complete VENETO credentials falls back to the patient's
                // titolare.
                Beans.User intestatarioCorrente = DaoTools.GetIntestatarioCorrente(DaoTools.IntestatarioTypes.INTESTATARIO_CREDENZIALI_EFFETTIVO, (Beans.User)sylenor.User, idMwTitolareAssistito, "VENETO", sylenor);
                // Credentials are read for the intestatario's fiscal code, without a PIN.
                Beans.Credenziali credenziali = DaoTools.GetCredenziali("VENETO", intestatarioCorrente.CodiceFiscale, false, sylenor);

                //0000103: [Richieste ricetta e impegnativa] Le chimate dell'MMG per evadere la ricetta/impegnativa non scrivano nel registro delle 'chiamate Samba' del mmg
                credenziali.ProxyEnabled = sylenor.GetOpzione(Beans.TipoOpzione.Associato, @"OPZIONI\proxydisabled") == "no";
                // Proxy server and account are read only when proxydisabled is exactly no;
                // otherwise they keep the Credenziali defaults.
                if (credenziali.ProxyEnabled)
                {
                    credenziali.ProxyServer = sylenor.GetOpzione(Beans.TipoOpzione.Associato, @"OPZIONI\proxyserver");
                    credenziali.ProxyUsername = sylenor.GetOpzione(Beans.TipoOpzione.Associato, @"OPZIONI\proxyusername");
                    credenziali.ProxyPassword = sylenor.GetOpzione(Beans.TipoOpzione.Associato, @"OPZIONI\proxypassword");
                }

                // The current ASL is saved so it can be restored once the token has been obtained.
                string aslPreAccorpamento = intestatarioCorrente.CodiceAsl;
                // Only a non-empty pre-merger code replaces the ASL.
                if (!string.IsNullOrEmpty(codiceAslPreAccorpamento))
                {
                    //Magari un giorno bisognirà faici la disinquinazione su il suffisso del codice regione, 
                    //se per ora le prescrizioni erogate prima dell'accorpamento non si
                    //gestiscono come retroattivo vuol dire che non c'è bisogno ;) 
                    intestatarioCorrente.CodiceAsl = codiceAslPreAccorpamento;
                }

                // The override is applied to the same user object passed here, so the token
                // request carries the pre-merger ASL when one was given.
                Utility.SoapClient.SoapSecurityToken stSectoken =  DAO_BASE.SoapConfigurationManager.GetSamlAssertion
                    ("DOGE", typeOfService, 
                    ((Beans.IPdsUser)sylenor.User).CodiceFiscale, 
                    credenziali, 
                    intestatarioCorrente, 
                    _delegateLog, 
                    _delegateLogRequest, 
                    _delegateLogResponse);

                //Ripristino l'asl di accorpamento per le regole di calcolo nrefre
                intestatarioCorrente.CodiceAsl = aslPreAccorpamento;
                return stSectoken;
            }
            catch (Exception exception)
            {
                // Failures are reported only through the caller's delegate; without one, nothing
                // is logged here before the rethrow.
                if (_delegateLog != null) _delegateLog(MethodBase.GetCurrentMethod().Name, "Failed to request a valid token " + exception.Message, Utility.Tools.ErrorLevelTypes.Error);
                throw exception;
            }
        }


    }
}
