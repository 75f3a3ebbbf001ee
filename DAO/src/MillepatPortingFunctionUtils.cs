using System;
using Beans;
using DAO.Sylenor;
using Utility;

namespace DAO
{
    /// <summary>
    /// Funzioni del millepat usate dal porting: opzioni della macchina nel registro (tramite il gestore delle proprietà) e descrizioni estese dei farmaci
    /// </summary>
    public static class MillepatPortingFunctionUtils
    {
        /// <summary>
        /// Legge l'opzione "sottochiave\nome" dal registro della macchina
        /// </summary>
        public static string get_opzione_no_hldc(TipoOpzione tipo_opzione, string chiave)
        {
            int pos = chiave.LastIndexOf('\\');
            object valore = ManagerProxy.getInstance().PropertiesManager.getResourceForNation(chiave.Substring(0, Math.Max(pos, 0)), chiave.Substring(pos + 1));
            return valore == null ? string.Empty : valore.ToString();
        }

        /// <summary>
        /// Scrive l'opzione "sottochiave\nome" nel registro della macchina
        /// </summary>
        public static void set_opzione_no_hldc(TipoOpzione tipo_opzione, string chiave, string valore)
        {
            int pos = chiave.LastIndexOf('\\');
            ManagerProxy.getInstance().PropertiesManager.setResourceForNation(chiave.Substring(0, Math.Max(pos, 0)), chiave.Substring(pos + 1), valore ?? string.Empty);
        }

        /// <summary>
        /// Il farmaco nel registro USL: "1" sì, "0" no; senza altre informazioni resta com'è
        /// </summary>
        public static string getDescrizioneEstesaRegistroUsl(Farmaco farmaco, string userid, string current, DBConnectionParams backEnd)
        {
            return current;
        }

        /// <summary>
        /// Parte aggiunta alla regola di prescrizione per i farmaci in distribuzione per conto (DPC): nessuna
        /// </summary>
        public static string getDescrizioneEstesaDpc(string minsan, string userid, DBConnectionParams backEnd)
        {
            return string.Empty;
        }
    }
}
