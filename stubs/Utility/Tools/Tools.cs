// Stand-in for the outside library Utility (Utility.dll): XML, XSLT and file helpers used by DAOBASE, DAO and the program.
// Only the members the code calls. Relative stylesheet names are looked up in the xslt folder beside the program.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;

namespace Utility
{
    public class Tools
    {
        /// <summary>Gravità di un messaggio, dalla più lieve alla più grave (ERR apre il messaggio a video).</summary>
        public enum ErrorLevelTypes
        {
            Info,
            Remark,
            Error,
            ERR
        }

        public static string GetValue(XmlDocument xd, string xpath)
        {
            return GetValue(xd, null, xpath);
        }

        public static string GetValue(XmlDocument xd, XmlNamespaceManager nsm, string xpath)
        {
            XmlNode node = nsm == null ? xd.SelectSingleNode(xpath) : xd.SelectSingleNode(xpath, nsm);
            return node == null ? string.Empty : node.InnerText;
        }

        public static XmlDocument SetValue(XmlDocument xd, string xpath, string value)
        {
            return SetValue(xd, null, xpath, value);
        }

        /// <summary>Scrive il valore nel nodo (elemento o attributo) indicato; i nodi semplici che mancano lungo il percorso vengono creati.</summary>
        public static XmlDocument SetValue(XmlDocument xd, XmlNamespaceManager nsm, string xpath, string value)
        {
            XmlNode node = Crea(xd, nsm, xpath);
            if (node != null)
                node.InnerText = value ?? string.Empty;
            return xd;
        }

        /// <summary>Il nodo indicato; se manca ed è un nome semplice (elemento o attributo, senza predicati) lo aggiunge al padre, creato allo stesso modo.</summary>
        static XmlNode Crea(XmlDocument xd, XmlNamespaceManager nsm, string xpath)
        {
            XmlNode node = nsm == null ? xd.SelectSingleNode(xpath) : xd.SelectSingleNode(xpath, nsm);
            int slash = xpath.LastIndexOf('/');
            string nome = xpath.Substring(slash + 1);
            if (node != null || slash <= 0 || xpath[slash - 1] == '/' || !System.Text.RegularExpressions.Regex.IsMatch(nome, @"^(@[\w.-]+|[\w.-]+(:[\w.-]+)?)$"))
                return node;
            XmlElement owner = Crea(xd, nsm, xpath.Substring(0, slash)) as XmlElement;
            if (owner == null)
                return null;
            if (nome.StartsWith("@"))
                return owner.SetAttributeNode(nome.Substring(1), "");
            int colon = nome.IndexOf(':');
            return owner.AppendChild(colon < 0 ? xd.CreateElement(nome) : xd.CreateElement(nome, nsm.LookupNamespace(nome.Substring(0, colon))));
        }

        public static int GetOccurrences(XmlDocument xd, string xpath)
        {
            return xd.SelectNodes(xpath).Count;
        }

        public static int GetOccurrences(XmlDocument xd, XmlNamespaceManager nsm, string xpath)
        {
            return xd.SelectNodes(xpath, nsm).Count;
        }

        public static string DocumentElement(XmlDocument xd)
        {
            return xd.DocumentElement.Name;
        }

        public static void Log(string text, string relFileName)
        {
            Trace.WriteLine(text, relFileName);
        }

        public static void Log(XmlDocument xd, string relFileName)
        {
            Log(xd.OuterXml, relFileName);
        }

        /// <summary>Restituisce l'id in esadecimale se non lo è già (un id esadecimale è lungo il doppio dei caratteri).</summary>
        public static string ConvertToHexIfNeeded(string id, int length)
        {
            if (id.Length == length * 2 && System.Text.RegularExpressions.Regex.IsMatch(id, "^[0-9A-Fa-f]+$"))
                return id;
            return GenericUtils.ConvertToHex(id);
        }

        public static string GetNumericalId(int length)
        {
            Random random = new Random(Guid.NewGuid().GetHashCode());
            StringBuilder id = new StringBuilder();
            for (int i = 0; i < length; i++)
                id.Append(random.Next(i == 0 ? 1 : 0, 10));
            return id.ToString();
        }

        /// <summary>Se il file esiste aggiunge al nome un contatore: log.xml, log_1.xml, log_2.xml...</summary>
        public static string GetUniqueFilename(string fileName)
        {
            string unique = fileName;
            for (int i = 1; File.Exists(unique); i++)
                unique = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName) + "_" + i + Path.GetExtension(fileName));
            return unique;
        }

        public static XmlDocument XsltTransform(XmlDocument input, string xsltRelFileName)
        {
            return Transform(input, XmlReader.Create(XsltPath(xsltRelFileName)), false);
        }

        public static XmlDocument XsltTransformWithEnableDocumentFunction(XmlDocument input, string xsltRelFileName)
        {
            return Transform(input, XmlReader.Create(XsltPath(xsltRelFileName)), true);
        }

        public static XmlDocument XsltTransformWithEnableDocumentFunction(XmlDocument input, XmlReader xslt)
        {
            return Transform(input, xslt, true);
        }

        public static string XsltTransform(string xml, string xsltRelFileName, bool enableDocumentFunction)
        {
            XmlDocument input = new XmlDocument();
            input.LoadXml(xml);
            return Transform(input, XmlReader.Create(XsltPath(xsltRelFileName)), enableDocumentFunction).OuterXml;
        }

        static string XsltPath(string xsltRelFileName)
        {
            return Path.IsPathRooted(xsltRelFileName) ? xsltRelFileName : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "xslt", xsltRelFileName);
        }

        static XmlDocument Transform(XmlDocument input, XmlReader xslt, bool enableDocumentFunction)
        {
            XslCompiledTransform transform = new XslCompiledTransform();
            using (xslt)
                transform.Load(xslt, new XsltSettings(enableDocumentFunction, false), new XmlUrlResolver());
            // in un flusso di byte, così la dichiarazione xml riporta la codifica dell'xsl:output (non utf-16)
            MemoryStream output = new MemoryStream();
            using (XmlWriter writer = XmlWriter.Create(output, transform.OutputSettings))
                transform.Transform(input, writer);
            output.Position = 0;
            XmlDocument result = new XmlDocument();
            result.Load(output);
            return result;
        }
    }
}
