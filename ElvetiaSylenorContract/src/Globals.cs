using Microsoft.Win32;

namespace Elvetia.Sylenor.Contract
{
    public static class Globals
    {
        /// <summary>
        /// Istanza di Sylenor usata dall'applicazione (impostata da Utils.Init)
        /// </summary>
        public static ISylenor Sylenor { get; set; }

        /// <summary>
        /// Utente collegato
        /// </summary>
        public static Beans.ACNUser User { get; set; }

        /// <summary>
        /// Sylenor è installato quando esiste la sua chiave HKLM\SOFTWARE\Elvetia-Teltaza
        /// </summary>
        public static bool SylenorInstalled
        {
            get
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Elvetia-Teltaza"))
                    return key != null;
            }
        }
    }
}
