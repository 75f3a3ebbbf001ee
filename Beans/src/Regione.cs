/*
 * Maps regional health codes to display names, and keeps a separate table of two-letter prefixes
 * for each region. Regione holds one three-character code string per region, and
 * RegionNameFromCode switches on those same constants to return a readable name. PrefissiRegione
 * is a plain set of constants with no lookup. Because every value is a C# const, it is copied into
 * calling code when that code is compiled, so callers must be rebuilt after a value changes.
 */
using System;

namespace Beans
{
    /// <summary>
    /// The codes are strings, not numbers, so their leading zeros are part of the match. "030"
    /// matches LOMBARDIA, while "30" matches nothing.
    /// </summary>
    public class Regione
    {
        //Fonte Tabella di decodifica comuni istat siss
        // http://www.salute.gov.it/imgs/C_17_pubblicazioni_1209_allegato.xls
        public const String ABRUZZO = "130";
        public const String BASILICATA = "170";
        /// <summary>
        /// Bolzano and Trento have their own codes, 041 and 042, instead of one shared code.
        /// </summary>
        public const String BOLZANO = "041";
        public const String CALABRIA = "180";
        public const String CAMPANIA = "150";
        public const String EMILIA_ROMAGNA = "080";
        public const String FRIULI_VENEZIA_GIULIA = "060";
        public const String LAZIO = "120";
        public const String LIGURIA = "070";
        public const String LOMBARDIA = "030";
        public const String MARCHE = "110";
        public const String MOLISE = "140";
        public const String PIEMONTE = "010";
        public const String PUGLIA = "160";
        public const String SARDEGNA = "200";
        public const String SICILIA = "190";
        public const String TOSCANA = "090";
        public const String TRENTO = "042";
        public const String UMBRIA = "100";
        public const String VALDAOSTA = "020";
        public const String VENETO = "050";

        /// <summary>
        /// Matching is exact and case-sensitive against the constants above. "080" gives "Emilia
        /// Romagna". A null input reaches the default branch without throwing, because a C# switch
        /// on a null string takes the default case.
        /// </summary>
        public static string RegionNameFromCode(String codeRegione)
        {
            string regionename = string.Empty;
            switch (codeRegione)
            {
                case ABRUZZO:
                    regionename = "Abruzzo";
                    break;

                case BASILICATA:
                    regionename = "Basilicata";
                    break;

                case BOLZANO:
                    regionename = "Bolzano";
                    break;

                case CALABRIA:
                    regionename = "Calabria";
                    break;

                case CAMPANIA:
                    regionename = "Campania";
                    break;

                case EMILIA_ROMAGNA:
                    regionename = "Emilia Romagna";
                    break;

                case FRIULI_VENEZIA_GIULIA:
                    // This case returns the short form "FVG" rather than the full region name.
                    regionename = "FVG";
                    break;

                case LAZIO:
                    regionename = "Lazio";
                    break;

                case LIGURIA:
                    regionename = "Liguria";
                    break;

                case LOMBARDIA:
                    regionename = "Lombardia";
                    break;

                case MARCHE:
                    regionename = "Marche";
                    break;

                case MOLISE:
                    regionename = "Molise";
                    break;

                case PIEMONTE:
                    regionename = "Piemonte";
                    break;

                case PUGLIA:
                    regionename = "Puglia";
                    break;

                case SARDEGNA:
                    regionename = "Sardegna";
                    break;

                case SICILIA:
                    regionename = "Sicilia";
                    break;

                case TOSCANA:
                    regionename = "Toscana";
                    break;

                case TRENTO:
                    regionename = "Trento";
                    break;

                case UMBRIA:
                    regionename = "Umbria";
                    break;

                case VALDAOSTA:
                    regionename = "Val d'Aosta";
                    break;

                case VENETO:
                    regionename = "Veneto";
                    break;

                // Any unknown code, null included, returns an empty string, so callers can test
                // the result with string.IsNullOrEmpty.
                default:
                    regionename = string.Empty;
                    break;

            }

            return regionename;
        }
    }

    /// <summary>
    /// Uses the same member names as Regione, except that Friuli Venezia Giulia is called FVG here.
    /// It covers every region in Regione except Calabria, and no method ties these prefixes to the
    /// numeric codes.
    /// </summary>
    public class PrefissiRegione
    {
        public const String ABRUZZO = "IZ";
        public const String BASILICATA = "NB";
        public const String BOLZANO = "CB";
        public const String CAMPANIA = "CC";
        public const String EMILIA_ROMAGNA = "IS";
        public const String FVG = "FV";
        public const String LAZIO = "LA";
        public const String LIGURIA = "IL";
        public const string LOMBARDIA = "LS";
        public const string MARCHE = "CM";
        public const string MOLISE = "CL";
        public const string PIEMONTE = "CP";
        public const string PUGLIA = "PU";
        public const string SARDEGNA = "SA";
        public const string SICILIA = "NS";
        public const string TOSCANA = "CT";
        public const string TRENTO = "IA";
        public const string UMBRIA = "IU";
        public const string VALDAOSTA = "VD";
        public const string VENETO = "CV";
    }
}
