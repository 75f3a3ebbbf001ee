/*
 * Converts one XML export into a list of PazienteMW objects, each carrying the clinical records
 * linked to it. ToPazienteMW first decodes every PAZIENTE node into a dictionary keyed by its
 * io_id_paziente attribute. It then walks nine record sections (Esenzione, Problema, Accertamento,
 * Terapia, MisurePressione, Allergia, Certificato, Vaccino, PPIP), decoding each node with its own
 * Decode method and appending the result to the patient whose id matches. The decoders share one
 * pattern: report io_id_paziente through an out parameter, copy only the child elements that
 * exist, and parse dates with the shared yyyy-MM-dd pattern and the static it-IT culture.
 * Indirizzo, which DecodePaziente fills for residence and domicile, also offers a validity check.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

namespace Beans
{
    public static class MWConvert
    {
        /// <summary>
        /// Exact pattern every date element must match: four-digit year, two-digit month and
        /// two-digit day, separated by literal dashes. Text with a single-digit month or day, or
        /// any other layout, makes ParseExact throw FormatException.
        /// </summary>
        private const String MW_FORMAT_TEMPLATE = "yyyy-MM-dd";

        /// <summary>
        /// Returns null rather than an empty list when the document has no PAZIENTE nodes, or when
        /// none of them yields both an object and a non-empty id. Otherwise it returns one entry
        /// per distinct patient id. Patients must be decoded before any record section, because
        /// records are attached by looking up the dictionary. A record whose id matches no decoded
        /// patient is dropped without notice. Malformed XML, an unparsable date or a bad quantity
        /// propagates as an exception, so no partial result is ever returned.
        /// </summary>
        public static List<PazienteMW> ToPazienteMW(String xml)
        {
            // Maps io_id_paziente to its patient object; this id is the only link between the
            // PAZIENTE section and the record sections that follow.
            Dictionary<String, PazienteMW> dict = new Dictionary<string, PazienteMW>();
            
                XmlDocument doc = new XmlDocument();
                // With no resolver, references to external resources such as an external DTD or
                // external entities are not fetched while the string is loaded.
                doc.XmlResolver = null;
                // Throws XmlException if the string is not well-formed XML; the exception is not
                // caught here and reaches the caller.
                doc.LoadXml(xml);
                // The leading // lets Cartella_Completa sit at any depth in the document. Only
                // PAZIENTE children of its Elenco_pazienti child are selected. Every record
                // section below uses the same root/section/item path shape.
                XmlNodeList pazienti = doc.SelectNodes("//Cartella_Completa/Elenco_pazienti/PAZIENTE");
                if (pazienti == null) return null;
                // Count is tested after null, so an export whose Elenco_pazienti is present but
                // empty also yields null.
                if (pazienti.Count == 0) return null;

                foreach (XmlNode nodo in pazienti)
                {
                    String pazid = null; 
                    // DecodePaziente returns the id separately through the out parameter, and that
                    // value, not anything on the returned object, is what keys the dictionary.
                    PazienteMW paziente = DecodePaziente(nodo, out pazid);
                    // fallimento decodifica paziente
                    if (paziente == null) continue;

                    // paziente senza id: non puo' essere associato alle prestazioni
                    if (String.IsNullOrEmpty(pazid)) continue;

                    // Dictionary.Add throws ArgumentException when two PAZIENTE nodes share the
                    // same io_id_paziente. That exception ends the whole conversion.
                    dict.Add(pazid, paziente);
                }

                // dictionary e' vuoto se nessuno dei pazienti e' stato decoficato correttamente
                if (dict.Count == 0) return null;

                // prestazioni tipo esenzione ////////////////////////////////////////////////////
                XmlNodeList esenzioni = doc.SelectNodes("//Cartella_Completa/Elenco_esenzioni/ESENZIONE");
                // Each section is optional: if it is absent or empty the loop does nothing, and
                // patients keep a null list for that record kind.
                if (esenzioni != null)
                {
                    foreach (XmlNode nodo in esenzioni)
                    {
                        String pazid = null;
                        Esenzione esenzione = DecodeEsenzione(nodo, out pazid);
                        // Unlike the other sections, this test also checks for a null result.
                        // DecodeEsenzione returns null when the id is present but CODICE_ESENZIONE
                        // is missing.
                        if (String.IsNullOrEmpty(pazid) || esenzione == null) continue;

                        // An Esenzione whose id is not among the decoded patients is skipped; the
                        // same lookup rule applies in every section below.
                        if (dict.ContainsKey(pazid))
                        {
                            PazienteMW wPaz = dict[pazid];
                            // Lists are created on first use. A patient with no records of a kind
                            // keeps null, not an empty list, for that property, so consumers must
                            // allow for null.
                            if (wPaz.Esenzioni == null) wPaz.Esenzioni = new List<Esenzione>();
                            wPaz.Esenzioni.Add(esenzione);
                        }
                    }
                }

                // prestazioni tipo problema //////////////////////////////////////////////////
                XmlNodeList problemi = doc.SelectNodes("//Cartella_Completa/Elenco_problemi/PROBLEMA");
                if (problemi != null)
                {
                    foreach (XmlNode nodo in problemi)
                    {
                        String pazid = null;
                        Problema problema = DecodeProblema(nodo, out pazid);
                        // DecodeProblema returns null only when the id is empty, so testing the id
                        // alone keeps nulls out of Problemi. The same holds for every later
                        // section, whose decoders also return null only on a missing id.
                        if (String.IsNullOrEmpty(pazid)) continue;

                        if (dict.ContainsKey(pazid))
                        {
                            PazienteMW wPaz = dict[pazid];
                            if (wPaz.Problemi == null) wPaz.Problemi = new List<Problema>();
                            wPaz.Problemi.Add(problema);
                        }
                    }
                }

                // prestazioni tipo accertamento //////////////////////////////////////////////////
                XmlNodeList accertamenti = doc.SelectNodes("//Cartella_Completa/Elenco_prescrizioni_accertamenti/PRESCRIZIONE_ACCERTAMENTO");
                if (accertamenti != null)
                {
                    foreach (XmlNode nodo in accertamenti)
                    {
                        String pazid = null;
                        // Once the id is present an Accertamento is always attached, even if every
                        // child element is missing and all its fields stay at their defaults.
                        Accertamento accertamento = DecodeAccertamento(nodo, out pazid);
                        if (String.IsNullOrEmpty(pazid)) continue;

                        if (dict.ContainsKey(pazid))
                        {
                            PazienteMW wPaz = dict[pazid];
                            if (wPaz.Accertamenti == null) wPaz.Accertamenti = new List<Accertamento>();
                            wPaz.Accertamenti.Add(accertamento);
                        }
                    }
                }

                // prestazioni tipo terapia ////////////////////////////////////////////////////
                XmlNodeList terapie = doc.SelectNodes("//Cartella_Completa/Elenco_prescrizioni_farmaci/PRESCRIZIONE_FARMACO");
                if (terapie != null)
                {
                    foreach (XmlNode nodo in terapie)
                    {
                        String pazid = null;
                        // Besides date errors, DecodeTerapia can throw on the quantita element,
                        // which aborts the whole conversion.
                        Terapia terapia = DecodeTerapia(nodo, out pazid);
                        if (String.IsNullOrEmpty(pazid)) continue;

                        if (dict.ContainsKey(pazid))
                        {
                            PazienteMW wPaz = dict[pazid];
                            if (wPaz.Terapie == null) wPaz.Terapie = new List<Terapia>();
                            wPaz.Terapie.Add(terapia);
                        }
                    }
                }

                // prestazioni tipo pressione //////////////////////////////////////////////////
                XmlNodeList pressioni = doc.SelectNodes("//Cartella_Completa/Elenco_misure_pressione/PRESSIONE");
                if (pressioni != null)
                {
                    foreach (XmlNode nodo in pressioni)
                    {
                        String pazid = null;
                        // A MisurePressione without a usable date element keeps its default
                        // DataEsecuzione and is still attached.
                        MisurePressione pressione = DecodePressione(nodo, out pazid);
                        if (String.IsNullOrEmpty(pazid)) continue;

                        if (dict.ContainsKey(pazid))
                        {
                            PazienteMW wPaz = dict[pazid];
                            if (wPaz.Pressioni == null) wPaz.Pressioni = new List<MisurePressione>();
                            wPaz.Pressioni.Add(pressione);
                        }
                    }
                }

                // prestazioni tipo intolleranza farmaco //////////////////////////////////////////////////
                XmlNodeList intolleranze = doc.SelectNodes("//Cartella_Completa/Elenco_intolleranze_da_farmaco/INTOLLERANZA_DA_FARMACO");
                if (intolleranze != null)
                {
                    foreach (XmlNode nodo in intolleranze)
                    {
                        String pazid = null;
                        // Intolerance records land in the Allergie list, each with Tipo already
                        // set to INTOLLERANZA by DecodeIntolleranza.
                        Allergia intolleranza = DecodeIntolleranza(nodo, out pazid);
                        if (String.IsNullOrEmpty(pazid)) continue;

                        if (dict.ContainsKey(pazid))
                        {
                            PazienteMW wPaz = dict[pazid];
                            if (wPaz.Allergie == null) wPaz.Allergie = new List<Allergia>();
                            wPaz.Allergie.Add(intolleranza);
                        }
                    }
                }

                // prestazioni tipo certificato //////////////////////////////////////////////////
                XmlNodeList certificati = doc.SelectNodes("//Cartella_Completa/Elenco_certificati/CERTIFICATO");
                if (certificati != null)
                {
                    foreach (XmlNode nodo in certificati)
                    {
                        String pazid = null;
                        Certificato certificato = DecodeCertificato(nodo, out pazid);
                        if (String.IsNullOrEmpty(pazid)) continue;

                        if (dict.ContainsKey(pazid))
                        {
                            PazienteMW wPaz = dict[pazid];
                            if (wPaz.Certificati == null) wPaz.Certificati = new List<Certificato>();
                            wPaz.Certificati.Add(certificato);
                        }
                    }
                }

                // prestazioni tipo vaccino //////////////////////////////////////////////////
                XmlNodeList vaccini = doc.SelectNodes("//Cartella_Completa/Elenco_vaccini/VACCINO");
                if (vaccini != null)
                {
                    foreach (XmlNode nodo in vaccini)
                    {
                        String pazid = null;
                        // DecodeVaccino throws NullReferenceException if a CODICE_VACCINO element
                        // lacks its tipo_codice or codice attribute, which aborts the whole
                        // conversion.
                        Vaccino vaccino = DecodeVaccino(nodo, out pazid);
                        if (String.IsNullOrEmpty(pazid)) continue;

                        if (dict.ContainsKey(pazid))
                        {
                            PazienteMW wPaz = dict[pazid];
                            if (wPaz.Vaccini == null) wPaz.Vaccini = new List<Vaccino>();
                            wPaz.Vaccini.Add(vaccino);
                        }
                    }
                }

                // prestazioni tipo prestazioni incentivanti //////////////////////////////////////////////////
                XmlNodeList prestazioni = doc.SelectNodes("//Cartella_Completa/Elenco_prestazioni_incentivanti/PRESTAZIONE_INCENTIVANTE");
                if (prestazioni != null)
                {
                    foreach (XmlNode nodo in prestazioni)
                    {
                        String pazid = null;
                        // Each PPIP may carry a TipoDiagnosi or Tipologia chosen in DecodePpip
                        // from codice_mw_tipo_pip and the code.
                        PPIP prestazione = DecodePpip(nodo, out pazid);
                        if (String.IsNullOrEmpty(pazid)) continue;

                        if (dict.ContainsKey(pazid))
                        {
                            PazienteMW wPaz = dict[pazid];
                            if (wPaz.PrestazioniIncentivanti == null) wPaz.PrestazioniIncentivanti = new List<PPIP>();
                            wPaz.PrestazioniIncentivanti.Add(prestazione);
                        }
                    }
                }

            // Built from the dictionary values, so the list holds exactly one object per distinct
            // id, records included.
            return new List<PazienteMW>(dict.Values);
        }

        /// <summary>
        /// Builds a PPIP from a PRESTAZIONE_INCENTIVANTE node, returning null only when
        /// io_id_paziente is absent or empty. The codice_mw_tipo_pip text is used only to choose
        /// flags and is not stored. "R" sets TipoDiagnosi, while "P" sets Tipologia only for the
        /// two codes checked below. Any other type or code leaves both at their defaults.
        /// </summary>
        private static PPIP DecodePpip(XmlNode nodo, out String pazid)
        {
            // The ?. operator turns a missing attribute into null instead of an exception; callers
            // treat null and empty alike.
            pazid = nodo.Attributes["io_id_paziente"]?.Value;
            // se l'id paziente non c'e', la prestazione e' orfana
            if (String.IsNullOrEmpty(pazid)) return null;

            // The object is created only after the id check, so a node without an id has none of
            // its children read.
            PPIP prestazione = new PPIP();
            // data esecuzione
            if (nodo.SelectSingleNode("data_esecuzione") != null)
            {
                String data = nodo.SelectSingleNode("data_esecuzione").InnerText;
                // An empty element leaves DataEffettuazione unset. Non-empty text not in the
                // yyyy-MM-dd form throws FormatException.
                if (!String.IsNullOrEmpty(data)) prestazione.DataEffettuazione = DateTime.ParseExact(data, MW_FORMAT_TEMPLATE, theCultureInfo);
            }

            // codice mw
            if (nodo.SelectSingleNode("codice_mw_pip") != null)
                prestazione.Codice = nodo.SelectSingleNode("codice_mw_pip").InnerText;

            // tipo ppip
            String codMwTipoPip = null;
            // Kept in a local only, because it serves solely to pick the flags below.
            if (nodo.SelectSingleNode("codice_mw_tipo_pip") != null)
                codMwTipoPip = nodo.SelectSingleNode("codice_mw_tipo_pip").InnerText;

            // descrizione ppip
            if (nodo.SelectSingleNode("nome_prestazione") != null)
                prestazione.Descrizione = nodo.SelectSingleNode("nome_prestazione").InnerText;

            // Exact, case-sensitive comparison: "r", or "R" surrounded by spaces, does not match.
            if ("R".Equals(codMwTipoPip))
            {
                prestazione.TipoDiagnosi = TipoDiagnosi.DiagnosiAccertata;
            }

            if ("P".Equals(codMwTipoPip))
            {
                // Codice is read from codice_mw_pip above, so this step must stay after that read.
                // With type "P", code "0000024" gives Adi and "0000023" gives Adp. Any other code
                // under "P" leaves Tipologia unset.
                if("0000024".Equals(prestazione.Codice))
                    prestazione.Tipologia = Tipologia.Adi;

                if("0000023".Equals(prestazione.Codice))
                    prestazione.Tipologia = Tipologia.Adp;
            }

            return prestazione;
        }

        /// <summary>
        /// Follows the same id rule as the other decoders: a missing id returns null. The execution
        /// date and the expiry date are parsed independently, and either may be absent or empty.
        /// </summary>
        private static Vaccino DecodeVaccino(XmlNode nodo, out String pazid)
        {
            pazid = nodo.Attributes["io_id_paziente"]?.Value;
            // se l'id paziente non c'e', la prestazione e' orfana
            if (String.IsNullOrEmpty(pazid)) return null;

            Vaccino vaccino = new Vaccino();
            // data
            if (nodo.SelectSingleNode("data_esecuzione") != null)
            {
                String data = nodo.SelectSingleNode("data_esecuzione").InnerText;
                if (!String.IsNullOrEmpty(data)) vaccino.DataEsecuzione = DateTime.ParseExact(data, MW_FORMAT_TEMPLATE, theCultureInfo);
            }

            // codice vaccino
            if (nodo.SelectSingleNode("CODICE_VACCINO") != null)
            {
                // Both attributes must exist on CODICE_VACCINO: indexing a missing attribute gives
                // null, and .Value then throws NullReferenceException. tipo_codice goes to
                // CodiceCodifa and codice to CodiceVaccino.
                vaccino.CodiceCodifa = nodo.SelectSingleNode("CODICE_VACCINO").Attributes["tipo_codice"].Value;
                vaccino.CodiceVaccino = nodo.SelectSingleNode("CODICE_VACCINO").Attributes["codice"].Value;
            }

            // nome
            if (nodo.SelectSingleNode("nome_vaccino") != null)
                vaccino.Nome = nodo.SelectSingleNode("nome_vaccino").InnerText;

            // note
            if (nodo.SelectSingleNode("breve_nota_vaccino") != null)
                vaccino.Note = nodo.SelectSingleNode("breve_nota_vaccino").InnerText;

            // Parsed like the execution date; an empty element leaves DataScadenza unset.
            if (nodo.SelectSingleNode("data_scadenza") != null)
            {
                String data = nodo.SelectSingleNode("data_scadenza").InnerText;
                if (!String.IsNullOrEmpty(data)) vaccino.DataScadenza = DateTime.ParseExact(data, MW_FORMAT_TEMPLATE, theCultureInfo);
            }

            return vaccino;
        }

        /// <summary>
        /// Copies the registration date, name and text of a CERTIFICATO node, or returns null when
        /// the id is missing.
        /// </summary>
        private static Certificato DecodeCertificato(XmlNode nodo, out String pazid)
        {
            pazid = nodo.Attributes["io_id_paziente"]?.Value;
            // se l'id paziente non c'e', la prestazione e' orfana
            if (String.IsNullOrEmpty(pazid)) return null;

            Certificato certificato = new Certificato();
            if (nodo.SelectSingleNode("data_registrazione") != null)
            {
                String data = nodo.SelectSingleNode("data_registrazione").InnerText;
                if (!String.IsNullOrEmpty(data)) certificato.DataRegistrazione = DateTime.ParseExact(data, MW_FORMAT_TEMPLATE, theCultureInfo);
            }

            if (nodo.SelectSingleNode("nome_certificato") != null)
                certificato.Nome = nodo.SelectSingleNode("nome_certificato").InnerText;

            // InnerText flattens any markup inside testo_certificato into its concatenated text.
            if (nodo.SelectSingleNode("testo_certificato") != null)
                certificato.Testo = nodo.SelectSingleNode("testo_certificato").InnerText;

            return certificato;
        }

        /// <summary>
        /// Builds an Allergia from an INTOLLERANZA_DA_FARMACO node, or returns null when the id is
        /// missing.
        /// </summary>
        private static Allergia DecodeIntolleranza(XmlNode nodo, out String pazid)
        {
            pazid = nodo.Attributes["io_id_paziente"]?.Value;
            // se l'id paziente non c'e', la prestazione e' orfana
            if (String.IsNullOrEmpty(pazid)) return null;

            // Every node of this section gets TipoCodice.AIC and Tipo INTOLLERANZA. The fields
            // below map codice_atc to Codice, nome_intolleranza to Nome and
            // breve_nota_intolleranza to Reazione.
            Allergia intolleranza = new Allergia(TipoCodice.AIC);
            intolleranza.Tipo = TipoAllergia.INTOLLERANZA;
            if (nodo.SelectSingleNode("data_registrazione") != null)
            {
                String data = nodo.SelectSingleNode("data_registrazione").InnerText;
                if (!String.IsNullOrEmpty(data)) intolleranza.DataRegistrazione = DateTime.ParseExact(data, MW_FORMAT_TEMPLATE, theCultureInfo);
            }

            // codice
            if (nodo.SelectSingleNode("codice_atc") != null)
                intolleranza.Codice = nodo.SelectSingleNode("codice_atc").InnerText;

            // nome
            if (nodo.SelectSingleNode("nome_intolleranza") != null)
                intolleranza.Nome = nodo.SelectSingleNode("nome_intolleranza").InnerText;

            // note
            if (nodo.SelectSingleNode("breve_nota_intolleranza") != null)
                intolleranza.Reazione = nodo.SelectSingleNode("breve_nota_intolleranza").InnerText;

            return intolleranza;
        }

        /// <summary>
        /// Pressure and heart-rate values are copied as raw strings with no numeric parsing, so any
        /// text, numeric or not, passes through unchanged.
        /// </summary>
        private static MisurePressione DecodePressione(XmlNode nodo, out String pazid)
        {
            pazid = nodo.Attributes["io_id_paziente"]?.Value;
            // se l'id paziente non c'e', la prestazione e' orfana
            if (String.IsNullOrEmpty(pazid)) return null;

            MisurePressione pressione = new MisurePressione();
            String data = null;
            if (nodo.SelectSingleNode("data_esecuzione") != null)
            {
                data = nodo.SelectSingleNode("data_esecuzione").InnerText;
                if (!String.IsNullOrEmpty(data)) pressione.DataEsecuzione = DateTime.ParseExact(data, MW_FORMAT_TEMPLATE, theCultureInfo);
            }

            if (nodo.SelectSingleNode("pressione_minima") != null)
                pressione.Minima = nodo.SelectSingleNode("pressione_minima").InnerText;

            if (nodo.SelectSingleNode("pressione_massima") != null)
                pressione.Massima = nodo.SelectSingleNode("pressione_massima").InnerText;

            if (nodo.SelectSingleNode("frequenza_cardiaca") != null)
                pressione.FrequenzaCardiaca = nodo.SelectSingleNode("frequenza_cardiaca").InnerText;

            if (nodo.SelectSingleNode("breve_nota_pressione") != null)
                pressione.Nota = nodo.SelectSingleNode("breve_nota_pressione").InnerText;

            return pressione;
        }

        /// <summary>
        /// Being public, it can also be called on a single PRESCRIZIONE_FARMACO node outside
        /// ToPazienteMW. Such a caller must handle the null returned for a missing id.
        /// </summary>
        public static Terapia DecodeTerapia(XmlNode nodo, out String pazid)
        {
            pazid = nodo.Attributes["io_id_paziente"]?.Value;
            // se l'id paziente non c'e', la prestazione e' orfana
            if (String.IsNullOrEmpty(pazid)) return null;

            Terapia terapia = new Terapia();
            // data is reused as scratch text for both the prescription date and the quantity.
            String data = null;
            if (nodo.SelectSingleNode("data_prescrizione") != null)
            {
                data = nodo.SelectSingleNode("data_prescrizione").InnerText;
                if (!String.IsNullOrEmpty(data)) terapia.DataPrecrizione = DateTime.ParseExact(data, MW_FORMAT_TEMPLATE, theCultureInfo);
            }

            // nome
            if (nodo.SelectSingleNode("nome_prescrizione") != null)
                terapia.Nome = nodo.SelectSingleNode("nome_prescrizione").InnerText;

            if (nodo.SelectSingleNode("codice_minsan") != null)
                terapia.CodiceMinsan = nodo.SelectSingleNode("codice_minsan").InnerText;

            // codice atc
            if (nodo.SelectSingleNode("codice_atc") != null)
            {
                // ATC stays null unless codice_atc exists. When the element is present, even an
                // empty one creates an ATCcode, here with an empty CodiceAtc.
                terapia.ATC = new ATCcode();
                terapia.ATC.CodiceAtc = nodo.SelectSingleNode("codice_atc").InnerText; 
            }

            // fascia
            if (nodo.SelectSingleNode("farmaco_fascia") != null)
                terapia.Fascia = nodo.SelectSingleNode("farmaco_fascia").InnerText;

            // diagnosi mw
            if (nodo.SelectSingleNode("codice_mw_indotto") != null)
                terapia.CodiceMwIndotto = nodo.SelectSingleNode("codice_mw_indotto").InnerText;

            // quantita
            if (nodo.SelectSingleNode("quantita") != null)
            {
                data = nodo.SelectSingleNode("quantita").InnerText;
                // Convert.ToInt32 parses with the current culture: "2" gives 2. "2.5" or
                // non-numeric text throws FormatException, and values beyond Int32 range throw
                // OverflowException. Either exception aborts the conversion.
                if (!String.IsNullOrEmpty(data)) terapia.Quantita = Convert.ToInt32(data);
            }

            // posologia
            if (nodo.SelectSingleNode("posologia") != null)
                terapia.Posologia = nodo.SelectSingleNode("posologia").InnerText;

            return terapia;
        }

        /// <summary>
        /// Nome comes from io_nome_mittente_accertamento and Risultato from
        /// risultato_valori_normali, while the short result text goes to ValoreBreve. Returns null
        /// when the id is missing.
        /// </summary>
        public static Accertamento DecodeAccertamento(XmlNode nodo, out String pazid)
        {
            pazid = nodo.Attributes["io_id_paziente"]?.Value;
            // se l'id paziente non c'e', la prestazione e' orfana
            if (String.IsNullOrEmpty(pazid)) return null;

            Accertamento accertamento = new Accertamento();

            // nome mittente accertamento
            if (nodo.SelectSingleNode("io_nome_mittente_accertamento") != null)
                accertamento.Nome = nodo.SelectSingleNode("io_nome_mittente_accertamento").InnerText;

            // The request date and the execution date are parsed separately through the same
            // scratch variable, and either may be absent.
            String data = null;
            if (nodo.SelectSingleNode("data_richiesta") != null)
            {
                data = nodo.SelectSingleNode("data_richiesta").InnerText;
                if (!String.IsNullOrEmpty(data)) accertamento.DataRichiesta = DateTime.ParseExact(data, MW_FORMAT_TEMPLATE, theCultureInfo);
            }

            if (nodo.SelectSingleNode("data_esecuzione") != null)
            {
                data = nodo.SelectSingleNode("data_esecuzione").InnerText;
                if (!String.IsNullOrEmpty(data)) accertamento.DataEsecuzione = DateTime.ParseExact(data, MW_FORMAT_TEMPLATE, theCultureInfo);
            }

            if (nodo.SelectSingleNode("risultato_valore_breve") != null)
                accertamento.ValoreBreve = nodo.SelectSingleNode("risultato_valore_breve").InnerText;

            // risultato
            if (nodo.SelectSingleNode("risultato_valori_normali") != null)
                accertamento.Risultato = nodo.SelectSingleNode("risultato_valori_normali").InnerText;


            return accertamento;
        }

        /// <summary>
        /// This is the only decoder with a second null return: a node that has an id but no
        /// CODICE_ESENZIONE yields null, which ToPazienteMW filters out.
        /// </summary>
        public static Esenzione DecodeEsenzione(XmlNode nodo, out String pazid)
        {
            pazid = nodo.Attributes["io_id_paziente"]?.Value;
            // se l'id paziente non c'e', la prestazione e' orfana
            if (String.IsNullOrEmpty(pazid)) return null;

            // Created before the CODICE_ESENZIONE check, so when that check fails the object is
            // simply discarded.
            Esenzione esenzione = new Esenzione();
            if (nodo.SelectSingleNode("CODICE_ESENZIONE") == null) return null;
            // The codice attribute goes to Codice and tipo_codice to Sigla. Both must be present,
            // or .Value throws NullReferenceException.
            esenzione.Codice = nodo.SelectSingleNode("CODICE_ESENZIONE").Attributes["codice"].Value;
            esenzione.Sigla = nodo.SelectSingleNode("CODICE_ESENZIONE").Attributes["tipo_codice"].Value;

            String data = null;
            if (nodo.SelectSingleNode("data_rilascio") != null)
            {
                data = nodo.SelectSingleNode("data_rilascio").InnerText;
                if (!String.IsNullOrEmpty(data)) esenzione.DataRilascio = DateTime.ParseExact(data, MW_FORMAT_TEMPLATE, theCultureInfo);
            }

            if (nodo.SelectSingleNode("data_scadenza") != null)
            {
                data = nodo.SelectSingleNode("data_scadenza").InnerText;
                if (!String.IsNullOrEmpty(data)) esenzione.DataScadenza = DateTime.ParseExact(data, MW_FORMAT_TEMPLATE, theCultureInfo);
            }

            // numero
            if (nodo.SelectSingleNode("numero_esenzione") != null)
                esenzione.Numero = nodo.SelectSingleNode("numero_esenzione").InnerText;

            // nome
            if (nodo.SelectSingleNode("nome_esenzione") != null)
                esenzione.Nome = nodo.SelectSingleNode("nome_esenzione").InnerText;

            // icd9
            if (nodo.SelectSingleNode("codice_icd9_cm") != null)
                esenzione.Icd9 = nodo.SelectSingleNode("codice_icd9_cm").InnerText;

            return esenzione;
        }

        /// <summary>
        /// nome_problema goes to Descrizione, codice_icd9_cm to Icd9, data_inizio is parsed as a
        /// date, and certezza is copied as text without interpretation.
        /// </summary>
        public static Problema DecodeProblema(XmlNode nodo, out String pazid)
        {
            pazid = nodo.Attributes["io_id_paziente"]?.Value;
            // se l'id paziente non c'e', la prestazione e' orfana
            if (String.IsNullOrEmpty(pazid)) return null;

            String data = null;
            Problema problema = new Problema();

            // descrizione
            if (nodo.SelectSingleNode("nome_problema") != null)
                problema.Descrizione = nodo.SelectSingleNode("nome_problema").InnerText;

            // icd9
            if (nodo.SelectSingleNode("codice_icd9_cm") != null)
                problema.Icd9 = nodo.SelectSingleNode("codice_icd9_cm").InnerText;

            if (nodo.SelectSingleNode("data_inizio") != null)
            {
                data = nodo.SelectSingleNode("data_inizio").InnerText;
                if (!String.IsNullOrEmpty(data)) problema.DataInizio = DateTime.ParseExact(data, MW_FORMAT_TEMPLATE, theCultureInfo);
            }

            // flag certezza
            if (nodo.SelectSingleNode("certezza") != null)
                problema.Certezza = nodo.SelectSingleNode("certezza").InnerText;

            return problema;
        }

        /// <summary>
        /// Unlike the record decoders, it does not stop on a missing id and has no path that
        /// returns null. pazid may come back null or empty, and ToPazienteMW discards such
        /// patients. Dates about the physician choice come from the PAZIENTE node itself, personal
        /// data from its PERSONA child, and care-provider data from ASL_DI_ASSISTENZA and MMG.
        /// </summary>
        public static PazienteMW DecodePaziente(XmlNode nodo, out String pazid)
        {
            // The id is read with the same ?. pattern as the record decoders, but nothing here
            // depends on it.
            pazid = nodo.Attributes["io_id_paziente"]?.Value;
            // Every lookup below uses a path relative to this PAZIENTE node (no leading slash), so
            // data from one patient never mixes with another's.
            PazienteMW paziente = new PazienteMW();

            String data = null;
            if (nodo.SelectSingleNode("data_notifica") != null)
            {
            }

            if (nodo.SelectSingleNode("assistito_ssn") != null)
            {
            }

            if (nodo.SelectSingleNode("codice_sanitario") != null)
            {
            }

            if (nodo.SelectSingleNode("privacy_data_consenso") != null)
            {
            }

            if (nodo.SelectSingleNode("privacy_data_revoca") != null)
            {
            }

            // mmg data scelta
            if (nodo.SelectSingleNode("mmg_data_scelta") != null)
            {
                data = nodo.SelectSingleNode("mmg_data_scelta").InnerText;
                // The MMG choice and revocation dates are taken from the PAZIENTE node directly,
                // not from the MMG child.
                if (!String.IsNullOrEmpty(data)) paziente.MmgDataScelta = DateTime.ParseExact(data, MW_FORMAT_TEMPLATE, theCultureInfo);
            }

            // mmg data revoca
            if (nodo.SelectSingleNode("mmg_data_revoca") != null)
            {
                data = nodo.SelectSingleNode("mmg_data_revoca").InnerText;
                if (!String.IsNullOrEmpty(data)) paziente.MmgDataRevoca = DateTime.ParseExact(data, MW_FORMAT_TEMPLATE, theCultureInfo);
            }

            if (nodo.SelectSingleNode("mmg_motivo_revoca") != null)
            {
            }

            if (nodo.SelectSingleNode("note_di_storia_clinica") != null)
            {
            }

            // nodo PAZIENTE
            XmlNode nodoPaziente = nodo.SelectSingleNode("PERSONA");
            // Without a PERSONA child the patient gets no name, tax code, contact, birth or
            // address data.
            if (nodoPaziente != null)
            {
                if (nodoPaziente.SelectSingleNode("cognome") != null)
                    paziente.Cognome = nodoPaziente.SelectSingleNode("cognome").InnerText;

                if (nodoPaziente.SelectSingleNode("nome_persona") != null)
                    paziente.Nome = nodoPaziente.SelectSingleNode("nome_persona").InnerText;

                if (nodoPaziente.SelectSingleNode("codice_fiscale") != null)
                    paziente.CodiceFiscale = nodoPaziente.SelectSingleNode("codice_fiscale").InnerText;

                if (nodoPaziente.SelectSingleNode("sesso") != null)
                {
                    data = nodoPaziente.SelectSingleNode("sesso").InnerText;
                    // Only an exact "F" or "M" is mapped. Any other value, lower case included,
                    // leaves Sesso at its default.
                    if ("F".Equals(data)) paziente.Sesso = Sesso.Femmina;
                    if ("M".Equals(data)) paziente.Sesso = Sesso.Maschio;
                }

                // The hyphen is valid in XML element names, so the plain name test matches the
                // e-mail element.
                if (nodoPaziente.SelectSingleNode("e-mail") != null)
                    paziente.Email = nodoPaziente.SelectSingleNode("e-mail").InnerText;

                if (nodoPaziente.SelectSingleNode("ATTRIBUTI_PERSONA") != null)
                {
                }

                if (nodoPaziente.SelectSingleNode("TELEFONO") != null)
                {
                    // SelectSingleNode takes the first match, so only the first
                    // TELEFONO/numero_telefono is kept and any further numbers are ignored.
                    if (nodoPaziente.SelectSingleNode("TELEFONO/numero_telefono") != null)
                        paziente.Telefono = nodoPaziente.SelectSingleNode("TELEFONO/numero_telefono").InnerText;
                }

                // Birth date, town and province are each optional inside NASCITA.
                if (nodoPaziente.SelectSingleNode("NASCITA") != null)
                {
                    if (nodoPaziente.SelectSingleNode("NASCITA/data_evento") != null)
                    {
                        data = nodoPaziente.SelectSingleNode("NASCITA/data_evento").InnerText;
                        if (!String.IsNullOrEmpty(data)) paziente.DataNascita = DateTime.ParseExact(data, MW_FORMAT_TEMPLATE, theCultureInfo);
                    }

                    if (nodoPaziente.SelectSingleNode("NASCITA/comune") != null)
                        paziente.ComuneNascita = nodoPaziente.SelectSingleNode("NASCITA/comune").InnerText;

                    if (nodoPaziente.SelectSingleNode("NASCITA/sigla_provincia") != null)
                        paziente.ProvinciaNascita = nodoPaziente.SelectSingleNode("NASCITA/sigla_provincia").InnerText;
                }

                // The Indirizzo is created only when RESIDENZA/INDIRIZZO exists; otherwise
                // Residenza is not assigned here.
                if (nodoPaziente.SelectSingleNode("RESIDENZA/INDIRIZZO") != null)
                {
                    Indirizzo indirizzoRes = new Indirizzo();
                    if (nodoPaziente.SelectSingleNode("RESIDENZA/INDIRIZZO/via_piazza") != null)
                        indirizzoRes.Via = nodoPaziente.SelectSingleNode("RESIDENZA/INDIRIZZO/via_piazza").InnerText;

                    if (nodoPaziente.SelectSingleNode("RESIDENZA/INDIRIZZO/numero_civico") != null)
                        indirizzoRes.Numero = nodoPaziente.SelectSingleNode("RESIDENZA/INDIRIZZO/numero_civico").InnerText;

                    // Cap must be read before the comune block, because the Comune receives a copy
                    // of it at the end of that block.
                    if (nodoPaziente.SelectSingleNode("RESIDENZA/INDIRIZZO/cap") != null)
                        indirizzoRes.Cap = nodoPaziente.SelectSingleNode("RESIDENZA/INDIRIZZO/cap").InnerText;

                    // Without a comune element, the Indirizzo keeps the fresh Comune created by
                    // its own field initializer.
                    if (nodoPaziente.SelectSingleNode("RESIDENZA/INDIRIZZO/comune") != null)
                    {
                        Comune wComune = new Comune();
                        wComune.Nome = nodoPaziente.SelectSingleNode("RESIDENZA/INDIRIZZO/comune").InnerText;
                        if (nodoPaziente.SelectSingleNode("RESIDENZA/INDIRIZZO/sigla_provincia") != null)
                        {
                            wComune.Provincia = nodoPaziente.SelectSingleNode("RESIDENZA/INDIRIZZO/sigla_provincia").InnerText;
                            // The province is stored on both the Comune and the Indirizzo, so the
                            // two report the same value.
                            indirizzoRes.Provincia = wComune.Provincia;
                        }

                        if (nodoPaziente.SelectSingleNode("RESIDENZA/INDIRIZZO/codice_comune_istat") != null)
                            wComune.CodiceIstat = nodoPaziente.SelectSingleNode("RESIDENZA/INDIRIZZO/codice_comune_istat").InnerText;
                        // If no cap element was found, this copies null.
                        wComune.Cap = indirizzoRes.Cap;
                        indirizzoRes.Comune = wComune;
                    }

                    paziente.Residenza = indirizzoRes;
                }

                // Same steps as for the residence, applied to DOMICILIO/INDIRIZZO and stored in
                // Domicilio.
                if (nodoPaziente.SelectSingleNode("DOMICILIO/INDIRIZZO") != null)
                {
                    Indirizzo indirizzoDom = new Indirizzo();
                    if (nodoPaziente.SelectSingleNode("DOMICILIO/INDIRIZZO/via_piazza") != null)
                        indirizzoDom.Via = nodoPaziente.SelectSingleNode("DOMICILIO/INDIRIZZO/via_piazza").InnerText;

                    if (nodoPaziente.SelectSingleNode("DOMICILIO/INDIRIZZO/numero_civico") != null)
                        indirizzoDom.Numero = nodoPaziente.SelectSingleNode("DOMICILIO/INDIRIZZO/numero_civico").InnerText;

                    if (nodoPaziente.SelectSingleNode("DOMICILIO/INDIRIZZO/cap") != null)
                        indirizzoDom.Cap = nodoPaziente.SelectSingleNode("DOMICILIO/INDIRIZZO/cap").InnerText;

                    if (nodoPaziente.SelectSingleNode("DOMICILIO/INDIRIZZO/comune") != null)
                    {
                        Comune wComune = new Comune();
                        wComune.Nome = nodoPaziente.SelectSingleNode("DOMICILIO/INDIRIZZO/comune").InnerText;
                        if (nodoPaziente.SelectSingleNode("DOMICILIO/INDIRIZZO/sigla_provincia") != null)
                        {
                            wComune.Provincia = nodoPaziente.SelectSingleNode("DOMICILIO/INDIRIZZO/sigla_provincia").InnerText;
                            indirizzoDom.Provincia = wComune.Provincia;
                        }

                        if (nodoPaziente.SelectSingleNode("DOMICILIO/INDIRIZZO/codice_comune_istat") != null)
                            wComune.CodiceIstat = nodoPaziente.SelectSingleNode("DOMICILIO/INDIRIZZO/codice_comune_istat").InnerText;
                        wComune.Cap = indirizzoDom.Cap;
                        indirizzoDom.Comune = wComune;
                    }

                    paziente.Domicilio = indirizzoDom;
                }
            }

            // nodo DECESSO
            XmlNode nodoDecesso = nodo.SelectSingleNode("DECESSO");
            if (nodoDecesso != null)
            {
            }

            // Nodo ASL di assistenza
            XmlNode nodoAslAssistenza = nodo.SelectSingleNode("ASL_DI_ASSISTENZA");
            if (nodoAslAssistenza != null)
            {
                // Writes into the existing paziente.Assistenza object instead of creating one.
                // PazienteMW must therefore already hold an instance there, or this line throws
                // NullReferenceException.
                if (nodoAslAssistenza.SelectSingleNode("ASL/codice_asl") != null)
                    paziente.Assistenza.Codice = nodoAslAssistenza.SelectSingleNode("ASL/codice_asl").InnerText;

                if (nodoAslAssistenza.SelectSingleNode("ASL/sigla_provincia") != null)
                    paziente.Assistenza.Provincia = nodoAslAssistenza.SelectSingleNode("ASL/sigla_provincia").InnerText;
            }

            // Nodo IDENTIFICATIVO_PRIVATO
            XmlNode nodoIdPrivato = nodo.SelectSingleNode("IDENTIFICATIVO_PRIVATO");
            if (nodoIdPrivato != null)
            {
            }

            // Nodo PERSONA_DI_RIFERIMENTO
            XmlNode nodoPersonaDiRiferimento = nodo.SelectSingleNode("PERSONA_DI_RIFERIMENTO");
            if (nodoPersonaDiRiferimento != null)
            {
            }

            // Nodo ATTRIBUTI_PAZIENTE
            XmlNode nodoAttributoPaziente = nodo.SelectSingleNode("ATTRIBUTI_PAZIENTE");
            if (nodoAttributoPaziente != null)
            {
            }

            // Medico is assigned only when an MMG child exists. Its PERSONA fields are read
            // through paths relative to the MMG node, not from the patient's own PERSONA.
            XmlNode nodoMMG = nodo.SelectSingleNode("MMG");
            if (nodoMMG != null)
            {
                User medico = new User();

                if (nodoMMG.SelectSingleNode("codice_regionale_mmg") != null)
                    medico.CodiceRegionale = nodoMMG.SelectSingleNode("codice_regionale_mmg").InnerText;

                if (nodoMMG.SelectSingleNode("PERSONA/cognome") != null)
                    medico.Cognome = nodoMMG.SelectSingleNode("PERSONA/cognome").InnerText;

                if (nodoMMG.SelectSingleNode("PERSONA/nome_persona") != null)
                    medico.Nome = nodoMMG.SelectSingleNode("PERSONA/nome_persona").InnerText;

                if (nodoMMG.SelectSingleNode("PERSONA/codice_fiscale") != null)
                    medico.CodiceFiscale = nodoMMG.SelectSingleNode("PERSONA/codice_fiscale").InnerText;

                if (nodoMMG.SelectSingleNode("PERSONA/e-mail") != null)
                    medico.Email = nodoMMG.SelectSingleNode("PERSONA/e-mail").InnerText;

                // The ASL code and the region code are each optional inside ASL_DI_CONVENZIONE.
                if (nodoMMG.SelectSingleNode("ASL_DI_CONVENZIONE") != null)
                {

                    if (nodoMMG.SelectSingleNode("ASL_DI_CONVENZIONE/codice_asl") != null)
                        medico.CodiceAsl = nodoMMG.SelectSingleNode("ASL_DI_CONVENZIONE/codice_asl").InnerText;

                    if (nodoMMG.SelectSingleNode("ASL_DI_CONVENZIONE/codice_regione") != null)
                        medico.CodiceRegione = nodoMMG.SelectSingleNode("ASL_DI_CONVENZIONE/codice_regione").InnerText;
                }
                paziente.Medico = medico;
            }
            return paziente;
        }

        /// <summary>
        /// Static field initializers run before any static member is used, so this culture is ready
        /// before any decoder runs even though it is declared last. The true argument lets user
        /// overrides of the it-IT settings apply.
        /// </summary>
        private static IFormatProvider theCultureInfo = new CultureInfo("it-IT", true);
    }

    /// <summary>
    /// Holds via, numero, cap, provincia and a Comune. The setters store values without any checks.
    /// </summary>
    public class Indirizzo : IIndirizzo
    {
        private String via;
        private String numero;

        /// <summary>
        /// Starts with a fresh Comune, so readers and IsValid meet a null Comune only if the setter
        /// assigns null.
        /// </summary>
        private IComune comune = new Comune();

        private String cap;
        private String provincia;

        public String Via
        {
            set { via = value; }
            get { return via; }
        }

        public String Numero
        {
            set { numero = value; }
            get { return numero; }
        }

        public IComune Comune
        {
            set { comune = value; }
            get { return comune; }
        }


        /// <summary>
        /// Cap
        /// </summary>
        public String Cap
        {
            set { cap = value; }
            get { return cap; }
        }

        /// <summary>
        /// Provincia
        /// </summary>
        public String Provincia
        {
            set { provincia = value; }
            get { return provincia; }
        }

        /// <summary>
        /// Returns true only when at least one of via, numero, cap or provincia is non-empty and
        /// the Comune itself reports valid. A non-empty via with an invalid Comune gives false. All
        /// four text fields empty gives false whatever the Comune.
        /// </summary>
        public bool IsValid()
        {
            // Because && stops early, a null Comune throws NullReferenceException only when one of
            // the text fields is non-empty.
            if ((!String.IsNullOrEmpty(via) || !String.IsNullOrEmpty(numero) || !String.IsNullOrEmpty(cap) || !String.IsNullOrEmpty(provincia)) && comune.IsValid())
            {
                return true;
            }
            return false;
        }

    }
    /// <summary>
    /// A plain pair of codice and descrizione with no validation; either may be null.
    /// </summary>
    public class Nosologico : INosologico
    {
        private String codice;
        private String descrizione;

        /// <summary>
        /// Codice Nosologico
        /// </summary>
        public String Codice
        {
            set { codice = value; }
            get { return codice; }
        }

        /// <summary>
        /// Descrizione del codice Nosologico
        /// </summary>
        public String Descrizione
        {
            set { descrizione = value; }
            get { return descrizione; }
        }
    }
}
