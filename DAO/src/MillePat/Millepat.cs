/*
 * Wraps a late-bound COM server created from a ProgID and calls each operation by name through
 * Type.InvokeMember, mostly returning its string result. Init must run first, then Connetti. Most
 * wrappers first call RiconnettiSeServe, which probes the object and, when the probe fails,
 * rebuilds the session from the saved arguments and credentials. NewObject returns string handles
 * that are passed back through call_method or call_method_pipe, and LeggiDataTable walks such a
 * dataset handle row by row into a DataTable. Calls are traced to a log file only when a registry
 * flag enables debug.
 */
using System;
using System.Data;
using System.IO;
using System.Data.OleDb;
using System.Collections.Generic;

using Utility;
using Microsoft.Win32; 
using System.Text.RegularExpressions;

using System.Runtime.InteropServices;


namespace DAO.MillePat
{
    using System.Resources;

    /// <summary>
    /// Dao dell'oggetto Paziente
    /// </summary>
    class Millepat 
    {
        /// <summary>
        /// The credentials and Init arguments are kept so that Start can rebuild the session when
        /// the COM object stops answering.
        /// </summary>
        private string mwUsername;
        private string mwPassword;
        private string mwSwChiamante;
        private string mwIdApplicazione;

        /// <summary>
        /// Becomes true only after connetti returns an empty string, or after Init is called with
        /// force_connection. Disconnetti resets it to false.
        /// </summary>
        public bool IsConnected
        {
            get { return isConnected; }
        } 
        
        /// <summary>
        /// Write-only. Together with isConnected it decides whether Disconnetti also calls
        /// disconnetti on the server before destroying it.
        /// </summary>
        public bool IsLogged
        {
            set { this.isLogged = value; } 
        }


        # region funzioni di debug delle chiamate
        /// <summary>
        /// Appends the text as given, with no newline added, so callers include their own \n. Any
        /// write error, such as a missing log folder, is caught so that tracing never interrupts a
        /// server call.
        /// </summary>
        private void log(string message)
        {
            if (this.debug)
            {
                try
                {
                    File.AppendAllText(logFile, message);
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Returns true only when the debug value under the HKLM software key equals the string
        /// yes. A missing key or value gives a null reference, which is caught, so the method
        /// returns false.
        /// </summary>
        bool isDebug()
        {

            // Open the key.
            RegistryKey RegKey1 = Registry.LocalMachine;
            RegistryKey MSDOSkey;


            try
            {
                MSDOSkey = RegKey1.OpenSubKey("SOFTWARE\\Elvetia-Teltaza");

                if (MSDOSkey.GetValue("debug").Equals("yes"))
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                //non ho trovato la chiave
            }
            return false;
        }

        /// <summary>
        /// Set by Init from the created object and used as the target type of every InvokeMember
        /// call.
        /// </summary>
        private System.Type ole_millepatType = null;
        /// <summary>
        /// The live COM object. It is released and set to null before each new Init and again in
        /// Disconnetti.
        /// </summary>
        private object ole_millepat = null;
        
        bool isConnected = false;
        bool isLogged = false;

        bool debug = false;

        /// <summary>
        /// A relative path, so it resolves against the process's current directory, not the program
        /// folder.
        /// </summary>
        private string logFile = "log\\DAO.Millepat.log"; 

        /// <summary>
        /// Holds the handle that new_object returns for i_professionista at the end of each
        /// successful Connetti.
        /// </summary>
        private string hl_prof;

        # endregion


        /// <summary>
        /// costruttore della classe
        /// </summary>
        public Millepat()
        {
            // The debug flag is read only once, so a change in the registry affects only instances
            // created afterwards.
            this.debug = this.isDebug();

            // Marks the start of each instance in the shared log. Since log adds no newline, the
            // next entry continues on the same line.
            log("##########################################################");
            //N.B. creo l'oggetto OLE dopo la connessione, 
            //     per restituire un chiaro messaggio di errore
        }

        /// <summary>
        /// Inizializza la classe
        /// </summary>
        /// <param name="swChiamante">Il nome del programma che utilizza la classe</param>
        /// <param name="idApplicazione">In identificativo applicazione. Vedi documento di specifiche</param>
        /// <param name="force_connection">Imposta isConnected = true e isLogged = true</param>
        public Boolean Init(string swChiamante, string idApplicazione, Boolean force_connection)
        {
            mwIdApplicazione = idApplicazione;
            mwSwChiamante = swChiamante;

            // Releases any previous COM object first, so a repeated Init, such as the one Start
            // makes on reconnect, does not keep the old reference alive.
            this.ReleaseComObject(ref ole_millepat);
            // CreateObject runs outside the try below. If the ProgID is not registered, that
            // exception reaches the caller instead of turning into a false return.
            ole_millepat = Microsoft.VisualBasic.Interaction.CreateObject("Sylenor.Server");
            
            try
            {
                ole_millepatType = ole_millepat.GetType();

                log("'ole_millepat instance: " + ole_millepat.ToString() + "\n");
                // Calls the server's own new method as its construction step. Any exception here
                // is logged and makes Init return false, leaving the flags unchanged.
                ole_millepatType.InvokeMember("new", System.Reflection.BindingFlags.InvokeMethod,
                    null, ole_millepat, null);

            }
            catch (Exception exc)
            {
                log("new 'Exception: " + exc.Message + "\n");
                return false;
            }
            log("new 'OK\n");
            // force_connection marks the session as connected and logged in without calling
            // connetti. This also makes Disconnetti take the full path that calls disconnetti.
            if (force_connection)
            {
                isConnected = true;
                isLogged = true;
            }
            return true;
        }

        /// <summary>
        /// Effettua la connessione a Sylenor
        /// </summary>
        /// <param name="username">nome utente con cui effettuare la connessione</param>
        /// <param name="password">password dell'utente</param>
        public void Connetti(string username, string password)
        {
            // The credentials are saved before the call so that Start can reuse them later, even
            // if this attempt fails.
            this.mwUsername = username;
            this.mwPassword = password;

            object[] args = { username, password };
            // connetti returns an empty string on success and error text otherwise. The password
            // is replaced by asterisks in the log.
            string connetti_result = (string)ole_millepatType.InvokeMember("connetti", 
                System.Reflection.BindingFlags.InvokeMethod, null, 
                ole_millepat, args);
            log(string.Format(
                "connetti {0},{1} '{2}\n",
                username, "****", connetti_result));

            if (string.IsNullOrEmpty(connetti_result))
            {
                isConnected = true;
            }
            else
            {
                isConnected = false;
                // The server's text becomes the exception message. In this case hl_prof is not
                // created, and isConnected stays false.
                throw new Exception(connetti_result);
            }

            // Runs only after a successful connetti. The handle is stored in hl_prof.
            hl_prof = NewObject("i_professionista", "");
        }
        /// <summary>
        /// Effettua disconnessione da Sylenor
        /// </summary>
        public void Disconnetti()
        {
            try
            {
                // Only a session marked both connected and logged in gets disconnetti before
                // destroy and free. Otherwise an existing object is only destroyed and freed.
                if (isConnected && isLogged)
                {                    
                    log(string.Format("disconnetti\n"));

                    ole_millepatType.InvokeMember("disconnetti",
                        System.Reflection.BindingFlags.InvokeMethod, null,
                        ole_millepat, null);

                    log(string.Format("destroy\n"));
                    ole_millepatType.InvokeMember("destroy",
                        System.Reflection.BindingFlags.InvokeMethod, null,
                        ole_millepat, null);

                    log(string.Format("free\n"));
                    ole_millepatType.InvokeMember("free",
                        System.Reflection.BindingFlags.InvokeMethod, null,
                        ole_millepat, null);

                    this.ReleaseComObject(ref ole_millepat);

                }
                else
                {
                    // Without this check, a class that was never initialised would hit a null type
                    // below. The exception would be caught anyway, but no calls would be logged.
                    if (ole_millepat != null)
                    {
                        log(string.Format("destroy\n"));
                        ole_millepatType.InvokeMember("destroy",
                            System.Reflection.BindingFlags.InvokeMethod, null,
                            ole_millepat, null);

                        log(string.Format("free\n"));
                        ole_millepatType.InvokeMember("free",
                            System.Reflection.BindingFlags.InvokeMethod, null,
                            ole_millepat, null);
                        this.ReleaseComObject(ref ole_millepat);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Runs even when a COM call throws and the empty catch swallows the error. The
                // instance therefore always ends up disconnected, and a later Init starts fresh.
                ole_millepat = null;
                isConnected = false;
                isLogged = false;
            }
        }

        /// <summary>
        /// Calls Marshal.ReleaseComObject until the wrapper's reference count reaches zero, so the
        /// server process can actually let go of the object. For a non-COM object, or on any error,
        /// the loop stops. In every case the caller's variable is set to null through ref.
        /// </summary>
        private void ReleaseComObject(ref object Reference)
        {
            if (Reference == null)
                return;
            try
            {
                while (Marshal.IsComObject(Reference) && Marshal.ReleaseComObject(Reference) > 0) ;
            }
            catch
            {
            }
            finally
            {
                Reference = null;
            }
        }



        /// <summary>
        /// Verifica se la connessione è rimasta attiva
        /// </summary>
        private bool VerificaSeConnesso()
        {
            // Uses get_error as a cheap probe. Any exception means the session is considered lost
            // and the method returns false, including the NullReferenceException thrown when the
            // object was cleared by Disconnetti.
            try
            {

                log(string.Format("verifica_connessione ( -> get_error() )\n"));

                ole_millepatType.InvokeMember("get_error",
                    System.Reflection.BindingFlags.InvokeMethod, null,
                    ole_millepat, null);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Creates a new record by passing the eight fields, in this order, to the server's
        /// carica_nuovo and returns its raw string result.
        /// </summary>
        public string carica_nuovo(string smedicotitolare, string scognome,
            string snome, string ssesso, string snascita,
            string sconvenzione, string scodicefiscale, string scodicesanitario)
        {
            this.RiconnettiSeServe();
            object[] args = { smedicotitolare, scognome,
                              snome, ssesso, snascita, sconvenzione,
                              scodicefiscale, scodicesanitario};

            log(string.Format(
                "carica_nuovo {0},{1},{2},{3},{4},{5},{6},{7}\n",
                smedicotitolare, scognome,
                snome, ssesso, snascita, sconvenzione,
                scodicefiscale, scodicesanitario));

            // All arguments are passed as strings, including the birth date, so their format is
            // whatever the server expects.
            string carica_nuovo_result = (string)ole_millepatType.InvokeMember("carica_nuovo",
                System.Reflection.BindingFlags.InvokeMethod, null,
                ole_millepat, args);

            log(string.Format(
                "'carica_nuovo return: {0}\n",
                carica_nuovo_result));

            return carica_nuovo_result;
        }

        /// <summary>
        /// Rebuilds the session from saved state. It gives up if the user name or password is an
        /// empty string; otherwise it re-runs Init without forcing, then Connetti. A rejected login
        /// throws from Connetti and propagates to whoever triggered the reconnect.
        /// </summary>
        private bool Start()
        {
            if (mwUsername == string.Empty || mwPassword == string.Empty)
            {
                isConnected = false;
                return false;
            }
            else
            {
                if (!this.Init(
                        this.mwSwChiamante,
                        this.mwIdApplicazione,
                        false))
                {
                    isConnected = false;
                    return false;
                }                
                this.Connetti(mwUsername, mwPassword);
                // Returns the flag that Connetti set, which is true here because a failed connetti
                // would have thrown.
                return isConnected;
            }
        }
        /// <summary>
        /// Returns true when the probe succeeds or a restart succeeds. For example, if the server
        /// process has died, get_error throws, Start recreates the object and logs in again with
        /// mwUsername and mwPassword, and the pending call then runs on the new object.
        /// </summary>
        private bool RiconnettiSeServe()
        {
            bool ok = true;
            if (!VerificaSeConnesso())
            {
                if (!this.Start())
                {
                    ok= false;
                }
            }
            return ok;
        }

        /// <summary>
        /// Reads an attribute from the server object itself. The two-argument overload further down
        /// reads from a handle through call_method instead.
        /// </summary>
        public string LeggiAttributo(string attributo)
        {
            this.RiconnettiSeServe();
            log(string.Format("leggi_attributo {0}\n", attributo));
            object[] args = { attributo };
            string leggi_attributo_result = (string)ole_millepatType.InvokeMember("leggi_attributo",
                System.Reflection.BindingFlags.InvokeMethod, null,
                ole_millepat, args);
            log(string.Format("'leggi_attributo return: {0}\n", leggi_attributo_result));
            return leggi_attributo_result;
        }

        /// <summary>
        /// Same pattern as LeggiAttributo, but it calls the server's utente_leggi_attributo.
        /// </summary>
        public string UtenteLeggiAttributo(string attributo)
        {
            this.RiconnettiSeServe();
            object[] args = { attributo};
            log(string.Format("utente_leggi_attributo {0}\n", attributo));
            string legg_attributo_result = (string)ole_millepatType.InvokeMember("utente_leggi_attributo",
                System.Reflection.BindingFlags.InvokeMethod, null,
                ole_millepat, args);
            log(string.Format("'utente_leggi_attributo return: {0}\n", legg_attributo_result));
            return legg_attributo_result;
        }


        /// <summary>
        /// Returns the server's handle string for a new object of the given class. Callers are
        /// expected to release it with DestroyObject, as LeggiDataTable does.
        /// </summary>
        public string NewObject(string classe, string parametro)
        {
            this.RiconnettiSeServe();
            object[] args = { classe, parametro };
            log(string.Format("new_object {0}, {1}\n", classe, parametro));
            string handle = (string)ole_millepatType.InvokeMember("new_object",
                System.Reflection.BindingFlags.InvokeMethod, null,
                ole_millepat, args);
            log(string.Format("'new_object return {0}\n", handle));
            return handle;
        }

        public void Skip()
        {
            this.RiconnettiSeServe();
            // The single argument passed to skip is always the literal string false.
            object[] args = { "false" };
            log(string.Format("skip\n"));
            ole_millepatType.InvokeMember("skip",
                System.Reflection.BindingFlags.InvokeMethod, null,
                ole_millepat, args);
        }

        /// <summary>
        /// Restituisce il valore di un dettaglio farmaco da un minsan
        /// Si connette automaticamente se non e' connesso
        /// </summary>
        /// <param name="tipo_dettaglio">ad es. 'ColonneValore(REGIONE_PIEMONTE)'</param>
        /// <param name="minsan">minsan da controllare</param>
        /// <returns>Il valore del dettaglio richiesto</returns>
        public string GetDettaglioFarmaco(string tipo_dettaglio, string minsan)
        {
            this.RiconnettiSeServe();
            object[] args = { tipo_dettaglio, minsan};
            log(string.Format(
                "get_dettaglio_farmaci {0},{1}\n", tipo_dettaglio, minsan));
            // Passes the detail type first and the code second, matching the documented parameter
            // order, and returns the server's text unchanged.
            string get_dett_result =
                (string)ole_millepatType.InvokeMember("get_dettaglio_farmaci",
                System.Reflection.BindingFlags.InvokeMethod, null,
                ole_millepat, args);

            log(string.Format("'get_dettaglio_farmaci return: {0}\n", get_dett_result));
            return get_dett_result;
        }

        /// <summary>
        /// Restituisce il valore dell'opzione richiesta
        /// </summary>
        /// <param name="oggetto">Nome breve dell'oggetto a cui appartiene l'opzione</param>
        /// <param name="opzione">Nome dell'opzione da leggere</param>
        /// <returns>Opzione presente all'interno di get_opzioni</returns>
        /// <example>
        /// <code>
        /// GetOpzioni("cf","Mpi")
        /// </code>
        /// </example>
        public string GetOpzione(string oggetto, string opzione)
        {
            this.RiconnettiSeServe();
            object[] args = { oggetto, opzione };
            log(string.Format("get_opzione {0},{1}\n", oggetto, opzione));
            string get_opzione_result =
                (string)ole_millepatType.InvokeMember("get_opzione",
                System.Reflection.BindingFlags.InvokeMethod, null,
                ole_millepat, args);
            log(string.Format("'get_opzione return: {0}\n", get_opzione_result));
            return get_opzione_result;
        }

        /// <summary>
        /// Restituisce il valore dell'opzione richiesta per l'utente associante
        /// </summary>
        /// <param name="codiceFiscaleUtente">Codice fiscale dell'utente associante</param>
        /// <param name="opzione">Nome dell'opzione da leggere</param>
        /// <returns>Valore dell'opzione</returns>
        public string GetOpzionePerAssociante(string codiceFiscaleUtente, string opzione)
        {
            // Same shape as GetOpzione, but the first argument selects the user by codice fiscale
            // instead of by object name.
            this.RiconnettiSeServe();
            object[] args = { codiceFiscaleUtente, opzione };
            log(string.Format("get_opzione_per_associante {0},{1}\n", codiceFiscaleUtente, opzione));
            string get_opzione_result =
                (string)ole_millepatType.InvokeMember("get_opzione_per_associante",
                System.Reflection.BindingFlags.InvokeMethod, null,
                ole_millepat, args);
            log(string.Format("'get_opzione_per_associante return: {0}\n", get_opzione_result));
            return get_opzione_result;
        }

        /// <summary>
        /// Loads on the server object itself and converts the text result to int. Convert.ToInt32
        /// returns 0 for a null result and throws FormatException for non-numeric text.
        /// </summary>
        public int Carica(string parametri, string ordinamento)
        {
            this.RiconnettiSeServe();
            object[] args = { parametri, ordinamento };
            log(string.Format("carica {0},{1}\n", parametri, ordinamento));
            string carica_result =
                (string)ole_millepatType.InvokeMember("carica",
                System.Reflection.BindingFlags.InvokeMethod, null,
                ole_millepat, args);
            log(string.Format("'carica return: {0}\n", carica_result));
            return Convert.ToInt32(carica_result);
        }

        /// <summary>
        /// Handle-based load that goes through call_method_pipe with the method name carica and the
        /// parameter string, and returns its raw text.
        /// </summary>
        public string Carica(string Handle, string Parametri, string ordinamento)
        {
            return this.CallMethodPipe(Handle, "carica", Parametri);
        }


        public string CaricaNuovo(string Handle, string Parametri)
        {
            return this.CallMethodPipe(Handle, "carica_nuovo", Parametri);
        }

        /// <summary>
        /// Selects a single record by id on the server object. Any result is discarded.
        /// </summary>
        public void SelectSingle(string id)
        {
            this.RiconnettiSeServe();
            object[] args = { id };

            log(string.Format("select_single {0}\n", id));
            ole_millepatType.InvokeMember("select_single",
               System.Reflection.BindingFlags.InvokeMethod, null,
               ole_millepat, args);
        }


        public string TabelleLeggiAttributoGenericoPlus(string tabella, string campoRichiesto, string campoConosciuto, string valore)
        {
            this.RiconnettiSeServe();
            object[] args = { tabella, campoRichiesto, campoConosciuto, valore };

            log(
                string.Format("tabelle_leggi_attributo_generico_plus {0},{1},{2},{3}\n", tabella, campoRichiesto, campoConosciuto, valore));
            string tabelleLeggiAttributoGenericoPlusResult =
                        (string)ole_millepatType.InvokeMember("tabelle_leggi_attributo_generico_plus",
                        System.Reflection.BindingFlags.InvokeMethod, null,
                        ole_millepat, args);

            log(string.Format("'tabelle_leggi_attributo_generico_plus return: {0}\n", tabelleLeggiAttributoGenericoPlusResult));
            return tabelleLeggiAttributoGenericoPlusResult;
        }

        /// <summary>
        /// Private helper shared by both passes of TabelleGetResultsetPerRicerca. Its log lines end
        /// without a newline, so consecutive entries run together.
        /// </summary>
        private string InternalTabelleGetResultsetPerRicerca(string tabella, string modalita, string valore)
        {
            this.RiconnettiSeServe();
            object[] args = { tabella, modalita, valore };
            log(string.Format(
                "tabelle_get_resultset_per_ricerca {0},{1},{2}", tabella, modalita, valore));

            string tabelleGetResultsetPerRicercaResult =
                        (string)ole_millepatType.InvokeMember("tabelle_get_resultset_per_ricerca",
                        System.Reflection.BindingFlags.InvokeMethod, null,
                        ole_millepat, args);

            log(string.Format(
                "'tabelle_get_resultset_per_ricerca return {0}",
                tabelleGetResultsetPerRicercaResult));
            return tabelleGetResultsetPerRicercaResult;
        }

        /// <summary>
        /// Unlike most wrappers, it does not call RiconnettiSeServe first, so it runs on the
        /// current object as it is.
        /// </summary>
        public string AzioneIstantanea(
            string idApplicazione, string mittente, string idAzione,
            string parametriAzione, string eventualiMessaggiDiAbilitazione)
        {
            object[] args = { 
                idApplicazione, mittente, idAzione, 
                parametriAzione, eventualiMessaggiDiAbilitazione};
            log(string.Format(
                    "azione_istantanea {0},{1},{2}",
                    idApplicazione, mittente, idAzione,
                    parametriAzione, eventualiMessaggiDiAbilitazione));

            string azioneIstantaneaResult = (string)ole_millepatType.InvokeMember("azione_istantanea",
                System.Reflection.BindingFlags.InvokeMethod, null,
                ole_millepat, args);

            log(string.Format(
                "'azione_istantanea return {0}", azioneIstantaneaResult));
            return azioneIstantaneaResult;
        }

        /// <summary>
        /// Riempie un'istanza di System.Data.DataTable con i dati provenienti da
        /// tabelleGetResultsetPerRicerca
        /// </summary>
        /// <param name="tabella">Nome tabella di Sylenor per tabelleGetResultsetPerRicerca</param>
        /// <param name="modalita">Modalita da utilizzare per tabelleGetResultsetPerRicerca</param>
        /// <param name="valore">Parametri ricerca per tabelleGetResultsetPerRicerca</param>
        /// <returns>Un datatable riempito tramite un tabelleGetResultsetPerRicerca</returns>
        public DataTable TabelleGetResultsetPerRicerca(string tabella, string modalita, string valore)
        {
            // The first pass requests only the header, by passing the literal ?header? as the
            // search value. The tab-separated answer becomes one string column per name.
            string tabelleGetResultsetPerRicercaResult =
                this.InternalTabelleGetResultsetPerRicerca(tabella, modalita, "?header?");

            // CR-LF is removed before splitting on tabs. For example, a header of "codice" TAB
            // "descrizione" followed by CR-LF gives two names, and the quotes are stripped below.
            string[] righe = Regex.Split(
                tabelleGetResultsetPerRicercaResult.Replace("\r\n",""), "\t");

            DataTable dtDatatable = new DataTable(tabella);



            foreach (string s in righe)
            {
                // Columns.Add throws DuplicateNameException if the header repeats a name.
                dtDatatable.Columns.Add(s.Replace("\"", ""), typeof(string));
            }

            //chiamata a tabelleGetResultsetPerRicerca con parametri passati alla funzione
            string tabelleGetResultsetPerRicercaResult2 =
                InternalTabelleGetResultsetPerRicerca(tabella, modalita, valore);

            //I record sono separati da "\r\n", i campi da tabulazione
            string[] records = Regex.Split(tabelleGetResultsetPerRicercaResult2, "\r\n");
            foreach (string record in records)
            {
                // Skips empty segments, such as the one after a trailing CR-LF.
                if (String.IsNullOrEmpty(record)) continue;
                //il record viene splittato con la tabulazione, e memorizzato
                // in un array di stringhe
                string[] dettagli = Regex.Split(record.Replace("\"", ""), "\t");

                //Aggiungo l'array nel DataTable
                dtDatatable.Rows.Add(dettagli);
            }
            
            return dtDatatable;
        }



        /// <summary>
        /// Riempie un'istanza di System.Data.DataTable con i dati provenienti da
        /// LeggiDataSet
        /// </summary>
        /// <param name="nome">Nome dataset da aprire per leggere da Sylenor</param>
        /// <param name="filtro">Parametri di filtro per il dataset da aprire</param>
        /// <param name="campi">Opzioni di Sylenor da leggere per formare il DataTable</param>
        /// <returns>Un datatable riempito tramite LeggiDataSet</returns>
        public DataTable LeggiDataTable(string nome, string filtro, string[] campi)
        {

            // Each requested field becomes a string column with the same name and is read back
            // with leggi_attributo on every row.
            DataTable dtDatatable = new DataTable(nome);

            foreach (string s in campi)
            {
                dtDatatable.Columns.Add(s, typeof(string));
            }

            // Opens an i_hl_dataset by name and loads it with the filter. Rows are then addressed
            // one-based through setrow, from 1 to rowcount.
            string handle = NewObject("i_hl_dataset", nome);
            CallMethodPipe(handle, "carica", filtro);

            int righe = RowCount(handle);
            for (int i = 1; i <= righe; i++)
            {
                // setrow positions the server-side cursor, so each following leggi_attributo reads
                // from this row.
                SetRow(handle, i.ToString());

                DataRow dtRow = dtDatatable.NewRow();

                foreach (string campo in campi)
                {
                    string colonna = CallMethod(handle, "leggi_attributo", campo);
                    // An empty or null value leaves the cell as DBNull rather than an empty
                    // string.
                    if (!String.IsNullOrEmpty(colonna))
                    {
                        dtRow[campo] = colonna;
                    }
                }

                dtDatatable.Rows.Add(dtRow);

            }
            // Releases the server-side dataset once every row has been copied.
            DestroyObject(handle);
            return dtDatatable;
        }



        /// <summary>
        /// Riempie un'istanza di System.Data.DataTable con i dati provenienti da
        /// LeggiDataSet con un filtro finale da applicare ai valori di ritorno del dataset
        /// </summary>
        /// <param name="nome">Nome dataset da aprire per leggere da Sylenor</param>
        /// <param name="filtro">Parametri di filtro per il dataset da aprire</param>
        /// <param name="campi">Opzioni di Sylenor da leggere per formare il DataTable</param>
        /// <param name="post_filtro">Array di opzioni di Sylenor utilizzate per il post filtro</param>
        /// <param name="post_filtro_valore">Array di valore da utilizzare per il post filtro</param>
        /// <returns>Un datatable riempito tramite LeggiDataSet, post-filtrato</returns>
        public DataTable LeggiDataTable(string nome, string filtro, string[] campi, 
                                    string[] post_filtro, string[] post_filtro_valore)
        {

            // Same row walk as the overload above, but each row must first pass every post-filter.
            // All post-filters are applied with AND, in array order, and the first failure skips
            // the row.
            DataTable dtDatatable = new DataTable(nome);

            foreach (string s in campi)
            {
                dtDatatable.Columns.Add(s, typeof(string));
            }

            /* copia di lavoro dell'array post_filtro, 
             * nella quale sostituisco "|lista_valori" con "lista_valori"              
             * Conterrà gli attributi da utilizzare per leggere il valore effettivo che abbiamo recuperato 
             * da Millepat quando post_filtro[] conterrà |valoreById
             */
            var post_filtro_result = new string[post_filtro.Length];

            post_filtro.CopyTo(post_filtro_result, 0);

            /* copia di lavoro dell'array post_filtro_valore, 
             * nella quale sostituisco ad ogni valore di post_filtro che inizi con "|"
             * il valore effettivo recuperato tramite leggi_attributo              
             */
            var post_filtro_valore_result = new string[post_filtro.Length];

            // post_filtro_valore must be exactly as long as post_filtro. A longer array makes
            // CopyTo throw, and a shorter one makes the filter loop index past its end.
            post_filtro_valore.CopyTo(post_filtro_valore_result, 0);



            string handle = NewObject("i_hl_dataset", nome);
            CallMethodPipe(handle, "carica", filtro);

            int righe = RowCount(handle);



            for (int i = 1; i <= righe; i++)
            {

                SetRow(handle, i.ToString());

                // Set to true when a filter fails to match. A true value skips the row.
                bool trovatoCorrisp = false;

                //prima scorro i campi per il posfiltro
                for (int j = 0; j < post_filtro.Length; j++)
                {

                    // A leading pipe marks a filter whose value is a list of allowed values, and
                    // the pipe is removed to get the attribute name. For example, post_filtro
                    // "|stato" with value "A|B" reads stato and keeps the row only if it is A or
                    // B.
                    string postfiltro_sanitized = post_filtro[j].StartsWith("|") ? post_filtro[j].Substring(1) : post_filtro[j];

                    string colonna = CallMethod(handle, "leggi_attributo", postfiltro_sanitized);
                    if (!post_filtro[j].StartsWith("|"))
                    {
                        //nessun "serie di caratteri valori permessi" nel post filtro
                        if (!post_filtro_valore[j].Equals(colonna))
                        {
                            // A plain filter needs exact, case-sensitive equality between the
                            // caller's value and the value read.
                            trovatoCorrisp = true;
                            break;
                        }
                    }
                    else
                    {
                        //"serie di caratteri valori permessi" nel post filtro
                        string[] serieValoriPostFiltro = post_filtro_valore[j].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        // RemoveEmptyEntries drops empty alternatives, so an empty or null value
                        // read from the row never matches a list filter.
                        if (Array.IndexOf(serieValoriPostFiltro, colonna) == -1)
                        {
                            //non trovato, quindi esco, non è un match
                            trovatoCorrisp = true;
                            break;
                        }
                        else
                        {
                            //impostiamo la copia di lavoro sostituendo "|lista_valori" con "lista_valori" e sostituiamo il valore con quello corrente
                            post_filtro_result[j] = post_filtro[j].Substring(1);
                            // Stores the value that matched, so the output loop can use it for
                            // this row without reading it again.
                            post_filtro_valore_result[j] = colonna;
                        }
                    }
                }

                if (trovatoCorrisp)
                {
                    continue;
                }



                //se siamo qui abbiamo trovato il record che cercavamo                

                DataRow dtRow = dtDatatable.NewRow();

                foreach (string campo in campi)
                {
                    string colonna = string.Empty;
                    // A field whose name equals a filter entry takes its value from the working
                    // copy. For a plain filter, that is the caller's value, which equals the value
                    // read. A list filter is found only if the field name keeps its leading pipe,
                    // as in "|stato".
                    int indexOfPostFiltro = Array.IndexOf(post_filtro, campo);
                    if (indexOfPostFiltro > -1)
                    {
                        colonna = post_filtro_valore_result[indexOfPostFiltro]; ;
                    }
                    else
                        colonna = CallMethod(handle, "leggi_attributo", campo);

                    // Same rule as the other overload: empty values stay DBNull.
                    if (!String.IsNullOrEmpty(colonna))
                    {
                        dtRow[campo] = colonna;
                    }
                }

                dtDatatable.Rows.Add(dtRow);




            }



            // Releases the dataset handle after every row has been tested.
            DestroyObject(handle);
            return dtDatatable;
        }


        /// <summary>
        /// Generic call on a handle with one parameter. call_method receives the handle, the method
        /// name and the parameter, and its string result is returned unchanged.
        /// </summary>
        private string CallMethod(string Handle, string Metodo, string Parametro1)
        {
            this.RiconnettiSeServe();
            object[] args = { Handle, Metodo, Parametro1  };

            log(string.Format(
                "call_method {0},{1},{2}", Handle, Metodo, Parametro1));

            string call_method_result = (string)ole_millepatType.InvokeMember("call_method",
               System.Reflection.BindingFlags.InvokeMethod, null,
               ole_millepat, args);

            log(string.Format(" 'return: {0}", call_method_result));

            return call_method_result;
        }


        /// <summary>
        /// Two-parameter form, used by ScriviAttributo to pass the attribute name and the value.
        /// </summary>
        private string CallMethod(string Handle, string Metodo, string Parametro1, string Parametro2)
        {
            this.RiconnettiSeServe();
            object[] args = { Handle, Metodo, Parametro1, Parametro2 };

            log(string.Format(
                "call_method {0},{1},{2}", Handle, Metodo, Parametro1, Parametro2));

            string call_method_result = (string)ole_millepatType.InvokeMember("call_method",
               System.Reflection.BindingFlags.InvokeMethod, null,
               ole_millepat, args);

            log(string.Format(" 'return: {0}\n", call_method_result));


            return call_method_result;
        }


        /// <summary>
        /// Same shape as CallMethod but goes through call_method_pipe. The Obsolete flag only
        /// raises a warning. It is used by Carica, CaricaNuovo, Aggiorna and both LeggiDataTable
        /// overloads.
        /// </summary>
        [Obsolete("Utilizzare CallMethod", false)]
        private string CallMethodPipe(string handle, string metodo, string parametri)
        {
            this.RiconnettiSeServe();
            object[] args = { handle, metodo, parametri };

            log(string.Format(
                "call_method_pipe {0},{1},{2} '", handle, metodo, parametri));

            string call_method_pipe_result = (string)ole_millepatType.InvokeMember("call_method_pipe",
               System.Reflection.BindingFlags.InvokeMethod, null,
               ole_millepat, args);

            log(string.Format(" 'return: {0}\n", call_method_pipe_result));


            return call_method_pipe_result;
        }

        /// <summary>
        /// Imposta un'opzione di Millepat
        /// </summary>
        /// <param name="oggetto">Nome breve dell'oggetto a cui appartiene l'opzione</param>
        /// <param name="opzione">Nome dell'opzione da scrivere</param>
        /// <param name="valore">Valore da assegnare all'opzione</param>
        /// <example>
        /// <code>
        /// SetOpzione("cf","Mpi","1")
        /// </code>
        /// </example>
        public void SetOpzione(string oggetto, string opzione, string valore)
        {
            this.RiconnettiSeServe();
            object[] args = { oggetto, opzione, valore };

            log(string.Format(
                "set_opzione {0},{1},{2} '", oggetto, opzione, valore));

            ole_millepatType.InvokeMember("set_opzione",
               System.Reflection.BindingFlags.InvokeMethod, null,
               ole_millepat, args);
        }


        public string InserisciCertificatoConAllegato (
            string Titolo, string Codice, string Testo, string Files)
        {
            // Sends the title, code, text and file list in that order and returns the server's
            // text.
            this.RiconnettiSeServe();
            object[] args = { Titolo, Codice, Testo, Files};

            log(string.Format(
                "inserisci_certificato_con_allegato {0},{1},{2},{3} ", Titolo, Codice, Testo, Files));

            string inserisci_certificato_result =
                (string)ole_millepatType.InvokeMember("inserisci_certificato_con_allegato",
                                System.Reflection.BindingFlags.InvokeMethod, null,
                                ole_millepat, args);

            log(string.Format(" 'return: {0}\n", inserisci_certificato_result));

            return inserisci_certificato_result;
        }


        /// <summary>
        /// Scrive il valore di un attributo (equivale a scrivi_attributo)
        /// </summary>
        /// <param name="Handle">generalmente 'utente'</param>
        /// <param name="Nome">opzione da scrivere</param>
        /// <param name="Valore">valore da scrivere</param>
        public void ScriviAttributo(string Handle, string Nome, string Valore)
        {
            // Writing goes through the handle with two parameters. Any result from the server is
            // discarded.
            this.CallMethod(Handle, "scrivi_attributo", Nome, Valore);
        }

        public void Aggiorna(string Handle)
        {
            // Saves the object behind the handle with an empty parameter string through
            // call_method_pipe.
            this.CallMethodPipe(Handle, "aggiorna", "");
        }

        /// <summary>
        /// genera_xml writes its output to the given file name, and nothing is returned here.
        /// GeneraXmlString below calls genera_xml_extract32k with an empty file name and returns
        /// the text instead.
        /// </summary>
        public void GeneraXml(string Tipo, string Parametro, string Filename)
        {
            this.RiconnettiSeServe();
            object[] args = { Tipo, Parametro, Filename};

            ole_millepatType.InvokeMember("genera_xml",
                            System.Reflection.BindingFlags.InvokeMethod, null,
                            ole_millepat, args);
        }
        public string GeneraXmlString(string Tipo, string Parametro)
        {
            this.RiconnettiSeServe();
            object[] args = { Tipo, Parametro, "" };

            string genera_xml_extract32k_result = (string)ole_millepatType.InvokeMember("genera_xml_extract32k",
                            System.Reflection.BindingFlags.InvokeMethod, null,
                            ole_millepat, args);
            return genera_xml_extract32k_result;
        }

        public string GeneraPublImpegnativaString(string codicePaziente, string rowidImpegnativa)
        {
            this.RiconnettiSeServe();
            object[] args = { codicePaziente, rowidImpegnativa};

            string genera_privata_impegnativa_result = (string)ole_millepatType.InvokeMember("genera_publ_impegnativa",
                            System.Reflection.BindingFlags.InvokeMethod, null,
                            ole_millepat, args);
            return genera_privata_impegnativa_result;
        }

        /// <summary>
        /// Same as GeneraPublImpegnativaString but calls the light variant with a third argument,
        /// the user id of the referring doctor.
        /// </summary>
        public string GeneraPublImpegnativaStringLight(string codicePaziente, string rowidImpegnativa, string userid_medico_inviante_per_intestazione)
        {
            this.RiconnettiSeServe();
            object[] args = { codicePaziente, rowidImpegnativa, userid_medico_inviante_per_intestazione};

            string genera_privata_impegnativa_result = (string)ole_millepatType.InvokeMember("genera_publ_impegnativa_light",
                            System.Reflection.BindingFlags.InvokeMethod, null,
                            ole_millepat, args);
            return genera_privata_impegnativa_result;
        }

        /// <summary>
        /// Effettua la lettura dell'attributo richiesto da un handle generico. 
        /// </summary>
        /// <param name="Handle">es: tabelle, forms, ...</param>
        /// <param name="Nome">nome attributo da leggere</param>
        /// <returns>Restituisce il valore dell'attributo richiesto, nella forma come spiegata in leggi_attributo</returns>
        /// <example><code>
        /// string sSpecialita = MillepatConnection.LeggiAttributo("tabelle", "specialita.ListaSpecialita");
        /// string[] arrSpecialita = sSpecialita.Split(
        ///                                    new char[] { '|' }, 
        ///                                    StringSplitOptions.RemoveEmptyEntries);
        ///     foreach (string sSpecialita1 in arrSpecialita)
        ///     {
        ///         string sCampiSpecialita = MillepatConnection.CallMethod("tabelle", "leggi_attributo_generico_plus",
        ///                                 "specialita",           //da tabella
        ///                                 "codice,descrizione,codice_interno,mutua,tipo_ricetta,flag_visite,flag_priv,flag_val",                    //campi della tabella da leggere
        ///                                 "rowid",                   //porta arg6 dentro arg3 
        ///                                 sSpecialita1);             //valore in  arg3  per  arg6
        ///        .......
        ///        .......
        /// </code></example>
        public string LeggiAttributo(string Handle, string Nome)
        {
            // Handle-based read through call_method. The single-argument LeggiAttributo above
            // calls leggi_attributo on the server object instead.
            return this.CallMethod (Handle, "leggi_attributo", Nome);
        }


        public void DestroyObject(string Handle)
        {
            this.RiconnettiSeServe();
            object[] args = { Handle };

            log(string.Format(
               "destroy_object {0} /n/n/n", Handle));

            ole_millepatType.InvokeMember("destroy_object",
                   System.Reflection.BindingFlags.InvokeMethod, null,
                   ole_millepat, args);
        }


        public void ImpostaIdentificativoPrivatoFonte(string IdFonte)
        {
            this.RiconnettiSeServe();
            object[] args = { IdFonte};

            ole_millepatType.InvokeMember("imposta_identificativo_privato_fonte",
                   System.Reflection.BindingFlags.InvokeMethod, null,
                   ole_millepat, args);
        }

        /// <summary>
        /// Metodo che esegue una query di selezione sulla base dati e restituisce il risultato
        /// sottoforma di XML.
        /// L'xml corrisponde al decodificatore con tipologia "result".
        /// </summary>
        /// <param name="Certificato">Da inserire sempre vuoto</param>
        /// <param name="Sql">Stringa contenente la query di selezione da eseguire</param>
        /// <returns>Restituisce un xml, da passare al decodificatore result</returns>
        public string SqlDumpString(string Certificato, string Sql)
        {
            // As documented, the first argument is expected to be empty. The query text is sent to
            // the server exactly as given.
            this.RiconnettiSeServe();
            object[] args = { Certificato, Sql};

            string sql_dump_string_result = (string)ole_millepatType.InvokeMember("sql_dump_string",
               System.Reflection.BindingFlags.InvokeMethod, null,
               ole_millepat, args);

            return sql_dump_string_result;
        }

        /// <summary>
        /// Questo metodo imposta un extended a un'impegnativa, in maniera simile all'oggetto i_kv
        /// </summary>
        public string SetExtendedImpegnativa(string scodice, string srowid, string tipo_ext, string valore)
        {
            // SetExtendedImpegnativa and GetExtendedImpegnativa address the same entry by the
            // code, row id and extension type. The setter adds the value as a fourth argument.
            this.RiconnettiSeServe();
            object[] args = { scodice, srowid, tipo_ext, valore };

            string set_extended_per_impegnativa_result = (string)ole_millepatType.InvokeMember("set_extended_per_impegnativa",
               System.Reflection.BindingFlags.InvokeMethod, null,
               ole_millepat, args);
            return set_extended_per_impegnativa_result;
        }

        /// <summary>
        /// Questo metodo recupera un extended a un'impegnativa, in maniera simile all'oggetto i_kv
        /// </summary>
        public string GetExtendedImpegnativa(string scodice, string srowid, string tipo_ext)
        {
            this.RiconnettiSeServe();
            object[] args = { scodice, srowid, tipo_ext };

            string get_extended_per_impegnativa_result = (string)ole_millepatType.InvokeMember("get_extended_per_impegnativa",
               System.Reflection.BindingFlags.InvokeMethod, null,
               ole_millepat, args);
            return get_extended_per_impegnativa_result;
        }

        /// <summary>
        /// Metodo che esegue un comando sql sulla base dati e restituisce il risultato.
        /// </summary>
        /// <param name="Certificato">Da inserire sempre vuoto</param>
        /// <param name="Sql">Stringa contenente il comando da eseguire</param>
        /// <returns>Restituisce il risultato dell'esecuzione</returns>
        public string SqlExec(string Certificato, string Sql)
        {
            this.RiconnettiSeServe();
            object[] args = { Certificato, Sql };

            string sql_exec_result = (string)ole_millepatType.InvokeMember("sql_exec",
               System.Reflection.BindingFlags.InvokeMethod, null,
               ole_millepat, args);

            return sql_exec_result;
        }

        /// <summary>
        /// rowcount comes back as text. A null result becomes 0, so LeggiDataTable adds no rows;
        /// non-numeric text throws FormatException.
        /// </summary>
        public int RowCount(string handle)
        {
            string ritorno = CallMethod(handle, "rowcount", "");
            return Convert.ToInt32(ritorno);
        }

        public void SetRow(string handle, string p)
        {
            // LeggiDataTable passes one-based indices as strings. Any result is ignored.
            CallMethod(handle, "setrow", p);
        }

        public void AbortImpegnativa(string codicePaziente, string rowidImpegnativa)
        {
            this.RiconnettiSeServe();
            object[] args = { codicePaziente, rowidImpegnativa };

            ole_millepatType.InvokeMember("abort_impegnativa",
                            System.Reflection.BindingFlags.InvokeMethod, null,
                            ole_millepat, args);
        }

        /// <summary>
        /// InserisciAvviso, InserisciInRegistro and RimuoviDaRegistro each just name a server
        /// command and hand their text to EseguiComando.
        /// </summary>
        public void InserisciAvviso(string Avviso)
        {
            this.EseguiComando("inserisci_avviso", Avviso);
        }

        public void InserisciInRegistro(string registro)
        {
            this.EseguiComando("inserisci_in_registro_autorizzazione", registro);
        }

        public void RimuoviDaRegistro(string registro)
        {
            this.EseguiComando("togli_da_registro_autorizzazione", registro);
        }

        /// <summary>
        /// A differenza del metodo SqlDump questo metodo
        /// legge l'xml in piu frammenti e lo restituisce completo.
        /// </summary>
        /// <param name="certificato">da lasciare vuoto</param>
        /// <param name="Sql">query da eseguire</param>
        /// <returns>xml da analizzare</returns>
        public string sql_dump_large_string(string certificato, string Sql)
        {
            // Fetches a large dump in pieces: sql_dump_large_string_h returns a handle, then
            // sql_dump_large_string_get is called repeatedly with it. Each piece is appended until
            // an empty or null piece ends the loop. It does not call RiconnettiSeServe first.
            string sql_dump_large_string_get_result = string.Empty;
            string sql_dump_large_string_result = string.Empty;

            //memorizzo il risultato in 2 passi
            string xml_handle = string.Empty;

            object[] args = { certificato, Sql};
            xml_handle = (string)ole_millepatType.InvokeMember("sql_dump_large_string_h",
               System.Reflection.BindingFlags.InvokeMethod, null,
               ole_millepat, args);

            // The do-while always makes at least one fetch. For example, pieces A and B followed
            // by an empty piece give AB, and an empty first piece gives an empty string.
            do
            {
                object[] args_handle_get = { xml_handle };

                sql_dump_large_string_get_result = (string)ole_millepatType.InvokeMember("sql_dump_large_string_get",
                    System.Reflection.BindingFlags.InvokeMethod, null,
                    ole_millepat, args_handle_get);

                sql_dump_large_string_result += sql_dump_large_string_get_result;

            } while (!string.IsNullOrEmpty(sql_dump_large_string_get_result));


            return sql_dump_large_string_result;
        }


        /// <summary>
        /// Esegue un comando di Sylenor.
        /// </summary>
        /// <param name="metodo">Nome del comando da eseguire</param>
        /// <param name="valore">Parametro del comando</param>
        public void EseguiComando(string metodo, string valore)
        {
            this.RiconnettiSeServe();
            // The first argument passed to esegui_comando is always the string true.
            object[] args = { "true", metodo, valore};

            ole_millepatType.InvokeMember("esegui_comando",
                    System.Reflection.BindingFlags.InvokeMethod, null,
                    ole_millepat, args);
        }

        /// <summary>
        /// Inserisce un avviso con il testo dato per ogni codice paziente indicato
        /// </summary>
        /// <param name="codici">codici dei pazienti</param>
        /// <param name="testo">testo dell'avviso</param>
        public String InserisciAvvisoPerCodicePazienti(String codici, String testo)
        {
            this.RiconnettiSeServe();
            String eseguiCiclata = String.Empty;

            // Sends the codes and the text in one call and returns the server's text unchanged.
            object[] args = {codici, testo };
            eseguiCiclata = (string)ole_millepatType.InvokeMember("inserisci_avviso_per_codice_pazienti",
                    System.Reflection.BindingFlags.InvokeMethod, null,
                    ole_millepat, args);
            return eseguiCiclata;
        }


        public String InserisciDescrizioneInDiario(String testo)
        {
            this.RiconnettiSeServe();
            String eseguiCiclata = String.Empty;

            // Always writes under the literal type valutazione, with an empty second argument.
            object[] args = { "valutazione", String.Empty, testo };
            eseguiCiclata = (string)ole_millepatType.InvokeMember("inserisci_descrizione",
                    System.Reflection.BindingFlags.InvokeMethod, null,
                    ole_millepat, args);
            return eseguiCiclata;
        }


        public string AggiungiAccertamento(string codice_prestazione, string codice_problema)
        {
            this.RiconnettiSeServe();
            // Both codes are passed as given, and the returned text is logged before it is
            // returned.
            object[] args = { codice_prestazione, codice_problema };

            log(string.Format(
                "aggiungi_richiesta_accertamento {0},{1}\n", codice_prestazione, codice_problema));

            string aggiungi_impegn_result =
                (string)ole_millepatType.InvokeMember("aggiungi_richiesta_accertamento",
                System.Reflection.BindingFlags.InvokeMethod, null,
                ole_millepat, args);

            log(string.Format(
                "'aggiungi_richiesta_accertamento return: {0}\n", aggiungi_impegn_result));
            return aggiungi_impegn_result;
        }

        public string AggiungiAllegato(string filename, string tabella, string rowid, string nota)
        {
            this.RiconnettiSeServe();
            // Passes the file name, the target table and row id, and the note in that order, and
            // returns the server's text.
            object[] args = { filename, tabella, rowid, nota };

            log(string.Format(
                "aggiungi_allegato {0},{1},{2},{3}\n", filename, tabella, rowid, nota));

            string aggiungi_impegn_result =
                (string)ole_millepatType.InvokeMember("aggiungi_allegato",
                System.Reflection.BindingFlags.InvokeMethod, null,
                ole_millepat, args);

            log(string.Format(
                "'aggiungi_allegato return: {0}\n", aggiungi_impegn_result));
            return aggiungi_impegn_result;
        }
    }
}
