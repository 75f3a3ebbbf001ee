/*
 * Keeps a list of printers, each with a name and two string settings, plus default-printer and
 * print-mode settings, and turns the whole set into XML and back with XmlSerializer. Lookups match
 * printer names exactly. Printer_info_set also accepts a longer queue name that contains the given
 * name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Beans.Printer.old
{
    /// <summary>
    /// Marked Obsolete, so every use produces a compiler warning.
    /// </summary>
    [Obsolete]
    public class PrintersInfo
    {
        public string DefaultPrinter { get; set; }
        public string ModuloC { get; set; }
        public string FasciaC { get; set; }
        public Boolean StampaMaiGrassetto { get; set; }
        public List<PrinterInfo> PrinterInfo { get; set; }

        /// <summary>
        /// Every string starts empty and the list starts empty, so a fresh instance serializes
        /// without null members.
        /// </summary>
        public PrintersInfo()
        {
            PrinterInfo = new List<PrinterInfo>();
            ModuloC = string.Empty;
            DefaultPrinter = string.Empty;
            FasciaC = string.Empty;
            StampaMaiGrassetto = false;
        }

        public void Printer_info_add(PrinterInfo pi)
        {
            PrinterInfo.Add(pi);
        }

        public Boolean PrinterIsPresent(string printerName)
        {
            // The comparison is exact and case-sensitive; "laser" does not find "Laser".
            PrinterInfo printerfound = PrinterInfo.Find(delegate(PrinterInfo p) { return p.Name == printerName; });
            return (printerfound == null) ? false : true;
        }

        public PrinterInfo Printer_info_get(string printerName)
        {
            // Returns null when no printer has exactly that name.
            return PrinterInfo.Find(delegate(PrinterInfo p) { return p.Name == printerName; });
        }

        public void Printer_info_set(string printerName, string ml, string mt)
        {
            /* per risolvere il problema della Printer che può 
             * avere il nome plug and play nella qualità della stampante come:
             * "\\xp2\Stampante Kyocera (notitia 2on2)", se non trova la corrispondenza 
             * diretta del nome della Printer cerca nel nome presente nella coda di stampa
             * quello che contiene come suffisso la stringa passata come printerName */
            int index = -1;
            // Scans the whole list. An exact name match is remembered, but the scan keeps going.
            for (int i = 0; i < PrinterInfo.Count; i++)
            {
                if (PrinterInfo[i].Name == printerName)
                    index = i;
                // A longer name containing a backslash and the requested name wins and ends the
                // scan. With printerName "Laser" and the list "Laser", "\\srv\Laser", the index
                // ends at 1.
                if (PrinterInfo[i].Name.Contains("\\") && PrinterInfo[i].Name.Contains(printerName) && PrinterInfo[i].Name.Length > printerName.Length)
                {
                    index = i;
                    break;
                }
            }

            // When nothing matches, the call changes nothing and reports nothing.
            if (index > -1)
            {
                PrinterInfo[index].ML = ml;
                PrinterInfo[index].MT = mt;
            }
        }

        public string Serialize()
        {
            XmlSerializer mySerializer = new XmlSerializer(typeof(PrintersInfo));
            using (StringWriter sw = new StringWriter())
            {
                try
                {
                    mySerializer.Serialize(sw, this);
                }
                catch (Exception ex)
                {
                    string errors = string.Empty + ex.Message;
                    throw;
                }
                return sw.ToString();
            }
        }

        /// <summary>
        /// Builds a new instance from XML text. XmlSerializer throws InvalidOperationException when
        /// the text is not valid for this type.
        /// </summary>
        public static PrintersInfo Deserialize(string buffer)
        {
            XmlSerializer mySerializer = new XmlSerializer(typeof(PrintersInfo));
            using (StringReader sw = new StringReader(buffer))
            {
                return (PrintersInfo)mySerializer.Deserialize(sw);
            }
        }
    }

    /// <summary>
    /// Each printer carries a name and the strings ML and MT, all starting empty.
    /// </summary>
    public class PrinterInfo
    {
        private string _name = string.Empty;
        private string _ml = string.Empty;
        private string _mt = string.Empty;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string MT
        {
            get { return _mt; }
            set { _mt = value; }

        }

        public string ML
        {
            get { return _ml; }
            set { _ml = value; }
        }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create each element while
        /// reading XML.
        /// </summary>
        public PrinterInfo() { }

        public PrinterInfo(string name, string ml, string mt)
        {
            _name = name;
            _ml = ml;
            _mt = mt;
        }
    }
}
