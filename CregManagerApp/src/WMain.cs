/*
 * Runs the chronic-care request workflow behind this form. Request files in the cmToMMG folder are
 * parsed and checked against the logged-in doctor's regional code, stored through CregManager and
 * moved to Storico. Three linked list views then let the user move from request to patient to
 * planned service. Each service can be added as an exam to the patient record, excluded, linked to
 * a recent exam or given a problem code, and the choice is written back into its RIF_MW or problem
 * field. Export fills IUP, RUR and related fields from the prescription generated for each added
 * exam, writes XML into mmgToCM and deletes requests whose services are all resolved. Command-line
 * arguments select silent runs that log in, export and exit with a numeric code, and closing the
 * form exports ready requests before the connection is dropped.
 */
using DAO;
using DAO.Sylenor;
using Elvetia.Sylenor.Contract;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Utility;
using log4net;

namespace CregManagerApp
{
    /// <summary>
    /// Main form. It keeps the current request and patient in fields and creates a new CregManager
    /// for every read or write instead of holding one.
    /// </summary>
    public class WMain : Form
    {
        /// <summary>
        /// Action picked by the first '|'-separated token of the third command-line argument; None
        /// means the interactive form.
        /// </summary>
        private enum SilentAction
        {
            /// <summary>
            /// Selected by token "E": exports the request whose id follows, or every request of the
            /// doctor when no id follows.
            /// </summary>
            ExportByRequest = 0,
            /// <summary>
            /// Selected by token "F": exports every request listed for the fiscal code that
            /// follows.
            /// </summary>
            ExportByCf = 1,
            /// <summary>
            /// Selected by token "L": writes the request-to-fiscal-code list and exits with 0,
            /// skipping the login step.
            /// </summary>
            ExportCtRequestLink = 2,
            None = 3,
        }

        /// <summary>
        /// Notification monitor bound to the form's window handle; it is created only in silent
        /// modes.
        /// </summary>
        private DeviceVolumeMonitor fNative;
        /// <summary>
        /// Raw second command-line argument, expected as user|password; each part is passed through
        /// esa2string before login.
        /// </summary>
        private string _connectionParam = string.Empty;
        /// <summary>
        /// Regional service catalogue loaded from reg_map3.txt. Lookups by regional service code
        /// give the branch code used as the exam code prefix and the description shown in the
        /// service list.
        /// </summary>
        private List<CatalogoItem> CatalogoPrestazioni = new List<CatalogoItem>();
        /// <summary>
        /// Assigned only by InitLog during Load, so it is null in any code that runs earlier.
        /// </summary>
        private ILog Logger;
        /// <summary>
        /// Register code the patient is added to whenever services are imported for them.
        /// </summary>
        private const string REGISTRO_CREG = "REG0036";
        /// <summary>
        /// Notice code added to the patient record after exams are inserted.
        /// </summary>
        private const string AVVISO_CREG = "CREG_STAMPA_PRESCRIZIONI";
        
        /// <summary>
        /// Set once in the constructor from the command line and read in Load to choose the silent
        /// path.
        /// </summary>
        private SilentAction _silectAction = SilentAction.None;
        /// <summary>
        /// Fiscal code of the patient selected in the middle list. The service menu actions use it
        /// as the current patient.
        /// </summary>
        private string _CODICE_FISCALE = string.Empty;
        /// <summary>
        /// Request id of the row selected in the top list, used to reload the service list after
        /// changes.
        /// </summary>
        private string _RIFERIMENTO_CREG = string.Empty;
        /// <summary>
        /// Holds the request id for "E" or the fiscal code for "F". It is taken only when the
        /// argument splits into exactly two parts: "F|abc" gives ExportByCf with "abc" passed
        /// through esa2string, while "F" alone or "F|a|b" leaves it empty.
        /// </summary>
        private string _id_resource_to_export = string.Empty;

        /// <summary>
        /// True while CregManager.SetCregRequest imports a file through backgroundWorker1.
        /// RunWorkerCompleted clears it, and loadCreg(string[]) waits on it so files are imported
        /// one at a time.
        /// </summary>
        private bool import_in_progress = false;

        private IContainer components = null;
        private ListView lst_creg;
        private ListView lst_anagrafica_assistiti;
        private ColumnHeader COGNOME;
        private ColumnHeader NOME;
        private ColumnHeader CODICE_FISCALE;
        private ListView lst_prestazioni;
        private ColumnHeader RIF_CM;
        private ColumnHeader DESCRIZIONE;
        private ColumnHeader COD_PREST;
        private ColumnHeader DATA_PREVISTA;
        private ColumnHeader ID_RICHIESTA;
        private ColumnHeader ID_CLIENT;
        private ColumnHeader DATA_RICHIESTA;
        private ColumnHeader ID_RICHIESTAH;
        private ColumnHeader CODICE_MMM;
        private StatusStrip statusStrip1;
        private ToolStripProgressBar toolStripProgressBar1;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private BackgroundWorker backgroundWorker1;
        private ContextMenuStrip contextMenuStrip_anagrafica;
        private ToolStripMenuItem toolStrip_anagrafica_import;
        private ColumnHeader IDRICHIESTA;
        private ContextMenuStrip contextMenuStrip_prestazioni;
        private ToolStripMenuItem toolStrip_esame_import;
        private ContextMenuStrip contextMenuStrip_creg;
        private ToolStripMenuItem toolStrip_creg_importa;
        private ToolStripMenuItem toolStrip_creg_elimina;
        private ToolStripMenuItem toolStrip_creg_to_cartella;
        private ToolStripMenuItem toolStrip_creg_esporta;
        private ToolStripMenuItem toolStrip_creg_aggiorna;
        private ToolStripMenuItem toolStrip_esami_select_all;
        private ToolStripMenuItem toolStrip_esami_escludi;
        private ToolStripMenuItem toolStrip_esami_esclusi_se_presente;
        private ToolStripMenuItem toolStrip_associa_problema;
        private ToolStripMenuItem toolStrip_esami_rimuovi_problema;
        private ToolStripMenuItem stampaListaPazientiToolStripMenuItem;

        /// <summary>
        /// Win32 call used by set_patient to bring another process's main window to the front.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern int SetForegroundWindow(IntPtr hWnd);


        /// <summary>
        /// Creates the folder tree first so that later reads of cmToMMG and moves into its history
        /// folder find their folders, then parses the command line before building the controls.
        /// </summary>
        public WMain()
        {
            #region [getPropertieValue]
            var cartella_pacs = Properties.Settings.Default.CM_Folder;
            var cartella = Path.Combine(cartella_pacs, "cmToMMG");
            // Same name and case as the Storico path loadCreg moves processed files into (Linux
            // paths are case-sensitive).
            var cartella_storico = Path.Combine(cartella, "Storico");

            if (!Directory.Exists(cartella_pacs))
                Directory.CreateDirectory(cartella_pacs);

            if (!Directory.Exists(cartella))
                Directory.CreateDirectory(cartella);

            if (!Directory.Exists(cartella_storico))
                Directory.CreateDirectory(cartella_storico);

            var path_storico = Path.Combine(Properties.Settings.Default.CM_Folder, "cmToMMG");
            path_storico = Path.Combine(path_storico, "Storico");
            #endregion

            //leggo parametri passati
            var args = Environment.GetCommandLineArgs();

            // args[0] is the executable path, so args[1] is the first user argument. With no
            // arguments the connection string stays empty and WMain_Shown opens the login dialog.
            if (args.Length >= 2)   //connectionParam
            {
                _connectionParam = args[1];
            }

            //avvio silenzioso
            if (args.Length == 3)
            {
                // Silent modes need exactly three entries, and a fourth argument disables them
                // entirely. Example: args[2] = "E|x" gives ExportByRequest with id "x" passed
                // through esa2string.
                var action_params = args[2];
                var action_params_split = action_params.Split('|');
                
                if (action_params_split.Length >= 1)
                {
                    _silectAction = _silentAcrion_get(action_params_split[0]);
                    if (_silectAction == SilentAction.ExportByCf || _silectAction == SilentAction.ExportByRequest)
                    {
                        if (action_params_split.Length == 2)
                        {
                            _id_resource_to_export = action_params_split[1].esa2string();
                        }
                    }
                }
            }

            InitializeComponent();

            // Only silent runs listen for device notifications, which can end the process through
            // VolumeRemoved.
            if (_silectAction != SilentAction.None)
                _hook_sylenor_action();
        }

        /// <summary>
        /// Compares the token exactly and with case, so "e" or any other text gives None and the
        /// interactive form opens.
        /// </summary>
        private SilentAction _silentAcrion_get(string sAction)
        {
            if (sAction.Equals("E")) return SilentAction.ExportByRequest;
            else if (sAction.Equals("F")) return SilentAction.ExportByCf;
            else if (sAction.Equals("L")) return SilentAction.ExportCtRequestLink;
            else return SilentAction.None;
        }

        /// <summary>
        /// Registers the form's window with DeviceVolumeMonitor and routes its notifications to the
        /// two handlers below, with events raised asynchronously.
        /// </summary>
        private void _hook_sylenor_action()
        {            
            try
            {
                if (!this.IsHandleCreated) // if the handle is alive do not recreate another one
                {
                    this.CreateHandle(); // create the handle manually if form is still invisible
                }

                //Notifiche Chiusura Sylenor
                fNative = new DeviceVolumeMonitor(this.Handle);
                fNative.Enabled = true;
                fNative.AsynchronousEvents = true;
                fNative.OnVolumeInserted += new DeviceVolumeAction(VolumeInserted);
                fNative.OnVolumeRemoved += new DeviceVolumeAction(VolumeRemoved);
            }
            catch (Exception ex) { Logger.Error(this, ex); }
        }

        /// <summary>
        /// Insert notifications are received but ignored.
        /// </summary>
        private void VolumeInserted(int aMask)
        {
        }


        /// <summary>
        /// Any other mask value is ignored. _ExitApp() goes through _close_app, so ready requests
        /// are exported before the connection is dropped.
        /// </summary>
        private void VolumeRemoved(int aMask)
        {
            //IL devicetype 9 corrisponde alla chiusure di Sylenor
            if (aMask == 9)
                _ExitApp();
        }

        /// <summary>
        /// Exit used by silent modes. It disconnects without the export pass of _close_app and sets
        /// the process exit code. Application.Exit then raises FormClosing, whose _close_app call
        /// finds the global connection null, so its export returns at once.
        /// </summary>
        private void _ExitApp(int exitCode)
        {
            _disconnect();
            Environment.ExitCode = exitCode;
            Application.Exit();
        }

        /// <summary>
        /// Exit through the normal close path. _close_app returns true in every case, so
        /// Application.Exit always follows.
        /// </summary>
        private void _ExitApp()
        {
            if (this._close_app(true, true))
                Application.Exit();
        }

        /// <summary>
        /// Exports ready requests while the connection still exists, then disconnects. The order
        /// matters because _esporta_creg_silent reads through the global connection and returns
        /// immediately once it is null.
        /// </summary>
        private bool _close_app(bool disconnect_db, bool dead_notification)
        {
            bool _close = true;

            if (_close)
            {
                _esporta_creg_silent();
                if (disconnect_db)
                    _disconnect();
            }
            return _close;
        }

        /// <summary>
        /// Interactive login. It decodes both values with esa2string and asks LoginManager to
        /// accept them; any exception counts as a rejection and leads to the error box.
        /// </summary>
        private bool bAccept(string Username, string Password)
        {

            // Checked before decoding, so an empty field never reaches LoginManager.
            if (string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Password))
            {
                MessageBox.Show("Username  e Password per accesso al db non ricevuti correttamente!", "Creg Manager",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            Username = Username.esa2string();
            Password = Password.esa2string();

            bool bRes = false;
            string asl = string.Empty;
            try
            {
           
                //Usa connection Sylenor
                using (LoginManager loginManager = new LoginManager(Globals.Sylenor))
                {
                    // asl comes back by reference and is shown as the error text when the login
                    // fails.
                    bRes = loginManager.bAccept(Username, Password, ref asl, null);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(this, ex);
            }

            if (!bRes)
                MessageBox.Show(asl, "Creg Manager", MessageBoxButtons.OK, MessageBoxIcon.Error);

            return bRes;
        }


        /// <summary>
        /// Disconnects and then clears the global connection even if Disconnetti throws. Callers
        /// such as _esporta_creg_silent treat null as no connection.
        /// </summary>
        private void _disconnect()
        {
            try
            {
                if (Globals.Sylenor != null)
                    Globals.Sylenor.Disconnetti();
            }
            catch (Exception ex)
            {
                Logger.Error(this, ex);
            }

            Globals.Sylenor = null;

        }


        /// <summary>
        /// Silent-mode login that returns a number instead of showing dialogs: 0 accepted, 6 empty
        /// user, 7 empty password, 3 rejected or failed with an exception. The rejection text is
        /// written to the log.
        /// </summary>
        private int _iConnectDb(string Username, string Password)
        {
            //VERIFICA CONNESSIONE AL DB DI SYLENOR
            if (string.IsNullOrEmpty(Username))
            {
                return 6;
            }

            if (string.IsNullOrEmpty(Password))
            {
                return 7;
            }

            //Usa connection Sylenor
            bool bRes = false;
            string asl = string.Empty;
            try
            {
                using (LoginManager loginManager = new LoginManager(Globals.Sylenor))
                {
                    bRes = loginManager.bAccept(Username.esa2string(), Password.esa2string(), ref asl, null);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(this, ex);
            }

            if (!bRes)
            {
                Logger.Error(asl);
                return 3;
            }


            return 0;
        }

        /// <summary>
        /// Checks the setup and logs in for a silent export. It returns 0 on success or a code that
        /// becomes the process exit code: 1 when SylenorInstalled is false, 2 when the connection
        /// value has fewer than two '|' parts, 3, 6 or 7 from _iConnectDb, 4 or 5 for missing user
        /// codes, and 100 for any exception, including a missing catalogue.
        /// </summary>
        private int _iFastActionCmd(string connectionParam)
        {
            int iValue = 0;
            try
            {
                if (Globals.SylenorInstalled)
                {

                    // Example: "u|p" splits into two parts and goes on to the login, while "u"
                    // alone returns 2.
                    var idx = _connectionParam.Split('|');

                    if (idx.Length < 2)
                    {
                        iValue = 2;
                    }
                    else
                    {
                        iValue = _iConnectDb(idx[0], idx[1]);
                        if (iValue == 0)
                        {
                            // When both codes are missing the second check runs last, so the
                            // result is 5.
                            if (string.IsNullOrEmpty(Globals.User.CodiceAsl) || string.IsNullOrEmpty(Globals.User.CodiceRegionale))
                            {
                                if (string.IsNullOrEmpty(Globals.User.CodiceAsl))
                                    iValue = 4;

                                if (string.IsNullOrEmpty(Globals.User.CodiceRegionale))
                                    iValue = 5;
                            }
                            else
                            {
                                // A missing catalogue file throws here and ends as code 100 in the
                                // catch below.
                                _load_catalogo_prestazioni();
                            }
                        }
                    }
                }
                else
                {
                    iValue = 1;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                iValue = 100;
            }
            return iValue;
        }

        /// <summary>
        /// Sets up logging and the DAO layer, then handles the silent actions before the form is
        /// ever shown. Interactive work happens later, in WMain_Shown.
        /// </summary>
        private void WMain_Load(object sender, EventArgs e)
        {
            #region [log]
            InitLog();
            #endregion

            #region [init]
            Utils.Init(new DAO.Sylenor.Sylenor());
            // From here on, relative paths resolve against the application folder whatever the
            // launch directory was.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            #endregion
            #region [pcs]
            // A region option pcs_mode of "1" ends the process with exit code 100. A missing
            // option is read as an empty string.
            string pcs_mode = (string)ManagerProxy.getInstance().PropertiesManager.getResourceForRegion("OPZIONI", "pcs_mode", null);
            pcs_mode = pcs_mode != null ? pcs_mode : string.Empty;
            if (pcs_mode.Equals("1"))
            {
                _ExitApp(100);
                return;
            }

            //start da azioni di silent_mode
            if (_silectAction == SilentAction.ExportByCf || _silectAction == SilentAction.ExportByRequest)
            {
                // Silent export path: login and checks run first. On any nonzero code nothing is
                // exported and that code becomes the exit code.
                int _valoreRitorno = _iFastActionCmd(_connectionParam);
                if (_valoreRitorno == 0)
                {
                    //arrivo dall'action della creg o dall'action sulla anagrafica
                    if (_silectAction == SilentAction.ExportByRequest)
                        _esporta_creg_silent_no_visual_from_id_richiesta(_id_resource_to_export);
                    else
                        _esporta_creg_silent_no_visual_from_codice_fiscale(_id_resource_to_export);
                }
                _ExitApp(_valoreRitorno);
            }

            // The link export needs no login and always exits with 0, even when writing the file
            // failed, because _esporta_idrequest_cf swallows its errors.
            if (_silectAction == SilentAction.ExportCtRequestLink)
            {
                _esporta_idrequest_cf();
                _ExitApp(0);
            }
            #endregion
        }
       
        /// <summary>
        /// Silent export by request. For each request stored for the doctor's regional code it
        /// fills the prescription data, writes the response XML and deletes the request if every
        /// service is resolved. An empty id_richiesta processes all requests. Any exception stops
        /// the loop and is logged.
        /// </summary>
        private void _esporta_creg_silent_no_visual_from_id_richiesta(string id_richiesta)
        {
            try
            {
                using (CregManager creg_manager = new CregManager("", AppDomain.CurrentDomain.BaseDirectory))
                {
                    List<HeaderRequest> dgv_creg = creg_manager.GetHeaderRequestList(Globals.Sylenor.User.CodiceRegionale);
                    foreach (var _dgv_creg_row in dgv_creg)  //cicla i creg
                    {
                        if (!string.IsNullOrEmpty(id_richiesta) && !id_richiesta.Equals(_dgv_creg_row.ID_RICHIESTA))
                            continue;
                        // The order matters: ProcessCreg_Silent stores the prescription fields
                        // through CregManager before the export and the readiness check read them
                        // back.
                        ProcessCreg_Silent(_dgv_creg_row.ID_RICHIESTA);
                        ExportCreg_Silent(_dgv_creg_row.ID_RICHIESTA);
                        if (_bCregIsReadyForExportSilent(_dgv_creg_row.ID_RICHIESTA))
                        {
                            // Deletion comes after both writes, so the request data is still
                            // available while its file is produced.
                            creg_manager.DeleteCregRequest(_dgv_creg_row.ID_RICHIESTA);
                        }

                    }            
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Same sequence as the request-based export, driven by the requests listed for one fiscal
        /// code. Each such request is processed as a whole, including its other patients' services.
        /// </summary>
        private void _esporta_creg_silent_no_visual_from_codice_fiscale(string codice_fiscale)
        {
            try
            {
                using (CregManager creg_manager = new CregManager("", AppDomain.CurrentDomain.BaseDirectory))
                {
                    List<AnagraficaAssistito> dgv_AnagraficaAssistiti = creg_manager.GetAnagraficaAssistitoListFromCf(codice_fiscale);
                    foreach (var _dgv_row in dgv_AnagraficaAssistiti)
                    {
                        ProcessCreg_Silent(_dgv_row.ID_RICHIESTA);
                        ExportCreg_Silent(_dgv_row.ID_RICHIESTA);
                        if (_bCregIsReadyForExportSilent(_dgv_row.ID_RICHIESTA))
                        {
                            creg_manager.DeleteCregRequest(_dgv_row.ID_RICHIESTA);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }


        }

        /// <summary>
        /// Writes AnagraficaAssistiti.xml into mmgToCM with every stored request id and fiscal code
        /// pair. An existing file is replaced, nothing is written when the folder is missing, and
        /// errors are swallowed.
        /// </summary>
        private void _esporta_idrequest_cf()
        {

            try
            {

                using (CregManager creg_manager = new CregManager("", AppDomain.CurrentDomain.BaseDirectory))
                {
                    List<AnagraficaAssistito> dgv_AnagraficaAssistiti = creg_manager.GetAnagraficaAssistitoList();
                    string response = retrieve_response(dgv_AnagraficaAssistiti);

                    var cartella = Path.Combine(Properties.Settings.Default.CM_Folder, "mmgToCM");
                    
                    if (Directory.Exists(cartella))
                    {
                        cartella = Path.Combine(cartella, "AnagraficaAssistiti") + ".xml";
                        if (File.Exists(cartella))
                            File.Delete(cartella);

                        using (StreamWriter writer = new StreamWriter(cartella))
                        {
                            writer.Write(response);
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Builds the XML as text: a UTF-8 declaration with standalone "no", a root
        /// ANAGRAFICA_ASSISTITI_RESPONSE and one Assistito element per entry holding ID_RICHIESTA
        /// and CODICE_FISCALE. An empty list gives the root element alone.
        /// </summary>
        public string retrieve_response(List<AnagraficaAssistito> anagrafica_assistiti)
        {

            var _obj = new XmlDocument();
            var dec = _obj.CreateXmlDeclaration("1.0", Encoding.UTF8.WebName, "no");
            _obj.AppendChild(dec);

            var asa = _obj.CreateElement("", "ANAGRAFICA_ASSISTITI_RESPONSE", "");
            _obj.AppendChild(asa);

            XmlElement ASSISTITO = null;

            foreach (var item in anagrafica_assistiti)
            {
                ASSISTITO = XmlUtils.AppendXmlChild(_obj, asa, "Assistito", "");
                XmlUtils.AppendXmlChild(_obj, ASSISTITO, "ID_RICHIESTA", item.ID_RICHIESTA);
                XmlUtils.AppendXmlChild(_obj, ASSISTITO, "CODICE_FISCALE", item.CODICE_FISCALE);
            }

            return _obj.InnerXml;
        }

        /// <summary>
        /// Writes the response for one request as mmgToCM/&lt;id&gt;.xml and replaces any earlier
        /// file, so repeated silent runs keep one file per request. Example: id "a.b.c" becomes
        /// a_b_c.xml. Nothing is written when the folder is missing, and errors are logged.
        /// </summary>
        private void ExportCreg_Silent(string id_richiesta)
        {
            try
            {
                CregManager creg_manager = new CregManager("", AppDomain.CurrentDomain.BaseDirectory);
                HeaderRequest _HEADER_RICHIESTA = creg_manager.GetHeaderRequest(id_richiesta);
                List<Prestazione> _PRESTAZIONI = creg_manager.GetPrestazioniStampateList(id_richiesta);
                CregResponse _o = new CregResponse();
                _o.HEADER_RICHIESTA = _HEADER_RICHIESTA;
                _o.PRESTAZIONI = _PRESTAZIONI;
               
                var response = _o.retrieveCreg_response();
            
                var cartella = Path.Combine(Properties.Settings.Default.CM_Folder, "mmgToCM");
                
                if (Directory.Exists(cartella))
                {
                    cartella = Path.Combine(cartella, id_richiesta.Replace(".", "_")) + ".xml";
                    if (File.Exists(cartella))
                        File.Delete(cartella);

                    using (StreamWriter writer = new StreamWriter(cartella))
                    {
                        writer.Write(response);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
        }

        /// <summary>
        /// Handles every service that was added as an exam (RIF_MW set) but has no IUP yet and OUT
        /// equal to 0. It reads the prescription generated for that exam, fills the prescription
        /// fields and persists each service with OUT set to 1. Services whose exam yields no
        /// prescription id stay unchanged and are retried on the next pass.
        /// </summary>
        private void ProcessCreg_Silent(string id_richiesta)
        {
            try
            {
                CregManager creg_manager = new CregManager("", AppDomain.CurrentDomain.BaseDirectory);
                List<Prestazione> _PRESTAZIONI = creg_manager.GetPrestazioniList(id_richiesta);
                foreach (Prestazione prestazione in _PRESTAZIONI)
                {
                    if (string.IsNullOrEmpty(prestazione.IUP) && !string.IsNullOrEmpty(prestazione.RIF_MW) && prestazione.RIF_MW != "ESCLUSA" && prestazione.OUT == 0)
                    {
                    var id_paziente = Globals.Sylenor.GetIdPazienteByCodiceFiscale(prestazione.CODICE_FISCALE);
                    // RIF_MW holds the exam id stored at import time. It is passed through
                    // esa2string before the prescription lookup.
                    var id_impegnativa = Globals.Sylenor.GetIdImpegnativaFromIdAccertamento(prestazione.RIF_MW.esa2string());
                    if (!string.IsNullOrEmpty(id_impegnativa))
                    {
                        var publ_impegnativa = Globals.Sylenor.GeneraPublImpegnativaString(id_paziente, id_impegnativa);
                     
                        // Removes every XML declaration so the returned text can be wrapped in the
                        // single PublImpegnative root. A declaration left inside the wrapper would
                        // make the XSLT input malformed.
                        publ_impegnativa = Regex.Replace(publ_impegnativa, @"<\?xml(.+?)?>", "");

                        string template = "MW_PUBL_IMPEGNATIVA_to_DEMAT_LOMBARDIA.xsl";
                        publ_impegnativa = "<PublImpegnative>" + publ_impegnativa + "</PublImpegnative>";
                        // The XPath queries below depend on the element structure produced by this
                        // template.
                        publ_impegnativa = DaoTools.XsltTransform(publ_impegnativa, template, true);

                        XmlDocument xmlDocument = new XmlDocument();
                        xmlDocument.LoadXml(publ_impegnativa);
                        // Each query starts from the root element's own name, so it matches
                        // whatever root the transform produces.
                        string baseNodePath = xmlDocument.DocumentElement.Name;
                        // The prefixes soap-env and m are bound to the SOAP envelope namespace and
                        // the prescription schema namespace, so the XPath steps match namespaced
                        // elements.
                        XmlNamespaceManager ns = new XmlNamespaceManager(xmlDocument.NameTable);
                        ns.AddNamespace("soap-env", "http://schemas.xmlsoap.org/soap/envelope/");
                        ns.AddNamespace("m", "http://www.crs.lombardia.it/schemas/DCSanita/GSSC/2015-01/registraPrescrizioniPrescrittoreDC/");                      

                        prestazione.DATA_RICETTA = Utility.Tools.GetValue(xmlDocument, ns, baseNodePath + "/soap-env:Body/m:GSSC.registraPrescrizioniPrescrittoreDC/param/prescrizionePrescrittore/datiAmministrativiPrescrizione/dataEmissione");
                        // An eight-character value gets hyphens after its fourth and sixth
                        // characters, so "abcdefgh" becomes "abcd-ef-gh". Any other length is kept
                        // as read.
                        if (prestazione.DATA_RICETTA.Length == 8)
                        {
                            prestazione.DATA_RICETTA = prestazione.DATA_RICETTA.Substring(0, 4) + "-" + prestazione.DATA_RICETTA.Substring(4, 2) + "-" + prestazione.DATA_RICETTA.Substring(6, 2);
                        }
                        // IUP and RUR come from two extended prescription fields selected by fixed
                        // keys.
                        prestazione.IUP = Globals.Sylenor.GetExtendedImpegnativa(id_paziente, id_impegnativa, "BAR1BAR2");
                        
                        prestazione.RUR = Globals.Sylenor.GetExtendedImpegnativa(id_paziente, id_impegnativa, "NRE");
                        
                        // Keeps only the part before the first hyphen, so "X-Y-Z" becomes "X".
                        if (prestazione.RUR.Contains("-"))
                            prestazione.RUR = prestazione.RUR.Split('-')[0];

                        if (prestazione.RUR == prestazione.IUP)
                            prestazione.RUR = "";

                        prestazione.QUESITO_DIAGNOSTICO = Utility.Tools.GetValue(xmlDocument, ns, baseNodePath + "/soap-env:Body/m:GSSC.registraPrescrizioniPrescrittoreDC/param/prescrizionePrescrittore/datiSensibiliPrescrizione/testoQuesitoDiagnostico");
                        prestazione.CODICE_ESENZIONE = Utility.Tools.GetValue(xmlDocument, ns, baseNodePath + "/soap-env:Body/m:GSSC.registraPrescrizioniPrescrittoreDC/param/prescrizionePrescrittore/datiSensibiliPrescrizione/codiceEsenzione");
                        prestazione.PRIORITA = Utility.Tools.GetValue(xmlDocument, ns, baseNodePath + "/soap-env:Body/m:GSSC.registraPrescrizioniPrescrittoreDC/param/prescrizionePrescrittore/datiAmministrativiPrescrizione/classePriorita");

                        // OUT = 1 is what excludes this service from every later pass of this
                        // method and of ProcessCreg.
                        prestazione.OUT = 1;
                        creg_manager.SetPrestazione(prestazione);
                    }
                }
                }
            }
            catch (Exception ex)
                {
                    Logger.Error(ex.Message);
                    // Silent runs show no dialog: a modal box would block the process before its exit.
                    if (_silectAction == SilentAction.None)
                        MessageBox.Show(ex.Message, "CREG MANAGER", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
        }

        /// <summary>
        /// Shows the modal login dialog owned by this form; only an OK result counts as approval.
        /// </summary>
        private bool DisplayLoginScreen()
        {
            bool isApproved = false;

            using (Login Objlogin = new Login())
            {
                Objlogin.Owner = this;
                isApproved = (Objlogin.ShowDialog() == DialogResult.OK);
            }
            return isApproved;
        }

        /// <summary>
        /// Refreshes the local catalogue copy from the folder named by the registry value
        /// master_path, then loads it. Copy failures are only logged, so an older reg_map3.txt
        /// above the application folder still works. Only a missing copy throws, which stops
        /// interactive startup and gives code 100 in silent mode.
        /// </summary>
        private void _load_catalogo_prestazioni()
        {
            string path_catalogo = string.Empty;
            try //RICERCA CATALOGO MMG SE PRESENTE
            {
                // OpenSubKey opens the key under HKEY_LOCAL_MACHINE for reading only. Without the
                // key or master_path the read throws or gives null, and Path.Combine then throws
                // into the catch below.
                using (var registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Elvetia-Teltaza\\driver\\siss_soap"))
                {
                    path_catalogo = (string)registryKey.GetValue("master_path");

                    registryKey.Close();
                }

                path_catalogo = Path.Combine(path_catalogo, "mill_MAP.TXT");
                if (File.Exists(path_catalogo))
                {
                    // The copy goes one folder above the application folder and overwrites the
                    // previous copy.
                    var destFile = System.IO.Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\reg_map3.txt"));
                    File.Copy(path_catalogo, destFile, true);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }


            path_catalogo = System.IO.Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\reg_map3.txt"));
            if (File.Exists(path_catalogo))
                CatalogoPrestazioni = CatalogoItem.GetCatalogoPrestazioni(path_catalogo);
            else
                throw new Exception("Il file del catalogo regionale " + path_catalogo + " assente.\r\nImpossibile avviare il plugin Creg Manager");
        }
        /// <summary>
        /// Interactive startup after the form is visible. It logs in from the command line or
        /// through the login dialog and refuses use when the doctor lacks an ASL or regional code.
        /// Otherwise it loads the catalogue, imports every file waiting in cmToMMG and fills the
        /// request list. Any exception is logged, shown, and closes the form.
        /// </summary>
        private void WMain_Shown(object sender, EventArgs e)
        {
            // Mono still raises Shown after Application.Exit in Load: a run that _ExitApp ended
            // (connection already dropped) must not go on into the interactive login.
            if (Globals.Sylenor == null)
                return;
            try
            {
                if (Globals.SylenorInstalled)
                {

                    var idx = _connectionParam.Split('|');
                    bool isApproved = false;

                    // With no connection argument the login dialog opens. Otherwise the value must
                    // contain '|', because idx[1] is read directly and a missing part throws into
                    // the catch below.
                    if (string.IsNullOrEmpty(_connectionParam))
                        isApproved = DisplayLoginScreen();
                    else
                    {
                        if (!bAccept(idx[0], idx[1]))
                        {
                            MessageBox.Show("Invalid or missing command line arguments", "Sylenor Creg Manager", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                            isApproved = true;
                    }

                    // Close() does not end this handler: return before Globals.User, which after a
                    // refused login is null or still the previous user.
                    if (!isApproved)
                    {
                        Close();
                        return;
                    }

                    Text = Text + " [" + Globals.User.Username + "] - Codice Regionale : " + Globals.User.CodiceRegionale;

                    string errore = string.Empty;
                    if (string.IsNullOrEmpty(Globals.User.CodiceAsl) || string.IsNullOrEmpty(Globals.User.CodiceRegionale))
                    {
                        errore = "Il sistema Creg Manager non può essere usato per le seguenti motivazioni:";
                        if (string.IsNullOrEmpty(Globals.User.CodiceAsl))
                            errore += "\r\n- non è statto inserito il codice dell'Asl di appartenenza";

                        if (string.IsNullOrEmpty(Globals.User.CodiceRegionale))
                            errore += "\r\n- non è statto inserito il codice Regionale dell'utente";
                        MessageBox.Show(errore, "Sylenor Creg Manager", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        // DoEvents lets the wait cursor appear before the blocking catalogue load
                        // and file import.
                        this.Cursor = Cursors.WaitCursor;
                        Application.DoEvents();

                        _load_catalogo_prestazioni();

                        var cartella = Path.Combine(Properties.Settings.Default.CM_Folder, "cmToMMG");
                        if (Directory.Exists(cartella))
                        {
                            // Every file in the folder is tried whatever its extension; files that
                            // do not deserialize are skipped by loadCreg.
                            string[] filePaths = Directory.GetFiles(cartella);
                            loadCreg(filePaths);
                        }

                        // The list is refilled after the import so that newly stored requests
                        // appear.
                        _load_creg();
                        this.Cursor = Cursors.Default;
                    }
                }
                else
                {
                    throw new Exception("Sylenor non risulta installato.");
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                MessageBox.Show(ex.Message, "Sylenor Creg Manager", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
        }

        #region [menssaggi_creg]
        /// <summary>
        /// Looks up the patient by fiscal code and makes them current. A result of 0 is logged as a
        /// failure; otherwise the main window of the first process with the given name is brought
        /// to the front.
        /// </summary>
        private void set_patient(string codice_fiscale)
        {
            try
            {
                string id_paziente = Globals.Sylenor.GetIdPazienteByCodiceFiscale(codice_fiscale);
                
                int _return = Globals.Sylenor.SetCurrentPatient(id_paziente);
                if (_return == 0)
                    Logger.Error("Errore SetCurrentPatient");
                else
                {
                    Process[] processes = Process.GetProcessesByName("sylenor");
                    if (processes.Length > 0)
                        SetForegroundWindow(processes[0].MainWindowHandle);

                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
            }
        }



        /// <summary>
        /// Refills the request list with the requests stored for the doctor's regional code and
        /// clears the patient and service lists, which belonged to the previous selection. Other
        /// handlers read column 2 of this list as the request id.
        /// </summary>
        private void _load_creg()
        {
            try
            {
                CregManager creg_manager = new CregManager("", AppDomain.CurrentDomain.BaseDirectory);
                List<HeaderRequest> _HeaderRequestList = creg_manager.GetHeaderRequestList(Globals.Sylenor.User.CodiceRegionale);
                lst_creg.Items.Clear();
                lst_anagrafica_assistiti.Items.Clear();
                lst_prestazioni.Items.Clear();
                ListViewItem item = null;

                foreach (var _HeaderRequestList_item in _HeaderRequestList)
                {
                    string[] row = { _HeaderRequestList_item.ID_CLIENT, _HeaderRequestList_item.DATA_RICHIESTA, _HeaderRequestList_item.ID_RICHIESTA, _HeaderRequestList_item.CODICE_MMM };
                    item = new ListViewItem(row);
                    lst_creg.Items.Add(item);
                }

            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                MessageBox.Show(ex.Message, "CREG MANAGER", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }


        /// <summary>
        /// Counts services not yet added as exams and counts excluded ones the same way. Example:
        /// five services, one with RIF_MW "ESCLUSA" and one empty, gives 2.
        /// </summary>
        private int _iCheckBeforeProcessesCregForExport(string id_richiesta)
        {
            int preastazioniNonImportate = 0;
            CregManager creg_manager = new CregManager("", AppDomain.CurrentDomain.BaseDirectory);
            var prestazioni = creg_manager.GetPrestazioniList(id_richiesta);
            foreach (Prestazione p in prestazioni)
            {
                if (string.IsNullOrEmpty(p.RIF_MW) || p.RIF_MW.Equals("ESCLUSA"))
                    preastazioniNonImportate++;
            }

            return preastazioniNonImportate;
        }

        /// <summary>
        /// True when at least one service has been added or linked. With five services and two not
        /// imported, 2 &lt; 5 gives true; a request with no services gives 0 &lt; 0, which is
        /// false.
        /// </summary>
        private bool _bEnableProcessesCregForExport(string id_richiesta)
        {
            int preastazioniNonImportate = 0;
            CregManager creg_manager = new CregManager("", AppDomain.CurrentDomain.BaseDirectory);
            var prestazioni = creg_manager.GetPrestazioniList(id_richiesta);
            foreach (Prestazione p in prestazioni)
            {
                if (string.IsNullOrEmpty(p.RIF_MW) || p.RIF_MW.Equals("ESCLUSA"))
                    preastazioniNonImportate++;
            }

            return preastazioniNonImportate < prestazioni.Count;
        }

        /// <summary>
        /// True only when every service has both RIF_MW and IUP, that is, it was added or linked
        /// and then given prescription data by ProcessCreg. An excluded service has RIF_MW
        /// "ESCLUSA" but no IUP, so it keeps the request from being deleted. A request with no
        /// services returns true.
        /// </summary>
        private bool _bCregIsReadyForExportSilent(string id_richiesta )
        {
            bool bSetArchive = true;

            CregManager creg_manager = new CregManager("", AppDomain.CurrentDomain.BaseDirectory);
            var prestazioni = creg_manager.GetPrestazioniList(id_richiesta);
            int preastazioniNonImportate = 0;
            foreach (Prestazione p in prestazioni)
            {
                if (string.IsNullOrEmpty(p.RIF_MW))
                {
                    bSetArchive = false;
                }
                else if(!string.IsNullOrEmpty(p.RIF_MW))
                {
                    if (string.IsNullOrEmpty(p.IUP))
                    {
                        bSetArchive = false;
                    }
                }
            }
            return bSetArchive;
        }

        /// <summary>
        /// Interactive counterpart of ProcessCreg_Silent, with the same filter, XPath reads and OUT
        /// = 1 marking, plus progress updates. Errors are shown, and the bar and status text are
        /// reset in every case.
        /// </summary>
        private void ProcessCreg(string id_richiesta)
        {
            try
            {
                CregManager creg_manager = new CregManager("", AppDomain.CurrentDomain.BaseDirectory);
                List<Prestazione> _PRESTAZIONI = creg_manager.GetPrestazioniList(id_richiesta);

                // Value is set to the number of rows already visited before each row, so it stays
                // below Maximum.
                toolStripProgressBar1.Maximum = _PRESTAZIONI.Count;
                int percentage = 0;
                foreach (Prestazione prestazione in _PRESTAZIONI)
                {
                    toolStripProgressBar1.Value = percentage;
                    // DoEvents repaints the progress bar and also lets other UI events run between
                    // services.
                    Application.DoEvents();
                    if (string.IsNullOrEmpty(prestazione.IUP) && !string.IsNullOrEmpty(prestazione.RIF_MW) && prestazione.RIF_MW != "ESCLUSA" && prestazione.OUT == 0)
                    {
                        var id_paziente = Globals.Sylenor.GetIdPazienteByCodiceFiscale(prestazione.CODICE_FISCALE);

                        var id_impegnativa = Globals.Sylenor.GetIdImpegnativaFromIdAccertamento(prestazione.RIF_MW.esa2string());

                        if (!string.IsNullOrEmpty(id_impegnativa))
                        {
                            var publ_impegnativa = Globals.Sylenor.GeneraPublImpegnativaString(id_paziente, id_impegnativa);
                         
                            publ_impegnativa = Regex.Replace(publ_impegnativa, @"<\?xml(.+?)?>", "");

                            string template = "MW_PUBL_IMPEGNATIVA_to_DEMAT_LOMBARDIA.xsl";
                            publ_impegnativa = "<PublImpegnative>" + publ_impegnativa + "</PublImpegnative>";
                            publ_impegnativa = DaoTools.XsltTransform(publ_impegnativa, template, true);

                            XmlDocument xmlDocument = new XmlDocument();
                            xmlDocument.LoadXml(publ_impegnativa);
                            string baseNodePath = xmlDocument.DocumentElement.Name;
                            XmlNamespaceManager ns = new XmlNamespaceManager(xmlDocument.NameTable);
                            ns.AddNamespace("soap-env", "http://schemas.xmlsoap.org/soap/envelope/");
                            ns.AddNamespace("m", "http://www.crs.lombardia.it/schemas/DCSanita/GSSC/2015-01/registraPrescrizioniPrescrittoreDC/");

                            prestazione.DATA_RICETTA = Utility.Tools.GetValue(xmlDocument, ns, baseNodePath + "/soap-env:Body/m:GSSC.registraPrescrizioniPrescrittoreDC/param/prescrizionePrescrittore/datiAmministrativiPrescrizione/dataEmissione");
                            if (prestazione.DATA_RICETTA.Length == 8){
                                prestazione.DATA_RICETTA = prestazione.DATA_RICETTA.Substring(0, 4) + "-" + prestazione.DATA_RICETTA.Substring(4, 2) + "-" + prestazione.DATA_RICETTA.Substring(6, 2);
                            }

                            prestazione.IUP = Globals.Sylenor.GetExtendedImpegnativa(id_paziente, id_impegnativa, "BAR1BAR2");
                            prestazione.RUR = Globals.Sylenor.GetExtendedImpegnativa(id_paziente, id_impegnativa, "NRE");
                            if (prestazione.RUR.Contains("-"))
                                prestazione.RUR = prestazione.RUR.Split('-')[0];
                            if (prestazione.RUR == prestazione.IUP)
                                prestazione.RUR = "";

                            prestazione.QUESITO_DIAGNOSTICO = Utility.Tools.GetValue(xmlDocument, ns, baseNodePath + "/soap-env:Body/m:GSSC.registraPrescrizioniPrescrittoreDC/param/prescrizionePrescrittore/datiSensibiliPrescrizione/testoQuesitoDiagnostico");
                            prestazione.CODICE_ESENZIONE = Utility.Tools.GetValue(xmlDocument, ns, baseNodePath + "/soap-env:Body/m:GSSC.registraPrescrizioniPrescrittoreDC/param/prescrizionePrescrittore/datiSensibiliPrescrizione/codiceEsenzione");
                            prestazione.PRIORITA = Utility.Tools.GetValue(xmlDocument, ns, baseNodePath + "/soap-env:Body/m:GSSC.registraPrescrizioniPrescrittoreDC/param/prescrizionePrescrittore/datiAmministrativiPrescrizione/classePriorita");

                            prestazione.OUT = 1;
                            creg_manager.SetPrestazione(prestazione);

                        }

                    }
                    percentage++;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                MessageBox.Show(ex.Message, "CREG MANAGER", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                toolStripProgressBar1.Value = 0;
                toolStripStatusLabel1.Text = string.Empty;
            }
        }

        /// <summary>
        /// Import prestazioni in Sylenor, recuperate da Creg Request Scaricato dagli assistiti
        /// </summary>
        private void ProcessCregForImport(string id_richiesta)
        {
            // Adds every catalogued, not yet imported service of the request to its patient's
            // record. Services missing from the catalogue are skipped and do not advance the
            // progress bar.
            this.Cursor = Cursors.WaitCursor;
            try
            {
                CregManager creg_manager = new CregManager("", AppDomain.CurrentDomain.BaseDirectory);
                List<Prestazione> _PRESTAZIONI = creg_manager.GetPrestazioniList(id_richiesta);
                var codice_fiscale_precedente = string.Empty;
                toolStripProgressBar1.Maximum = _PRESTAZIONI.Count;
                int percentage = 0;
                string id_paziente = string.Empty;
                foreach (Prestazione prestazione in _PRESTAZIONI)
                {
                    toolStripProgressBar1.Value = percentage;
                    Application.DoEvents();

                    CatalogoItem _catalogoItem = CatalogoItem.FindItem(CatalogoPrestazioni, prestazione.COD_PREST_REG);
                    if (_catalogoItem != null)
                    {
                        if (string.IsNullOrEmpty(prestazione.RIF_MW))
                        {

                            // The patient is selected and added to REGISTRO_CREG only when the
                            // fiscal code differs from the previous row's, so rows of one patient
                            // that are not adjacent repeat the selection.
                            if (codice_fiscale_precedente != prestazione.CODICE_FISCALE)
                            {
                                toolStripStatusLabel1.Text = "Cambiato paziente";
                                codice_fiscale_precedente = prestazione.CODICE_FISCALE;
                                toolStripStatusLabel1.Text = "Seleziona paziente";
                                id_paziente = Globals.Sylenor.GetIdPazienteByCodiceFiscale(prestazione.CODICE_FISCALE);
                                Globals.Sylenor.SelectSingle(id_paziente);
                                toolStripStatusLabel1.Text = "Paziente selezionato";
                                Globals.Sylenor.InserisciInRegistro(false, id_paziente, REGISTRO_CREG);
                            }

                            // An unknown fiscal code leaves id_paziente empty. Because
                            // codice_fiscale_precedente is still updated, the following rows of
                            // that patient are skipped as well.
                            if (!string.IsNullOrEmpty(id_paziente))
                            {
                                toolStripStatusLabel1.Text = "Inserimento accertamento con codice: " + prestazione.COD_PREST_REG;

                                // An empty problem code falls back to "01", the value the
                                // confirmation in toolStrip_creg_to_cartella_Click describes as
                                // the diary.
                                var id_problema = string.IsNullOrEmpty(prestazione.COD_PROBLEMA) ? "01" : prestazione.COD_PROBLEMA;
                                // The exam code is the branch code followed by the regional code:
                                // branch "B" with code "123" gives "B123". No patient id is
                                // passed; the patient was selected with SelectSingle just before.
                                string id_prestazione = Globals.Sylenor.AggiungiAccertamento(_catalogoItem.CD_BRANCA + prestazione.COD_PREST_REG, id_problema);
                                // The RAO value takes five characters starting at index 3 of
                                // DATA_PREVISTA with its hyphens removed, so "abcd-ef-gh" gives
                                // "RAOdefgh". Fewer than eight characters after removal throws
                                // ArgumentOutOfRangeException, which ends the whole loop in the
                                // catch.
                                Globals.Sylenor.AggiornaRao(id_paziente, id_prestazione, "RAO" + prestazione.DATA_PREVISTA.Replace("-", "").Substring(3, 5));

                                // Storing the new exam id in RIF_MW marks the service as imported.
                                // Reruns skip it, the list shows it green, and ProcessCreg later
                                // uses it to find the prescription.
                                prestazione.RIF_MW = id_prestazione;
                                Globals.Sylenor.InserisciAvviso(id_paziente, AVVISO_CREG);
                                creg_manager.SetPrestazione(prestazione);
                            }
                        }
                        percentage++;
                    }
                }
                // Shown only when the loop finishes; an exception in this method is logged and
                // shown instead.
                MessageBox.Show("Creg processato con successo.", "CREG MANAGER", MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                MessageBox.Show(ex.Message, "CREG MANAGER", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                toolStripProgressBar1.Value = 0;
                toolStripStatusLabel1.Text = string.Empty;
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Imports the catalogued, not yet imported services of one patient within a request. The
        /// caller has already selected the patient and added them to the register. The notice is
        /// added once at the end, and only if at least one exam was inserted.
        /// </summary>
        private void ProcessCregForImport(string id_richiesta, string codice_fiscale)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                bool bSetArchive = false;
                CregManager creg_manager = new CregManager("", AppDomain.CurrentDomain.BaseDirectory);
                List<Prestazione> _PRESTAZIONI = creg_manager.GetPrestazioniList(id_richiesta, codice_fiscale);

                var codice_fiscale_precedente = string.Empty;
                toolStripProgressBar1.Maximum = _PRESTAZIONI.Count;
                int percentage = 0;
                foreach (Prestazione prestazione in _PRESTAZIONI)
                {
                    toolStripProgressBar1.Value = percentage;
                    Application.DoEvents();
                    
                   CatalogoItem _catalogoItem = CatalogoItem.FindItem(CatalogoPrestazioni, prestazione.COD_PREST_REG);
                    if (_catalogoItem != null)
                    {
                        if (string.IsNullOrEmpty(prestazione.RIF_MW))
                        {
                            toolStripStatusLabel1.Text = "Inserimento accertamento con codice: " + prestazione.COD_PREST_REG;
                            var id_problema = string.IsNullOrEmpty(prestazione.COD_PROBLEMA) ? "01" : prestazione.COD_PROBLEMA;
                            // The exam is created before the patient id is looked up, so it
                            // depends on the caller's selection and not on id_paziente.
                            string id_prestazione = Globals.Sylenor.AggiungiAccertamento(_catalogoItem.CD_BRANCA + prestazione.COD_PREST_REG, id_problema);
                            string id_paziente = Globals.Sylenor.GetIdPazienteByCodiceFiscale(prestazione.CODICE_FISCALE);
                            Globals.Sylenor.AggiornaRao(id_paziente, id_prestazione, "RAO" + prestazione.DATA_PREVISTA.Replace("-", "").Substring(3, 5));

                            prestazione.RIF_MW = id_prestazione;
                            creg_manager.SetPrestazione(prestazione);
                            bSetArchive = true;
                        }
                        percentage++;
                    }
                }
                if (bSetArchive)
                    Globals.Sylenor.InserisciAvviso(Globals.Sylenor.GetIdPazienteByCodiceFiscale(codice_fiscale), AVVISO_CREG);
                MessageBox.Show("Creg processato con successo.", "CREG MANAGER", MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                MessageBox.Show(ex.Message, "CREG MANAGER", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                toolStripProgressBar1.Value = 0;
                toolStripStatusLabel1.Text = string.Empty;
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Costruisce xml da esportare sulla cartella mmgToCM
        /// </summary>
        /// <param name="id_richiesta"></param>
        private void ExportCred(string id_richiesta)
        {
            // Writes the response for one request into mmgToCM under a name built from the current
            // time, so each export adds a new file instead of replacing one. Nothing is written
            // when the folder is missing. It is also called for every ready request by
            // _esporta_creg_silent on close, and each call shows its own message.
            try
            {
                CregManager creg_manager = new CregManager("", AppDomain.CurrentDomain.BaseDirectory);
                HeaderRequest _HEADER_RICHIESTA = creg_manager.GetHeaderRequest(id_richiesta);
                List<Prestazione> _PRESTAZIONI = creg_manager.GetPrestazioniStampateList(id_richiesta);
                CregResponse _o = new CregResponse();
                _o.HEADER_RICHIESTA = _HEADER_RICHIESTA;
                _o.PRESTAZIONI = _PRESTAZIONI;

                var response = _o.retrieveCreg_response();

                var cartella = Path.Combine(Properties.Settings.Default.CM_Folder, "mmgToCM");
                if (Directory.Exists(cartella))
                { 
                    cartella = Path.Combine(cartella, "mmgToCM" + DateTime.Now.ToString("yyyyMMddHHmmssff")) + ".xml";
                    using (StreamWriter writer = new StreamWriter(cartella))
                    {
                        writer.Write(response);
                    }
                }

                MessageBox.Show("Creg esportato con successo.", "CREG MANAGER", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                MessageBox.Show(ex.Message, "CREG MANAGER", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Lists the patients of a request and colours red those with no record found by fiscal
        /// code. The folder import item is enabled only when at least one patient was found. The
        /// service list is cleared until a patient is picked. Other code reads column 0 as the
        /// request id and column 3 as the fiscal code.
        /// </summary>
        private void _load_anagrafica_assistiti(string id_richiesta)
        {
            try
            {

                CregManager creg_manager = new CregManager("", AppDomain.CurrentDomain.BaseDirectory);
                List<AnagraficaAssistito> _AnagraficaAssistitoList = creg_manager.GetAnagraficaAssistitoList(id_richiesta);
                lst_anagrafica_assistiti.Items.Clear();
                lst_prestazioni.Items.Clear();
                ListViewItem item = null;
                toolStrip_creg_to_cartella.Enabled = false;

                foreach (var _AnagraficaAssistitoList_item in _AnagraficaAssistitoList)
                {
                    string[] row = { _AnagraficaAssistitoList_item.ID_RICHIESTA, _AnagraficaAssistitoList_item.COGNOME, _AnagraficaAssistitoList_item.NOME, _AnagraficaAssistitoList_item.CODICE_FISCALE};
                    item = new ListViewItem(row);

                    var id_paziente = Globals.Sylenor.GetIdPazienteByCodiceFiscale(_AnagraficaAssistitoList_item.CODICE_FISCALE);
                    if (string.IsNullOrEmpty(id_paziente))
                        item.ForeColor = Color.Red;
                    else
                        toolStrip_creg_to_cartella.Enabled = true;
                    
                    lst_anagrafica_assistiti.Items.Add(item);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                MessageBox.Show(ex.Message, "CREG MANAGER", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Configures log4net from logCfg/CregManagerApp_log.xml and watches that file, so edits
        /// apply without a restart. The logger is named after System.Threading.Monitor, so the
        /// configuration must target that name or the root logger.
        /// </summary>
        private void InitLog()
        {
            var logCnfgPath = System.IO.Path.Combine(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "logCfg"), "CregManagerApp_log.xml");
            log4net.Config.XmlConfigurator.ConfigureAndWatch(new System.IO.FileInfo(logCnfgPath));
            Logger = LogManager.GetLogger(typeof(System.Threading.Monitor));
        }

        /// <summary>
        /// Fills the service list for one patient of a request. Colours encode the state: red is
        /// excluded (RIF_MW "ESCLUSA"), green is imported or linked (any other RIF_MW),
        /// yellow-green has a problem code but is not imported, and the default colour is
        /// untouched. Handlers read column 0 as the request id, 1 as the CM reference and 2 as the
        /// regional code.
        /// </summary>
        private void _load_prestazioni(string id_richiesta, string codice_fiscale)
        {
            try
            {

                CregManager creg_manager = new CregManager("", AppDomain.CurrentDomain.BaseDirectory);
                List<Prestazione> _PrestazioniList = creg_manager.GetPrestazioniList(id_richiesta,codice_fiscale);
                lst_prestazioni.Items.Clear();
                ListViewItem item = null;

                foreach (var p in _PrestazioniList)
                {
                    // The description comes from the catalogue and is empty for codes the
                    // catalogue lacks.
                    string[] row = { p.ID_RICHIESTA, p.RIF_CM_PRESTAZIONE, p.COD_PREST_REG, _decode_prest_from_catalogo(p.COD_PREST_REG), p.DATA_PREVISTA };
                    item = new ListViewItem(row);

                    if (!string.IsNullOrEmpty(p.RIF_MW))
                    {
                        if (p.RIF_MW == "ESCLUSA")
                            item.ForeColor = Color.Red;
                        else
                            item.ForeColor = Color.Green;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(p.COD_PROBLEMA))
                            item.ForeColor = Color.YellowGreen;
                    }
                    lst_prestazioni.Items.Add(item);
                }

            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                MessageBox.Show(ex.Message, "CREG MANAGER", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region [STATIC C# CREG GET]
        /// <summary>
        /// Reads a request file as text and deserializes it. It returns null for a missing or empty
        /// file and for any read or parse error, and loadCreg then skips the file.
        /// </summary>
        public static CregRequest _getCregRequest(string creg_file_name)
        {
            CregRequest _o = null;
            if (File.Exists(creg_file_name))
            {
                try
                {
                    string txtXml;
                    using (StreamReader reader = new StreamReader(creg_file_name))
                    {
                        txtXml = reader.ReadToEnd();
                    }

                    if (!string.IsNullOrEmpty(txtXml))
                    {
                        _o = CregRequest.Deserialize(txtXml);
                    }
                }
                catch
                {
                }
            }
            return _o;
        }
        #endregion

        #region [GUI_BUTTONS]
        /// <summary>
        /// Lets the user pick one request file, starting in cmToMMG; FilterIndex 2 preselects All
        /// files. The file goes through the same loadCreg path as the startup import.
        /// </summary>
        private void _leggi_creg_da_file()
        {
            using (OpenFileDialog openFileDialog1 = new OpenFileDialog())
            {
                openFileDialog1.InitialDirectory = Path.Combine(Properties.Settings.Default.CM_Folder, "cmToMMG");
                openFileDialog1.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
                openFileDialog1.FilterIndex = 2;
                openFileDialog1.RestoreDirectory = true;

                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    //Get the path of specified file
                    var file = openFileDialog1.FileName;
                    toolStripStatusLabel1.Text = "Loading............";
                    loadCreg(file);
                    _load_creg();
                    toolStripStatusLabel1.Text = "";
                }
            }
        }

        /// <summary>
        /// Imports the files one after another. Before each one, DoEvents is pumped until the
        /// previous background import has cleared import_in_progress.
        /// </summary>
        private void loadCreg(string[] creg_files)
        {
            foreach (string creg_file in creg_files)
            {
                while (import_in_progress)
                {
                    Application.DoEvents();
                }
                loadCreg(creg_file);
            }
        }

        /// <summary>
        /// Imports a file only when its CODICE_MMM equals the logged-in doctor's regional code;
        /// otherwise it shows an error and leaves the file in place. After the hand-off to
        /// CregManager the file moves to Storico. If a file with the same name is already there,
        /// the source stays in cmToMMG and is read again on the next start.
        /// </summary>
        private void loadCreg(string creg_file)
        {
            CregRequest _o = _getCregRequest(creg_file);
            if (_o == null)
                return;
            if (Globals.Sylenor.User.CodiceRegionale == _o.HEADER_RICHIESTA.CODICE_MMM)
            {
                toolStripProgressBar1.Value = 0;
                // Set before the import starts; backgroundWorker1_RunWorkerCompleted clears it.
                import_in_progress = true;
                CregManager creg_manager = new CregManager("", AppDomain.CurrentDomain.BaseDirectory);
                creg_manager.SetCregRequest(_o, CatalogoPrestazioni, backgroundWorker1);

                var storico = Path.Combine(Properties.Settings.Default.CM_Folder, "cmToMMG");
                storico = Path.Combine(storico, "Storico");
                storico = Path.Combine(storico, Path.GetFileName(creg_file));
                if(!File.Exists(storico))
                File.Move(creg_file, storico);

            }
            else
                MessageBox.Show("Il codice regionale del Medico non coincide con quello indicato nel CREG.", "CREG MANAGER", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #endregion

        /// <summary>
        /// Closing always runs the export and disconnect of _close_app. Because that call returns
        /// true, Cancel ends up false and the form closes.
        /// </summary>
        private void WMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = !this._close_app(true, true);
        }

        private void dgv_creg_SelectionChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Keeps the selected request id from column 2 for later reloads and fills the patient
        /// list. With MultiSelect off there is at most one selected item.
        /// </summary>
        private void lst_creg_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lst_creg.SelectedItems.Count > 0)
            {
                _RIFERIMENTO_CREG = lst_creg.SelectedItems[0].SubItems[2].Text;
                _load_anagrafica_assistiti(_RIFERIMENTO_CREG); //riferimento creg
            }
        }



        /// <summary>
        /// Keeps the fiscal code from column 3 for the service menus and loads that patient's
        /// services for the row's request id in column 0.
        /// </summary>
        private void lst_anagrafica_assistiti_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lst_anagrafica_assistiti.SelectedItems.Count > 0)
            {

                _CODICE_FISCALE = lst_anagrafica_assistiti.SelectedItems[0].SubItems[3].Text;
                _load_prestazioni(lst_anagrafica_assistiti.SelectedItems[0].SubItems[0].Text, _CODICE_FISCALE); //riferimento creg      
            }
        }



        /// <summary>
        /// Manual export of the selected request. It warns when services are still not imported and
        /// lets the user stop. It then fills prescription data and writes the XML, and it deletes
        /// the request and reloads the list only if _bCregIsReadyForExportSilent holds.
        /// </summary>
        private void _esporta_creg()
        {
            string error_message = string.Empty;
            if (lst_creg.SelectedItems.Count > 0)
            {
                int preastazioniNonImportate = _iCheckBeforeProcessesCregForExport(lst_creg.SelectedItems[0].SubItems[2].Text);
                if (preastazioniNonImportate > 0)
                {
                    error_message = "Ci sono anocora  " + preastazioniNonImportate.ToString() + " prestazioni non importate in Sylenor.";
                    error_message += "\r\nProcedere Comunque?";
                    if (MessageBox.Show(error_message, "CREG MANAGER", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        return;
                }
                error_message = "I Creg con tutte le prestazioni importate in Sylenor verrano cancellati alla fine della procedura di export.";
                MessageBox.Show(error_message, "CREG MANAGER", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.Cursor = Cursors.WaitCursor;
                // ProcessCreg comes first so that the export and the readiness check read the
                // prescription data it stores.
                ProcessCreg(lst_creg.SelectedItems[0].SubItems[2].Text);
                ExportCred(lst_creg.SelectedItems[0].SubItems[2].Text);

                if (_bCregIsReadyForExportSilent(lst_creg.SelectedItems[0].SubItems[2].Text))
                {
                    using (CregManager creg_manager = new CregManager())
                    {
                        creg_manager.DeleteCregRequest(lst_creg.SelectedItems[0].SubItems[2].Text);
                    }
                    _load_creg();
                }

                this.Cursor = Cursors.Default;
            }
        

        }

        /// <summary>
        /// Close-time pass that exports and deletes every request of the doctor whose services all
        /// have RIF_MW and IUP; pending requests are left for a later session. It does nothing
        /// without a connection, and any exception ends the pass silently.
        /// </summary>
        private void _esporta_creg_silent()
        {
            if (Globals.Sylenor == null)
                return;

            this.Cursor = Cursors.WaitCursor;
            toolStripStatusLabel1.Text = "Attendere prego sto esportando i Creg processati.";

            try
            {

                using (CregManager creg_manager = new CregManager("", AppDomain.CurrentDomain.BaseDirectory))
                {
                    List<HeaderRequest> lista_creg = creg_manager.GetHeaderRequestList(Globals.Sylenor.User.CodiceRegionale);

                    foreach (var dgv_row in lista_creg)
                    {
                        string[] row = { dgv_row.ID_CLIENT, dgv_row.DATA_RICHIESTA, dgv_row.ID_RICHIESTA, dgv_row.CODICE_MMM };

                        if (_bCregIsReadyForExportSilent(dgv_row.ID_RICHIESTA) )
                        {
                            ExportCred(dgv_row.ID_RICHIESTA);
                            // The file is written before the delete, while the request data is
                            // still readable.
                            creg_manager.DeleteCregRequest(dgv_row.ID_RICHIESTA);
                        }
                    }
                }
            }
            catch
            { 
            
            }

            toolStripStatusLabel1.Text = "";
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Imports the whole selected request, then reloads the services of the last selected
        /// patient.
        /// </summary>
        private void _importa_creg_in_cartella()
        {
            if (lst_creg.SelectedItems.Count > 0)
            {
                ProcessCregForImport(lst_creg.SelectedItems[0].SubItems[2].Text);
                _load_prestazioni(_RIFERIMENTO_CREG, _CODICE_FISCALE); 
            }
        }

        /// <summary>
        /// Returns the catalogue description for a regional code, or an empty string when the
        /// catalogue lacks the code.
        /// </summary>
        private string _decode_prest_from_catalogo(string codice)
        {
            string descrizione_prestazione = string.Empty;
            CatalogoItem _catalogoItem = CatalogoItem.FindItem(CatalogoPrestazioni, codice);
            if (_catalogoItem != null)
            {
                descrizione_prestazione = _catalogoItem.DS_PRESTAZIONE_SISS;
            }
            return descrizione_prestazione;
        }

        /// <summary>
        /// Deletes the selected request through CregManager without checking its services, then
        /// reloads the list.
        /// </summary>
        private void _delete_creg()
        {
            this.Cursor = Cursors.WaitCursor;
            if (lst_creg.SelectedItems.Count > 0)
            {
                using (CregManager creg_manager = new CregManager())
                {
                    creg_manager.DeleteCregRequest(lst_creg.SelectedItems[0].SubItems[2].Text);
                }
                _load_creg();
            }
            this.Cursor = Cursors.Default;
        }

      

        /// <summary>
        /// While the import worker reports progress, the request menus and both upper lists stay
        /// disabled, so no other request action can start mid-import.
        /// </summary>
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            _buttons_enable(false);
            this.Cursor = Cursors.WaitCursor;
            toolStripProgressBar1.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Re-enables the UI and clears import_in_progress, which releases the wait loop in
        /// loadCreg(string[]). An import that stopped on an error (e.g. a service not stored) is
        /// shown.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _buttons_enable(true);
            toolStripProgressBar1.Value = 0;
            import_in_progress = false;
            this.Cursor = Cursors.Default;
            if (e.Error != null)
                MessageBox.Show(e.Error.Message, "CREG MANAGER", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Toggles the request menu items and the two upper lists; the service list stays enabled.
        /// </summary>
        private void _buttons_enable(bool bEnable)
        {
            toolStrip_creg_aggiorna.Enabled = bEnable;
            toolStrip_creg_elimina.Enabled = bEnable;
            toolStrip_creg_esporta.Enabled = bEnable;
            toolStrip_creg_importa.Enabled = bEnable;
            toolStrip_creg_to_cartella.Enabled = bEnable;
            toolStrip_creg_aggiorna.Enabled = bEnable;
            lst_creg.Enabled = bEnable;
            lst_anagrafica_assistiti.Enabled = bEnable;
        }

        /// <summary>
        /// Returns the patient's problem list.
        /// </summary>
        private List<Beans.Problema> _get_lista_problemi(string id_paziente)
        {
            return Globals.Sylenor.GetListaProblemi(id_paziente, false);
        }

        /// <summary>
        /// Imports all pending services of the selected patient. It resolves the patient by fiscal
        /// code, selects them and adds them to REGISTRO_CREG, then runs the per-patient import.
        /// Nothing happens when the fiscal code has no match.
        /// </summary>
        private void toolStrip_anagrafica_import_Click(object sender, EventArgs e)
        {     

            if (lst_anagrafica_assistiti.SelectedItems.Count > 0)
            {
                string id_richiesta = lst_anagrafica_assistiti.SelectedItems[0].SubItems[0].Text;
                string codice_fiscale = lst_anagrafica_assistiti.SelectedItems[0].SubItems[3].Text;

                if (!string.IsNullOrEmpty(id_richiesta) && !string.IsNullOrEmpty(codice_fiscale))
                {
                    var _idPazieteMw = Globals.Sylenor.GetIdPazienteByCodiceFiscale(codice_fiscale);
                    if (!string.IsNullOrEmpty(_idPazieteMw))
                    {

                        Globals.Sylenor.SelectSingle(_idPazieteMw);
                        Globals.Sylenor.InserisciInRegistro(false, _idPazieteMw, REGISTRO_CREG);
                        ProcessCregForImport(id_richiesta, codice_fiscale);
                        _load_prestazioni(_RIFERIMENTO_CREG, _CODICE_FISCALE);
                    }             
                }              
            }
        }

        /// <summary>
        /// Writes tag into RIF_MW only when it is empty, so imported, excluded or linked services
        /// keep their current value. Callers pass "ESCLUSA" to exclude a service or an exam id to
        /// link an existing exam.
        /// </summary>
        private void _tag_prestazione(string id_richiesta, string codice_fiscale, string id_problema, string codice_prest_cm,  string tag)
        {
            try
            {
                CregManager creg_manager = new CregManager("", AppDomain.CurrentDomain.BaseDirectory);
                Prestazione prestazione = creg_manager.GetPrestazione(id_richiesta, codice_prest_cm);
                if (string.IsNullOrEmpty(prestazione.RIF_MW))
                {
                    prestazione.RIF_MW = tag;
                    creg_manager.SetPrestazione(prestazione);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                MessageBox.Show(ex.Message, "CREG MANAGER", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Imports a single service identified by request id and CM reference and adds the notice
        /// after the inserted exam. The patient must already be selected by the caller, as
        /// toolStrip_esame_import_Click does.
        /// </summary>
        private void ProcessCregForImport(string id_richiesta, string codice_fiscale, string codice_prest_cm)
        {
            try
            {
                CregManager creg_manager = new CregManager("", AppDomain.CurrentDomain.BaseDirectory);
                Prestazione prestazione = creg_manager.GetPrestazione(id_richiesta, codice_prest_cm);

                var codice_fiscale_precedente = string.Empty;
                CatalogoItem _catalogoItem = CatalogoItem.FindItem(CatalogoPrestazioni, prestazione.COD_PREST_REG);
                if (_catalogoItem != null)
                {
                    if (string.IsNullOrEmpty(prestazione.RIF_MW))
                    {
                        toolStripStatusLabel1.Text = "Inserimento accertamento con codice: " + prestazione.COD_PREST_REG;

                        var id_problema = string.IsNullOrEmpty(prestazione.COD_PROBLEMA) ? "01" : prestazione.COD_PROBLEMA;
                        string id_prestazione = Globals.Sylenor.AggiungiAccertamento(_catalogoItem.CD_BRANCA + prestazione.COD_PREST_REG, id_problema);
                        string id_paziente = Globals.Sylenor.GetIdPazienteByCodiceFiscale(prestazione.CODICE_FISCALE);
                        Globals.Sylenor.AggiornaRao(id_paziente, id_prestazione, "RAO" + prestazione.DATA_PREVISTA.Replace("-", "").Substring(3, 5));

                        prestazione.RIF_MW = id_prestazione;
                        creg_manager.SetPrestazione(prestazione);

                        Globals.Sylenor.InserisciAvviso(id_paziente, AVVISO_CREG);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                MessageBox.Show(ex.Message, "CREG MANAGER", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Imports the selected services of the current patient one at a time. When a patient
        /// matches the fiscal code, they are selected and added to the register first.
        /// </summary>
        private void toolStrip_esame_import_Click(object sender, EventArgs e)
        {
            if (lst_prestazioni.SelectedItems.Count == 0)
                return;

            var codice_fiscale = _CODICE_FISCALE;

            string id_paziente = string.Empty;
            if (!string.IsNullOrEmpty(codice_fiscale))
            {
                id_paziente = Globals.Sylenor.GetIdPazienteByCodiceFiscale(codice_fiscale);
                if (!string.IsNullOrEmpty(id_paziente))
                {
                    Globals.Sylenor.SelectSingle(id_paziente);
                    Globals.Sylenor.InserisciInRegistro(false, id_paziente, REGISTRO_CREG);
                }
            }

            this.Cursor = Cursors.WaitCursor;

            toolStripProgressBar1.Maximum = lst_prestazioni.SelectedItems.Count;
            for (int i = 0; i < lst_prestazioni.SelectedItems.Count; i++)
            {
                string id_richiesta = lst_prestazioni.SelectedItems[i].SubItems[0].Text;
                string codice_prestazione = lst_prestazioni.SelectedItems[i].SubItems[1].Text;

                ProcessCregForImport(id_richiesta, codice_fiscale, codice_prestazione);
            }

            _load_prestazioni(_RIFERIMENTO_CREG, _CODICE_FISCALE);
            MessageBox.Show("Prestazioni processate con successo.", "CREG MANAGER", MessageBoxButtons.OK, MessageBoxIcon.Information);
            toolStripProgressBar1.Value = 0;
            toolStripStatusLabel1.Text = string.Empty;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Imported or linked rows (green) are deselected at once, so menu actions never apply to
        /// them.
        /// </summary>
        private void lst_prestazioni_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (e.Item.ForeColor == Color.Green && e.IsSelected)
            {
                e.Item.Selected = false;
            }
        }

        private void toolStrip_creg_importa_Click(object sender, EventArgs e)
        {
            toolStripProgressBar1.Value = 0;
            _leggi_creg_da_file();
        }

        private void toolStrip_creg_elimina_Click(object sender, EventArgs e)
        {
            _delete_creg();
        }

        private void toolStrip_creg_to_cartella_Click(object sender, EventArgs e)
        {
            toolStripProgressBar1.Value = 0;
            string message = "L'import delle prestazione avverrà soltanto per i pazienti presenti in anagrafica di Sylenor.\r\n";
               message += "Tutti gli accertamenti senza problema associato verranno inseriti a Diario. Procedere comunque?";
            if (MessageBox.Show(message, "CREG MANAGER", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                _importa_creg_in_cartella();
        }

        private void toolStrip_creg_esporta_Click(object sender, EventArgs e)
        {
            _esporta_creg();
        }

        private void toolStrip_creg_aggiorna_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            _load_creg();
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Selects every row; the selection handler then drops the green ones.
        /// </summary>
        private void toolStrip_esami_select_all_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in lst_prestazioni.Items)
            {
                item.Selected = true;
            }
        }

        /// <summary>
        /// Marks each selected service as excluded through _tag_prestazione, which leaves services
        /// that already have RIF_MW unchanged, then reloads the list.
        /// </summary>
        private void toolStrip_esami_escludi_Click(object sender, EventArgs e)
        {
            if (lst_prestazioni.SelectedItems.Count == 0)
                return;

            var codice_fiscale = _CODICE_FISCALE;

            string id_paziente = string.Empty;

            string id_problema = "";

            this.Cursor = Cursors.WaitCursor;

            toolStripProgressBar1.Maximum = lst_prestazioni.SelectedItems.Count;
            for (int i = 0; i < lst_prestazioni.SelectedItems.Count; i++)
            {
                string id_richiesta = lst_prestazioni.SelectedItems[i].SubItems[0].Text;
                string codice_prestazione = lst_prestazioni.SelectedItems[i].SubItems[1].Text;
                _tag_prestazione(id_richiesta, _CODICE_FISCALE, id_problema, codice_prestazione, "ESCLUSA");
            }
            _load_prestazioni(_RIFERIMENTO_CREG, _CODICE_FISCALE);
            MessageBox.Show("Prestazioni escluse con successo.", "CREG MANAGER", MessageBoxButtons.OK, MessageBoxIcon.Information);
            toolStripProgressBar1.Value = 0;
            toolStripStatusLabel1.Text = string.Empty;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Links one service to an exam the patient already has. Among the patient's exams with the
        /// same branch-plus-regional code, the first with a request date at most 14 days ago is
        /// used, and its id in hex becomes the service's RIF_MW. Example: an exam requested 10 days
        /// ago is found; one requested 15 days ago is not, and a message says none was prescribed
        /// recently.
        /// </summary>
        private void toolStrip_esami_esclusi_se_presente_Click(object sender, EventArgs e)
        {
            if (lst_prestazioni.SelectedItems.Count == 0)
                return;
            if (lst_prestazioni.SelectedItems.Count > 1)
            {
                MessageBox.Show("Selezionare una sola prestazione.", "CREG MANAGER", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }


                this.Cursor = Cursors.WaitCursor;

                string id_paziente = Globals.Sylenor.GetIdPazienteByCodiceFiscale(_CODICE_FISCALE);

                CatalogoItem _catalogoItem = CatalogoItem.FindItem(CatalogoPrestazioni, lst_prestazioni.SelectedItems[0].SubItems[2].Text);
                string id_richiesta = lst_prestazioni.SelectedItems[0].SubItems[0].Text;
                string codice_prestazione = lst_prestazioni.SelectedItems[0].SubItems[1].Text;


                CregManager creg_manager = new CregManager("", AppDomain.CurrentDomain.BaseDirectory);
                Prestazione prestazione = creg_manager.GetPrestazione(id_richiesta, codice_prestazione);

            // A regional code the catalogue no longer lists has no branch code: no exam of it is looked up.
            var _accertamenti = _catalogoItem == null ? new List<Beans.Accertamento>() : Globals.Sylenor.GetAccertamentiPaziente(id_paziente, false, true, _catalogoItem.CD_BRANCA + prestazione.COD_PREST_REG);
            var _trovato = false;
            string id_presazione_scansione = string.Empty;
            foreach (Beans.Accertamento a in _accertamenti)
            {
                // Exams without a request date are ignored.
                if (a.DataRichiesta.HasValue)
                {
                    DateTime _data_richiesta = a.DataRichiesta.Value;
                    // TotalDays includes fractions, so 14 days and a few hours is already out of
                    // range.
                    if ((DateTime.Now - _data_richiesta).TotalDays <= 14)
                    {
                        _trovato = true;
                        id_presazione_scansione = a.Id.ConvertToHex();
                        break;
                    }
                }
            }

            if (_trovato)
            {               
                // The link is stored like an import, so after the reload the row turns green and
                // can no longer be selected.
                _tag_prestazione(id_richiesta, _CODICE_FISCALE, "", codice_prestazione, id_presazione_scansione);
                _load_prestazioni(_RIFERIMENTO_CREG, _CODICE_FISCALE);
                MessageBox.Show("Accertamento escluso con successo.", "CREG MANAGER", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("Accertamento non prescritto di recente.", "CREG MANAGER", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
                this.Cursor = Cursors.Default;       
        }

        /// <summary>
        /// Shows the import item by default. When a red row (no matching patient) is clicked, the
        /// row is deselected and the item hidden, so that patient never becomes the current one.
        /// </summary>
        private void lst_anagrafica_assistiti_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            toolStrip_anagrafica_import.Visible = true;
            if (e.Item.ForeColor == Color.Red && e.IsSelected)
            {
                e.Item.Selected = false;
                toolStrip_anagrafica_import.Visible = false;
            }
        }

        /// <summary>
        /// Writes the given problem code to every selected service. An empty code removes it, which
        /// turns yellow-green rows back to the default colour after the reload.
        /// </summary>
        private void _update_codice_problema(string codice_problema)
        {
            this.Cursor = Cursors.WaitCursor;
            CregManager creg_manager = new CregManager("", AppDomain.CurrentDomain.BaseDirectory);

            for (int i = 0; i < lst_prestazioni.SelectedItems.Count; i++)
            {
                string id_richiesta = lst_prestazioni.SelectedItems[i].SubItems[0].Text;
                string codice_prestazione = lst_prestazioni.SelectedItems[i].SubItems[1].Text;
               
                Prestazione prestazione = creg_manager.GetPrestazione(id_richiesta , codice_prestazione);
                creg_manager.UpdatePrestazioneSetCodiceProblema(prestazione, codice_problema);
            }
            _load_prestazioni(_RIFERIMENTO_CREG, _CODICE_FISCALE);
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Chooses a problem for the selected services. The default "01" is kept when no patient
        /// matches, when the patient has no problems, or when the dialog is cancelled; otherwise
        /// the code picked in WProblemi is used.
        /// </summary>
        private void toolStrip_associa_problema_Click(object sender, EventArgs e)
        {
            if (lst_prestazioni.SelectedItems.Count == 0)
                return;

            var codice_fiscale = _CODICE_FISCALE;

            string id_paziente = string.Empty;
            string id_problema = "01";
            if (!string.IsNullOrEmpty(codice_fiscale))
            {
                id_paziente = Globals.Sylenor.GetIdPazienteByCodiceFiscale(codice_fiscale);
                if (!string.IsNullOrEmpty(id_paziente))
                {              
                    List<Beans.Problema> problemi = _get_lista_problemi(id_paziente);
                    if(problemi.Count == 0)
                    {
                        MessageBox.Show("Non risultano problemi associati al paziente la prestazione verra associata al diario!", "Creg Manager", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {

                        using (WProblemi _wProblemi = new WProblemi(problemi))
                        {
                            if (_wProblemi.ShowDialog() == DialogResult.OK)
                            {
                                id_problema = _wProblemi.IdProblema;
                            }
                            else
                            {
                                MessageBox.Show("Non è sato selezionato un problema associato al paziente la prestazione verra associata al diario!", "Creg Manager", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                            }
                        }
                    }

                    // The patient is selected in the record whenever a match is found, whatever
                    // the dialog result.
                    Globals.Sylenor.SelectSingle(id_paziente);
                }
            }
            _update_codice_problema(id_problema);

        }

        /// <summary>
        /// Clears the problem code of the selected services.
        /// </summary>
        private void toolStrip_esami_rimuovi_problema_Click(object sender, EventArgs e)
        {
            if (lst_prestazioni.SelectedItems.Count == 0)
                return;
            var id_problema = "";
            _update_codice_problema(id_problema);
        }

        /// <summary>
        /// Re-evaluates the export item each time the request selection changes; when nothing is
        /// selected the item keeps its previous state.
        /// </summary>
        private void lst_creg_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (lst_creg.SelectedItems.Count == 0)
                return;
            toolStrip_creg_esporta.Enabled = _bEnableProcessesCregForExport(lst_creg.SelectedItems[0].SubItems[2].Text);
        }

        /// <summary>
        /// Prints the listed request's date as a title and one line per listed patient as
        /// surname, name and fiscal code. The title sits at the top margin and each patient line is
        /// one font height plus 5 units lower, with 7 more after the title, so the first patient is
        /// at top + 2h + 12. Everything goes on one page, because HasMorePages is never set.
        /// </summary>
        private void stampaListaPazientiToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (lst_anagrafica_assistiti.Items.Count == 0)
                return;

            PrintDialog printDialog = new PrintDialog();
            PrintDocument printDocument = new PrintDocument();

            printDocument.PrintPage += (senderx, ex) =>
            {
                Font font = new Font("Arial", 12);
                float lineHeight = ex.MarginBounds.Top,
                    startX = ex.MarginBounds.Left;

                PointF point = new PointF(startX, lineHeight);

                // Reads the date of the request whose patients are listed (_RIFERIMENTO_CREG): a click
                // on empty space of the request list leaves no row selected but the patients listed.
                ex.Graphics.DrawString("Lista pazienti Creg Manager del " + new CregManager("", AppDomain.CurrentDomain.BaseDirectory).GetHeaderRequest(_RIFERIMENTO_CREG).DATA_RICHIESTA, font,Brushes.Black, point);
                lineHeight += font.GetHeight() + 7;

                foreach (ListViewItem item in lst_anagrafica_assistiti.Items)
                {
                    lineHeight += font.GetHeight() + 5;
                    point = new PointF(startX, lineHeight);
                    ex.Graphics.DrawString(" - " + item.SubItems[1].Text + " " + item.SubItems[2].Text + " (" + item.SubItems[3].Text + ")", font, Brushes.Black, point);

                }
            };

            if (printDialog.ShowDialog() == DialogResult.OK)
            {
                // Only the printer name and the number of copies are carried from the dialog to
                // the document.
                printDocument.PrinterSettings.PrinterName = printDialog.PrinterSettings.PrinterName;
                printDocument.PrinterSettings.Copies = printDialog.PrinterSettings.Copies;
                printDocument.Print();
            }
        }

        /// <summary>
        /// Releases the components created in InitializeComponent before the base form disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the three docked lists, their context menus and the status strip. The column
        /// order defined here is the index contract the handlers read. The request id column of the
        /// service list has width 0, so it is hidden but still readable as SubItems[0]. Load, Shown
        /// and FormClosing are wired here, and backgroundWorker1 reports progress to the status
        /// bar.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WMain));
            this.lst_creg = new System.Windows.Forms.ListView();
            this.ID_CLIENT = new System.Windows.Forms.ColumnHeader();
            this.DATA_RICHIESTA = new System.Windows.Forms.ColumnHeader();
            this.ID_RICHIESTAH = new System.Windows.Forms.ColumnHeader();
            this.CODICE_MMM = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip_creg = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStrip_creg_importa = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip_creg_elimina = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip_creg_to_cartella = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip_creg_esporta = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip_creg_aggiorna = new System.Windows.Forms.ToolStripMenuItem();
            this.lst_anagrafica_assistiti = new System.Windows.Forms.ListView();
            this.ID_RICHIESTA = new System.Windows.Forms.ColumnHeader();
            this.COGNOME = new System.Windows.Forms.ColumnHeader();
            this.NOME = new System.Windows.Forms.ColumnHeader();
            this.CODICE_FISCALE = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip_anagrafica = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStrip_anagrafica_import = new System.Windows.Forms.ToolStripMenuItem();
            this.stampaListaPazientiToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lst_prestazioni = new System.Windows.Forms.ListView();
            this.IDRICHIESTA = new System.Windows.Forms.ColumnHeader();
            this.RIF_CM = new System.Windows.Forms.ColumnHeader();
            this.COD_PREST = new System.Windows.Forms.ColumnHeader();
            this.DESCRIZIONE = new System.Windows.Forms.ColumnHeader();
            this.DATA_PREVISTA = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip_prestazioni = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStrip_associa_problema = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip_esami_rimuovi_problema = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip_esami_escludi = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip_esami_esclusi_se_presente = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip_esame_import = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip_esami_select_all = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.contextMenuStrip_creg.SuspendLayout();
            this.contextMenuStrip_anagrafica.SuspendLayout();
            this.contextMenuStrip_prestazioni.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lst_creg
            // 
            this.lst_creg.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ID_CLIENT,
            this.DATA_RICHIESTA,
            this.ID_RICHIESTAH,
            this.CODICE_MMM});
            this.lst_creg.ContextMenuStrip = this.contextMenuStrip_creg;
            this.lst_creg.Dock = System.Windows.Forms.DockStyle.Left;
            this.lst_creg.FullRowSelect = true;
            this.lst_creg.Location = new System.Drawing.Point(0, 0);
            this.lst_creg.Margin = new System.Windows.Forms.Padding(4);
            this.lst_creg.MultiSelect = false;
            this.lst_creg.Name = "lst_creg";
            this.lst_creg.Size = new System.Drawing.Size(805, 220);
            this.lst_creg.TabIndex = 2;
            this.lst_creg.UseCompatibleStateImageBehavior = false;
            this.lst_creg.View = System.Windows.Forms.View.Details;
            this.lst_creg.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lst_creg_ItemSelectionChanged);
            this.lst_creg.SelectedIndexChanged += new System.EventHandler(this.lst_creg_SelectedIndexChanged);
            // 
            // ID_CLIENT
            // 
            this.ID_CLIENT.Text = "ID CLIENT";
            this.ID_CLIENT.Width = 100;
            // 
            // DATA_RICHIESTA
            // 
            this.DATA_RICHIESTA.Text = "DATA RICHIESTA";
            this.DATA_RICHIESTA.Width = 150;
            // 
            // ID_RICHIESTAH
            // 
            this.ID_RICHIESTAH.Text = "ID RICHIESTA";
            this.ID_RICHIESTAH.Width = 200;
            // 
            // CODICE_MMM
            // 
            this.CODICE_MMM.Text = "CODICE REGIONALE MMG";
            this.CODICE_MMM.Width = 150;
            // 
            // contextMenuStrip_creg
            // 
            this.contextMenuStrip_creg.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip_creg.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStrip_creg_importa,
            this.toolStrip_creg_elimina,
            this.toolStrip_creg_to_cartella,
            this.toolStrip_creg_esporta,
            this.toolStrip_creg_aggiorna});
            this.contextMenuStrip_creg.Name = "contextMenuStrip_anagrafica";
            this.contextMenuStrip_creg.Size = new System.Drawing.Size(303, 152);
            // 
            // toolStrip_creg_importa
            // 
            this.toolStrip_creg_importa.Name = "toolStrip_creg_importa";
            this.toolStrip_creg_importa.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F2)));
            this.toolStrip_creg_importa.Size = new System.Drawing.Size(302, 24);
            this.toolStrip_creg_importa.Text = "Leggi Creg da file";
            this.toolStrip_creg_importa.Click += new System.EventHandler(this.toolStrip_creg_importa_Click);
            // 
            // toolStrip_creg_elimina
            // 
            this.toolStrip_creg_elimina.Name = "toolStrip_creg_elimina";
            this.toolStrip_creg_elimina.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F3)));
            this.toolStrip_creg_elimina.Size = new System.Drawing.Size(302, 24);
            this.toolStrip_creg_elimina.Text = "Elimina";
            this.toolStrip_creg_elimina.Click += new System.EventHandler(this.toolStrip_creg_elimina_Click);
            // 
            // toolStrip_creg_to_cartella
            // 
            this.toolStrip_creg_to_cartella.Name = "toolStrip_creg_to_cartella";
            this.toolStrip_creg_to_cartella.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F4)));
            this.toolStrip_creg_to_cartella.Size = new System.Drawing.Size(302, 24);
            this.toolStrip_creg_to_cartella.Text = "Importa Creg in cartella";
            this.toolStrip_creg_to_cartella.Click += new System.EventHandler(this.toolStrip_creg_to_cartella_Click);
            // 
            // toolStrip_creg_esporta
            // 
            this.toolStrip_creg_esporta.Name = "toolStrip_creg_esporta";
            this.toolStrip_creg_esporta.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F5)));
            this.toolStrip_creg_esporta.Size = new System.Drawing.Size(302, 24);
            this.toolStrip_creg_esporta.Text = "Esporta";
            this.toolStrip_creg_esporta.Click += new System.EventHandler(this.toolStrip_creg_esporta_Click);
            // 
            // toolStrip_creg_aggiorna
            // 
            this.toolStrip_creg_aggiorna.Name = "toolStrip_creg_aggiorna";
            this.toolStrip_creg_aggiorna.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.toolStrip_creg_aggiorna.Size = new System.Drawing.Size(302, 24);
            this.toolStrip_creg_aggiorna.Text = "Aggiorna";
            this.toolStrip_creg_aggiorna.Click += new System.EventHandler(this.toolStrip_creg_aggiorna_Click);
            // 
            // lst_anagrafica_assistiti
            // 
            this.lst_anagrafica_assistiti.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ID_RICHIESTA,
            this.COGNOME,
            this.NOME,
            this.CODICE_FISCALE});
            this.lst_anagrafica_assistiti.ContextMenuStrip = this.contextMenuStrip_anagrafica;
            this.lst_anagrafica_assistiti.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lst_anagrafica_assistiti.FullRowSelect = true;
            this.lst_anagrafica_assistiti.GridLines = true;
            this.lst_anagrafica_assistiti.Location = new System.Drawing.Point(0, 220);
            this.lst_anagrafica_assistiti.Margin = new System.Windows.Forms.Padding(4);
            this.lst_anagrafica_assistiti.MultiSelect = false;
            this.lst_anagrafica_assistiti.Name = "lst_anagrafica_assistiti";
            this.lst_anagrafica_assistiti.Size = new System.Drawing.Size(1045, 160);
            this.lst_anagrafica_assistiti.TabIndex = 3;
            this.lst_anagrafica_assistiti.UseCompatibleStateImageBehavior = false;
            this.lst_anagrafica_assistiti.View = System.Windows.Forms.View.Details;
            this.lst_anagrafica_assistiti.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lst_anagrafica_assistiti_ItemSelectionChanged);
            this.lst_anagrafica_assistiti.SelectedIndexChanged += new System.EventHandler(this.lst_anagrafica_assistiti_SelectedIndexChanged);
            // 
            // ID_RICHIESTA
            // 
            this.ID_RICHIESTA.Text = "ID RICHIESTA";
            this.ID_RICHIESTA.Width = 180;
            // 
            // COGNOME
            // 
            this.COGNOME.Text = "COGNOME";
            this.COGNOME.Width = 200;
            // 
            // NOME
            // 
            this.NOME.Text = "NOME";
            this.NOME.Width = 200;
            // 
            // CODICE_FISCALE
            // 
            this.CODICE_FISCALE.Text = "CODICE FISCALE";
            this.CODICE_FISCALE.Width = 150;
            // 
            // contextMenuStrip_anagrafica
            // 
            this.contextMenuStrip_anagrafica.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip_anagrafica.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStrip_anagrafica_import,
            this.stampaListaPazientiToolStripMenuItem});
            this.contextMenuStrip_anagrafica.Name = "contextMenuStrip_anagrafica";
            this.contextMenuStrip_anagrafica.Size = new System.Drawing.Size(218, 52);
            // 
            // toolStrip_anagrafica_import
            // 
            this.toolStrip_anagrafica_import.Name = "toolStrip_anagrafica_import";
            this.toolStrip_anagrafica_import.Size = new System.Drawing.Size(217, 24);
            this.toolStrip_anagrafica_import.Text = "Importa";
            this.toolStrip_anagrafica_import.Click += new System.EventHandler(this.toolStrip_anagrafica_import_Click);
            // 
            // stampaListaPazientiToolStripMenuItem
            // 
            this.stampaListaPazientiToolStripMenuItem.Name = "stampaListaPazientiToolStripMenuItem";
            this.stampaListaPazientiToolStripMenuItem.Size = new System.Drawing.Size(217, 24);
            this.stampaListaPazientiToolStripMenuItem.Text = "Stampa lista pazienti";
            this.stampaListaPazientiToolStripMenuItem.Click += new System.EventHandler(this.stampaListaPazientiToolStripMenuItem_Click);
            // 
            // lst_prestazioni
            // 
            this.lst_prestazioni.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.IDRICHIESTA,
            this.RIF_CM,
            this.COD_PREST,
            this.DESCRIZIONE,
            this.DATA_PREVISTA});
            this.lst_prestazioni.ContextMenuStrip = this.contextMenuStrip_prestazioni;
            this.lst_prestazioni.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lst_prestazioni.FullRowSelect = true;
            this.lst_prestazioni.GridLines = true;
            this.lst_prestazioni.Location = new System.Drawing.Point(0, 380);
            this.lst_prestazioni.Margin = new System.Windows.Forms.Padding(4);
            this.lst_prestazioni.Name = "lst_prestazioni";
            this.lst_prestazioni.Size = new System.Drawing.Size(1045, 290);
            this.lst_prestazioni.TabIndex = 4;
            this.lst_prestazioni.UseCompatibleStateImageBehavior = false;
            this.lst_prestazioni.View = System.Windows.Forms.View.Details;
            this.lst_prestazioni.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lst_prestazioni_ItemSelectionChanged);
            // 
            // IDRICHIESTA
            // 
            this.IDRICHIESTA.Text = "ID RICHIESTA";
            this.IDRICHIESTA.Width = 0;
            // 
            // RIF_CM
            // 
            this.RIF_CM.Text = "RIF CM";
            this.RIF_CM.Width = 150;
            // 
            // COD_PREST
            // 
            this.COD_PREST.Text = "CODICE PRESTAZIONE";
            this.COD_PREST.Width = 150;
            // 
            // DESCRIZIONE
            // 
            this.DESCRIZIONE.Text = "DESCRIZIONE";
            this.DESCRIZIONE.Width = 300;
            // 
            // DATA_PREVISTA
            // 
            this.DATA_PREVISTA.Text = "DATA PREVISTA";
            this.DATA_PREVISTA.Width = 130;
            // 
            // contextMenuStrip_prestazioni
            // 
            this.contextMenuStrip_prestazioni.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip_prestazioni.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStrip_associa_problema,
            this.toolStrip_esami_rimuovi_problema,
            this.toolStrip_esami_escludi,
            this.toolStrip_esami_esclusi_se_presente,
            this.toolStrip_esame_import,
            this.toolStrip_esami_select_all});
            this.contextMenuStrip_prestazioni.Name = "contextMenuStrip_anagrafica";
            this.contextMenuStrip_prestazioni.Size = new System.Drawing.Size(204, 148);
            // 
            // toolStrip_associa_problema
            // 
            this.toolStrip_associa_problema.Name = "toolStrip_associa_problema";
            this.toolStrip_associa_problema.Size = new System.Drawing.Size(203, 24);
            this.toolStrip_associa_problema.Text = "Associa Problema";
            this.toolStrip_associa_problema.Click += new System.EventHandler(this.toolStrip_associa_problema_Click);
            // 
            // toolStrip_esami_rimuovi_problema
            // 
            this.toolStrip_esami_rimuovi_problema.Name = "toolStrip_esami_rimuovi_problema";
            this.toolStrip_esami_rimuovi_problema.Size = new System.Drawing.Size(203, 24);
            this.toolStrip_esami_rimuovi_problema.Text = "Rimuovi Problema";
            this.toolStrip_esami_rimuovi_problema.Click += new System.EventHandler(this.toolStrip_esami_rimuovi_problema_Click);
            // 
            // toolStrip_esami_escludi
            // 
            this.toolStrip_esami_escludi.Name = "toolStrip_esami_escludi";
            this.toolStrip_esami_escludi.Size = new System.Drawing.Size(203, 24);
            this.toolStrip_esami_escludi.Text = "Escludi";
            this.toolStrip_esami_escludi.Click += new System.EventHandler(this.toolStrip_esami_escludi_Click);
            // 
            // toolStrip_esami_esclusi_se_presente
            // 
            this.toolStrip_esami_esclusi_se_presente.Name = "toolStrip_esami_esclusi_se_presente";
            this.toolStrip_esami_esclusi_se_presente.Size = new System.Drawing.Size(203, 24);
            this.toolStrip_esami_esclusi_se_presente.Text = "Escludi se presente";
            this.toolStrip_esami_esclusi_se_presente.Click += new System.EventHandler(this.toolStrip_esami_esclusi_se_presente_Click);
            // 
            // toolStrip_esame_import
            // 
            this.toolStrip_esame_import.Name = "toolStrip_esame_import";
            this.toolStrip_esame_import.Size = new System.Drawing.Size(203, 24);
            this.toolStrip_esame_import.Text = "Importa";
            this.toolStrip_esame_import.Click += new System.EventHandler(this.toolStrip_esame_import_Click);
            // 
            // toolStrip_esami_select_all
            // 
            this.toolStrip_esami_select_all.Name = "toolStrip_esami_select_all";
            this.toolStrip_esami_select_all.Size = new System.Drawing.Size(203, 24);
            this.toolStrip_esami_select_all.Text = "Seleziona tutti";
            this.toolStrip_esami_select_all.Click += new System.EventHandler(this.toolStrip_esami_select_all_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripProgressBar1,
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 670);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 19, 0);
            this.statusStrip1.Size = new System.Drawing.Size(1045, 22);
            this.statusStrip1.TabIndex = 7;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(400, 20);
            this.toolStripProgressBar1.Visible = false;
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(1025, 17);
            this.toolStripStatusLabel1.Spring = true;
            this.toolStripStatusLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // WMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1045, 692);
            this.Controls.Add(this.lst_creg);
            this.Controls.Add(this.lst_anagrafica_assistiti);
            this.Controls.Add(this.lst_prestazioni);
            this.Controls.Add(this.statusStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.Name = "WMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Creg Manager";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WMain_FormClosing);
            this.Load += new System.EventHandler(this.WMain_Load);
            this.Shown += new System.EventHandler(this.WMain_Shown);
            this.contextMenuStrip_creg.ResumeLayout(false);
            this.contextMenuStrip_anagrafica.ResumeLayout(false);
            this.contextMenuStrip_prestazioni.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
