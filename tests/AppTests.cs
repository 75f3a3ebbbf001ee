/*
 * Runs the program's main window WMain inside the test process and checks its jobs on request
 * files, the request store, the host database and the answer folder. Each test gets its own
 * database path through the SYLENOR_DB variable and a fresh CM folder holding one request with two
 * services. Avvia shows the form and pumps messages until the startup import ends, while a 200 ms
 * timer handles every modal dialog that opens and counts it. Private methods and fields of WMain
 * are reached by reflection through Chiama, Get and Set. Some tests also start the program as its
 * own process under mono and check its exit code. Dispose closes the form, deletes both request
 * ids the tests use and removes the database file.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Elvetia.Sylenor.Contract;
using Utility;
using Xunit;

namespace CregManagerApp.Tests
{
    /// <summary>
    /// Jobs of the program through WMain in this process (app folder = the tests' folder, host stand-in
    /// DB new for each test); message boxes are closed as they open.
    /// </summary>
    [Collection("SYLENOR_DB")]
    public class AppTests : IDisposable
    {
        /// <summary>
        /// The tests' base folder, used as the app folder by every CregManager here and as the
        /// place where Silenzioso looks for CregManagerApp.exe.
        /// </summary>
        static readonly string App = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Request exchange folder: the program reads requests from cmToMMG and the tests read its
        /// answers from mmgToCM.
        /// </summary>
        static readonly string Cm = Path.Combine(App, "CM");
        /// <summary>
        /// "REQ" plus the first 8 hex digits of a new GUID, so each test instance has its own
        /// request id; "X" + id is the second request some tests add.
        /// </summary>
        readonly string id = "REQ" + Guid.NewGuid().ToString("N").Substring(0, 8);
        WMain form;
        /// <summary>
        /// A Windows Forms timer, so its Tick runs on the UI thread only while messages are pumped,
        /// by Attendi's DoEvents or by the message loop of a modal dialog that is open.
        /// </summary>
        Timer chiudiDialoghi;
        /// <summary>
        /// Counts every modal form the timer has handled; J1, J2 and J5 compare it with the number
        /// of boxes they expect.
        /// </summary>
        int dialoghi;
        /// <summary>
        /// When true, the timer presses the accept button of a dialog titled "Print" instead of
        /// closing it (J8).
        /// </summary>
        bool stampa;

        /// <summary>
        /// Runs once, before the first test of this class, and prepares what every test needs
        /// outside the CM folder.
        /// </summary>
        static AppTests()
        {
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Elvetia-Teltaza").Close();
            // One pipe-separated line for code 89.7 with description VISITA GENERALE, written one
            // folder above the app folder; J3 expects this description next to that code in the
            // service list.
            File.WriteAllText(Path.Combine(App, "..", "reg_map3.txt"), "89.7|VISITA GENERALE|A|-|01|1|89.7|-|20200101|\\N\n");
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so the database path and the CM folder are
        /// renewed each time; the Collection attribute keeps these tests from running in parallel
        /// on the shared variable and folder.
        /// </summary>
        public AppTests()
        {
            // Set before any code opens the database, so the program and Host both use this file.
            Environment.SetEnvironmentVariable("SYLENOR_DB", Path.Combine(Path.GetTempPath(), id + ".db3"));
            // Removes what an earlier test left, including moved files and written answers.
            if (Directory.Exists(Cm))
                Directory.Delete(Cm, true);
            Directory.CreateDirectory(Path.Combine(Cm, "cmToMMG"));
            Directory.CreateDirectory(Path.Combine(Cm, "mmgToCM"));
            // The request asks for doctor regional code 123456 and has one patient, BIANCHI, with
            // services 89.7 (reference id.1) and 99.99 (reference id.2); J2 and J4 expect only the
            // 89.7 service to be stored after import.
            File.WriteAllText(Path.Combine(Cm, "cmToMMG", id + ".xml"),
                "<PRESCRIZIONI_REQUEST><headerRichiesta><DATA_RICHIESTA>2024-05-17</DATA_RICHIESTA><ID_CLIENT>CM</ID_CLIENT>" +
                "<ID_RICHIESTA>" + id + "</ID_RICHIESTA><CODICE_FISCALE_MMG>RSSMRA70A01H501U</CODICE_FISCALE_MMG><CODICE_MMM>123456</CODICE_MMM>" +
                "</headerRichiesta><anagraficaAssistito><CODICE_FISCALE>BNCLCU60E10H501X</CODICE_FISCALE><NOME>LUCA</NOME><COGNOME>BIANCHI</COGNOME>" +
                Prestazione("89.7", "1") + Prestazione("99.99", "2") + "</anagraficaAssistito></PRESCRIZIONI_REQUEST>");
        }

        /// <summary>
        /// Builds one prestazione element; its CM reference is id + "." + n, so n = "1" gives id.1,
        /// the reference Salvata reads back.
        /// </summary>
        string Prestazione(string codice, string n)
        {
            return "<prestazione><COD_PREST_REG>" + codice + "</COD_PREST_REG><DATA_PREVISTA>2024-05-17</DATA_PREVISTA>" +
                "<RIF_CM_PRESTAZIONE>" + id + "." + n + "</RIF_CM_PRESTAZIONE><RIF_PAI>" + id + "</RIF_PAI></prestazione>";
        }

        /// <summary>Starts WMain with `hex(user)|hex(password)` as its first argument and waits for Shown and the import.</summary>
        void Avvia(string password = "medico")
        {
            // as in Application.Run: the import's BackgroundWorker reports back to this thread
            System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // The timer is started before WMain exists, so boxes opened during construction, Shown
            // or the import are also handled.
            chiudiDialoghi = new Timer { Interval = 200 };
            chiudiDialoghi.Tick += (s, e) =>
            {
                // ToArray takes a copy first, because closing a form removes it from
                // Application.OpenForms during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                {
                    if (stampa && f.Text == "Print")
                        ((Button)f.AcceptButton).PerformClick();
                    else if (f is WProblemi)
                    {
                        // picks the patient's first problem and presses OK
                        f.Controls.OfType<ListView>().Single().Items[0].Selected = true;
                        ((Button)f.AcceptButton).PerformClick();
                    }
                    else
                        f.Close();
                    dialoghi++;
                }
            };
            chiudiDialoghi.Start();
            // The field is set between the constructor and Show; it stands in for the first
            // command-line argument described above.
            form = new WMain();
            // With the defaults this gives "6D656469636F|6D656469636F", user and password both
            // "medico".
            Set("_connectionParam", Hex("medico") + "|" + Hex(password));
            bool shown = false;
            form.Shown += (s, e) => shown = true;
            form.Show();
            // Waits until Shown has fired and the import_in_progress field is false; on timeout
            // the message lists both flags and the titles of all open forms.
            Attendi(() => shown && !(bool)Get("import_in_progress"), () => "shown=" + shown + " import=" + Get("import_in_progress") + " forms=" + string.Join(",", Application.OpenForms.Cast<Form>().Select(f => f.Text)));
        }

        /// <summary>
        /// Writes each character's code as two uppercase hex digits, e.g. "01" gives "3031"; a
        /// character above 0xFF gives more than two digits.
        /// </summary>
        static string Hex(string s)
        {
            return string.Concat(s.Select(c => ((int)c).ToString("X2")));
        }

        /// <summary>
        /// Finds a non-public instance method of WMain by name and argument count; Single throws if
        /// no method or more than one overload matches.
        /// </summary>
        object Chiama(string metodo, params object[] args)
        {
            MethodInfo m = typeof(WMain).GetMethods(BindingFlags.NonPublic | BindingFlags.Instance)
                .Single(x => x.Name == metodo && x.GetParameters().Length == args.Length);
            return m.Invoke(form, args);
        }

        /// <summary>
        /// GetField gives null for an unknown name, and GetValue then throws a
        /// NullReferenceException, so a renamed field shows up here.
        /// </summary>
        object Get(string campo)
        {
            return typeof(WMain).GetField(campo, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        void Set(string campo, object valore)
        {
            typeof(WMain).GetField(campo, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, valore);
        }

        /// <summary>Pumps messages until the condition holds.</summary>
        static void Attendi(Func<bool> condizione, Func<string> diag)
        {
            DateTime fine = DateTime.Now.AddSeconds(60);
            while (!condizione())
            {
                Assert.True(DateTime.Now < fine, "timeout " + diag());
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Runs one SQL statement on the host database and returns the first column of the first
        /// row as text; a null or DBNull result gives "".
        /// </summary>
        static string Host(string sql)
        {
            using (var cn = HostDb.HostDatabase.Open())
            using (var cmd = cn.CreateCommand())
            {
                cmd.CommandText = sql;
                return Convert.ToString(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Runs after each test, pass or fail.
        /// </summary>
        public void Dispose()
        {
            // The form may already be closed and disposed, as after a wrong password in J1 or
            // after tests that close it themselves.
            if (form != null && !form.IsDisposed)
                form.Close();
            if (chiudiDialoghi != null)
                chiudiDialoghi.Dispose();
            // Both ids are removed, whether or not the test created the second one.
            new CregManager("", App).DeleteCregRequest(id);
            new CregManager("", App).DeleteCregRequest("X" + id);
            // File.Delete does not throw when the file was never created.
            File.Delete(Environment.GetEnvironmentVariable("SYLENOR_DB"));
        }

        [Fact]
        public void J1_AvvioEAccessoConCredenzialiEsadecimali()
        {
            Avvia();
            // The title is expected to carry the user name and the regional code 123456 taken from
            // the request header.
            Assert.Equal("Creg Manager [medico] - Codice Regionale : 123456", form.Text);
        }

        [Fact]
        public void J1_PasswordErrataRifiutaEChiude()
        {
            Avvia("sbagliata");
            // With a wrong password the title stays plain, the timer closes two boxes and the form
            // ends up disposed.
            Assert.Equal("Creg Manager", form.Text);
            Assert.Equal(2, dialoghi);
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void J2_ImportaRichiestaDaCartella()
        {
            string altroMedico = Path.Combine(Cm, "cmToMMG", "altro.xml");
            // A copy of the request with id "X" + id and regional code 999999, another doctor's
            // code.
            File.WriteAllText(altroMedico, File.ReadAllText(Path.Combine(Cm, "cmToMMG", id + ".xml")).Replace(id, "X" + id).Replace("123456", "999999"));
            // the last service comes without its optional RIF_PAI: the request is read all the same
            string file = Path.Combine(Cm, "cmToMMG", id + ".xml");
            // Only the last service's RIF_PAI is followed directly by the closing tags, so the
            // replacement removes it from 99.99 alone.
            File.WriteAllText(file, File.ReadAllText(file).Replace("<RIF_PAI>" + id + "</RIF_PAI></prestazione></anagraficaAssistito>", "</prestazione></anagraficaAssistito>"));
            Avvia();
            var cm = new CregManager("", App);
            Assert.Equal("123456", cm.GetHeaderRequest(id).CODICE_MMM);
            Assert.Equal("89.7", cm.GetPrestazioniList(id).Single().COD_PREST_REG);
            // An imported request file is moved into the Storico subfolder.
            Assert.True(File.Exists(Path.Combine(Cm, "cmToMMG", "Storico", id + ".xml")));
            Assert.False(File.Exists(Path.Combine(Cm, "cmToMMG", id + ".xml")));
            // a request of another doctor's regional code is refused with a message and stays where it is
            Assert.Null(cm.GetHeaderRequest("X" + id));
            Assert.True(File.Exists(altroMedico));
            // One box in the whole startup: the refusal of the other doctor's request.
            Assert.Equal(1, dialoghi);
            // the same service (PAI and CM references) sent again in another request: the row found is updated
            Prestazione rinviata = cm.GetPrestazione(id, id + ".1");
            // The row keeps its PAI and CM references and only its request id changes, so saving
            // it is expected to update that row, which the lookup under "X" + id then finds.
            rinviata.ID_RICHIESTA = "X" + id;
            cm.SetPrestazione(rinviata);
            Assert.NotNull(cm.GetPrestazione("X" + id, id + ".1"));
        }

        ListView Lista(string nome)
        {
            // Casts a WMain field by name; a field that is not a ListView throws
            // InvalidCastException.
            return (ListView)Get(nome);
        }

        /// <summary>Selects the request, then its patient BIANCHI; the patient's services once listed.</summary>
        ListView ApriPaziente()
        {
            // Column 2 of the request list holds the request id and column 1 of the patient list
            // the surname; each selection loads the next list, which Attendi waits for.
            Lista("lst_creg").Items.Cast<ListViewItem>().Single(i => i.SubItems[2].Text == id).Selected = true;
            Attendi(() => Lista("lst_anagrafica_assistiti").Items.Count > 0, () => "nessun paziente");
            Lista("lst_anagrafica_assistiti").Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == "BIANCHI").Selected = true;
            Attendi(() => Lista("lst_prestazioni").Items.Count > 0, () => "nessuna prestazione");
            return Lista("lst_prestazioni");
        }

        Prestazione Salvata()
        {
            // Reads the 89.7 service back from the store by request id and its CM reference id.1.
            return new CregManager("", App).GetPrestazione(id, id + ".1");
        }

        [Fact]
        public void J3_SfogliaRichiestePazientiEPrestazioniColorate()
        {
            string file = Path.Combine(Cm, "cmToMMG", id + ".xml");
            // Adds a second patient, IGNOTA, who has no services.
            File.WriteAllText(file, File.ReadAllText(file).Replace("</PRESCRIZIONI_REQUEST>",
                "<anagraficaAssistito><CODICE_FISCALE>GNTDAA80A41H501K</CODICE_FISCALE><NOME>ADA</NOME><COGNOME>IGNOTA</COGNOME></anagraficaAssistito></PRESCRIZIONI_REQUEST>"));
            Avvia();
            ListView prestazioni = ApriPaziente();
            var pazienti = Lista("lst_anagrafica_assistiti").Items.Cast<ListViewItem>().ToDictionary(i => i.SubItems[1].Text, i => i.ForeColor);
            Assert.Equal(Color.Red, pazienti["IGNOTA"]);
            Assert.NotEqual(Color.Red, pazienti["BIANCHI"]);
            // Columns 1 to 3 of the single service row: CM reference, code and catalogue
            // description.
            Assert.Equal(id + ".1|89.7|VISITA GENERALE", string.Join("|", prestazioni.Items.Cast<ListViewItem>().Single().SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Take(3).Select(x => x.Text)));
            Assert.NotEqual(Color.Green, prestazioni.Items[0].ForeColor);
            // Before this call the row is not green; after the request is brought into the record
            // it is.
            Chiama("_importa_creg_in_cartella");
            Assert.Equal(Color.Green, prestazioni.Items.Cast<ListViewItem>().Single().ForeColor);
        }

        [Fact]
        public void J4_AggiungePrestazioniInCartella()
        {
            Avvia();
            Chiama("ProcessCregForImport", id);
            // RIF_MW holds the host exam reference; esa2string turns it into the cart_accert rowid
            // used below.
            string esame = new CregManager("", App).GetPrestazioniList(id).Single().RIF_MW.esa2string();
            // Expected code "0189.7", the same code J5 adds by hand with AggiungiAccertamento.
            Assert.Equal("0189.7|RAO40517", Host("SELECT ac_code || '|' || codice_giustificazione_prescrizione FROM cart_accert WHERE rowid = " + esame));
            // The host patient code with 21 zeros and a final 1 is the one this import is expected
            // to use in both tables.
            Assert.Equal("1", Host("SELECT count(*) FROM registri WHERE codice = '0000000000000000000001' AND registro = 'REG0036'"));
            Assert.Equal("1", Host("SELECT count(*) FROM avvisi WHERE codice = '0000000000000000000001' AND testo = 'CREG_STAMPA_PRESCRIZIONI'"));
            // the imported mark (column IN) is stored with the exam id
            new CregManager("", App).UpdatePrestazioneSetImportedToMw(Salvata(), "3132");
            Assert.Equal("3132", Salvata().RIF_MW);
        }

        [Fact]
        public void J5_SelezionaTuttiAssociaRimuoviProblemaEdEscludi()
        {
            Avvia();
            ListView prestazioni = ApriPaziente();
            // Each action below is preceded by select all, since each works on the selected
            // service rows.
            Chiama("toolStrip_esami_select_all_Click", null, EventArgs.Empty);
            // The problem dialog opens here; the timer picks its first problem, expected to have
            // code 0000001.
            Chiama("toolStrip_associa_problema_Click", null, EventArgs.Empty);
            Assert.Equal("0000001", Salvata().COD_PROBLEMA);
            Assert.Equal(Color.YellowGreen, prestazioni.Items[0].ForeColor);
            Chiama("toolStrip_esami_select_all_Click", null, EventArgs.Empty);
            Chiama("toolStrip_esami_rimuovi_problema_Click", null, EventArgs.Empty);
            Assert.Equal("", Salvata().COD_PROBLEMA);
            Chiama("toolStrip_esami_select_all_Click", null, EventArgs.Empty);
            Chiama("toolStrip_esami_escludi_Click", null, EventArgs.Empty);
            Assert.Equal("ESCLUSA", Salvata().RIF_MW);
            Assert.Equal(Color.Red, prestazioni.Items[0].ForeColor);
            // the export's pass skips the excluded service: no exam to look up, no error box
            Chiama("ProcessCreg", id);
            // Two boxes in the whole test, the problem dialog among them; the ProcessCreg pass
            // adds none.
            Assert.Equal(2, dialoghi);
        }

        [Fact]
        public void J5_EscludiSePresenteCollegaLEsameRecente()
        {
            Avvia();
            ListView prestazioni = ApriPaziente();
            // Selects in the host the patient with BIANCHI's fiscal code, so the exam is added to
            // that patient.
            Globals.Sylenor.SelectSingle(Globals.Sylenor.GetIdPazienteByCodiceFiscale("BNCLCU60E10H501X"));
            string esame = Globals.Sylenor.AggiungiAccertamento("0189.7", "01");
            // The command works on the selected service row.
            prestazioni.Items[0].Selected = true;
            // a service whose code the catalogue no longer lists: nothing linked, no error, cursor back
            object catalogo = Get("CatalogoPrestazioni");
            // The original catalogue is kept and put back after the first click, so the second
            // click uses the real codes.
            Set("CatalogoPrestazioni", new System.Collections.Generic.List<CatalogoItem>());
            Chiama("toolStrip_esami_esclusi_se_presente_Click", null, EventArgs.Empty);
            Assert.True(string.IsNullOrEmpty(Salvata().RIF_MW));
            Assert.Equal(Cursors.Default, form.Cursor);
            Set("CatalogoPrestazioni", catalogo);
            Chiama("toolStrip_esami_esclusi_se_presente_Click", null, EventArgs.Empty);
            // The second click links the exam just added and the row turns green.
            Assert.Equal(esame, Salvata().RIF_MW);
            Assert.Equal(Color.Green, prestazioni.Items[0].ForeColor);
        }

        [Fact]
        public void J6_EsportaRispostaEEliminaLaRichiesta()
        {
            Avvia();
            // Adds the service to the host record before the export.
            Chiama("ProcessCregForImport", id);
            ((ListView)Get("lst_creg")).Items.Cast<ListViewItem>().Single(i => i.SubItems[2].Text == id).Selected = true;
            Chiama("_esporta_creg");
            // Single: the export is expected to write exactly one answer file.
            string risposta = File.ReadAllText(Directory.GetFiles(Path.Combine(Cm, "mmgToCM")).Single());
            // The CM reference is followed directly by DATA_RICETTA with today's date as
            // yyyy-MM-dd.
            Assert.Contains("<RIF_CM_PRESTAZIONE>" + id + ".1</RIF_CM_PRESTAZIONE><DATA_RICETTA>" + DateTime.Today.ToString("yyyy-MM-dd") + "</DATA_RICETTA>", risposta);
            Assert.Contains("<IUP>0301000000000", risposta);
            Assert.Contains("<PRIORITA>P</PRIORITA>", risposta);
            var documento = new System.Xml.XmlDocument();
            documento.LoadXml(risposta);
            // the response's elements have no attributes: a search by first attribute finds none
            Assert.Null(XmlUtils.FindElementByTag_Attribute(documento, "prestazione", id));
            // After the export the request is gone from the store.
            Assert.Null(new CregManager("", App).GetHeaderRequest(id));
        }

        [Fact]
        public void J7_EliminaEAggiornaLaListaRichieste()
        {
            Avvia();
            Lista("lst_creg").Items.Cast<ListViewItem>().Single(i => i.SubItems[2].Text == id).Selected = true;
            // Deleting removes the header, its patients and its services, and the row from the
            // request list.
            Chiama("toolStrip_creg_elimina_Click", null, EventArgs.Empty);
            var cm = new CregManager("", App);
            Assert.Null(cm.GetHeaderRequest(id));
            Assert.Empty(cm.GetAnagraficaAssistitoList(id));
            Assert.Empty(cm.GetPrestazioniList(id));
            Assert.DoesNotContain(Lista("lst_creg").Items.Cast<ListViewItem>(), i => i.SubItems[2].Text == id);
            // A header written straight to the store is not listed until the refresh command runs.
            cm.SetHeaderRequest(new HeaderRequest { ID_CLIENT = "CM", DATA_RICHIESTA = "2024-05-18", ID_RICHIESTA = id, CODICE_MMM = "123456" });
            Chiama("toolStrip_creg_aggiorna_Click", null, EventArgs.Empty);
            Assert.Contains(Lista("lst_creg").Items.Cast<ListViewItem>(), i => i.SubItems[2].Text == id);
        }

        [Fact]
        public void J10_ChiusuraEsportaLeRichiestePronteEDisconnette()
        {
            // a second ready request: both answers are written in the same pass, within a second
            string file = Path.Combine(Cm, "cmToMMG", id + ".xml");
            // A second request, "X" + id, with the same patient and services.
            File.WriteAllText(Path.Combine(Cm, "cmToMMG", "X" + id + ".xml"), File.ReadAllText(file).Replace(id, "X" + id));
            Avvia();
            foreach (string richiesta in new[] { id, "X" + id })
            {
                // Both requests are imported and processed, so both are ready when the form
                // closes.
                Chiama("ProcessCregForImport", richiesta);
                Chiama("ProcessCreg", richiesta);
            }
            // Closing the form is expected to write both answers, delete the request and set
            // Globals.Sylenor to null.
            form.Close();
            Assert.Equal(2, Directory.GetFiles(Path.Combine(Cm, "mmgToCM")).Count(f => File.ReadAllText(f).Contains("<IUP>0301000000000")));
            Assert.Null(new CregManager("", App).GetHeaderRequest(id));
            Assert.Null(Globals.Sylenor);
        }

        [Fact]
        public void J8_StampaListaPazientiSullaStampante()
        {
            Avvia();
            Lista("lst_creg").Items.Cast<ListViewItem>().Single(i => i.SubItems[2].Text == id).Selected = true;
            Attendi(() => Lista("lst_anagrafica_assistiti").Items.Count > 0, () => "nessun paziente");
            // a click on empty space of the request list: no request selected, its patients still listed
            Lista("lst_creg").SelectedItems.Clear();
            // the printer of .ci/run is cups-pdf, which writes each job as a PDF into ~/PDF
            string pdf = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
            // Files already in the PDF folder are kept aside so only new jobs are checked.
            string[] prima = Directory.Exists(pdf) ? Directory.GetFiles(pdf) : new string[0];
            // Makes the timer accept the print dialog instead of closing it.
            stampa = true;
            Chiama("stampaListaPazientiToolStripMenuItem_Click", null, EventArgs.Empty);
            // Waits until a new PDF holds the request date and the patient line with name and
            // fiscal code.
            Attendi(() => Directory.Exists(pdf) && Directory.GetFiles(pdf).Except(prima).Any(f => PdfToText(f).Contains("del 2024-05-17") && PdfToText(f).Contains("- BIANCHI LUCA (BNCLCU60E10H501X)")), () => "nessuna stampa in " + pdf);
        }

        static string PdfToText(string file)
        {
            // pdftotext with "-" as output file writes the text to standard output, which is read
            // to the end.
            using (Process p = Process.Start(new ProcessStartInfo("pdftotext", "\"" + file + "\" -") { UseShellExecute = false, RedirectStandardOutput = true }))
                return p.StandardOutput.ReadToEnd();
        }

        /// <summary>Runs CregManagerApp.exe of the tests' folder as its own process; its exit code.</summary>
        static int Silenzioso(string credenziali, string azione)
        {
            // Starts the program under mono with two quoted arguments, credentials and action, in
            // a separate process.
            using (Process p = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(App, "CregManagerApp.exe") + "\" \"" + credenziali + "\" \"" + azione + "\"") { UseShellExecute = false }))
            {
                bool finito = p.WaitForExit(60000);
                // On timeout the process is killed and the assert fails before ExitCode is read.
                if (!finito)
                    p.Kill();
                Assert.True(finito, "timeout");
                return p.ExitCode;
            }
        }

        /// <summary>The request imported and its service added in the host, then the silent export as a process.</summary>
        void EsportaSilenziosa(string azione)
        {
            // Imports the request and closes the form in this process; the answer is then checked
            // as written by the separate process.
            Avvia();
            Chiama("ProcessCregForImport", id);
            form.Close();
            Assert.Equal(0, Silenzioso(Hex("medico") + "|" + Hex("medico"), azione));
            // The answer file is named after the request id.
            Assert.Contains("<IUP>0301000000000", File.ReadAllText(Path.Combine(Cm, "mmgToCM", id + ".xml")));
            Assert.Null(new CregManager("", App).GetHeaderRequest(id));
        }

        [Fact]
        public void J9_SilenziosaPerRichiestaECodiciDiUscita()
        {
            EsportaSilenziosa("E|" + Hex(id));
            // Wrong password gives exit code 3.
            Assert.Equal(3, Silenzioso(Hex("medico") + "|" + Hex("sbagliata"), "E"));
            // Credentials with only a hex user and no password part give exit code 2.
            Assert.Equal(2, Silenzioso(Hex("u"), "E"));
        }

        [Fact]
        public void J9_SilenziosaTutteLeRichieste()
        {
            // "E" with no request id exports every ready request.
            EsportaSilenziosa("E");
        }

        [Fact]
        public void J9_SilenziosaPerCodiceFiscale()
        {
            // "F" exports the requests of the patient with this fiscal code, given in hex.
            EsportaSilenziosa("F|" + Hex("BNCLCU60E10H501X"));
        }

        [Fact]
        public void J9_SilenziosaAnagraficaEPcsMode()
        {
            Avvia();
            form.Close();
            // Action "L" writes AnagraficaAssistiti.xml, which is expected to list the request id.
            Assert.Equal(0, Silenzioso(Hex("u"), "L"));
            Assert.Contains(id, File.ReadAllText(Path.Combine(Cm, "mmgToCM", "AnagraficaAssistiti.xml")));
            using (var opzioni = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Elvetia-Teltaza\OPZIONI"))
            {
                opzioni.SetValue("pcs_mode", "1");
                // Flush writes the value out before the child process starts and reads it.
                opzioni.Flush();
                try
                {
                    // With pcs_mode set to "1" the same action ends with exit code 100.
                    Assert.Equal(100, Silenzioso(Hex("u"), "L"));
                }
                finally
                {
                    // Removed in finally, so later tests and runs see no pcs_mode whether the
                    // assert passes or not.
                    opzioni.DeleteValue("pcs_mode");
                }
            }
        }
    }
}
