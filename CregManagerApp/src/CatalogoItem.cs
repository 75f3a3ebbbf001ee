/*
 * Loads the service catalog from a pipe-delimited text file into CatalogoItem objects and looks up
 * entries by code. Entries whose eight-character end date has already passed are dropped.
 * CregManager's background import calls FindItem on the loaded list to decide which requested
 * services get stored.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CregManagerApp
{
    public class CatalogoItem
    {
        public string CD_PRESTAZIONE_SISS { get; set; }
        public string DS_PRESTAZIONE_SISS { get; set; }
        public string CD_APPLICATIVO { get; set; }
        public string CD_BRANCA { get; set; }
        public string QUANTITA_MAX { get; set; }
        public string CD_NOMENCLATORE { get; set; }
        public string DT_INIZIO_VALIDITA { get; set; }
        public string DT_FINE_VALIDITA { get; set; }


        /// <summary>
        /// Linear search that returns the first item whose CD_PRESTAZIONE_SISS exactly equals the
        /// code, case-sensitive, or null when none matches; a null list throws.
        /// </summary>
        public static CatalogoItem FindItem(List<CatalogoItem> catalogoPrestazioni, string codice_prestazione)
        {
            return catalogoPrestazioni.Find(
                delegate(CatalogoItem p)
                {
                    return p.CD_PRESTAZIONE_SISS == codice_prestazione;
                }
                );

        }
        /// <summary>
        /// Reads the file line by line. Each line needs at least ten pipe-separated fields;
        /// otherwise the index access throws and the whole load fails through the catch below.
        /// </summary>
        public static List<CatalogoItem> GetCatalogoPrestazioni(string catalogo_path)
        {
            List<CatalogoItem> items = new List<CatalogoItem> ();

            try
            {

                using (StreamReader sr = new StreamReader(catalogo_path))
                {
                    while (!sr.EndOfStream)
                    {
                        string line = sr.ReadLine();
                        string[] fields = line.Split(new char[] { '|' });
                        CatalogoItem item = new CatalogoItem();
                        item.CD_PRESTAZIONE_SISS = fields[0];
                        item.DS_PRESTAZIONE_SISS = fields[1];
                        item.CD_APPLICATIVO = fields[2];
                        // Positions 3 and 7 are not mapped to any property.
                        item.CD_BRANCA = fields[4];
                        item.QUANTITA_MAX = fields[5];
                        item.CD_NOMENCLATORE = fields[6];
                        item.DT_INIZIO_VALIDITA = fields[8];
                        item.DT_FINE_VALIDITA = fields[9];

                        // Only an end date of exactly eight characters, other than the literal \N
                        // marker, is checked. A blank or six-character value is kept unchecked.
                        // Eight characters that are not a valid yyyyMMdd date make ParseExact
                        // throw.
                        if (!item.DT_FINE_VALIDITA.Equals("\\N") && item.DT_FINE_VALIDITA.Length.Equals(8))
                        {
                            DateTime dateFine = DateTime.ParseExact(item.DT_FINE_VALIDITA, "yyyyMMdd",
                                                                  System.Globalization.CultureInfo.InvariantCulture);

                            // The parsed date is midnight of its day, so an entry ending today
                            // fails this test once today has begun.
                            if (dateFine  >= DateTime.Now) items.Add(item);

                        }

                        else items.Add(item);

                    }
                }
              

            }
            catch (Exception e)
            {
                // Any read or parse error is rethrown as a plain Exception that carries only the
                // original message.
                throw new Exception(e.Message);               
                
            }

            return items;
        }

    }
}
