// Stand-in for MilleBridge.dll: MilleApp, the automation of the running host program's window (current patient,
// messages, printers, restore, received files). The host is not rebuilt: this drives the host stand-in
// "Sylenor.Server" and keeps only what the callers read.
using Microsoft.VisualBasic;

namespace MilleBridge.Utils
{
    public class MilleApp
    {
        private object server;

        public bool isConnected { get; private set; }

        public void Connetti(string user, string pwd)
        {
            server = Interaction.CreateObject("Sylenor.Server");
            Interaction.CallByName(server, "new", CallType.Method);
            isConnected = string.IsNullOrEmpty(Interaction.CallByName(server, "connetti", CallType.Method, user ?? "", pwd ?? "") as string);
        }

        /// <summary>0 quando il paziente (id esadecimale) diventa il corrente, -1 se non esiste.</summary>
        public int SetCurrentPatient(string idEsa)
        {
            Interaction.CallByName(server, "select_single", CallType.Method, idEsa);
            return (Interaction.CallByName(server, "leggi_attributo", CallType.Method, "id") as string) == idEsa ? 0 : -1;
        }

        public string ForzaControlloMessaggi()
        {
            return string.Empty;
        }

        public string ReloadPrintersConfiguration()
        {
            return string.Empty;
        }

        public string Restore()
        {
            return string.Empty;
        }

        /// <summary>Il programma ospite di prova non riceve file: nessuno da elaborare.</summary>
        public int ProcessaFileDaGestoreRicezione()
        {
            return 0;
        }
    }
}
