/*
 * Builds sample-collection records that carry fixed codes and a display name for each sample type.
 * One factory overload works from the enum and a quantity. The other takes text: a plain type name
 * yields a single record with quantity 1, and any other text is sent to DecodeSylenorData. That
 * method parses a "prel: " list into a count per type, and each count becomes one record built by
 * the enum overload.
 */
using System;
using System.Collections.Generic;

namespace Beans.Beans
{
    /// <summary>
    /// Each member is a switch key in PrelievoFactory, which fixes the member's CodiceMW, CodiceNT
    /// and Nome.
    /// </summary>
    public enum TipoPrelievo{
        Citologigico,
        Microbiologico,
        SangueArterioso,
        SangueCapillare,
        SangueVenoso
    }

    public class Prelievo
    {
        public string Nome { get; set; }
        public string CodiceNT { get; set; }
        public string CodiceMW { get; set; }
        public int Quantita { get; set; }

        /// <summary>
        /// Sets both codes, the name and Quantita to qta for the five listed types; a value outside
        /// them matches no case and returns an object with null strings and Quantita 0.
        /// </summary>
        public static Prelievo PrelievoFactory(TipoPrelievo tipo, int qta = 1) {
            Prelievo p = new Prelievo();
            switch (tipo) { 
                case TipoPrelievo.Citologigico:
                    p.CodiceMW = "1316";
                    p.CodiceNT = "91.48.4";
                    p.Nome = "Prelievo citologico";
                    p.Quantita = qta;
                    break;
                case TipoPrelievo.Microbiologico:
                    p.CodiceMW = "1320";
                    p.CodiceNT = "91.49.3";
                    p.Nome = "Prelievo microbiologico";
                    p.Quantita = qta;
                    break;
                case TipoPrelievo.SangueVenoso:
                    p.CodiceMW = "1319";
                    p.CodiceNT = "91.49.2";
                    p.Nome = "Prelievo di sangue venoso";
                    p.Quantita = qta;
                    break;
                case TipoPrelievo.SangueArterioso:
                    p.CodiceMW = "1317";
                    p.CodiceNT = "91.48.5";
                    p.Nome = "Prelievo di sangue arterioso";
                    p.Quantita = qta;
                    break;
                case TipoPrelievo.SangueCapillare:
                    p.CodiceMW = "1318";
                    p.CodiceNT = "91.49.1";
                    p.Nome = "Prelievo di sangue capillare";
                    p.Quantita = qta;
                    break;
            }
            return p;
        }

        /// <summary>
        /// The input is lowercased first, so "Sangue Venoso" matches "sangue venoso" and gives a
        /// one-item list with quantity 1; a null argument throws on ToLower, and text that is not
        /// understood gives an empty list.
        /// </summary>
        public static List<Prelievo> PrelievoFactory(string prelievo) { 
            prelievo = prelievo.ToLower();
            switch (prelievo) { 
                case "citologico":
                    return new List<Prelievo>() { PrelievoFactory(TipoPrelievo.Citologigico, 1) };
                case "microbiologico":
                    return new List<Prelievo>() { PrelievoFactory(TipoPrelievo.Microbiologico, 1) };
                case "sangue venoso":
                    return new List<Prelievo>() { PrelievoFactory(TipoPrelievo.SangueVenoso, 1)};
                case "sangue arterioso":
                    return new List<Prelievo>() { PrelievoFactory(TipoPrelievo.SangueArterioso, 1) };
                case "sangue capillare":
                    return new List<Prelievo>() { PrelievoFactory(TipoPrelievo.SangueCapillare, 1) };
                default:
                    Dictionary<TipoPrelievo, int> decodedPrelievo = DecodeSylenorData(prelievo);
                    List<Prelievo> pList = new List<Prelievo>();
                    foreach (KeyValuePair<TipoPrelievo, int> kv in decodedPrelievo)
                    {
                        pList.Add(PrelievoFactory(kv.Key, kv.Value));
                    }
                    return pList;
            }
        }

        #region Funzioni di decodifica del prelievo
        /// <summary>
        /// Returns an empty dictionary unless the text starts exactly with "prel: "; since the
        /// caller lowercases the text, the item prefixes are matched in lower case.
        /// </summary>
        private static Dictionary<TipoPrelievo, int> DecodeSylenorData(string prelievo) { 
            Dictionary<TipoPrelievo, int> prelievoResult = new Dictionary<TipoPrelievo, int>();
            if (prelievo.StartsWith("prel: "))
            {
                prelievo = prelievo.Substring(6);
                // Empty entries are dropped, but items are not trimmed, so each item must follow
                // its comma with no space, or its first six characters match no type.
                string[] splitted = prelievo.Split(new string[] { "," },StringSplitOptions.RemoveEmptyEntries);
                foreach (string prel in splitted) {
                    if (prel.Length < 6)
                        continue;
                    TipoPrelievo? tp = null;
                    // The first six characters choose the type; an unknown prefix leaves tp null
                    // and the item is skipped.
                    switch (prel.Substring(0, 6))
                    {
                        case "capil.":
                            tp = TipoPrelievo.SangueCapillare;
                            break;
                        case "citol.":
                            tp = TipoPrelievo.Citologigico;
                            break;
                        case "microb":
                            tp = TipoPrelievo.Microbiologico;
                            break;
                        case "venoso":
                            tp = TipoPrelievo.SangueVenoso;
                            break;
                        case "arter.":
                            tp = TipoPrelievo.SangueArterioso; 
                            break;
                    }

                    if (tp.HasValue)
                    {
                        // The text after the prefix is the count; if it is missing, not a number,
                        // zero or negative, the count is 1. For example, "capil.2" gives 2, and
                        // "microbiologico" leaves "iologico", which gives 1.
                        int qta = -1;
                        int.TryParse(prel.Substring(6).Trim(), out qta);
                        if (qta <= 0) { 
                            qta = 1;
                        }
                        // Repeated types add up: TryGetValue leaves qtaPrec at 0 for a new key, so
                        // "prel: venoso2,venoso3" gives SangueVenoso 5.
                        int qtaPrec;
                        prelievoResult.TryGetValue(tp.Value, out qtaPrec);
                        prelievoResult[tp.Value] = qtaPrec + qta;
                    }
                }            
            }
            return prelievoResult;
        }
        #endregion
    }
}
