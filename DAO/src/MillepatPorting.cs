/*
 * Serves as a static data-access facade that turns requests for users, municipalities,
 * configuration options, drugs, patient clinical lists and scheduled services (the PPIP methods)
 * into calls on adapter classes bound to a DBConnectionParams backend. Almost every public method
 * builds a fresh adapter, runs one query, then reshapes the returned beans: it trims dates to the
 * day, copies fields across bean types, maps service codes to Tipologia values, or drops rows by
 * status and executor. get_opzione is the shared configuration reader; it combines a machine
 * registry value, the user_opzioni and elenco_tabelle tables, and a machine-level copy that it
 * keeps in step. The only shared state is the logger and two constant strings. Connetti,
 * GetProfessionista and DisattivaPPIP pass exceptions on, while most list readers log the error
 * and return null.
 */
using Beans;
using Beans.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Data;
using Utility;
using Microsoft.Win32;

namespace DAO
{
    /// <summary>
    /// Holds no instance data; every member is static except one GetTerapiePaziente overload, which
    /// needs an instance only because it is declared without static, and each call opens its own
    /// adapter or storage object.
    /// </summary>
    public class MillepatPorting
    {
        /// <summary>
        /// Option keys whose value is mirrored to the machine-level store by get_opzione. The list
        /// is space-delimited with a space at each end, so the lookup at the Contains check matches
        /// whole keys only: " opzioni\regione " is found, but " opzioni\reg " is not, because the
        /// list has "i" after "reg" and no space.
        /// </summary>
        private static string lista_opzioni_mai_vuote_trasferite_da_registri = " opzioni\\regione opzioni\\automatismo_esenzioni opzioni\\conferma_sempre_esenzioni opzioni\\marcatore_like_dos opzioni\\fasciac_numvoci opzioni\\riabil_numvoci ";
        /// <summary>
        /// Shared log4net logger for the class. Most methods log their name at debug level on entry
        /// and log caught exceptions before returning null or rethrowing.
        /// </summary>
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(MillepatPorting));

        #region Login

        /// <summary>
        /// Authenticates by username and returns the fully loaded professional. A missing user and
        /// a wrong password both end in the same generic "Login Fallito" exception, so callers
        /// cannot tell the two cases apart.
        /// </summary>
        public static Beans.User Connetti(String username, String password, DBConnectionParams backEnd)
        {
            MilleBridge.Adapter.UserAdapter adapter = new MilleBridge.Adapter.UserAdapter(backEnd);
            User user = adapter.GetUserFromUsername(username) as User;
            // The password check ignores case, because both sides go through ToUpperInvariant
            // first; "abc" and "ABC" are accepted as the same password. The short-circuit on user
            // == null keeps the Password property from being read on a missing user.
            if (user == null || !user.Password.ToUpperInvariant().Equals(password.ToUpperInvariant())) throw new Exception("Login Fallito");
            // The user is reloaded through GetProfessionista, so the value returned has Username
            // and Password blanked, a title-cased Nome, the associated titolari, the prescription
            // stamp and the substitute flag. The object from the username lookup is discarded.
            user = DAO.MillepatPorting.GetProfessionista(user.IdMw, backEnd);
            return user;
        }
        #endregion Login  :: 

        #region Comuni  :: 

        /// <summary>
        /// Decodifica un codice catastale a partire dalla descrizione di un comune (Se non trova nessun comune restituisce null)
        /// </summary>
        /// <param name="nome"></param>
        /// <returns></returns>
        public static String DecodificaCatastaleDaComune(string nome, DBConnectionParams backEnd)
        {
            // Searches municipalities by description and returns the cadastral code of the first
            // match in adapter order. It returns null when nothing matches, so callers must check
            // for null rather than for an empty string.
            MilleBridge.Adapter.Interface.IComuniAdapter<Beans.IComune> adapter =
            new MilleBridge.Adapter.ComuniAdapter(backEnd);
            IList<IComune> comuni = adapter.GetComuniFromDescrizione(nome, true);
            if (comuni.Count == 0) return null;
            return comuni[0].CodiceCatastale;
        }

        /// <summary>
        /// Decodifica un codice catastale a partire dal codice istat (Se non trova nessun comune restituisce null)
        /// </summary>
        /// <param name="codiceIstat"></param>
        /// <returns></returns>
        public static String DecodificaCatastaleDaIstat(string codiceIstat, DBConnectionParams backEnd)
        {
            // Looks up one municipality by ISTAT code and returns its cadastral code, or null when
            // the adapter finds nothing.
            MilleBridge.Adapter.Interface.IComuniAdapter<Beans.IComune> adapter =
                new MilleBridge.Adapter.ComuniAdapter(backEnd);
            IComune comune = adapter.GetComuneFromCodiceIstat(codiceIstat);
            if (comune == null) return null;
            return comune.CodiceCatastale;
        }

        /// <summary>
        /// Decodifica un comune a partire dal codice catastale (Se non trova nessun comune restituisce null)
        /// </summary>
        /// <param name="codiceCatastale"></param>
        /// <returns></returns>
        public static String DecodificaComuneDaCatastale(string codiceCatastale, DBConnectionParams backEnd)
        {
            // Reverse lookup: maps a cadastral code to the municipality name, and returns null
            // when the adapter finds no municipality for the code.
            MilleBridge.Adapter.Interface.IComuniAdapter<Beans.IComune> adapter =
                new MilleBridge.Adapter.ComuniAdapter(backEnd);
            IComune comune = adapter.GetComuneFromCodiceCatastale(codiceCatastale);
            if (comune == null) return null;
            return comune.Nome;
        }

        /// <summary>
        /// Restituisce il codice istat di un comune a partire dal parametro
        /// </summary>
        /// <param name="denominazione">Parametro di ricerca</param>
        /// <returns></returns>
        public static String GetIstatFromDenominazione(string denominazione, DBConnectionParams backEnd)
        {
            // Uses the same description search as DecodificaCatastaleDaComune, with the same true
            // flag, but returns the ISTAT code of the first match. It returns null when the list
            // is empty.
            MilleBridge.Adapter.Interface.IComuniAdapter<Beans.IComune> adapter =
                new MilleBridge.Adapter.ComuniAdapter(backEnd);
            IList<IComune> comuni = adapter.GetComuniFromDescrizione(denominazione, true);
            if (comuni.Count == 0) return null;
            return comuni[0].CodiceIstat;
        }
        #endregion Comuni  :: 

        #region Configurazioni

        /// <summary>
        /// Registry path prefix under HKEY_LOCAL_MACHINE. get_opzione appends the options subkey to
        /// it to read the machine identifier value.
        /// </summary>
        private const string prefix = "SOFTWARE\\Elvetia-Teltaza\\";

        /// <summary>
        /// Resolves a fiscal code to the user's internal id, then reads the named option for that
        /// user through the USER branch of get_opzione.
        /// </summary>
        public static String GetOpzionePerAssociante(string codiceFiscaleUtente, string nomeOpzione, DBConnectionParams backEnd)
        {
            MilleBridge.Adapter.Interface.IUserAdapter<Beans.IUser> adapter =
                new MilleBridge.Adapter.UserAdapter(backEnd);
            string userId = adapter.GetUserFromCF(codiceFiscaleUtente).IdMw.IdStr;
            return get_opzione(TipoOpzione.USER, userId, nomeOpzione, backEnd);
        }

        /// <summary>
        /// Prepares a value for a single-quoted SQL or DataTable filter literal by doubling each
        /// apostrophe, so "d'uva" becomes "d''uva". A null input comes back as null and adds
        /// nothing when concatenated into the filter text.
        /// </summary>
        private static string escape_sql(string valore)
        {
            if (valore == null) return null;
            return valore.Replace("'", "''");
        }

        /// <summary>
        /// Central option reader that takes one of several paths depending on tipo_opzione.
        /// OPT_MACCHINA and REGISTRY end in get_opzione_no_hldc. USER and
        /// USER_NO_FILE_FARMACI_CARDIO read user_opzioni for one userid. OPT reads elenco_tabelle.
        /// Any other type only logs. It returns an empty string, never null from its own steps,
        /// when the key is empty or no single row matches.
        /// </summary>
        public static String get_opzione(TipoOpzione tipo_opzione, string codice_userid, string chiave, DBConnectionParams _backEnd)
        {
            string result = string.Empty;
            bool trattazione_speciale_se_vuoto = false;
            bool return_data = false;
            // An empty or null key returns "" at once, before any registry or database access.
            if (string.IsNullOrEmpty(chiave)) return result;
            // A key prefixed with "DATA:", in any case, sets return_data, so the USER branch
            // returns the row's update timestamp instead of its value. mid is called with 6, the
            // position just past the five-character prefix.
            if (chiave.ToUpper().StartsWith("DATA:"))
            {
                return_data = true;
                chiave = MillepatPortingStringUtils.mid(chiave, 6);
            }
            // Turns each doubled backslash into a single one, so a key typed with escaped
            // separators matches the stored form "opzioni\regione" and the whole-key test against
            // the mirrored list.
            chiave = chiave.Replace(@"\\", @"\");


            // Machine options are resolved in two steps. First the machine identifier is read from
            // the registry, then it is mapped to the user that owns it in user_opzioni. Keys that
            // opzione_ex_registro recognises are then read as USER options of that owning user.
            if (tipo_opzione == TipoOpzione.OPT_MACCHINA)
            {
                string master_id = string.Empty;
                using (RegistryKey db_key = Registry.LocalMachine.OpenSubKey(prefix + "\\OPZIONI"))
                {
                    if (db_key != null)
                    {
                        // The value is read with "as String", so a missing value or a value of
                        // another type leaves master_id null instead of throwing.
                        master_id = db_key.GetValue("mcchn_idntfctr") as String;
                    }
                    else
                    {
                        logger.Warn("MasterKey not found for subKey mcchn_idntfctr");
                    }
                }

                using (MilleBridge.MilleDbStorage dbs = new MilleBridge.MilleDbStorage(_backEnd))
                {
                    // Finds the user_opzioni row whose option is the machine identifier key and
                    // whose value equals the identifier read from the registry. Only when exactly
                    // one row matches does master_id become that row's userid. Otherwise it keeps
                    // the raw registry value, or null if none was read.
                    List<MilleBridge.DBModel.user_opzioni> reg_values = dbs.GetGenericUserOpzioni(" opzione = 'opzioni\\mcchn_idntfctr' and valore = '" + escape_sql(master_id) + "'");
                    if (reg_values.Count == 1)
                    {
                        master_id = reg_values[0].userid;
                    }
                    else
                    {
                        logger.Warn("Trovati più risultati per opzione = 'opzioni\\mcchn_idntfctr' and valore = " + master_id);
                    }
                }

                // Only this branch lowercases the key before opzione_ex_registro. The REGISTRY
                // branch passes the key on with its case unchanged.
                chiave = chiave.ToLower();
                string chiave_definitiva = string.Empty;
                // opzione_ex_registro fills chiave_definitiva through its out parameter. A true
                // result sends that key down the recursive USER path for the machine's owning
                // user. Otherwise the same out value goes to the no-hldc reader, keeping the
                // OPT_MACCHINA type.
                if (MillepatPortingStringUtils.opzione_ex_registro(chiave, out chiave_definitiva))
                    result = get_opzione(TipoOpzione.USER, master_id, chiave_definitiva, _backEnd);
                else
                    result = MillepatPortingFunctionUtils.get_opzione_no_hldc(tipo_opzione, chiave_definitiva);
            }
            else if (tipo_opzione == TipoOpzione.REGISTRY)
            {
                // Registry-type options skip the database entirely and are delegated with the key
                // as given, after the backslash normalisation.
                result = MillepatPortingFunctionUtils.get_opzione_no_hldc(tipo_opzione, chiave);
            }
            else
            {
                // Decides whether the value must be mirrored to, or filled in from, the
                // machine-level store. The decision is a whole-key match against the space-padded
                // list in the field lista_opzioni_mai_vuote_trasferite_da_registri.
                trattazione_speciale_se_vuoto = lista_opzioni_mai_vuote_trasferite_da_registri.Contains(" " + chiave + " ");

                if (tipo_opzione == TipoOpzione.USER_NO_FILE_FARMACI_CARDIO || tipo_opzione == TipoOpzione.USER)
                {
                    // For user-scoped reads the mirroring applies only when a userid was supplied.
                    // A read with an empty userid therefore never writes to, or reads from, the
                    // machine-level store.
                    trattazione_speciale_se_vuoto = trattazione_speciale_se_vuoto && !string.IsNullOrEmpty(codice_userid);

                    //chiave lunga 30 crash mysql
                    if (chiave.Length > 30)
                    {
                        // Keys longer than 30 characters are cut to their first 30. Two keys that
                        // differ only after character 30 therefore read the same user_opzioni row.
                        chiave = chiave.Substring(0, 30);
                    }
                    using (MilleBridge.MilleDbStorage dbs = new MilleBridge.MilleDbStorage(_backEnd))
                    {
                        // Both userid and key are passed through escape_sql before being embedded
                        // in the filter, so an apostrophe in either stays inside its quoted
                        // literal.
                        List<MilleBridge.DBModel.user_opzioni> reg_data = dbs.GetGenericUserOpzioni(" userid = '" + escape_sql(codice_userid) + "' AND opzione = '" + escape_sql(chiave) + "'");
                        // Only a single matching row produces a value. Zero rows or several rows
                        // leave result as "" and log a warning.
                        if (reg_data.Count == 1)
                        {
                            if (return_data)
                            {
                                // The timestamp is rendered with DateTime.ToString() under the
                                // current culture, so the format of a DATA: read depends on the
                                // process locale.
                                result = reg_data[0].data_upd.ToString();
                            }
                            else
                            {
                                result = reg_data[0].valore;
                            }
                        }
                        else
                            logger.Warn("Trovati più risultati per la chiave = " + chiave + " userid = " + codice_userid);
                    }
                }
                else if (tipo_opzione == TipoOpzione.OPT)
                {
                    using (MilleBridge.MilleDbStorage dbs = new MilleBridge.MilleDbStorage(_backEnd))
                    {
                        // The key is quoted inline with the same apostrophe doubling that
                        // escape_sql performs, because elenco_tabelle is filtered on its tabella
                        // column.
                        string tmp_chiave = "'" + chiave.Replace("'", "''") + "'";
                        List<MilleBridge.DBModel.elenco_tabelle> reg_data = dbs.GetGenericElencoTabelle("tabella = " + tmp_chiave);
                        // The option's value is taken from chiave1 of the single matching
                        // elenco_tabelle row. Any other row count leaves result empty.
                        if (reg_data.Count == 1)
                            result = reg_data[0].chiave1;
                        else
                            logger.Warn("Trovati più risultati per elenco_tabelle con filtro tabella = " + chiave);
                    }
                    //cfr replication_facade.copia_opzione_a_tutti_i_titolari
                    if (chiave == "opzioni\\regione" && !string.IsNullOrEmpty(result))
                    {
                        // A non-empty region read this way is copied to the machine-level store
                        // immediately, keeping the machine copy equal to the table value. Because
                        // the region key is also in the mirrored list, the mirroring step below
                        // writes it again.
                        MillepatPortingFunctionUtils.set_opzione_no_hldc(TipoOpzione.OPT_MACCHINA, chiave, result);
                    }
                }
                else
                {
                    logger.Info("get_opzione sconosciuto: " + tipo_opzione.GetType() + "  chiave: " + chiave);
                }

                // Mirroring rule for the listed keys: an empty database value falls back to the
                // machine-level copy, and a non-empty value overwrites that copy. The local
                // machine store therefore always holds the last non-empty value seen.
                if (trattazione_speciale_se_vuoto)
                {
                    if (string.IsNullOrEmpty(result))
                    {
                        result = MillepatPortingFunctionUtils.get_opzione_no_hldc(TipoOpzione.OPT_MACCHINA, chiave);
                    }
                    else
                    {
                        MillepatPortingFunctionUtils.set_opzione_no_hldc(TipoOpzione.OPT_MACCHINA, chiave, result);
                    }
                }

            }

            // The result is "" whenever no branch produced a value. The machine-level fallback can
            // still supply one for the listed keys.
            return result;
        }
        #endregion

        #region Farmaci con Dettaglio  :: 

        /// <summary>
        /// Restituisce il dettaglio richiesto di un farmaco a partire dal minsan, dalla tabella messa a disposizione da millepatletture
        /// </summary>
        /// <param name="tipo_dettaglio"></param>
        /// <param name="minsan"></param>
        /// <returns></returns>
        public static String get_dettaglio_farmaco(DettaglioFarmaco tipo_dettaglio, string minsan, string userid, DBConnectionParams _backEnd)
        {
            // Loads the drug by minsan once, then returns one text detail chosen by
            // tipo_dettaglio. It returns "" when the drug is not found, for enum values whose case
            // only breaks, and whenever the needed nested object is null.
            MilleBridge.Adapter.Interface.IFarmacoAdapter<Beans.Farmaco> adapter =
                new MilleBridge.Adapter.FarmacoAdapter(_backEnd);
            Farmaco farmaco = adapter.GetFarmacoByMinsan(minsan);

            string result = String.Empty;
            if (farmaco != null)
            {
                // Each case reads one property. Cases whose body is just break, and the default,
                // deliberately leave the empty result, so an unknown or unmapped detail never
                // throws.
                switch (tipo_dettaglio)
                {
                    case DettaglioFarmaco.AIC_ATC:
                        if (farmaco.ATC != null)
                            result = farmaco.ATC.Descrizione;
                        break;
                    case DettaglioFarmaco.AIC_CONFEZIONE:
                        result = farmaco.TipoProdotto;
                        break;
                    case DettaglioFarmaco.AIC_CONTENITORE:
                        result = farmaco.Contenitore;
                        break;
                    case DettaglioFarmaco.AIC_FORMAFARMACEUTICA:
                        result = farmaco.FormaFarmaceutica;
                        break;
                    case DettaglioFarmaco.AIC_INDITTA:
                        result = farmaco.Ditta;
                        break;
                    case DettaglioFarmaco.AIC_INNUMERO:
                        break;
                    case DettaglioFarmaco.AIC_LIVTEMPERATURA:
                        result = farmaco.Temperatura;
                        break;
                    case DettaglioFarmaco.AIC_PLADIFFERENZA:
                        result = farmaco.EuroFarmacoGenerico;
                        break;
                    case DettaglioFarmaco.AIC_PLANORMALE:
                        if (String.IsNullOrEmpty(farmaco.Prezzo))
                            farmaco.Prezzo = "0";
                        if (String.IsNullOrEmpty(farmaco.EuroFarmacoGenerico))
                            farmaco.EuroFarmacoGenerico = "0";
                        result = (Convert.ToDouble(farmaco.Prezzo) - Convert.ToDouble(farmaco.EuroFarmacoGenerico)).ToString("F2");
                        break;
                    case DettaglioFarmaco.AIC_PRECEDENTESSN:
                        break;
                    case DettaglioFarmaco.AIC_PTFCODICEFORMAFARMA:
                        result = farmaco.CodiceFormaFarmaceutica;
                        break;
                    case DettaglioFarmaco.AIC_PTPFATTIVO:
                        if (farmaco.Principio_Attivo != null)
                            result = farmaco.Principio_Attivo.CodicePrincipioAttivo;
                        break;
                    case DettaglioFarmaco.ATC:
                        if (farmaco.ATC != null)
                            result = farmaco.ATC.CodiceAtc;
                        break;
                    case DettaglioFarmaco.ATC_PTPA:
                        if (farmaco.Principio_Attivo != null)
                        {
                            result = farmaco.Principio_Attivo.CodicePrincipioAttivo;
                        }
                        break;
                    case DettaglioFarmaco.CLASSE:
                        result = farmaco.Classe;
                        break;
                    case DettaglioFarmaco.DENOMINAZIONE:
                        result = farmaco.Nome;
                        break;
                    case DettaglioFarmaco.DETTAGLIO_RICETTA:
                        result = farmaco.CodiceTipoRicetta;
                        break;
                    case DettaglioFarmaco.DETTAGLIOREG_NOTA:
                        if (farmaco.NotaSsn != null)
                            result = farmaco.NotaSsn.Id;
                        break;
                    case DettaglioFarmaco.DETTAGLIOREG_TIPO:
                        // Returns only the first character of Commercio, and "" when Commercio is
                        // null or empty.
                        if (!String.IsNullOrEmpty(farmaco.Commercio) && farmaco.Commercio.Length > 0)
                            result = farmaco.Commercio.Substring(0, 1);
                        break;
                    case DettaglioFarmaco.FASCIA:
                        if (String.IsNullOrEmpty(farmaco.Prezzo))
                            farmaco.Prezzo = "0";
                        // FASCIA returns the raw price text, with "0" standing in for an empty
                        // price.
                        result = farmaco.Prezzo;
                        break;
                    case DettaglioFarmaco.FARMACODAREGISTRARE:
                        break;
                    case DettaglioFarmaco.FLAGALERT_NOSRESTR:
                        break;
                    case DettaglioFarmaco.LEGGE:
                        if (farmaco.NotaSsn != null)
                            result = farmaco.NotaSsn.Legge;
                        break;
                    case DettaglioFarmaco.PRESCRIBIBILE:
                        if (farmaco.Prescrivibile != null)
                            result = farmaco.Prescrivibile.Id;
                        break;
                    case DettaglioFarmaco.REGIONE_NOTA:
                        if (farmaco.NotaSsn != null)
                            result = (farmaco.NotaSsn.OnRegistroUsl.ToString().ToLower() == "true" ? "1" : "0");
                        // getDescrizioneEstesaRegistroUsl receives the drug, the userid and the
                        // flag, and decides the final text. It is called even when NotaSsn is
                        // null, in which case the flag passed in is "". The therapy reader treats
                        // only a final "1" as a registry drug.
                        result = MillepatPortingFunctionUtils.getDescrizioneEstesaRegistroUsl(farmaco, userid, result, _backEnd);
                        break;
                    case DettaglioFarmaco.REGIONE_NOTAINFORMATIVA:
                        break;
                    case DettaglioFarmaco.REGOLA_PRESCRIZIONE:
                        if (farmaco.RegimeSsn != null)
                            result = farmaco.RegimeSsn.Id;
                        break;

                    //####NOT MAPPED####
                    case DettaglioFarmaco.DENOMINAZIONE_RICETTA:
                        result = farmaco.TipoRicetta;
                        break;
                    case DettaglioFarmaco.DETTAGLIO_PRESCRIBIBILITA:
                        if (farmaco.Prescrivibile != null)
                            result = farmaco.Prescrivibile.Dettaglio;
                        break;
                    case DettaglioFarmaco.ESTREGOLA_PRESCRIZIONE:
                        if (farmaco.RegimeSsn != null)
                        {
                            result = farmaco.RegimeSsn.Descrizione;
                            // The DPC description is appended to the regime description only when
                            // a userid is given. Without one, only the regime text is returned.
                            if (!String.IsNullOrEmpty(userid))
                                result += MillepatPortingFunctionUtils.getDescrizioneEstesaDpc(minsan, userid, _backEnd);
                        }
                        break;
                    case DettaglioFarmaco.EXDINAMICO_NOTA:
                        if (farmaco.TestoMonografia != null)
                            result = farmaco.TestoMonografia.Id;
                        break;
                    case DettaglioFarmaco.AIC_ECCIPIENTI:
                        result = farmaco.Composizione;
                        break;
                    case DettaglioFarmaco.AIC_PARTICOLARITACOD:
                        result = farmaco.CodiceParticolarita;
                        break;
                    case DettaglioFarmaco.AIC_PARTICOLARITADES:
                        result = farmaco.Particolarita;
                        break;
                    case DettaglioFarmaco.AIC_PRESCRIBIBILITACOD:
                        if (farmaco.Prescrivibile != null)
                            result = farmaco.Prescrivibile.Id;
                        break;
                    case DettaglioFarmaco.AIC_PRESCRIBIBILITATESTO:
                        if (farmaco.NotaSsn != null)
                            result = farmaco.NotaSsn.DettaglioConferma;
                        break;
                    case DettaglioFarmaco.AIC_PARTICOLARITATESTO:
                        result = farmaco.DettaglioParticolarita;
                        break;
                    case DettaglioFarmaco.ESTDINAMICO_NOTA:
                        break;
                    case DettaglioFarmaco.CODIFICAFORMAFARMACEUTICARIDOTTA:
                        result = farmaco.CodiceFormaFarmaceuticaRidotta;
                        break;
                    case DettaglioFarmaco.POSOLOGIA_TEXT:
                        break;
                    case DettaglioFarmaco.DESC_ALTERNATIVA:
                        result = farmaco.Descrizione_Alternativa;
                        break;
                    case DettaglioFarmaco.PRINCIPIOATTIVO_DESL:
                        if (farmaco.Principio_Attivo != null)
                        {
                            string desc = farmaco.Principio_Attivo.Descrizione;
                            if (!string.IsNullOrEmpty(desc))
                            {
                                // A description containing "/" is shortened to the text before the
                                // first slash, lowercased and prefixed: "ABC/DEF" becomes
                                // "ASSOCIAZIONI CON abc". A description without a slash is
                                // returned with one leading space.
                                if (desc.Contains("/"))
                                {
                                    result = "ASSOCIAZIONI CON " + desc.Substring(0, desc.IndexOf("/")).ToLower();
                                }
                                else
                                    result = " " + desc;
                            }
                        }
                        break;
                    case DettaglioFarmaco.PRINCIPIOATTIVO_DESERN:
                        break;
                    case DettaglioFarmaco.PRINCIPIOATTIVO_DESF:
                        break;
                    case DettaglioFarmaco.PRINCIPIOATTIVO_DESN:
                        break;
                    case DettaglioFarmaco.PRINCIPIOATTIVO_DESST:
                        break;
                    case DettaglioFarmaco.TERAPIA_CODICEBASE32:
                        // When the active-ingredient code equals that literal, the same number is
                        // encoded directly. Every other drug has its own minsan encoded instead.
                        if (farmaco.Principio_Attivo != null && farmaco.Principio_Attivo.CodicePrincipioAttivo == "279900")
                            result = Utility.GenericUtils.MinsanToBase32(279900);
                        else
                        {
                            int temp;
                            // A minsan that does not parse as an int leaves the result empty
                            // instead of throwing.
                            if (int.TryParse(farmaco.CodiceMinsan, out temp))
                                result = Utility.GenericUtils.MinsanToBase32(temp);
                        }
                        break;
                    case DettaglioFarmaco.TIPO_GOM:
                        break;
                    default:
                        break;
                }
            }
            return result;
        }
        #endregion

        #region Transcodifiche  :: 

        /// <summary>
        /// Loads the transcoding table from TRANSCOD.dbf into a DataTable. It returns null when the
        /// file is missing or reading throws; both cases are logged, so callers must handle null.
        /// </summary>
        public static System.Data.DataTable GetTranscode(string mwPath)
        {
            System.Data.DataTable result = null;
            try
            {
                // A null or empty folder falls back to the application's base directory, which is
                // how GetCodiceRegionaleCategoriaRischio calls it.
                if (String.IsNullOrEmpty(mwPath))
                    mwPath = AppDomain.CurrentDomain.BaseDirectory; // Executable path
                string pathTranscod = Path.Combine(mwPath, "TRANSCOD.dbf");
                if (File.Exists(pathTranscod))
                    result = ParseDBF.ReadDBF(pathTranscod, false);
                else
                {
                    logger.Error("Transcode.dbf non trovato");
                    result = null;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            return result;
        }

        /// <summary>
        /// Restituisce il codice regionale della categoria di rischio del vaccino
        /// </summary>
        /// <param name="v"></param>
        /// <param name="codiceRegione"></param>
        /// <returns></returns>
        public static string GetCodiceRegionaleCategoriaRischio(Beans.Vaccino v, string codiceRegione)
        {
            // Converts a vaccine's risk category into the region's code through the transcoding
            // table. It returns "" when the table cannot be loaded, when the region or category is
            // empty, when no row matches, or when any exception occurs.
            if (logger.IsDebugEnabled) logger.Debug("DAO.MillepatPorting.GetCodiceRegionaleCategoriaRischio(Vaccino v, string codiceRegione)");
            string ret = "";
            try
            {
                // The DBF file is read again on every call, so GetListaVaccinazioni reads it once
                // per vaccine.
                System.Data.DataTable dtbl = DAO.MillepatPorting.GetTranscode("");
                if (dtbl != null &&
                    !string.IsNullOrEmpty(codiceRegione) &&
                    !string.IsNullOrEmpty(v.CodiceCatRischio))
                {
                    // The lookup key joins a fixed prefix with the region code. Region "12" gives
                    // TIPO_COD 'RIS_VAC12'. The row must also match the vaccine's internal
                    // category code in CODICE_MW.
                    string cat_ris = "RIS_VAC" + codiceRegione;
                    string cod_mw = v.CodiceCatRischio;
                    // DataTable.Select uses single-quoted string literals as well, so doubling
                    // apostrophes with escape_sql keeps a quote in either value from breaking the
                    // filter expression.
                    DataRow[] foundRows = dtbl.Select("TIPO_COD = '" + escape_sql(cat_ris) + "' AND CODICE_MW = '" + escape_sql(cod_mw) + "'");
                    if (foundRows != null && foundRows.Length > 0)
                    {
                        // When several rows match, only the first row's CODICE_ES is used.
                        ret = foundRows[0]["CODICE_ES"].ToString();
                    }
                    // The table is cleared once the single lookup is done. The next call reads the
                    // file again.
                    dtbl.Clear();
                    dtbl = null;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }

            return ret;
        }

        #endregion

        #region Accertamenti del Paziente  ::

        /// <summary>
        /// Reads a patient's tests and normalises each one. stampabili acts only as a flag, since
        /// any non-empty text asks the adapter for items awaiting print. codice_accertamento, when
        /// given, becomes a one-element code list. It returns null if anything throws.
        /// </summary>
        public static System.Collections.Generic.List<Beans.Accertamento> GetAccertamentiPaziente(Beans.Interface.IIdUser codicePaziente, bool SoloOdierni, bool escludi_acc_figli, string stampabili, string codice_accertamento, DateTime? filtro_data, DBConnectionParams _backEnd)
        {
            if (logger.IsDebugEnabled) logger.Debug("DAO.MillepatPorting.GetAccertamentiPaziente(string codicePaziente, bool SoloOdierni, bool escludi_acc_figli, string codice_accertamento, DBConnectionParams _backEnd)");
            try
            {
                MilleBridge.Adapter.Interface.IAccertamentoPrescrAdapter<Beans.Accertamento> adapater = new MilleBridge.Adapter.AccertamentoPrescrAdapter(_backEnd);
                DateTime? sin = null;

                // "Only today" is sent as a lower bound of exactly 24 hours before now, not
                // trimmed to midnight, unlike the therapy reader further down.
                if (SoloOdierni) sin = DateTime.Now.AddDays(-1);

                List<string> elenco = null;
                if (!string.IsNullOrEmpty(codice_accertamento))
                {
                    elenco = new List<string>();
                    elenco.Add(codice_accertamento);
                }

                bool filtrati_in_attesa_di_stampa = !string.IsNullOrEmpty(stampabili);

                List<Beans.Accertamento> accertamenti = adapater.GetAccertamenti(codicePaziente.IdStr, sin, filtro_data, elenco, escludi_acc_figli, filtrati_in_attesa_di_stampa, false);
                List<Beans.Accertamento> result = new List<Beans.Accertamento>();

                if (accertamenti != null)
                {
                    foreach (Beans.Accertamento accertamento in accertamenti)
                    {
                        // The request and execution dates are fetched per test with one adapter
                        // call each, and both are trimmed to midnight only when the year is after
                        // 1900. Earlier values, such as placeholder dates, keep their time part.
                        accertamento.DataRichiesta = adapater.GetDataRichiesta(accertamento);
                        if (accertamento.DataRichiesta.HasValue) if (accertamento.DataRichiesta.Value.Year > 1900) accertamento.DataRichiesta = new DateTime(accertamento.DataRichiesta.Value.Year, accertamento.DataRichiesta.Value.Month, accertamento.DataRichiesta.Value.Day);//hard trunchiamo la data alla parte giorno/mese/anno

                        accertamento.DataEsecuzione = adapater.GetDataEsecuzione(accertamento);
                        if (accertamento.DataEsecuzione.HasValue) if (accertamento.DataEsecuzione.Value.Year > 1900) accertamento.DataEsecuzione = new DateTime(accertamento.DataEsecuzione.Value.Year, accertamento.DataEsecuzione.Value.Month, accertamento.DataEsecuzione.Value.Day);//hard trunchiamo la data alla parte giorno/mese/anno

                        // The spending origin is looked up from the stored code, turned into text
                        // and lowercased when non-empty.
                        accertamento.OrigineSpesa = adapater.GetOrigineSpesaIndotto(accertamento.OrigineSpesa).ToString();
                        if (!string.IsNullOrEmpty(accertamento.OrigineSpesa)) accertamento.OrigineSpesa = accertamento.OrigineSpesa.ToLower();

                        // Every returned test has its quantity forced to 1, whatever was stored.
                        accertamento.Quantita = 1;

                        result.Add(accertamento);
                    }
                }

                return result;

            }
            catch (Exception ex)
            {
                logger.Error(ex.Message, ex);
                return null;
            }
        }
        #endregion

        #region Allergie del paziente  ::

        /// <summary>
        /// Restituisce la lista delle allergie del paziente
        /// </summary>
        /// <param name="codicePaziente"></param>
        /// <param name="soloEvidenze"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<Beans.Allergia> GetListaAllergie(Beans.Interface.IIdUser codicePaziente, bool soloEvidenze, DBConnectionParams _backEnd)
        {
            if (logger.IsDebugEnabled) logger.Debug("DAO.MillepatPorting.GetListaAllergie(string codicePaziente, bool soloEvidenze, DBConnectionParams _backEnd)");
            try
            {
                MilleBridge.Adapter.Interface.IAllergiaAdapter<Beans.Allergia> adapter =
                    new MilleBridge.Adapter.AllergiaAdapter(_backEnd);

                MilleBridge.Adapter.Interface.IIntolleranzaAdapter<Beans.Intolleranza> adapter1 =
                    new MilleBridge.Adapter.IntolleranzeAdapter(_backEnd);

                // Allergies and intolerances are read with the same soloEvidenze filter but a
                // different final flag, true for allergies and false for intolerances.
                List<Beans.Allergia> res = adapter.GetAllergieByPatient(codicePaziente.IdStr, null, soloEvidenze, true);
                List<Beans.Intolleranza> res1 = adapter1.GetIntolleranzeByPatient(codicePaziente.IdStr, null, soloEvidenze, false);

                foreach (Intolleranza intol in res1)
                {
                    Allergia allergia = new Allergia(intol.CodiceTipo);
                    allergia.Id = intol.Id;
                    allergia.DataInizio = intol.DataInizio;
                    allergia.DataAggiornamento = intol.DataAggiornamento;
                    allergia.IdPazienteMw = intol.IdPazienteMw;
                    allergia.IdMedico = intol.IdMedico;
                    allergia.Codice = intol.Codice;
                    allergia.Descrizione = intol.Descrizione;
                    allergia.CodiceAtc = intol.CodiceAtc;
                    allergia.CodicePa = intol.CodicePa;
                    allergia.Reazione = intol.Reazione;
                    allergia.Rilevante = intol.Rilevante;
                    res.Add(allergia);
                }
                return res;
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message, ex);
                return null;
            }
        }
        #endregion

        #region Altezze del paziente  ::

        /// <summary>
        /// Restituisce un array delle rilevazioni di altezza di un certo paziente
        /// </summary>
        /// <param name="codicePaziente"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<Beans.Altezza> GetListaRilevazioniAltezza(Beans.Interface.IIdUser codicePaziente, DBConnectionParams _backEnd)
        {
            if (logger.IsDebugEnabled) logger.Debug("DAO.MillepatPorting.GetListaRilevazioniAltezza(string codicePaziente, DBConnectionParams _backEnd)");
            try
            {
                MilleBridge.Adapter.MisureAdapter adapter =
                    new MilleBridge.Adapter.MisureAdapter(_backEnd);

                List<Beans.Altezza> result = adapter.GetAltezzeByPatient(codicePaziente.IdStr, null, true);
                foreach (Beans.Altezza item in result)
                {
                    if (item.DataEsecuzione.HasValue)
                    {
                        if (item.DataEsecuzione.Value.Year > 1900) item.DataEsecuzione = new DateTime(item.DataEsecuzione.Value.Year, item.DataEsecuzione.Value.Month, item.DataEsecuzione.Value.Day);//hard trunchiamo la data alla parte giorno/mese/anno
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message, ex);
                return null;
            }
        }
        #endregion

        #region Esenzioni del Paziente  ::

        /// <summary>
        /// Restituisce la lista delle esenzioni attive di un paziente
        /// </summary>
        /// <param name="codicePaziente"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<Beans.Esenzione> GetListaEsenzioni(Beans.Interface.IIdUser codicePaziente, string regione, DBConnectionParams _backEnd)
        {
            if (logger.IsDebugEnabled) logger.Debug("DAO.MillepatPorting.GetListaEsenzioni(string codicePaziente, string regione, DBConnectionParams _backEnd)");
            try
            {
                MilleBridge.Adapter.Interface.IEsenzioniPrescrAdapter<Beans.Esenzione> adapter =
                    new MilleBridge.Adapter.EsenzioniPrescrAdapter(_backEnd);

                List<Beans.Esenzione> result = adapter.GetEsenzioniByPatient(codicePaziente.IdStr, null, true, false);

                foreach (Esenzione item in result)
                {
                    // With an empty region, CodiceEsterno is left as the adapter loaded it and no
                    // conversion is attempted.
                    if (!String.IsNullOrEmpty(regione))
                    {
                        item.CodiceEsterno = DAO.Sylenor.Sylenor.codice_esenzione_sylenor_to_regionale(item.Codice, regione, null);
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message, ex);
                return null;
            }
        }
        #endregion

        #region BMI   :: 

        /// <summary>
        /// Restituisce un array delle rilevazioni di bmi di un certo paziente
        /// </summary>
        /// <param name="codicePaziente"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<Beans.BMI> GetListaBMI(Beans.Interface.IIdUser codicePaziente, DBConnectionParams _backEnd)
        {
            if (logger.IsDebugEnabled) logger.Debug("DAO.MillepatPorting.GetListaBMI(string codicePaziente, DBConnectionParams _backEnd)");
            try
            {
                MilleBridge.Adapter.MisureAdapter adapter =
                    new MilleBridge.Adapter.MisureAdapter(_backEnd);

                List<Beans.BMI> bmi = adapter.GetBmiByPatient(codicePaziente.IdStr, null, true);
                foreach (Beans.BMI item in bmi)
                {
                    if (item.DataEsecuzione.HasValue)
                    {
                        if (item.DataEsecuzione.Value.Year > 1900) item.DataEsecuzione = new DateTime(item.DataEsecuzione.Value.Year, item.DataEsecuzione.Value.Month, item.DataEsecuzione.Value.Day);//hard trunchiamo la data alla parte giorno/mese/anno
                    }
                }

                return bmi;
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message, ex);
                return null;
            }
        }
        #endregion

        #region Glicemie  :: 

        /// <summary>
        /// Restituisce un array delle rilevazioni di glicemia di un certo paziente
        /// </summary>
        /// <param name="codicePaziente"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<Beans.Glicemia> GetListaRilevamentiGlicemia(Beans.Interface.IIdUser codicePaziente, DBConnectionParams _backEnd)
        {
            if (logger.IsDebugEnabled) logger.Debug("DAO.MillepatPorting.GetListaRilevamentiGlicemia(string codicePaziente, DBConnectionParams _backEnd)");
            try
            {
                MilleBridge.Adapter.MisureAdapter adapter =
                    new MilleBridge.Adapter.MisureAdapter(_backEnd);

                List<Beans.Glicemia> result = adapter.GetGlicemieByPatient(codicePaziente.IdStr, null, true);
                foreach (Beans.Glicemia item in result)
                {
                    if (item.DataEsecuzione.HasValue)
                    {
                        if (item.DataEsecuzione.Value.Year > 1900) item.DataEsecuzione = new DateTime(item.DataEsecuzione.Value.Year, item.DataEsecuzione.Value.Month, item.DataEsecuzione.Value.Day);//hard trunchiamo la data alla parte giorno/mese/anno
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message, ex);
                return null;
            }
        }
        #endregion

        #region Lista Pazienti  :: 

        /// <summary>
        /// Restituisce un array dei pazienti con cognome uguale o che inizia con il parametro
        /// </summary>
        /// <param name="cognome"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<Beans.Paziente> GetListaPazienti(string cognome, string nome, bool includiRevocati, bool includiDeceduti, int maxRows, string titolare, bool leggiContatti, DBConnectionParams _backEnd)
        {
            MilleBridge.Adapter.Interface.IPatientAdapter<Beans.IPaziente> adapter =
                new MilleBridge.Adapter.PazienteAdapter(_backEnd);

            // A maxRows of 0 is passed to the adapter as -1.
            if (maxRows == 0) maxRows = -1;
            // The include flags are inverted because SearchPatient takes exclusion flags:
            // includiRevocati false becomes "exclude revoked" true.
            List<Beans.IPaziente> pazienti = adapter.SearchPatient(nome, cognome, maxRows, !includiRevocati, !includiDeceduti, titolare);
            List<Beans.Paziente> blist = new List<Beans.Paziente>();
            foreach (IPaziente item in pazienti)
            {
                blist.Add((Beans.Paziente)item);
            }
            return blist;
        }
        #endregion

        #region Lista Problemi  :: 

        /// <summary>
        /// Restituisce i nosologici la cui descrizione corrisponde al filtro
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<Beans.Nosologico> GetNosologici(string filtro, DBConnectionParams backend)
        {
            MilleBridge.Adapter.Interface.IProblemaAdapter<Beans.ProblemaBase> adapter =
                new MilleBridge.Adapter.ProblemaBaseAdapter(backend);

            List<Beans.ProblemaBase> problemi = adapter.GetProblemByName(filtro, false, true);
            List<Nosologico> res = new List<Nosologico>();
            foreach (ProblemaBase pb in problemi)
            {
                Nosologico nos = new Nosologico();
                nos.Codice = pb.Icd9;
                nos.Descrizione = pb.Descrizione;
                res.Add(nos);
            }
            return res;
        }
        /// <summary>
        /// Dato un codice fiscale, vengono restituiti il Cognome ed il Nome del paziente come stringa Cognome|Nome
        /// </summary>
        /// <param name="codiceFiscale"></param>
        /// <returns></returns>
        public static String GetNominativoPazienteByCodiceFiscale(Beans.Interface.IIdUser idUtente, string codiceFiscale, DBConnectionParams backEnd)
        {
            MilleBridge.Adapter.Interface.IPatientAdapter<Beans.IPaziente> adapter =
                new MilleBridge.Adapter.PazienteAdapter(backEnd);

            IPaziente paz = adapter.GetPatientFromCF(idUtente.IdStr, codiceFiscale);

            string result = String.Empty;
            if (paz != null)
            {
                if (!String.IsNullOrEmpty(paz.Cognome)) result += paz.Cognome;

                if (!String.IsNullOrEmpty(result))
                {
                    if (!String.IsNullOrEmpty(paz.Nome)) result = result + "|" + paz.Nome;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the patient's id in the IdEsa form, or "" when no patient matches the fiscal
        /// code for that user.
        /// </summary>
        public static String GetIdPazienteByCodiceFiscale(Beans.Interface.IIdUser idUtente, string codiceFiscale, DBConnectionParams backEnd)
        {
            MilleBridge.Adapter.Interface.IPatientAdapter<Beans.IPaziente> adapter =
                new MilleBridge.Adapter.PazienteAdapter(backEnd);

            IPaziente paz = adapter.GetPatientFromCF(idUtente.IdStr,codiceFiscale);

            string result = String.Empty;
            if (paz != null)
            {
                result = paz.IdMw.IdEsa;
            }

            return result;
        }

        /// <summary>
        /// Loads one patient by internal id. A null from the adapter casts to a null Paziente
        /// instead of throwing.
        /// </summary>
        public static Beans.Paziente GetPaziente(Beans.Interface.IIdUser id, DBConnectionParams _backEnd)
        {
            MilleBridge.Adapter.Interface.IPatientAdapter<Beans.IPaziente> adapter =
                new MilleBridge.Adapter.PazienteAdapter(_backEnd);

            IPaziente paz = adapter.GetPatientFromId(id.IdStr);

            return (Paziente)paz;
        }

        /// <summary>
        /// Restituisce un array dei problemi aperti di un certo paziente
        /// </summary>
        /// <param name="codicePaziente"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<Beans.Nosologico> GetProblemiPaziente(Beans.Interface.IIdUser codicePaziente, DBConnectionParams _backEnd)
        {
            try
            {
                MilleBridge.Adapter.Interface.IProblemaPrescrAdapter<Beans.Problema> adapter =
                    new MilleBridge.Adapter.ProblemaPrescrAdapter(_backEnd);

                List<Beans.Problema> prob = adapter.GetProblemiByPatient(false, codicePaziente.IdStr, null, false, true, false, true);

                List<Nosologico> res = new List<Nosologico>();
                foreach (Problema p in prob)
                {
                    Nosologico n = new Nosologico();
                    n.Codice = p.Icd9;
                    n.Descrizione = p.Descrizione;
                    res.Add(n);
                }

                return res;
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message, ex);
                return null;
            }
        }
        #endregion

        #region Professionisti  :: 

        /// <summary>
        /// Loads a professional with everything the session needs: credentials blanked, name
        /// title-cased, associated titolari, the six prescription stamp lines, and the substitute
        /// census flag. It rethrows after logging, so Connetti fails on any load error.
        /// </summary>
        public static User GetProfessionista(IdMwUser id, DBConnectionParams backEnd)
        {
            try
            {
                MilleBridge.Adapter.Interface.IUserAdapter<Beans.IUser> adapter =
                    new MilleBridge.Adapter.UserAdapter(backEnd);

                IUser iuser = adapter.GetUserFromId(id.IdStr);
                User user = (User)iuser;
                user.Username = String.Empty;
                user.Password = String.Empty;
                // Nome is lowercased before ToTitleCase, so "ANNA MARIA" becomes "Anna Maria".
                // ToTitleCase leaves words that are all capitals unchanged, which is why the
                // lowercase step is needed.
                if (!String.IsNullOrEmpty(user.Nome)) user.Nome = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(user.Nome.ToLower());

                IList<IUser> tutAssociati = adapter.GetTitolariACuiSonoAssociato(id);
                List<string> titolariAssociati = new List<string>();
                // Keeps the fiscal codes of associated users that are PDS titolari, skipping the
                // professional itself. The cast to IPdsUser is reached only after the Tipo check.
                foreach (IUser item in tutAssociati)
                {
                    if (item.IdMw.IdStr == id.IdStr)
                        continue;
                    if (item.Tipo != TipoUtente.PDS)
                        continue;
                    titolariAssociati.Add(((IPdsUser)item).CodiceFiscale);
                }
                user.TitolariAssociati = titolariAssociati;

                Timbro t = new Timbro();
                // Each stamp line is a separate user option read through get_opzione's USER
                // branch, six database queries in all, with "" for any line not stored.
                t.Riga1 = get_opzione(TipoOpzione.USER, id.IdStr, "timbro_riga1", backEnd);
                t.Riga2 = get_opzione(TipoOpzione.USER, id.IdStr, "timbro_riga2", backEnd);
                t.Riga3 = get_opzione(TipoOpzione.USER, id.IdStr, "timbro_riga3", backEnd);
                t.Riga4 = get_opzione(TipoOpzione.USER, id.IdStr, "timbro_riga4", backEnd);
                t.Riga5 = get_opzione(TipoOpzione.USER, id.IdStr, "timbro_riga5", backEnd);
                t.Riga6 = get_opzione(TipoOpzione.USER, id.IdStr, "timbro_riga6", backEnd);
                user.TimbroRicetta = t;

                // Every user type other than SOSTITUTO is treated as registered. A substitute
                // counts as unregistered only when its no_credenziali option is exactly "1".
                user.IsSostitutoCensitoAsl = true;
                if (user.Tipo == TipoUtente.SOSTITUTO)
                {
                    user.IsSostitutoCensitoAsl = !(get_opzione(TipoOpzione.USER, id.IdStr, "no_credenziali", backEnd) == "1");
                }

                return user;
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message, ex);
                throw;
            }
        }
        #endregion

        #region Problemi del Paziente  ::

        /// <summary>
        /// Restituisce la lista del problemi del paziente
        /// </summary>
        /// <param name="codicePaziente"></param>
        /// <param name="soloEvidenze"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<Beans.Problema> GetListaProblemi(Beans.Interface.IIdUser codicePaziente, bool soloEvidenze, bool soloAttivi, DBConnectionParams _backEnd)
        {
            if (logger.IsDebugEnabled) logger.Debug("DAO.MillepatPorting.GetListaProblemiAperti(string codicePaziente, DBConnectionParams _backEnd)");
            try
            {
                MilleBridge.Adapter.Interface.IProblemaPrescrAdapter<Beans.Problema> adapter =
                    new MilleBridge.Adapter.ProblemaPrescrAdapter(_backEnd);

                List<Beans.Problema> result = adapter.GetProblemiByPatient(false,codicePaziente.IdStr, null, soloEvidenze, soloAttivi, true, true);

                foreach (Problema item in result)
                {
                    item.Id = item.IdProblemaMw;
                }

                return result;
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message, ex);
                return null;
            }
        }
        #endregion

        #region Rilevazioni Pressione  :: 

        /// <summary>
        /// Restituisce un array delle rilevazioni di presisone di un certo paziente
        /// </summary>
        /// <param name="codicePaziente"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<Beans.MisurePressione> GetListaRilevamentiPressione(Beans.Interface.IIdUser codicePaziente, DBConnectionParams _backEnd)
        {
            if (logger.IsDebugEnabled) logger.Debug("DAO.MillepatPorting.GetListaRilevamentiPressione(string codicePaziente, DBConnectionParams _backEnd)");
            try
            {
                MilleBridge.Adapter.Interface.IPressioneAdapter<Beans.MisurePressione> adapter =
                    new MilleBridge.Adapter.PressioneAdapter(_backEnd);

                List<Beans.MisurePressione> result = adapter.GetPressioneByPatient(codicePaziente.IdStr, null, true);
                foreach (Beans.MisurePressione item in result)
                {
                    if (item.DataEsecuzione.HasValue)
                    {
                        if (item.DataEsecuzione.Value.Year > 1900) item.DataEsecuzione = new DateTime(item.DataEsecuzione.Value.Year, item.DataEsecuzione.Value.Month, item.DataEsecuzione.Value.Day);//hard trunchiamo la data alla parte giorno/mese/anno
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message, ex);
                return null;
            }
        }
        #endregion

        #region Rilevazioni Peso:: 

        /// <summary>
        /// Restituisce un array delle rilevazioni di peso di un certo paziente
        /// </summary>
        /// <param name="codicePaziente"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<Beans.Peso> GetListaRilevazioniPeso(Beans.Interface.IIdUser codicePaziente, DBConnectionParams _backEnd)
        {
            if (logger.IsDebugEnabled) logger.Debug("DAO.MillepatPorting.GetListaRilevazioniPeso(string codicePaziente, DBConnectionParams _backEnd)");
            try
            {
                MilleBridge.Adapter.MisureAdapter adapter =
                    new MilleBridge.Adapter.MisureAdapter(_backEnd);

                List<Beans.Peso> result = adapter.GetMisurePesoByPatient(codicePaziente.IdStr, null, true);
                foreach (Beans.Peso item in result)
                {
                    if (item.DataEsecuzione.HasValue)
                    {
                        if (item.DataEsecuzione.Value.Year > 1900) item.DataEsecuzione = new DateTime(item.DataEsecuzione.Value.Year, item.DataEsecuzione.Value.Month, item.DataEsecuzione.Value.Day);//hard trunchiamo la data alla parte giorno/mese/anno
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message, ex);
                return null;
            }
        }
        #endregion

        #region Terapie Paziente  :: 

        /// <summary>
        /// Instance variant that takes a raw patient id string and adds per-therapy details.
        /// RegistroAsl comes from a drug lookup, prices get dot decimals, and prescription dates
        /// are trimmed. It returns null on error.
        /// </summary>
        public List<Beans.Terapia> GetTerapiePaziente(string codicePaziente, bool SoloContinuativi, DBConnectionParams _backEnd, IIdUser user)
        {
            if (logger.IsDebugEnabled) logger.Debug("DAO.MillepatPorting.GetListaRilevamentiPressione(string codicePaziente, DBConnectionParams _backEnd)");
            try
            {
                MilleBridge.Adapter.Interface.ITerapiaAdapter<Beans.Terapia> adapter =
                    new MilleBridge.Adapter.TerapiaAdapter(_backEnd);

                List<Beans.Terapia> result = adapter.GetTerapieByPatient(codicePaziente, null, null, SoloContinuativi, true);
                List<Beans.Terapia> result1 = new List<Terapia>();
                foreach (Beans.Terapia item in result)
                {
                    // Each therapy triggers a full drug lookup by minsan, including the
                    // extended-registry call, and only a final "1" marks it as on the ASL
                    // registry.
                    item.RegistroAsl = (get_dettaglio_farmaco(DettaglioFarmaco.REGIONE_NOTA, item.CodiceMinsan, user.IdStr, _backEnd) == "1" ? true : false);

                    // Commas in the price text are replaced with dots, so "12,50" becomes "12.50".
                    if (!String.IsNullOrEmpty(item.Prezzo)) item.Prezzo = item.Prezzo.Replace(",", ".");

                    // The prescription date is trimmed to the day with no year check here, unlike
                    // the measurement readers.
                    if (item.DataPrecrizione.HasValue) item.DataPrecrizione = new DateTime(item.DataPrecrizione.Value.Year, item.DataPrecrizione.Value.Month, item.DataPrecrizione.Value.Day);//hard trunchiamo la data alla parte giorno/mese/anno
                    result1.Add(item);
                }
                return result1;
            }
            catch (Exception ex)
            {
                logger.Error(this, ex);
                return null;
            }
        }

        /// <summary>
        /// Restituisce la lista delle terapie farmacologiche registrate per un paziente
        /// </summary>
        /// <param name="codicePaziente"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<Beans.Terapia> GetTerapiePaziente(Beans.Interface.IIdUser codicePaziente, bool SoloContinuativi, bool SoloOdierni, DBConnectionParams _backEnd)
        {
            if (logger.IsDebugEnabled) logger.Debug("DAO.MillepatPorting.GetTerapiePaziente(string codicePaziente, bool SoloContinuativi, bool SoloOdierni, DBConnectionParams _backEnd)");
            try
            {
                MilleBridge.Adapter.Interface.ITerapiaAdapter<Beans.Terapia> adapter =
                    new MilleBridge.Adapter.TerapiaAdapter(_backEnd);

                DateTime? sin = null;

                if (SoloOdierni)
                {
                    // The "only today" bound is midnight at the start of the previous day: a call
                    // at 15:30 on day D uses D-1 at 00:00.
                    sin = DateTime.Now.AddDays(-1);
                    sin = new DateTime(sin.Value.Year, sin.Value.Month, sin.Value.Day);//hard trunchiamo la data alla parte giorno/mese/anno
                }

                List<Beans.Terapia> result = adapter.GetTerapieByPatient(codicePaziente.IdStr, sin, null, SoloContinuativi, true);

                return result;

            }
            catch (Exception ex)
            {
                logger.Error(ex.Message, ex);
                return null;
            }
        }
        #endregion

        #region PPIP  :: 

        /// <summary>
        /// Builds the service list for one date range. With domiciliari, only the nine listed
        /// service codes are fetched, with type "P". Otherwise everything is fetched and those nine
        /// codes are skipped, so the two modes return disjoint sets.
        /// </summary>
        public static System.Collections.Generic.List<Beans.PPIP> GetListaPPIP(DateTime DataDa, DateTime DataA, IIdUser UserIdMw, int extract_opt, bool domiciliari, DBConnectionParams _backEnd)
        {
            System.Collections.Generic.List<Beans.PPIP> pL = new List<Beans.PPIP>();
            if (domiciliari)
            {
                List<string> filtro = new List<string>();
                filtro.Add("0000024");
                filtro.Add("0000197");
                filtro.Add("0000198");
                filtro.Add("0000199");
                filtro.Add("0000201");
                filtro.Add("0000195");
                filtro.Add("0000196");
                filtro.Add("0000023");
                filtro.Add("0000200");
                // The range is widened by one minute before the start and one day after the end: D
                // 00:00 to E 00:00 becomes D-1 23:59 to E+1 00:00, so the whole end day is
                // included.
                List<Beans.PPIP> pres = GetListaPPIPbyEsecutore(DataDa.AddMinutes(-1), DataA.AddDays(1), UserIdMw, extract_opt, filtro, "P", _backEnd);
                if (pL == null) pL = new List<Beans.PPIP>();
                foreach (Beans.PPIP item in pres)
                {
                    Beans.PPIP x = new Beans.PPIP();
                    x.IdPaziente = item.IdPaziente;
                    // The output id is the source row's Id converted with ConvertToHex. The
                    // original service code moves to Codice, so callers must not read
                    // IdPrestazioneOvisita as the code.
                    x.IdPrestazioneOvisita = Elvetia.Sylenor.Contract.Utils.ConvertToHex(item.Id);
                    x.DataEffettuazione = item.DataEffettuazione;
                    x.Nota = item.Nota;
                    x.Tipologia = Beans.Tipologia.ACCERTAMENTO;
                    // The nine codes map to four typologies. Any other code keeps ACCERTAMENTO,
                    // the default set just above.
                    switch (item.IdPrestazioneOvisita)//vedi millcmp visitXxxxx
                    {
                        case "0000024":
                        case "0000197":
                        case "0000198":
                        case "0000199":
                        case "0000201":
                            x.Tipologia = Beans.Tipologia.ACCERTAMENTO;
                            break;
                        case "0000195":
                            x.Tipologia = Beans.Tipologia.PPIP_INSFARMA;
                            break;
                        case "0000196":
                            x.Tipologia = Beans.Tipologia.PPIP_INSMEDGEN;
                            break;
                        case "0000023":
                        case "0000200":
                            x.Tipologia = Beans.Tipologia.PRESCRIZIONE;
                            break;
                        default:
                            break;
                    }
                    x.Stato = item.Stato;
                    x.NomePrestazione = item.Descrizione;
                    x.Codice = item.IdPrestazioneOvisita;
                    pL.Add(x);
                }
            }
            else
            {
                // No code filter and no type are passed here. Service codes are excluded in memory
                // by the switch below instead.
                List<Beans.PPIP> pres = GetListaPPIPbyEsecutore(DataDa.AddMinutes(-1), DataA.AddDays(1), UserIdMw, extract_opt, null, null, _backEnd);
                foreach (Beans.PPIP item in pres)
                {
                    if (pL == null) pL = new List<Beans.PPIP>();
                    switch (item.IdPrestazioneOvisita)//vedi millcmp visitXxxxx
                    {
                        case "0000024":
                        case "0000197":
                        case "0000198":
                        case "0000199":
                        case "0000201":
                        case "0000195":
                        case "0000196":
                        case "0000023":
                        case "0000200":
                            // continue skips the current service entirely, so none of the
                            // domiciliary codes reaches the output of this branch.
                            continue;
                        default:
                            break;
                    }
                    Beans.PPIP x = new Beans.PPIP();
                    x.IdPaziente = item.IdPaziente;
                    x.IdPrestazioneOvisita = Elvetia.Sylenor.Contract.Utils.ConvertToHex(item.Id);
                    x.DataEffettuazione = item.DataEffettuazione;
                    x.Nota = item.Nota;
                    x.Tipologia = Beans.Tipologia.ACCERTAMENTO;
                    switch (item.IdPrestazioneOvisita)//vedi millcmp visitXxxxx
                    {
                        case "0000024":
                        case "0000197":
                        case "0000198":
                        case "0000199":
                        case "0000201":
                            x.Tipologia = Beans.Tipologia.ACCERTAMENTO;
                            break;
                        case "0000195":
                            x.Tipologia = Beans.Tipologia.PPIP_INSFARMA;
                            break;
                        case "0000196":
                            x.Tipologia = Beans.Tipologia.PPIP_INSMEDGEN;
                            break;
                        case "0000023":
                        case "0000200":
                            x.Tipologia = Beans.Tipologia.PRESCRIZIONE;
                            break;
                        default:
                            break;
                    }
                    x.Stato = item.Stato;
                    x.NomePrestazione = item.Descrizione;
                    x.Codice = item.IdPrestazioneOvisita;
                    pL.Add(x);
                }
            }
            return pL;
        }

        /// <summary>
        /// Changes a service's status by reloading it and saving it back through Insert with the
        /// new status text. Any failure, including a service that is not found, is logged and
        /// rethrown.
        /// </summary>
        public static void DisattivaPPIP(Beans.Interface.IIdUser idPaziente, string IdIprestazione, String commento, DBConnectionParams _backEnd)
        {
            if (logger.IsDebugEnabled) logger.Debug("DAO.MillepatPorting.DisattivaPPIP");
            try
            {
                MilleBridge.Adapter.Interface.IPpipPrescrAdapter<Beans.PPIP> adapter =
                    new MilleBridge.Adapter.PpipPrescrAdapter(_backEnd);

                string id_presta = Utility.GenericUtils.esa2string(IdIprestazione);//Uso esa2string per togliere gli spazi
                // The service is looked up by patient and the space-stripped id. The whole bean is
                // resaved with only Stato changed.
                Beans.PPIP ppip = adapter.GetPpipByID(idPaziente, id_presta);
                ppip.Stato = commento;

                List<Beans.PPIP> p = new List<PPIP>();
                p.Add(ppip);
                adapter.Insert(p, false);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                throw;
            }

        }

        /// <summary>
        /// Returns the services matching a caller-supplied code filter as Visita objects, using the
        /// same range widening and code-to-typology mapping as GetListaPPIP. An exception is
        /// logged, and the items collected before it are returned.
        /// </summary>
        public static System.Collections.Generic.List<Beans.Visita> GetListaPPIPAdiADpAttive(DateTime DataDa, DateTime DataA, IIdUser UserIdMw, int extract_opt, DBConnectionParams _backEnd, List<string> filtro)
        {
            if (logger.IsDebugEnabled) logger.Debug("DAO.MillepatPorting.GetListaPPIPAdiADpAttive");
            System.Collections.Generic.List<Beans.Visita> vL = new List<Beans.Visita>();
            try
            {
                List<Beans.PPIP> pres = GetListaPPIPbyEsecutore(DataDa.AddMinutes(-1), DataA.AddDays(1), UserIdMw, extract_opt, filtro, "P", _backEnd);
                foreach (Beans.PPIP item in pres)
                {
                    Beans.Visita x = new Beans.Visita();
                    x.IdPaziente = item.IdPaziente;
                    x.IdPrestazioneOvisita = Elvetia.Sylenor.Contract.Utils.ConvertToHex(item.Id);
                    x.DataEffettuazione = item.DataEffettuazione;
                    x.Tipologia = Beans.Tipologia.ACCERTAMENTO;
                    switch (item.IdPrestazioneOvisita)//vedi millcmp visitXxxxx
                    {
                        case "0000024":
                        case "0000197":
                        case "0000198":
                        case "0000199":
                        case "0000201":
                            x.Tipologia = Beans.Tipologia.ACCERTAMENTO;
                            break;
                        case "0000195":
                            x.Tipologia = Beans.Tipologia.PPIP_INSFARMA;
                            break;
                        case "0000196":
                            x.Tipologia = Beans.Tipologia.PPIP_INSMEDGEN;
                            break;
                        case "0000023":
                        case "0000200":
                            x.Tipologia = Beans.Tipologia.PRESCRIZIONE;
                            break;
                        default:
                            break;
                    }
                    // The service status, not its note, is copied into the visit's Nota.
                    x.Nota = item.Stato;
                    x.NomePrestazione = item.Descrizione;
                    vL.Add(x);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            return vL;
        }
        #endregion

        #region Vaccinazioni paziente  ::

        /// <summary>
        /// Restituisce l'elenco delle vaccinazioni di un paziente
        /// </summary>
        /// <param name="codicePaziente"></param>
        /// <param name="Eseguite"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<Beans.Vaccino> GetListaVaccinazioni(Beans.Interface.IIdUser codicePaziente, bool Eseguite, DBConnectionParams _backEnd, string codiceRegione)
        {
            if (logger.IsDebugEnabled) logger.Debug("DAO.MillepatPorting.GetListaVaccinazioni(String codicePaziente, bool Eseguite, DBConnectionParams _backEnd, string codiceRegione)");
            try
            {
                MilleBridge.Adapter.Interface.IVaccinoAdapter<Beans.Vaccino> adapter =
                    new MilleBridge.Adapter.VaccinoAdapter(_backEnd);

                Beans.TipoEstrazioneVaccino flg_somm = new TipoEstrazioneVaccino();

                if (Eseguite)
                    flg_somm = TipoEstrazioneVaccino.SOMMINISTRATE;
                else
                    flg_somm = TipoEstrazioneVaccino.NON_SOMMINISTRATE;

                List<Beans.Vaccino> vaccinazioni = adapter.GetVaccinoByPatient(codicePaziente.IdStr, null, flg_somm);

                // The risk category is converted while CodiceCatRischio still holds the internal
                // code and is then overwritten with the regional one. A vaccine without a match in
                // the transcoding table ends up with "".
                foreach (Vaccino v in vaccinazioni)
                {
                    //Codice atc
                    v.CodiceVaccino = adapter.GetAtc(v);
                    //CodiceCatRischio
                    v.CodiceCatRischio = GetCodiceRegionaleCategoriaRischio(v, codiceRegione);
                }
                return vaccinazioni;
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message, ex);
                return null;
            }
        }
        #endregion

        #region PPIP
        /// <summary>
        /// Convenience overload: fetches without a code filter and keeps only the items whose
        /// Esecutore equals the given user's id. It returns null on error.
        /// </summary>
        public static System.Collections.Generic.List<Beans.PPIP> GetListaPPIPbyEsecutore(DateTime DataDa, DateTime DataA, Beans.Interface.IIdUser UserIdMw, int extract_opt, string tipoPPIP, DBConnectionParams _backEnd)
        {
            if (logger.IsDebugEnabled) logger.Debug("DAO.MillepatPorting.GetListaPPIPbyEsecutore(DateTime DataDa, DateTime DataA, IdMwUser UserIdMw, int extract_opt, bool domiciliari)");
            try
            {
                List<Beans.PPIP> pres = GetListaPPIPbyEsecutore(DataDa, DataA, UserIdMw, extract_opt, null, tipoPPIP, _backEnd);
                List<Beans.PPIP> output = new List<Beans.PPIP>();
                foreach (Beans.PPIP item in pres)
                {
                    if (item.Esecutore != UserIdMw.IdStr)
                        continue;
                    output.Add(item);
                }
                return output;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Reads services for a titolare, passing the user's id as the adapter's second argument,
        /// then keeps rows by status. extract_opt 0 keeps empty status, 1 keeps any status, 2 keeps
        /// status without "KO", and 3 keeps status without "OK". Any other value applies no status
        /// filter. Rows must also have this user as Esecutore.
        /// </summary>
        public static System.Collections.Generic.List<Beans.PPIP> GetListaPPIPbyTitolare(DateTime DataDa, DateTime DataA, IIdUser UserIdMw, int extract_opt, System.Collections.Generic.List<string> filtro, string tipoPPIP, DBConnectionParams _backEnd)
        {
            if (logger.IsDebugEnabled) logger.Debug("DAO.MillepatPorting.GetListaPPIPbyTitolare(DateTime DataDa, DateTime DataA, IdMwUser UserIdMw, int extract_opt, bool domiciliari)");
            try
            {
                MilleBridge.Adapter.Interface.IPpipPrescrAdapter<Beans.PPIP> adapter =
                    new MilleBridge.Adapter.PpipPrescrAdapter(_backEnd);

                List<Beans.PPIP> output = new List<Beans.PPIP>();

                List<Beans.PPIP> pres = adapter.GetPpip(null, UserIdMw.IdStr, null, DataDa, DataA, filtro, tipoPPIP);

                foreach (Beans.PPIP item in pres)
                {
                    if (extract_opt == 0)//da stampare senza filtri
                    {
                        if (!string.IsNullOrEmpty(item.Stato))
                        {
                            continue;
                        }
                    }
                    else if (extract_opt == 1)//filtrate in attesa di stampa
                    {
                        if (string.IsNullOrEmpty(item.Stato))
                        {
                            continue;
                        }
                    }
                    else if (extract_opt == 2)//specialistica
                    {
                        // Example: a status containing "KO" is dropped for extract_opt 2 but kept
                        // for 3, and an empty status is dropped for both.
                        if (string.IsNullOrEmpty(item.Stato) || item.Stato.Contains("KO"))
                        {
                            continue;
                        }
                    }
                    else if (extract_opt == 3) //ordinamento
                    {
                        if (string.IsNullOrEmpty(item.Stato) || item.Stato.Contains("OK"))
                        {
                            continue;
                        }
                    }

                    if (item.Esecutore != UserIdMw.IdStr)
                        continue;

                    output.Add(item);
                }
                return output;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return null;
            }
        }
        /// <summary>
        /// Main service reader used by the other PPIP methods. It queries all owners and applies
        /// the optional code filter and type in the adapter, then the same extract_opt status
        /// filter as GetListaPPIPbyTitolare, then keeps rows whose Esecutore matches the user. It
        /// returns null on error.
        /// </summary>
        public static System.Collections.Generic.List<Beans.PPIP> GetListaPPIPbyEsecutore(DateTime DataDa, DateTime DataA, Beans.Interface.IIdUser UserIdMw, int extract_opt, System.Collections.Generic.List<string> filtro, string tipoPPIP, DBConnectionParams _backEnd)
        {
            if (logger.IsDebugEnabled) logger.Debug("DAO.MillepatPorting.GetListaPPIPbyEsecutore(DateTime DataDa, DateTime DataA, IdMwUser UserIdMw, int extract_opt, bool domiciliari)");
            try
            {
                MilleBridge.Adapter.Interface.IPpipPrescrAdapter<Beans.PPIP> adapter =
                    new MilleBridge.Adapter.PpipPrescrAdapter(_backEnd);

                List<Beans.PPIP> output = new List<Beans.PPIP>();

                List<Beans.PPIP> pres = adapter.GetPpip(null, null, null, DataDa, DataA, filtro, tipoPPIP);
                foreach (Beans.PPIP item in pres)
                {
                    if (extract_opt == 0)//da stampare senza filtri
                    {
                        if (!string.IsNullOrEmpty(item.Stato))
                        {
                            continue;
                        }
                    }
                    else if (extract_opt == 1)//filtrate in attesa di stampa
                    {
                        if (string.IsNullOrEmpty(item.Stato))
                        {
                            continue;
                        }
                    }
                    else if (extract_opt == 2)//specialistica
                    {
                        if (string.IsNullOrEmpty(item.Stato) || item.Stato.Contains("KO"))
                        {
                            continue;
                        }
                    }
                    else if (extract_opt == 3) //ordinamento
                    {
                        if (string.IsNullOrEmpty(item.Stato) || item.Stato.Contains("OK"))
                        {
                            continue;
                        }
                    }

                    if (item.Esecutore != UserIdMw.IdStr)
                        continue;

                    output.Add(item);
                }
                return output;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return null;
            }
        }
        #endregion

        #region SOVP :: 

        /// <summary>
        /// Returns the patient's SOVP descriptions, optionally limited to one problem code, or null
        /// if the adapter throws.
        /// </summary>
        public static System.Collections.Generic.List<Beans.SOVP> GetSOVP(Beans.Interface.IIdUser codicePaziente, string codiceProblema, DBConnectionParams _backEnd)
        {
            try
            {
                MilleBridge.Adapter.Interface.IDescrizioniAdapter<Beans.SOVP> adapter =
                    new MilleBridge.Adapter.DescrizioniAdpater(_backEnd);

                List<Beans.SOVP> sovp = adapter.GetDescrizioniByPatient(codicePaziente.IdStr, null, codiceProblema);
                return sovp;
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message, ex);
                return null;
            }
        }
        #endregion
        #region tutto il resto
        #region Comuni  :: 

        /// <summary>
        /// Returns municipalities whose name starts with the typed text, ignoring case: "ro" keeps
        /// "ROMA". Rows whose ISTAT code starts with "." are skipped. The adapter is called with
        /// false, and the prefix rule is applied here.
        /// </summary>
        public static System.Collections.Generic.List<Beans.Comune> GetComuni(string nome, DBConnectionParams backEnd)
        {
            MilleBridge.Adapter.Interface.IComuniAdapter<Beans.IComune> adapter =
                new MilleBridge.Adapter.ComuniAdapter(backEnd);

            IList<IComune> loaded = adapter.GetComuniFromDescrizione(nome, false);

            List<Comune> comuni = new List<Comune>();

            foreach (IComune comune in loaded)
            {
                string comune_upper = comune.Nome.ToUpperInvariant();
                string nome_upper = nome.ToUpperInvariant();
                if (!comune_upper.StartsWith(nome_upper))
                    continue;
                if (comune.CodiceIstat.StartsWith("."))
                    continue;
                // The "as" cast adds null when an item is not a Beans.Comune, rather than
                // throwing.
                comuni.Add(comune as Beans.Comune);

            }
            return comuni;
        }
        #endregion

        #region Lista Utenti  :: 

        /// <summary>
        /// Restituisce un array delle utenze per il controllo dell'accesso a mexal3
        /// </summary>
        /// <returns></returns>
        public static System.Collections.Generic.List<Beans.User> GetListaUtenti(DBConnectionParams backEnd)
        {
            // Collects users of five types, one adapter query per type, into one list in the order
            // MEDICO, TS, SOSTITUTO, PDS, SPECIALISTA. A type whose query returns null adds
            // nothing.
            MilleBridge.Adapter.Interface.IUserAdapter<Beans.IUser> adapter =
                new MilleBridge.Adapter.UserAdapter(backEnd);

            IList<IUser> medici, privacy, sost, tit, spec;
            medici = adapter.GetList(TipoUtente.MEDICO);
            privacy = adapter.GetList(TipoUtente.TS);
            sost = adapter.GetList(TipoUtente.SOSTITUTO);
            tit = adapter.GetList(TipoUtente.PDS);
            spec = adapter.GetList(TipoUtente.SPECIALISTA);

            List<Beans.User> lista = new List<User>();

            if (medici != null)
                foreach (IUser item in medici)
                    lista.Add((User)item);
            if (privacy != null)
                foreach (IUser item in privacy)
                    lista.Add((User)item);
            if (sost != null)
                foreach (IUser item in sost)
                    lista.Add((User)item);
            if (tit != null)
                foreach (IUser item in tit)
                    lista.Add((User)item);
            if (spec != null)
                foreach (IUser item in spec)
                    lista.Add((User)item);

            return lista;
        }
        #endregion Lista Utenti  :: 

        #region Lista Visite  :: 

        /// <summary>
        /// Returns the user's visits in the date range, dropping "av" rows and setting Tipologia
        /// from the visit code. Codes other than those listed keep the Tipologia the adapter set.
        /// </summary>
        public static System.Collections.Generic.List<Beans.Visita> GetListaVisite(IdMwUser userIdMw, DateTime dataDa, DateTime dataA, DBConnectionParams backEnd)
        {
            MilleBridge.Adapter.Interface.IVisitaAdapter<Beans.Visita> adapter =
                new MilleBridge.Adapter.VisitaAdapter(backEnd);

            List<Beans.Visita> visite = adapter.GetVisiteByPatient(userIdMw.IdStr, null, null, dataDa, dataA);

            // Visits coded "av" are removed before mapping, so they never appear in the result.
            visite.RemoveAll(delegate(Beans.Visita x) { return x.IdPrestazioneOvisita == "av"; });
            foreach (Beans.Visita item in visite)
            {
                string codice = item.IdPrestazioneOvisita;
                // "ad" maps to a daytime visit and "dd" to a dental visit. "td", "ai" and an empty
                // or null code map to an ambulatory visit.
                if ("ad".Equals(codice)) item.Tipologia = Tipologia.VISITA_DIURNA;
                if ("dd".Equals(codice)) item.Tipologia = Tipologia.VISITA_DENTISTICA;
                if ("td".Equals(codice)) item.Tipologia = Tipologia.VISITA_AMBULATORIALE;
                if ("ai".Equals(codice)) item.Tipologia = Tipologia.VISITA_AMBULATORIALE;
                if (String.IsNullOrEmpty(codice)) item.Tipologia = Tipologia.VISITA_AMBULATORIALE;

            }
            return visite;
        }
        #endregion Lista Visite  :: 
        
        /// <summary>
        /// Returns the titolare of the patient as an IdEsa string. It relies on GetPaziente finding
        /// the patient, and a missing patient or titolare throws a NullReferenceException.
        /// </summary>
        public static string GetIdTitolareFromIdPaziente(IIdUser id, DBConnectionParams backEnd)
        {
            Beans.Paziente paz = GetPaziente(id, backEnd);
            return paz.IDTitolare.IdEsa;
        }
        #endregion
    }
}
