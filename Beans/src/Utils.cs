/*
 * Static helpers that translate between the enums used by the beans and the short text codes they
 * are stored as. Most come in mirrored pairs that must be edited together so a value survives a
 * round trip. The pairs differ on unknown input: some return null or an empty string, some return
 * "UNKNOWN", some throw, and some fall back to a default value. ConvertToHex and
 * ConvertHexToString are the pair IdMwUser uses to move an id between its plain and hex forms.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Beans
{
    public class Utils
    {
        /// <summary>
        /// Only five user types have a letter; any other, such as Anonimo or MEDICO, yields
        /// "UNKNOWN". Aliases share the value of their target, so PDS and titolare give "T".
        /// StringToTipoUtente throws on "UNKNOWN", so only these five round-trip.
        /// </summary>
        public static string TipoUtenteToString(TipoUtente tipoUtente)
        {
            switch (tipoUtente)
            {
                case TipoUtente.Amministratore:
                    return "X";
                case TipoUtente.Collaboratore:
                    return "C";
                case TipoUtente.Sostituto:
                    return "S";
                case TipoUtente.Titolare:
                    return "T";
                case TipoUtente.Infermiere:
                    return "I";
                default:
                    return "UNKNOWN";
            }
        }

        /// <summary>
        /// Null and any value without a case both give an empty string, so the caller cannot tell
        /// them apart. The thirteen two-letter codes here must match ConvertTipoAssistito.
        /// </summary>
        public static string TipoAssistitoToString(TipoAssistito? tipoassistito)
        {
            if (tipoassistito == null)
                return string.Empty;
            switch (tipoassistito)
            {
                case TipoAssistito.ApolideSSN:
                    return "AP";
                case TipoAssistito.AssistitiSASNAmbulatoriale:
                    return "NA";
                case TipoAssistito.AssistitiSASNDomiciliare:
                    return "ND";
                case TipoAssistito.ItalianiResEsteroSSN:
                    return "IS";
                case TipoAssistito.ItalianiResEsteroMob:
                    return "IM";
                case TipoAssistito.SASNIstEstereEur:
                    return "NE";
                case TipoAssistito.SASNIstEstereExtraEur:
                    return "NX";
                case TipoAssistito.AssicuratiEuropei:
                    return "UE";
                case TipoAssistito.AssicuratiExtraEuropei:
                    return "EE";
                case TipoAssistito.FamigliaOlimpica:
                    return "FO";
                case TipoAssistito.StranieriTemp:
                    return "ST";
                case TipoAssistito.StranieriTempCaricoMin:
                    return "S1";
                case TipoAssistito.StranieriTempCaricoSSN:
                    return "S2";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on the same thirteen codes; null, lowercase or unknown text
        /// returns null. Example: "S1" gives StranieriTempCaricoMin, while "s1" gives null.
        /// </summary>
        public static TipoAssistito? ConvertTipoAssistito(string codiceAssistito)
        {
            switch (codiceAssistito)
            {
                case "AP":
                    return TipoAssistito.ApolideSSN;
                case "NA":
                    return TipoAssistito.AssistitiSASNAmbulatoriale;
                case "ND":
                    return TipoAssistito.AssistitiSASNDomiciliare;
                case "IS":
                    return TipoAssistito.ItalianiResEsteroSSN;
                case "IM":
                    return TipoAssistito.ItalianiResEsteroMob;
                case "NE":
                    return TipoAssistito.SASNIstEstereEur;
                case "NX":
                    return TipoAssistito.SASNIstEstereExtraEur;
                case "UE":
                    return TipoAssistito.AssicuratiEuropei;
                case "EE":
                    return TipoAssistito.AssicuratiExtraEuropei;
                case "FO":
                    return TipoAssistito.FamigliaOlimpica;
                case "ST":
                    return TipoAssistito.StranieriTemp;
                case "S1":
                    return TipoAssistito.StranieriTempCaricoMin;
                case "S2":
                    return TipoAssistito.StranieriTempCaricoSSN;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Unlike most decoders here, this one throws on anything but the five uppercase letters,
        /// including null and lowercase: "t" raises an Exception whose message carries the value.
        /// </summary>
        public static TipoUtente StringToTipoUtente(string tipoUtente)
        {
            switch (tipoUtente)
            {
                case "X":
                    return TipoUtente.Amministratore;
                case "C":
                    return TipoUtente.Collaboratore;
                case "S":
                    return TipoUtente.Sostituto;
                case "T":
                    return TipoUtente.Titolare;
                case "I":
                    return TipoUtente.Infermiere;
                default:
                    throw new Exception(string.Format("Tipo Utente {0} non riconosciuto", tipoUtente));
            }
        }

        /// <summary>
        /// The letters do not follow the names: only Oggettivita maps to its initial, while Piano
        /// gives "R" and Valutazione gives "S". Values without a case give "UNKNOWN", which
        /// StringToSovpType rejects.
        /// </summary>
        public static string SOVPTypeToString(SOVPType tipoSOVP)
        {
            switch (tipoSOVP)
            {
                case SOVPType.Oggettivita:
                    return "O";
                case SOVPType.Piano:
                    return "R";
                case SOVPType.Soggettivita:
                    return "N";
                case SOVPType.Valutazione:
                    return "S";
                case SOVPType.SeguitoDa:
                    return "A";
                default:
                    return "UNKNOWN";
            }
        }

        /// <summary>
        /// Inverse of SOVPTypeToString; any other text, null included, throws rather than returning
        /// a default.
        /// </summary>
        public static SOVPType StringToSovpType(string tipoSOVP)
        {
            switch (tipoSOVP)
            {
                case "O":
                    return SOVPType.Oggettivita;
                case "R":
                    return SOVPType.Piano;
                case "N":
                    return SOVPType.Soggettivita;
                case "S":
                    return SOVPType.Valutazione;
                case "A":
                    return SOVPType.SeguitoDa;
                default:
                    throw new Exception(string.Format("Tipo SOVP {0} non riconosciuto", tipoSOVP));
            }
        }

        /// <summary>
        /// One letter packs two facts, the place and whether EseguitoInAsl is true. InOffice,
        /// Domicilio and Rsa give A, B and C when it is false, and D, E and F when it is true, so
        /// Domicilio with true gives "E". Null in either argument returns null, while a place
        /// without a case returns an empty string.
        /// </summary>
        public static string LuogoEsecuzioneVaccinoToString(LuogoEsecuzioneVaccino? luogo, bool? EseguitoInAsl)
        {
            if (luogo == null || EseguitoInAsl == null)
                return null;
            else
            {
                String fatto_io = "";
                switch (luogo)
                {
                    case LuogoEsecuzioneVaccino.InOffice:
                        if (EseguitoInAsl.Value)
                            fatto_io = "D";
                        else
                            fatto_io = "A";
                        break;
                    case LuogoEsecuzioneVaccino.Domicilio:
                        if (EseguitoInAsl.Value)
                            fatto_io = "E";
                        else
                            fatto_io = "B";
                        break;
                    case LuogoEsecuzioneVaccino.Rsa:
                        if (EseguitoInAsl.Value)
                            fatto_io = "F";
                        else
                            fatto_io = "C";
                        break;
                }

                return fatto_io;
            }
        }

        public static KeyValuePair<LuogoEsecuzioneVaccino?, bool?> StringToLuogoEsecuzioneVaccino(String fattoIo)
        {
            LuogoEsecuzioneVaccino? luogo_v;
            luogo_v = null;
            // The flag starts false, not null, so the returned Value is never null even though its
            // type allows it.
            bool? in_asl = false;
            // Null or empty text returns at once with a null place and false.
            if (string.IsNullOrEmpty(fattoIo))
                return new KeyValuePair<LuogoEsecuzioneVaccino?, bool?>(luogo_v, in_asl);
            else
            {
                // Upper-casing makes "e" decode like "E", to Domicilio and true. Unknown text
                // returns a null place with false, which LuogoEsecuzioneVaccinoToString encodes
                // back as null rather than as the original text.
                switch (fattoIo.ToUpper())
                {
                    case "A":
                        luogo_v = LuogoEsecuzioneVaccino.InOffice;
                        in_asl = false;
                        break;
                    case "B":
                        luogo_v = LuogoEsecuzioneVaccino.Domicilio;
                        in_asl = false;
                        break;
                    case "C":
                        luogo_v = LuogoEsecuzioneVaccino.Rsa;
                        in_asl = false;
                        break;
                    case "D":
                        luogo_v = LuogoEsecuzioneVaccino.InOffice;
                        in_asl = true;
                        break;
                    case "E":
                        luogo_v = LuogoEsecuzioneVaccino.Domicilio;
                        in_asl = true;
                        break;
                    case "F":
                        luogo_v = LuogoEsecuzioneVaccino.Rsa;
                        in_asl = true;
                        break;
                }
                return new KeyValuePair<LuogoEsecuzioneVaccino?, bool?>(luogo_v, in_asl);
            }
        }

        /// <summary>
        /// Eighteen values map to one character each. The codes are not ordered by interval:
        /// Giorni_ogni_30 is "3" and Giorni_ogni_15 is "5". "C" belongs to Esaurimento_Confezioni,
        /// not to Continuativa, which is "T". A value without a case returns null.
        /// </summary>
        public static string TipoDurataTerapiaToString(TipoDurataTerapia durata)
        {
            string codice_durata = null;
            switch (durata)
            {
                case TipoDurataTerapia.Giorni_tutti:
                    codice_durata = "G";
                    break;
                case TipoDurataTerapia.Giorni_altro:
                    codice_durata = "1";
                    break;
                case TipoDurataTerapia.Giorni_ogni_2:
                    codice_durata = "2";
                    break;
                case TipoDurataTerapia.Giorni_ogni_30:
                    codice_durata = "3";
                    break;
                case TipoDurataTerapia.Giorni_ogni_15:
                    codice_durata = "5";
                    break;
                case TipoDurataTerapia.Giorni_ogni_7:
                    codice_durata = "7";
                    break;
                case TipoDurataTerapia.Continuativa:
                    codice_durata = "T";
                    break;
                case TipoDurataTerapia.Continuativa_ogni_2:
                    codice_durata = "A";
                    break;
                case TipoDurataTerapia.Continuativa_ogni_7:
                    codice_durata = "B";
                    break;
                case TipoDurataTerapia.Continuativa_ogni_15:
                    codice_durata = "D";
                    break;
                case TipoDurataTerapia.Continuativa_ogni_30:
                    codice_durata = "E";
                    break;
                case TipoDurataTerapia.Continuativa_altro:
                    codice_durata = "F";
                    break;
                case TipoDurataTerapia.Esaurimento_Confezioni:
                    codice_durata = "C";
                    break;
                case TipoDurataTerapia.Esaurimento_Confezioni_ogni_2:
                    codice_durata = "H";
                    break;
                case TipoDurataTerapia.Esaurimento_Confezioni_ogni_7:
                    codice_durata = "I";
                    break;
                case TipoDurataTerapia.Esaurimento_Confezioni_ogni_15:
                    codice_durata = "L";
                    break;
                case TipoDurataTerapia.Esaurimento_Confezioni_ogni_30:
                    codice_durata = "M";
                    break;
                case TipoDurataTerapia.Esaurimento_Confezioni_altro:
                    codice_durata = "N";
                    break;
            }
            return codice_durata;
        }

        /// <summary>
        /// Mirror of TipoDurataTerapiaToString over the same eighteen codes. Matching is
        /// case-sensitive, so "E" gives Continuativa_ogni_30 while "e" gives null, as does any
        /// unknown code. Null or empty input returns null before the switch.
        /// </summary>
        public static TipoDurataTerapia? StringToTipoDurataTerapia(string tipo_durata)
        {
            if (string.IsNullOrEmpty(tipo_durata))
                return null;
            TipoDurataTerapia? durata;
            durata = null;
            switch (tipo_durata)
            {
                case "G":
                    durata = TipoDurataTerapia.Giorni_tutti;
                    break;
                case "1":
                    durata = TipoDurataTerapia.Giorni_altro;
                    break;
                case "2":
                    durata = TipoDurataTerapia.Giorni_ogni_2;
                    break;
                case "3":
                    durata = TipoDurataTerapia.Giorni_ogni_30;
                    break;
                case "5":
                    durata = TipoDurataTerapia.Giorni_ogni_15;
                    break;
                case "7":
                    durata = TipoDurataTerapia.Giorni_ogni_7;
                    break;
                case "T":
                    durata = TipoDurataTerapia.Continuativa;
                    break;
                case "A":
                    durata = TipoDurataTerapia.Continuativa_ogni_2;
                    break;
                case "B":
                    durata = TipoDurataTerapia.Continuativa_ogni_7;
                    break;
                case "D":
                    durata = TipoDurataTerapia.Continuativa_ogni_15;
                    break;
                case "E":
                    durata = TipoDurataTerapia.Continuativa_ogni_30;
                    break;
                case "F":
                    durata = TipoDurataTerapia.Continuativa_altro;
                    break;
                case "C":
                    durata = TipoDurataTerapia.Esaurimento_Confezioni;
                    break;
                case "H":
                    durata = TipoDurataTerapia.Esaurimento_Confezioni_ogni_2;
                    break;
                case "I":
                    durata = TipoDurataTerapia.Esaurimento_Confezioni_ogni_7;
                    break;
                case "L":
                    durata = TipoDurataTerapia.Esaurimento_Confezioni_ogni_15;
                    break;
                case "M":
                    durata = TipoDurataTerapia.Esaurimento_Confezioni_ogni_30;
                    break;
                case "N":
                    durata = TipoDurataTerapia.Esaurimento_Confezioni_altro;
                    break;
            }
            return durata;
        }

        /// <summary>
        /// Writes each character's numeric code as at least two hex digits, then upper-cases the
        /// whole result, so "AB" becomes "4142". Two digits is only a minimum: a character above
        /// 0xFF adds three or four digits, and the output is then not twice the input length. Null
        /// input makes the foreach throw, and the catch turns that into an empty string.
        /// </summary>
        public static string ConvertToHex(String asciiString)
        {
            String hex = "";
            try
            {
                foreach (char c in asciiString)
                {
                    // The int is printed and parsed back as UInt32, which yields the same number
                    // as the character code.
                    int tmp = c;
                    hex += String.Format("{0:x2}", System.Convert.ToUInt32(tmp.ToString()));
                }
            }
            catch
            {
                return string.Empty;
            }
            return hex.ToUpper();
        }

        /// <summary>
        /// Reads the text two characters at a time as a base-16 number and appends that code as a
        /// character, so "4142" gives "AB" and an empty input gives an empty string. Nothing is
        /// caught here: an odd length makes Substring throw ArgumentOutOfRangeException on the last
        /// single character, a non-hex pair makes ToUInt32 throw FormatException, and null throws
        /// on Length.
        /// </summary>
        public static string ConvertHexToString(String HexValue)
        {
            String StrValue = "";
            while (HexValue.Length > 0)
            {
                StrValue += System.Convert.ToChar(System.Convert.ToUInt32(HexValue.Substring(0, 2), 16)).ToString();
                HexValue = HexValue.Substring(2, HexValue.Length - 2);
            }
            return StrValue;
        }

        /// <summary>
        /// The case is mixed: Dato and Immagine give lowercase "d" and "i", but Blob gives
        /// uppercase "X". An unlisted value returns null.
        /// </summary>
        public static string ConvertTipoAllegato(TipoAllegato tipo)
        {
            string tabella = null;
            switch (tipo)
            {
                case TipoAllegato.Dato:
                    tabella = "d";
                    break;
                case TipoAllegato.Immagine:
                    tabella = "i";
                    break;
                case TipoAllegato.Blob:
                    tabella = "X";
                    break;
            }
            return tabella;
        }

        /// <summary>
        /// Case-sensitive inverse, so "x" or "D" returns null, like any unknown or null text.
        /// </summary>
        public static TipoAllegato? ConvertTipoAllegato(string tabella)
        {
            TipoAllegato? tipo;
            tipo = null;
            switch (tabella)
            {
                case "d":
                    tipo = TipoAllegato.Dato;
                    break;
                case "i":
                    tipo = TipoAllegato.Immagine;
                    break;
                case "X":
                    tipo = TipoAllegato.Blob;
                    break;
            }
            return tipo;
        }

        /// <summary>
        /// Upper-cases the input first, so "acc" and "Acc" both give ACC. Null or empty input
        /// returns null before the switch, and any other text returns null after it.
        /// </summary>
        public static TipoImpegnativa? ConvertTipoImpegnativa(String tipo_operaz)
        {
            if (string.IsNullOrEmpty(tipo_operaz))
                return null;
            TipoImpegnativa? tipo_impegnativa;
            tipo_impegnativa = null;
            switch (tipo_operaz.ToUpper())
            {
                case "ACC":
                    tipo_impegnativa = TipoImpegnativa.ACC;
                    break;
                case "TER":
                    tipo_impegnativa = TipoImpegnativa.TER;
                    break;
                case "RIA":
                    tipo_impegnativa = TipoImpegnativa.RIA;
                    break;
            }
            return tipo_impegnativa;
        }

        /// <summary>
        /// Emits the three codes in uppercase, which ConvertTipoImpegnativa(string) reads back;
        /// null or an unlisted value returns null.
        /// </summary>
        public static string ConvertTipoImpegnativa(TipoImpegnativa? tipo_operaz)
        {
            if (tipo_operaz == null)
                return null;
            string tipo_impegnativa = null;
            switch (tipo_operaz)
            {
                case TipoImpegnativa.ACC:
                    tipo_impegnativa = "ACC";
                    break;
                case TipoImpegnativa.TER:
                    tipo_impegnativa = "TER";
                    break;
                case TipoImpegnativa.RIA:
                    tipo_impegnativa = "RIA";
                    break;
            }
            return tipo_impegnativa;
        }

        /// <summary>
        /// Seven letters name a state; every other input, including null, empty and lowercase text,
        /// falls to NonRevocato, so an unknown code reads the same as not revoked.
        /// </summary>
        public static StatoAffiliazione ConvertStatoRevoca(string revoca_o_sosp)
        {
            switch (revoca_o_sosp)
            {
                case "R":
                    return StatoAffiliazione.Revocato;
                case "S":
                    return StatoAffiliazione.Scadenza;
                case "A":
                    return StatoAffiliazione.Altro;
                case "Q":
                    return StatoAffiliazione.Ultraquattordicenne;
                case "T":
                    return StatoAffiliazione.Trasferito;
                case "M":
                    return StatoAffiliazione.Militare;
                case "D":
                    return StatoAffiliazione.Deceduto;
                default:
                    return StatoAffiliazione.NonRevocato;
            }
        }

        /// <summary>
        /// NonRevocato has no letter and returns null; fed back into ConvertStatoRevoca(string),
        /// null gives NonRevocato again, so that value still round-trips.
        /// </summary>
        public static string ConvertStatoRevoca(StatoAffiliazione s)
        {
            switch (s)
            {
                case StatoAffiliazione.Scadenza:
                    return ("S");
                case StatoAffiliazione.Revocato:
                    return ("R");
                case StatoAffiliazione.Altro:
                    return ("A");
                case StatoAffiliazione.Ultraquattordicenne:
                    return ("Q");
                case StatoAffiliazione.Trasferito:
                    return ("T");
                case StatoAffiliazione.Militare:
                    return ("M");
                case StatoAffiliazione.Deceduto:
                    return ("D");
                default:
                    return null;
            }
        }

        public static string ConvertConvenzione(Convenzione? c)
        {
            // Four values map to S, E, L and A; null or a value without a case leaves the switch
            // and reaches the null return.
            switch (c)
            {
                case Convenzione.SSN:
                    return "S";
                case Convenzione.Speciali:
                    return "E";
                case Convenzione.Libera_Professione:
                    return "L";
                case Convenzione.Altro:
                    return "A";
            }
            return null;
        }

        public static Convenzione? ConvertConvenzione(string s)
        {
            // Exact, case-sensitive inverse; null, lowercase or unknown text returns null.
            switch (s)
            {
                case "S":
                    return Convenzione.SSN;
                case "E":
                    return Convenzione.Speciali;
                case "L":
                    return Convenzione.Libera_Professione;
                case "A":
                    return Convenzione.Altro;
            }
            return null;
        }

        public static string GetPrefissoRegione(String codiceRegione)
        {
            string prefisso = "";
            // A string switch needs constant case labels, so the Regione members used here are
            // string constants. The two-letter prefixes do not follow the region names, so each
            // one must be looked up here. Null or an unmatched code returns an empty string, not
            // null.
            switch (codiceRegione)
            {
                case Regione.ABRUZZO:
                    prefisso = "IZ";
                    break;
                case Regione.BASILICATA:
                    prefisso = "NB";
                    break;
                case Regione.BOLZANO:
                    prefisso = "CB";
                    break;
                case Regione.CAMPANIA:
                    prefisso = "CC";
                    break;
                case Regione.EMILIA_ROMAGNA:
                    prefisso = "IS";
                    break;
                case Regione.FRIULI_VENEZIA_GIULIA:
                    prefisso = "FV";
                    break;
                case Regione.LAZIO:
                    prefisso = "LA";
                    break;
                case Regione.LIGURIA:
                    prefisso = "IL";
                    break;
                case Regione.LOMBARDIA:
                    prefisso = "LS";
                    break;
                case Regione.MARCHE:
                    prefisso = "CM";
                    break;
                case Regione.MOLISE:
                    prefisso = "CL";
                    break;
                case Regione.PIEMONTE:
                    prefisso = "CP";
                    break;
                case Regione.PUGLIA:
                    prefisso = "PU";
                    break;
                case Regione.SARDEGNA:
                    prefisso = "SA";
                    break;
                case Regione.SICILIA:
                    prefisso = "NS";
                    break;
                case Regione.TOSCANA:
                    prefisso = "CT";
                    break;
                case Regione.TRENTO:
                    prefisso = "IA";
                    break;
                case Regione.UMBRIA:
                    prefisso = "IU";
                    break;
                case Regione.VALDAOSTA:
                    prefisso = "VD";
                    break;
                case Regione.VENETO:
                    prefisso = "CV";
                    break;
            }
            return prefisso;
        }
    }
}
