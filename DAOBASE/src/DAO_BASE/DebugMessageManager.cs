/*
 * Shows developer diagnostics as top-most message boxes and reads debug and develop switches from
 * the properties manager. The public MsgDbg overloads compare a message level against the
 * configured "debug_level" (ERR when unset), build the text and pass it to the private MsgDbg. The
 * private MsgDbg shows the box only when the root "debug" value is yes, so two checks must pass.
 * ShowWarningAndAskConfirmationToExit and GetForcedExchangeFile use mw_gate "develop" and
 * "<project>_forced_<request|response>" on development machines. File selection runs on a separate
 * STA thread that the caller waits for.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;

namespace DAO_BASE
{
    /// <summary>
    /// Keeps no state; every setting is looked up again on each call.
    /// </summary>
    class DebugMessageManager : Elvetia.Sylenor.Contract.IDebugMessageManager
    {
        public DebugMessageManager()
        {
        }

        /// <summary>
        /// The threshold check depends on the declared order of ErrorLevelTypes. A message passes
        /// when its level is at or above the configured one. Example: level ERR against a
        /// configured ERR passes and gets the Error icon.
        /// </summary>
        public void MsgDbg(String functionName, String message, Utility.Tools.ErrorLevelTypes erroLevelType)
        {
            try
            {
                // se livello del messaggio pari o superiore a quello impostato scatena il Messagebox
                if (erroLevelType >= GetSylenorDebugLevel())
                {
                    MessageBoxIcon messageBoxIcon;
                    // Levels ordered below ERR that still pass the threshold get the Information
                    // icon.
                    if (erroLevelType >= Utility.Tools.ErrorLevelTypes.ERR)
                    {
                        messageBoxIcon = System.Windows.Forms.MessageBoxIcon.Error;
                    }
                    else
                    {
                        messageBoxIcon = System.Windows.Forms.MessageBoxIcon.Information;
                    }

                    // The composed text still goes through the private overload, which shows
                    // nothing unless the root "debug" value is yes.
                    MsgDbg("Tipo messaggio:  " + erroLevelType.ToString() + "\n\n" +
                        "Applicazione:      PDS\n" +
                        "Funzione:             " + functionName + "\n\n\n" +
                        "MESSAGGIO: \n" +
                        message + "\n\n\n",
                        messageBoxIcon);
                }
            }
            catch (Exception) { }
        }

        public void MsgDbg(String message, Utility.Tools.ErrorLevelTypes erroLevelType, string functionName = "", string sourceFilePath = "", int sourceLineNumber = 0)
        {
            try
            {
                String fileName = Path.GetFileNameWithoutExtension(sourceFilePath);

                MsgDbg(fileName + "." + functionName + "() (riga " + sourceLineNumber + ")", message, erroLevelType);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// True means the operation should stop, false means continue. True is also returned if
        /// anything throws before the value is set.
        /// </summary>
        public Boolean ShowWarningAndAskConfirmationToExit(String messageHeader, String messageBody, String title, Boolean isDebugMessage)
        {
            // Starts as true so that an exception falls back to stopping.
            Boolean bRetVal = true;

            try 
            {
                // titolo del messaggio
                if (isDebugMessage)
                {
                    // Debug messages always use this fixed title, whatever the caller passed.
                    title = "PDS DEVELOP SYSTEM";
                }
                else
                {

                    if (String.IsNullOrEmpty(title))
                    {
                        title = "ATTENZIONE!";
                    }

                }

                // corpo del messaggio
                if (String.IsNullOrEmpty(messageBody))
                {
                    // Only the develop branch shows messageBody. Outside development, only the
                    // header is displayed.
                    messageBody = "Impossibile proseguire l'operazione";
                }

                // se non sono in modalità sviluppo
                if (!IsGateDeveloping())
                {
                    // mostra all'utente il messaggio di errore
                    if (!isDebugMessage)
                    {
                        // Plain warning for end users: only messageHeader and the title are shown.
                        Utility.TopMostMessageBox.Show(messageHeader, title);
                    }
                    else
                    {
                        // Routed through MsgDbg at ERR, so it appears only when debug_level and
                        // the root "debug" switch allow it. Otherwise nothing is shown.
                        MsgDbg(messageHeader, Utility.Tools.ErrorLevelTypes.ERR, "", "", 0);
                    }

                    bRetVal = true;
                }
                else  // se sono in modalità sviluppo
                {
                    // aggiunge al messaggio le indicazioni per continuare l'operazione e mostra il messaggio
                    messageHeader += (
                        "\n\n" + messageBody + "\n\n" +
                        "                                   ------------------------------\n\n" +
                        "                                      MACCHINA DI SVILUPPO\n" +
                        "  (HKLM/SOFTWARE/Elvetia-Teltaza/mw_gate/develop = yes)\n\n" +
                        "          PROSEGUIRE UGUALMENTE L''OPERAZIONE PER DEBUG?   "
                    );

                    // Yes means continue for debugging (false). No means stop (true).
                    DialogResult msgResult = Utility.TopMostMessageBox.Show(messageHeader, title, MessageBoxButtons.YesNo);
                    if (msgResult == DialogResult.Yes)
                    {
                        bRetVal = false;
                    }
                    else
                    {
                        bRetVal = true;
                    }
                }
            }
            catch (Exception) { }

            return bRetVal;
        }

        /// <summary>
        /// Returns the chosen file's text, or an empty string when forcing is off, the dialog is
        /// cancelled, or an exception occurs. Example: projectId "ABC" with getResponseType true
        /// reads mw_gate "ABC_forced_response".
        /// </summary>
        public String GetForcedExchangeFile(String projectId, String servizio, Boolean getResponseType = true)
        {
            String filePath = String.Empty;
            String fileContent = String.Empty;
            // desid picks both the setting name suffix and the word used in the dialog title.
            String desid = getResponseType ? "response" : "request";
            String desid_descr = getResponseType ? "risposta" : "invio";

            try
            {
                //recupero il valore di forcing del servizio
                var regValue = (string)DAO.Sylenor.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("mw_gate", projectId + "_forced_" + desid);
                //se il valore è diverso da null, da stringa vuota e vale 'yes' allora forzo il servizio
                if (!String.IsNullOrEmpty(regValue) && regValue.ToLower().Equals("yes"))
                {
                    //apre file selector
                    filePath = this.DialogOpen("Seleziona xml_" + desid + " per simulare " + desid_descr + " del servizio " + servizio, "file XML (*.xml)|*.xml");

                    //se è stato selezionato un file, allora lo leggo
                    if (!String.IsNullOrEmpty(filePath))
                    {
                        // ReadAllText detects the encoding from the byte order mark and otherwise
                        // reads as UTF-8.
                        fileContent = File.ReadAllText(filePath);
                    }
                }
                //altrimenti vuol dire che il servizio non è forzato, quindi ritorno stringa vuota e non faccio nulla
            }
            catch (Exception e)
            {
                // The error goes through MsgDbg at ERR, so it is visible only when the debug gates
                // allow it.
                this.MsgDbg("eccezione nella forced " + desid + ": " + e.Message, Utility.Tools.ErrorLevelTypes.ERR);
            }

            return fileContent;
        }

        /// <summary>
        /// Reads "debug" with an empty subKey, which is a different setting from mw_gate "debug"
        /// read by IsGateDebugging.
        /// </summary>
        public Boolean IsMwDebugging()
        {
            try
            {
                // Same "yes" rule as the other switches: case-insensitive, and anything else,
                // including exceptions, means false.
                string resourceValue = (string)DAO.Sylenor.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("", "debug");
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

        public Boolean IsGateDebugging()
        {
            try
            {
                // This gate is also used by the debug log manager to decide whether request and
                // response logs are written.
                string resourceValue = (string)DAO.Sylenor.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("mw_gate", "debug");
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

        public Boolean IsGateDeveloping()
        {
            try
            {
                // When true, ShowWarningAndAskConfirmationToExit lets the user choose to continue
                // instead of only showing a warning.
                string resourceValue = (string)DAO.Sylenor.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("mw_gate", "develop");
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

        //--------------------------------- private methods --------------------------------
        void MsgDbg(String message, System.Windows.Forms.MessageBoxIcon messageBoxIcon)
        {
            // Final gate for every MsgDbg path: the root "debug" value must be yes. The setup
            // version is appended to the box title.
            try
            {
                // recupera profilo debug dal registro
                // se impostato ad 'Y' stampa MsgBox
                if (IsMwDebugging())
                {
                    Utility.TopMostMessageBox.Show(message, "PDS DEBUG SYSTEM - " + DAO.Sylenor.DaoTools.GetSetupVersion(), MessageBoxButtons.OK, messageBoxIcon);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// "ERR" survives only when the lookup throws. A missing value returns null, which
        /// GetSylenorDebugLevel treats as ERR.
        /// </summary>
        String GetSylenorDebugLevelString()
        {
            String sylenorDebugLevel = "ERR";

            try
            {
                sylenorDebugLevel = (string)DAO.Sylenor.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("", "debug_level");
            }
            catch (Exception)
            {
            }

            return sylenorDebugLevel;
        }

        Utility.Tools.ErrorLevelTypes GetSylenorDebugLevel()
        {
            // Enum.Parse is case-sensitive and also accepts numeric strings. Unknown names throw,
            // and the ERR default is kept.
            Utility.Tools.ErrorLevelTypes retValue = Utility.Tools.ErrorLevelTypes.ERR;

            try
            {
                String strValue = GetSylenorDebugLevelString();
                if (!String.IsNullOrEmpty(strValue)) retValue = (Utility.Tools.ErrorLevelTypes)Enum.Parse(typeof(Utility.Tools.ErrorLevelTypes), strValue);
            }
            catch (Exception)
            {
            }

            return retValue;
        }

        /// <summary>
        /// OpenFileDialog needs a single-threaded apartment, so it runs on a new STA thread. Join
        /// blocks the caller until the dialog closes, and retValue is shared with the lambda
        /// through the closure.
        /// </summary>
        String DialogOpen(String title, String filter) 
        {

            String retValue = String.Empty;

            var t = new Thread(() =>
            {
                try
                {
                    OpenFileDialog fd = new OpenFileDialog();

                    fd.Title = title;
                    if (!String.IsNullOrEmpty(filter))
                    {
                        fd.Filter = filter;
                    }
                    else
                    {
                        // Used only when no filter is supplied, so the dialog always has at least
                        // one file type.
                        fd.Filter = "All files (*.*)|*.*";
                    }
                    fd.FilterIndex = 2;
                    fd.RestoreDirectory = true;

                    if (fd.ShowDialog() == DialogResult.OK)
                    {
                        // Set only on OK, so a cancelled dialog returns the empty string.
                        retValue = fd.FileName;
                    }
                }
                catch (Exception)
                {
                    retValue = String.Empty;
                }
            });

            // The apartment state must be set before Start; it cannot be changed once the thread
            // is running.
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join();
            return retValue;
        }

    }
}
