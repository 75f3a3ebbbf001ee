using System;
using System.Configuration;
using System.IO;

namespace CregManagerApp.Properties
{
    /// <summary>
    /// Impostazioni dell'applicazione (sezione applicationSettings di CregManagerApp.exe.config)
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Cartella di scambio con il Creg Manager (cmToMMG, mmgToCM); un percorso relativo parte
        /// dalla cartella del programma
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("CM")]
        public string CM_Folder
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, (string)this["CM_Folder"]); }
        }
    }
}
