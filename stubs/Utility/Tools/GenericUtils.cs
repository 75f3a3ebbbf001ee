// Stand-in for the outside library Utility (Utility.dll): generic conversions used by DAOBASE, DAO and the program.
// ConvertToHex and esa2string are also called as string extensions by the program.
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using Microsoft.Win32;

namespace Utility
{
    public static class GenericUtils
    {
        const string BASE32 = "0123456789BCDFGHJKLMNPQRSTUVWXYZ";

        /// <summary>Ogni carattere in due cifre esadecimali maiuscole ("AB" → "4142").</summary>
        public static string ConvertToHex(this string text)
        {
            StringBuilder hex = new StringBuilder();
            foreach (char c in text)
                hex.Append(((int)c).ToString("X2"));
            return hex.ToString();
        }

        /// <summary>Da esadecimale a testo, senza gli spazi di riempimento ("41422020" → "AB").</summary>
        public static string esa2string(this string hex)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i + 1 < hex.Length; i += 2)
                text.Append((char)Convert.ToInt32(hex.Substring(i, 2), 16));
            return text.ToString().Trim();
        }

        /// <summary>Un numero civico: cifre, eventualmente seguite da lettere o da una barra ("12", "12/A", "7bis").</summary>
        public static bool IsCivicNumber(string text)
        {
            return !string.IsNullOrEmpty(text) && System.Text.RegularExpressions.Regex.IsMatch(text.Trim(), @"^\d+\s*(/?\s*[A-Za-z0-9]+)?$");
        }

        /// <summary>Il codice minsan (AIC) in base 32 su 6 caratteri, l'inverso di Contract.Utils.Base32ToMinsan.</summary>
        public static string MinsanToBase32(int minsan)
        {
            StringBuilder base32 = new StringBuilder();
            long valore = minsan;
            do
            {
                base32.Insert(0, BASE32[(int)(valore % 32)]);
                valore /= 32;
            } while (valore > 0);
            return base32.ToString().PadLeft(6, '0');
        }

        public static string TransformXml(string xml, string xslt, XmlResolver resolver)
        {
            XslCompiledTransform transform = new XslCompiledTransform();
            using (XmlReader xsltReader = XmlReader.Create(new StringReader(xslt)))
                transform.Load(xsltReader, XsltSettings.TrustedXslt, resolver);
            StringWriter output = new StringWriter();
            using (XmlReader input = XmlReader.Create(new StringReader(xml)))
            using (XmlWriter writer = XmlWriter.Create(output, transform.OutputSettings))
                transform.Transform(input, null, writer, resolver);
            return output.ToString();
        }

        /// <summary>La ricetta dematerializzata è attiva quando l'installazione del programma ospite lo dice nel registro.</summary>
        public static bool isDematAttiva()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Elvetia-Teltaza\OPZIONI"))
                return key != null && string.Equals(key.GetValue("demat_attiva") as string, "S", StringComparison.OrdinalIgnoreCase);
        }
    }
}
