using System.Collections.Generic;

namespace Elvetia.Sylenor.Contract
{
    public static class Utils
    {
        const string BASE32 = "0123456789BCDFGHJKLMNPQRSTUVWXYZ";

        public static void Init(ISylenor sylenor)
        {
            Globals.Sylenor = sylenor;
        }

        public static string ConvertToHex(string asciiString)
        {
            return Beans.Utils.ConvertToHex(asciiString);
        }

        public static List<string> StringToList(string[] valori)
        {
            return new List<string>(valori);
        }

        /// <summary>
        /// Legge un'opzione sì/no ("S", "SI", "Y", "1", "TRUE" / "N", "NO", "0", "FALSE"); altrimenti il valore predefinito
        /// </summary>
        public static bool StrToYesNo(string valore, bool predefinito)
        {
            switch ((valore ?? string.Empty).Trim().ToUpper())
            {
                case "S": case "SI": case "Y": case "YES": case "1": case "TRUE":
                    return true;
                case "N": case "NO": case "0": case "FALSE":
                    return false;
                default:
                    return predefinito;
            }
        }

        /// <summary>
        /// Converte il codice minsan in base 32 (6 caratteri) nel codice a 9 cifre
        /// </summary>
        public static string Base32ToMinsan(string base32)
        {
            long valore = 0;
            foreach (char c in base32.ToUpper())
                valore = valore * 32 + BASE32.IndexOf(c);
            return valore.ToString().PadLeft(9, '0');
        }
    }
}
