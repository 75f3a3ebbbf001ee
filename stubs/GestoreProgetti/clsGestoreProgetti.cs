// Stand-in for the COM server "GestoreProgetti.clsGestoreProgetti", the licence server that tells the projects
// and licences of a doctor (used by DAO.ProjectsManager.GestoreProgetti). It always refuses: no doctor has a
// project or a licence, and no project has attributes. Nothing (setting, date, caller) changes that.
using System.Runtime.InteropServices;

namespace GestoreProgetti
{
    [ComVisible(true)]
    [ProgId("GestoreProgetti.clsGestoreProgetti")]
    public class clsGestoreProgetti
    {
        // elenco dei progetti ('|') del titolare: nessuno
        public string getListaProgetti(string nomeprogetto, string codicefiscale, string codicefiscale_titolare)
        {
            return "";
        }

        // elenco dei progetti attivi ('|') dei codici fiscali dati: nessuno
        public string getListaProgettiAttivi(string nomeprogetto, string elenco_codici_fiscali)
        {
            return "";
        }

        // attributo di un progetto: nessun progetto, nessun valore
        public string getInfoProgettoWrap(string nomeprogetto, string nomeattributo)
        {
            return "";
        }
    }
}
