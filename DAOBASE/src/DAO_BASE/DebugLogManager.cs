/*
 * Writes diagnostic text to files under the Temp\Log folder next to the executable. Log checks the
 * mw_gate "log" switch. LogRequest and LogResponse check the mw_gate "debug" switch through the
 * debug message manager and build a per-project relative path. All three hand the text to
 * LogFileCore, which creates the folders, encrypts the text and appends it to the file. When
 * "develop_log" is also yes, LogFileCore first writes an unencrypted copy under DEVELOP_LOG.
 * Exceptions are caught inside each method, so logging failures reach the caller only as missing
 * files.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace DAO_BASE
{
    /// <summary>
    /// Holds no fields, so every call re-reads the gate switches through the properties manager.
    /// </summary>
    class DebugLogManager : Elvetia.Sylenor.Contract.IDebugLogManager
    {
        public DebugLogManager() 
        {
        }

        /// <summary>
        /// Has no try block of its own because both IsGateLogging and LogFileCore catch their
        /// exceptions internally.
        /// </summary>
        public void Log(string logString, string relFileName, bool bGetUniqueFilename) 
        {
            if (IsGateLogging())
            {
                LogFileCore(logString, relFileName, bGetUniqueFilename);
            }
        }
        
        /// <summary>
        /// With the error flag set to true, any call to this overload fails to compile. Its body
        /// saves the XML as is, without encryption and without creating the Log folder.
        /// </summary>
        [Obsolete("non usare: non cripta i log", true)]
        public void Log(XmlDocument logXmlDocument, string relFileName, bool bGetUniqueFilename) 
        {
            try 
            {
                if (IsGateLogging())
                {
                    // se il sistema gestisce l'apposita chiave di Registry, procede a salvare
                    string fileName = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\Temp\\Log\\" + relFileName;

                    // Only here can the target name be changed by Utility.Tools.GetUniqueFilename.
                    // Without the flag, Save overwrites an existing file.
                    if (bGetUniqueFilename)
                    {
                        fileName = Utility.Tools.GetUniqueFilename(fileName);
                    }

                    logXmlDocument.Save(fileName);
                }
            }
            catch (Exception) { }
        }
        
        /// <summary>
        /// Same as the XML overload, but for raw bytes; compiling a call to it is also an error.
        /// </summary>
        [Obsolete("non usare: non cripta i log", true)]
        public void Log(byte[] logByteArray, string relFileName, bool bGetUniqueFilename) 
        {
            try 
            {
                if (IsGateLogging())
                {
                    // se il sistema gestisce l'apposita chiave di Registry, procede a salvare
                    string fileName = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\Temp\\Log\\" + relFileName;

                    if (bGetUniqueFilename)
                    {
                        fileName = Utility.Tools.GetUniqueFilename(fileName);
                    }

                    // WriteAllBytes replaces any existing file, unlike LogFileCore, which appends.
                    System.IO.File.WriteAllBytes(fileName, logByteArray);
                }
            }
            catch (Exception) { }
        }
        
        /// <summary>
        /// The gate here is mw_gate "debug", not the "log" switch used by Log, so request logging
        /// can be on while plain logging is off.
        /// </summary>
        public void LogRequest(String logString, String project, String service, Boolean bGetUniqueFilename, String fileExt = ".xml")
        {
            try
            {
                if (DAO.Sylenor.ManagerProxy.getInstance().DebugMessageManager.IsGateDebugging())
                {
                    //sostituisco tutti i caratteri non consentiti nella creazione della voce di registro
                    service = String.Join("_", service.Split(Path.GetInvalidFileNameChars()));

                    // Example: project "ABC" and service "get/data" become
                    // "ABC_request\get_data_request.xml", because '/' is an invalid file name
                    // character and the Split/Join step replaces it with '_'.
                    string relFileName = project + "_request\\" + service + "_request" + fileExt;

                    LogFileCore(logString, relFileName, bGetUniqueFilename);
                }
            }
            catch (Exception) { }
        }
        
        /// <summary>
        /// Mirrors LogRequest, but uses the "_response" folder and suffix.
        /// </summary>
        public void LogResponse(String logString, String project, String service, Boolean bGetUniqueFilename, String fileExt = ".xml")
        {
            try
            {
                if (DAO.Sylenor.ManagerProxy.getInstance().DebugMessageManager.IsGateDebugging())
                {
                    //sostituisco tutti i caratteri non consentiti nella creazione della voce di registro
                    service = String.Join("_", service.Split(Path.GetInvalidFileNameChars()));

                    // Example: project "ABC" and service "list" give
                    // "ABC_response\list_response.xml" under Temp\Log.
                    string relFileName = project + "_response\\" + service + "_response" + fileExt;

                    LogFileCore(logString, relFileName, bGetUniqueFilename);
                }
            }
            catch (Exception) { }
        }

        //--------------------------------- private methods --------------------------------
        static bool IsGateLogging()
        {
            // Only a string value equal to "yes" in any letter case returns true. Null, empty,
            // other text, or a thrown exception (such as the string cast failing on a non-string
            // value) all return false.
            try
            {
                string resourceValue = (string)DAO.Sylenor.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("mw_gate", "log");
                if (!String.IsNullOrEmpty(resourceValue) && resourceValue.ToLower().Equals("yes"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Same test as IsGateLogging, applied to the "develop_log" value; it decides whether
        /// LogFileCore also writes the plain-text copy.
        /// </summary>
        static bool IsGateDevelopLogging()
        {
            try
            {
                string resourceValue = (string)DAO.Sylenor.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("mw_gate", "develop_log");
                if (!String.IsNullOrEmpty(resourceValue) && resourceValue.ToLower().Equals("yes"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Shared writer behind all the string-based logging. The relative name can carry a
        /// subfolder, and the text is appended rather than overwritten.
        /// </summary>
        static void LogFileCore(string logString, string relFileName, bool bGetUniqueFilename) 
        {
            try
            {
                String folderLog = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) + "\\Temp\\Log";
                
                // CreateDirectory does nothing if the folder already exists, so calling it on
                // every write is harmless.
                Directory.CreateDirectory(folderLog);

                string fileName = folderLog + "\\" + relFileName;
                // relFileName may contain a subfolder such as "ABC_request", so the parent of the
                // full path is created as well.
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));

                // The unique name is decided before either file is written.
                if (bGetUniqueFilename)
                {
                    fileName = Utility.Tools.GetUniqueFilename(fileName);
                }

                Encoding encoding = Encoding.UTF8;

                // The comparison is case-sensitive, so ".PDF" keeps UTF-8. Only an exact ".pdf"
                // extension switches to Windows-1252.
                if (Path.GetExtension(fileName) == ".pdf")
                {
                    encoding = Encoding.GetEncoding("Windows-1252");
                }

                // stampo log in versione DEVELOP << DEVELOP_LOG >>
                if (IsGateDevelopLogging())
                {
                    // compone il percorso della cartella DEVELOP_LOG
                    String folderDevelopLog = folderLog + "\\" + "DEVELOP_LOG";
                    
                    // crea il percorso assoluto per la versione DEVELOP del log
                    Directory.CreateDirectory(folderDevelopLog);
                    
                    // aggiunge il sottopercorso relativo al percorso assoluto DEVELOP
                    String fileNameDevelop = folderDevelopLog + "\\" + relFileName;
                    // The develop copy mirrors the same relative subfolder layout inside
                    // DEVELOP_LOG.
                    Directory.CreateDirectory(Path.GetDirectoryName(fileNameDevelop));
                    
                    // The unique name is computed separately for the develop path, so the plain
                    // and encrypted files may end up with different names.
                    if (bGetUniqueFilename)
                    {
                        fileNameDevelop = Utility.Tools.GetUniqueFilename(fileNameDevelop);
                    }

                    // stampa il log in versione TESTO CHIARO
                    StreamWriter srDev = new StreamWriter(fileNameDevelop, true, encoding);

                    // Written before encryption, so this copy holds the original text.
                    srDev.Write(logString);

                    srDev.Close();
                }

                // logString is replaced by its encrypted form only after the develop copy is
                // written; reordering these steps would encrypt the develop copy too.
                logString = Utility.Crypto.LicenseKeyLib.Crypto.EncryptText(logString);
                // Append mode adds to the end of an existing file with the same name, and creates
                // it otherwise.
                StreamWriter sr = new StreamWriter(fileName, true, encoding);

                sr.Write(logString);

                sr.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
