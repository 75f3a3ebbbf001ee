using System;

namespace DAO
{
    /// <summary>
    /// Funzioni di stringa del millepat usate dal porting
    /// </summary>
    public static class MillepatPortingStringUtils
    {
        /// <summary>
        /// Come la Mid del basic: la parte di valore dalla posizione inizio (base 1)
        /// </summary>
        public static string mid(string valore, int inizio)
        {
            if (string.IsNullOrEmpty(valore) || inizio > valore.Length) return string.Empty;
            return valore.Substring(Math.Max(inizio, 1) - 1);
        }

        /// <summary>
        /// Le opzioni "opzioni\..." erano nel registro (chiave OPZIONI) e ora stanno nel db come opzioni dell'utente
        /// </summary>
        public static bool opzione_ex_registro(string chiave, out string chiave_definitiva)
        {
            chiave_definitiva = chiave;
            return chiave.StartsWith("opzioni\\", StringComparison.OrdinalIgnoreCase);
        }
    }
}
