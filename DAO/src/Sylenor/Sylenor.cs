/*
 * Implements the ISylenor contract as a data-access layer over patient records. A single shared
 * millepat object holds the connection, the selected patient and a record cursor. Reads go either
 * through its LeggiDataTable datasets, filtered by pipe-separated strings, or through raw SQL
 * whose tab-separated dump is turned into string-typed DataTables by column position. Connetti
 * must run first: it stores the credentials that later calls reuse to reconnect, and when it gets
 * a DBConnectionParams back end, most public methods hand off to MillepatPorting instead of the
 * private methods ending in Millepat. Overloads taking a string id wrap it in IdMwPatient and call
 * the IIdUser overload, which picks the path. Writes open a dataset handle with NewObject, load or
 * create a row, set attributes, save with Aggiorna and release the handle with DestroyObject,
 * while raw SQL writes are followed by a separate commit command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Data.SqlClient;
using System.Xml.Serialization;

using Beans;
using Beans.Controls;
using Elvetia.Sylenor.Contract;


using System.Runtime.CompilerServices;

using MilleBridge.Adapter;
using DAO.MillePat;
using System.Data.Sql;
using System.Data.Common;
using MilleBridge.Utils;
using Beans.Interface;
using MilleBridge.Adapter.Interface;
using Elvetia.Queue.Consumer;
using Utility;
using Beans.Beans;

namespace DAO.Sylenor
{
    public partial class Sylenor : Elvetia.Sylenor.Contract.ISylenor
    {
        /// <summary>
        /// One instance is shared by every call on this object. Its connection, its selected
        /// patient and its record cursor (Carica, then Skip) are state that the methods below read
        /// and change. A call that selects a patient therefore changes what later attribute reads
        /// return, and the order of calls matters.
        /// </summary>
        private DAO.MillePat.Millepat millepat = new DAO.MillePat.Millepat();
        /// <summary>
        /// Created on first use by SetCurrentPatient and the other MilleApp methods near the end,
        /// and connected there with mwUsername and mwPassword.
        /// </summary>
        private MilleApp milleapp = null;

        /// <summary>
        /// Credentials kept by Connetti so that GetOpzione, GetOpzionePerAssociante and
        /// InserisciIupNre can reconnect millepat with the same values after the connection has
        /// dropped; the MilleApp methods log in with them too.
        /// </summary>
        private string mwUsername;
        private string mwPassword;

        /// <summary>
        /// Caller and application identifiers passed to millepat.Init; they are stored so the
        /// reconnect paths can run Connetti or Init again with the same pair.
        /// </summary>
        private string mwSwChiamante;
        private string mwIdApplicazione;
        /// <summary>
        /// The logged-in professional, set at the end of Connetti and cleared by Disconnetti; it
        /// stays null when Connetti gets no username. Several methods read user.IdMw, user.Tipo or
        /// user.CodiceRegione directly, so they need a completed login or they throw
        /// NullReferenceException.
        /// </summary>
        private User user = null;

        private string url;

        private bool connectedMode;
        private bool millenetActive;

        private Dictionary<string,QueueParameter> _Dparameters = null;

        public bool ConnectedMode
        {
            get { return connectedMode; }
            set { connectedMode = value; }
        }

        public bool MillenetActive
        {
            get { return millenetActive; }
            set { millenetActive = value; }
        }

        public Dictionary<string, QueueParameter> Dparameters
        {
            get
            {
                return _Dparameters;
            }

            set
            {
                _Dparameters = value;
            }
        }

        /// <summary>
        /// When non-null, most public methods call MillepatPorting with these parameters instead of
        /// millepat. Connetti assigns it on every call, so a later Connetti with null switches the
        /// object back to the millepat path.
        /// </summary>
        private DBConnectionParams _backEnd = null;
        /// <summary>
        /// Patient chosen by SelectSingle or SelectSingleLight while a back end is set, because
        /// that path skips millepat.SelectSingle; Disconnetti resets it to null.
        /// </summary>
        private IIdUser _currentPatient = null;

        #region Private methods
        
        /// <summary>
        /// Option scope names passed to millepat.GetOpzione and millepat.SetOpzione; the switch in
        /// each of those methods maps every TipoOpzione case to one of these five strings.
        /// </summary>
        private static string TIPO_OPZ_UTENTE = "utente";
        private static string TIPO_OPZ_TITOLARE = "titolare";
        private static string TIPO_OPZ_MACCHINA = "MACCHINA";
        private static string TIPO_OPZ_DB = "DATABASE";
        private static string TIPO_OPZ_SISTEMA = "SISTEMA";

        /// <summary>
        /// Returns the raw cell value, or null when the row is null, the column name is null or
        /// empty, or the cell is DBNull. The typed helpers below build on it so that callers don't
        /// repeat the DBNull test.
        /// </summary>
        private static object DataRow_Value(DataRow dr, string name)
        {
            if (dr == null) return null;
            if (String.IsNullOrEmpty(name)) return null;
            if (dr.IsNull(name)) return null;
            return dr[name];
        }

        /// <summary>
        /// Null becomes String.Empty; any other value is cast, not converted, so the column must
        /// hold a string. Columns built by GetDataTableFromListofString are always typed String, so
        /// they meet this.
        /// </summary>
        private static string DataRow_Value_S(DataRow dr, string name)
        {
            object i = DataRow_Value(dr, name);
            return i == null ? String.Empty : (String)i;
        }

        /// <summary>
        /// Returns 0 for a missing value and also when Convert.ToInt32 throws. For example "12"
        /// gives 12, while "abc" or a value beyond the int range gives 0, so one bad cell never
        /// stops the row loop that called it.
        /// </summary>
        private static int DataRow_Value_I(DataRow dr, string name)
        {
            object i = DataRow_Value(dr, name);
            try
            {
                return i == null ? 0 : Convert.ToInt32(i);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// False for a null or DBNull cell; any other value is unboxed as bool.
        /// </summary>
        private static bool DataRow_Value_B(DataRow dr, string name)
        {
            object i = DataRow_Value(dr, name);
            return i != null && (bool)i;
        }
        
        /// <summary>
        /// Unlike DataRow_Value_S, any exception is swallowed and reported as String.Empty,
        /// including an unknown column name or a value that is not a string. A misspelled field
        /// name here therefore reads as an empty value rather than an error.
        /// </summary>
        private string GetValueFromRow(DataRow riga, string field)
        {
            try
            {
                if (!Convert.IsDBNull(riga[field]))
                {
                    return (string)(riga[field]);
                }
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Creates a new pressure record for the patient. CaricaNuovo receives a key made of the
        /// patient's IdEsa and a trailing pipe, then only the measurements that are present are
        /// written, Aggiorna saves and DestroyObject frees the handle. The returned string is
        /// whatever CaricaNuovo gave back, not a value read after the save.
        /// </summary>
        private String AggiungiPressioneMillepat(IIdUser idPaziente, MisurePressione press)
        {

            String handle = null;
            String handleHL = millepat.NewObject("i_hl_dataset", "pressione");

            var creazioneHL = idPaziente.IdEsa + "|";
            handle = millepat.CaricaNuovo(handleHL, creazioneHL);
            // Dates are written as yyyy-MM-dd, the same layout the readers in this class parse
            // back with ParseExact.
            if (press.DataEsecuzione.HasValue)
                millepat.ScriviAttributo(handleHL, "data_esecuzione", press.DataEsecuzione.Value.ToString("yyyy-MM-dd"));
            if (!String.IsNullOrEmpty(press.Massima))
                millepat.ScriviAttributo(handleHL, "pressione_massima", press.Massima);
            if (!String.IsNullOrEmpty(press.Minima))
                millepat.ScriviAttributo(handleHL, "pressione_minima", press.Minima);
            if (!String.IsNullOrEmpty(press.FrequenzaCardiaca))
                millepat.ScriviAttributo(handleHL, "frequenza_cardiaca", press.FrequenzaCardiaca);
            if (!String.IsNullOrEmpty(press.Nota))
                millepat.ScriviAttributo(handleHL, "breve_nota_pressione", press.Nota);

            // Aggiorna saves the written attributes; DestroyObject then releases the handle that
            // NewObject created. Each write method in this class pairs one NewObject with one
            // DestroyObject in the same way.
            millepat.Aggiorna(handleHL);
            millepat.DestroyObject(handleHL);
            return handle;
        }

        /// <summary>
        /// Turns one row into an Allergia along one of three paths chosen by the flags.
        /// isIntolleranzaDaProblema reads the ICD9 code and problem name, isIntolleranza alone
        /// reads the Minsan code and intolerance name, and neither flag reads the problem columns
        /// of an allergy. Every path returns null when both code and name are empty or the id
        /// column is empty, and callers skip null results.
        /// </summary>
        private Allergia CreaAllergiaMillepat(DataRow riga, Boolean isIntolleranza, Boolean isIntolleranzaDaProblema)
        {
            string codice = null;
            TipoCodice tipoCodice;
            string nome = null;

            // Both intolerance kinds share the id, date and note handling below; only the source
            // of code and name, and the TipoCodice, differ between them.
            if (isIntolleranza || isIntolleranzaDaProblema)
            {
                if (!isIntolleranzaDaProblema)
                {
                    // Intolleranza
                    tipoCodice = TipoCodice.Minsan;
                    if (!riga.IsNull("codice_minsan"))
                        codice = (string)riga["codice_minsan"];
                    if (!string.IsNullOrEmpty(codice))
                        codice = codice.Trim();

                    if (!riga.IsNull("nome_intolleranza"))
                        nome = (string)riga["nome_intolleranza"];
                    if (!string.IsNullOrEmpty(nome))
                        nome = nome.Trim();
                }
                else
                {
                    // Intolleranza da problema
                    tipoCodice = TipoCodice.ICD9;
                    if (!riga.IsNull("codice_icd9_cm"))
                        codice = (string)riga["codice_icd9_cm"];
                    if (!string.IsNullOrEmpty(codice))
                        codice = codice.Trim();

                    nome = (string)riga["nome_problema"];
                    if (!string.IsNullOrEmpty(nome))
                        nome = nome.Trim();
                }
                // Codes and names are trimmed first, so a code of only blanks together with an
                // empty name counts as empty and the row is rejected before any Allergia is built.
                if (String.IsNullOrEmpty(codice) && String.IsNullOrEmpty(nome)) return null;
                Allergia all = new Allergia(tipoCodice);
                if (!riga.IsNull("id_intolleranza_mw"))
                    all.Id = (string)riga["id_intolleranza_mw"];
                // An intolerance without an id_intolleranza_mw is dropped even when it has a code
                // and name, because callers rely on Id to identify the entry.
                if (string.IsNullOrEmpty(all.Id)) return null;

                // The registration date is parsed with ParseExact in yyyy-MM-dd, so text in any
                // other layout throws FormatException; the same date is copied into
                // DataRegistrazione below.
                if (!riga.IsNull("data_registrazione"))
                {
                    all.DataRilievo = DateTime.ParseExact((string)riga["data_registrazione"],
                                                          "yyyy-MM-dd", CultureInfo.InvariantCulture);
                }

                all.Tipo = TipoAllergia.Intolleranza;
                all.Nome = nome;
                all.DataRegistrazione = all.DataRilievo;

                if (!riga.IsNull("breve_nota_intolleranza"))
                    all.Reazione = (string)riga["breve_nota_intolleranza"];

                all.Codice = codice;

                return all;
            }

            // Allergy path: the id comes from id_problema_mw and the date from data_inizio, and
            // DataRegistrazione and Reazione are set to null.
            tipoCodice = TipoCodice.ICD9;
            if (!riga.IsNull("codice_icd9_cm"))
                codice = (string)riga["codice_icd9_cm"];
            if (!string.IsNullOrEmpty(codice))
                codice = codice.Trim();
            nome = (string)riga["nome_problema"];
            if (!string.IsNullOrEmpty(nome))
                nome = nome.Trim();
            if (String.IsNullOrEmpty(codice) && String.IsNullOrEmpty(nome)) return null;
            Allergia aller = new Allergia(tipoCodice);
            aller.Id = (string)riga["id_problema_mw"];
            if (string.IsNullOrEmpty(aller.Id)) return null;

            if (!riga.IsNull("data_inizio"))
            {
                aller.DataRilievo = DateTime.ParseExact((string) riga["data_inizio"],
                                                        "yyyy-MM-dd", CultureInfo.InvariantCulture);
            }

            aller.Tipo = TipoAllergia.Problema;
            aller.Nome = nome;
            aller.DataRegistrazione = null;
            aller.Reazione = null;
            aller.Codice = codice;

            return aller;
        }

        /// <summary>
        /// Builds a pipe-separated filter from the flags, loads the prescrizione_accertamento
        /// dataset and maps each kept row to an Accertamento with Quantita fixed at 1. The
        /// stampabili filter is applied in code, row by row, not in the query.
        /// </summary>
        private List<Accertamento> GetAccertamentiPazienteMillepat(IIdUser idPaziente, Boolean soloOdierni, Boolean escludi_acc_figli, string stampabili, string codice_accertamento, DateTime? filtro_data)
        {
            // Example: a patient id P with soloOdierni and a code C gives
            // codice=P|odierni|filtro_codice_accertamento=C; a date adds |dalla_data= in
            // yyyy-MM-dd.
            string filtro = "codice=" + idPaziente.IdEsa;
            if (soloOdierni)
                filtro += "|odierni";
            if (escludi_acc_figli)
                filtro += "|filtro_escludi_accertamenti_figli";
            if (!String.IsNullOrEmpty(codice_accertamento))
                filtro += "|filtro_codice_accertamento=" + codice_accertamento;
            if (filtro_data != null)
                filtro += "|dalla_data=" + filtro_data.Value.ToString("yyyy-MM-dd");
            string[] campi = new string[]
            {
            "origine_spesa_indotto",
            "codice_mw_esenzione",
            "prezzo_unitario_euro",
            "numero_esenzione",
            "codice_mw_tipo_esenzione",
            "codice_mw_indotto",
            "stampabile",
            "stampato",
            "id_problema_mw",
            "data_richiesta",
            "data_esecuzione",
            "id_prescrizione_mw",
            "codice_mw_tipo_prescrizione",
            "codice_nomenclatore_tariffario",
            "nome_prescrizione",
            "codice_mw_prescrizione",
            "risultato_referto",
            "risultato_valore_breve",
            "risultato_valori_normali"
            };
            DataTable dt = LeggiDataTable("prescrizione_accertamento", filtro, campi);
            List<Accertamento> lst = new List<Accertamento>();

            int riga = 0;
            foreach (DataRow dr in dt.Rows)
            {
                String stmpble = null;
                // With stampabili given, rows with a null stampabile are skipped and the rest are
                // kept only when their value is a substring of stampabili. With "AS" the values A,
                // S and AS all pass, while N is dropped.
                if (!String.IsNullOrEmpty(stampabili))
                {
                    if (dr.IsNull("stampabile")) continue;
                    stmpble = DataRow_Value_S(dr, "stampabile");
                    if (!stampabili.Contains(stmpble)) continue;
                }

                Accertamento acc = new Accertamento();
                // Associabilita stays null when no stampabili filter was requested, because
                // stmpble is only read inside the filter branch.
                acc.Associabilita = stmpble;
                acc.Id = DataRow_Value_S(dr, "id_prescrizione_mw");
                acc.BrancaIniziale = DataRow_Value_S(dr, "codice_mw_tipo_prescrizione");
                acc.CodiceAccertamento = DataRow_Value_S(dr, "codice_mw_prescrizione");
                acc.CodiceAccertamentoNomenclatore = DataRow_Value_S(dr, "codice_nomenclatore_tariffario");
                acc.CodiceEsenzione = DataRow_Value_S(dr, "codice_mw_esenzione");
                acc.IdProblema = DataRow_Value_S(dr, "id_problema_mw");
                acc.Nome = DataRow_Value_S(dr, "nome_prescrizione");
                // Convert.ToDateTime parses with the current culture, unlike the ParseExact calls
                // elsewhere in this class.
                if (!dr.IsNull("data_richiesta"))
                    acc.DataRichiesta = Convert.ToDateTime(DataRow_Value_S(dr, "data_richiesta"));
                if (!dr.IsNull("data_esecuzione"))
                    acc.DataEsecuzione = Convert.ToDateTime(DataRow_Value_S(dr, "data_esecuzione"));
                acc.Quantita = 1;
                // RigaId numbers only the rows that passed the filter, starting from "0", because
                // riga is read before it is incremented.
                acc.RigaId = riga.ToString();
                acc.SiglaEsenzione = DataRow_Value_S(dr, "codice_mw_tipo_esenzione");
                acc.OrigineSpesa = DataRow_Value_S(dr, "origine_spesa_indotto");
                acc.Risultato = DataRow_Value_S(dr, "risultato_referto");
                acc.ValoreBreve = DataRow_Value_S(dr, "risultato_valore_breve");
                riga++;
                lst.Add(acc);
            }
            return lst;
        }

        /// <summary>
        /// Prefix search on municipality names: "Ro" becomes the pattern "Ro%". Rows whose
        /// denominazione is empty are skipped.
        /// </summary>
        private List<Comune> GetComuniMillepat(string nome)
        {
            var likeNome = nome + "%";
            DataTable tabella = millepat.TabelleGetResultsetPerRicerca("tabella_comuni", "elenco_attributi_comuni_da_likenome", likeNome);
            List<Comune> comuni = new List<Comune>();
            foreach (DataRow re in tabella.Rows)
            {
                Comune c = new Comune();
                String denominazione = (String)re["denominazione"];
                if (String.IsNullOrEmpty(denominazione)) continue;
                c.Nome = denominazione;
                if (!re.IsNull("cap"))
                    c.Cap = (String)re["cap"];
                if (!re.IsNull("provincia"))
                    c.Provincia = (String)re["provincia"];
                // The codice_catastale column is stored in CodiceIstat. CodiceCatastale is then
                // looked up by passing that value to DecodificaCatastaleDaIstat, so each row costs
                // one more table lookup.
                if (!re.IsNull("codice_catastale"))
                    c.CodiceIstat = (String)re["codice_catastale"];
                c.CodiceCatastale = DecodificaCatastaleDaIstat(c.CodiceIstat);
                comuni.Add(c);
            }
            return comuni;
        }

        /// <summary>
        /// Returns the ICD9 code of the first row matching patient and problem id, or null when
        /// there is no row or its code is null. GetListaRicoveriMillepat calls it once per
        /// admission.
        /// </summary>
        private string GetICD9DaIdProblemaMillepat(string idPaziente, string idProblema)
        {
            string filtro = "codice=" + idPaziente + "|pb_code=" + idProblema;
            string[] campi = new String[] { "codice_icd9_cm" };
            DataTable tabella = LeggiDataTable("Elenco_problemi", filtro, campi);
            string icd9 = null;
            if (tabella.Rows.Count > 0)
            {
                if (!tabella.Rows[0].IsNull("codice_icd9_cm"))
                    icd9 = (string)tabella.Rows[0]["codice_icd9_cm"];
            }

            return icd9;
        }

        /// <summary>
        /// Looks up patients by fiscal code, narrowed to one titolare when idTitolare is given. An
        /// id is returned only when exactly one row matches, passed through ConvertToHex, so both
        /// zero and several matches give String.Empty.
        /// </summary>
        private string GetIdPazienteByCodiceFiscaleAndTitolareMillepat(string codiceFiscale, IdMwUser idTitolare)
        {
            string filtro = "codice=%|filtro_codice_fiscale=" + codiceFiscale;
            if (idTitolare != null)
                filtro += "|titolare=" + idTitolare.IdEsa;
            String[] campi = new String[] { "id_paziente_mw" };
            DataTable dataTable = LeggiDataTable("paziente", filtro, campi);
            if (dataTable.Rows.Count == 1)
            {
                DataRow row = dataTable.Rows[0];
                String idPazMW = System.Convert.ToString(row["id_paziente_mw"]);
                return Elvetia.Sylenor.Contract.Utils.ConvertToHex(idPazMW);
            }
            return String.Empty;
        }

        /// <summary>
        /// Scans the patient's problems newest first (ordine_data_desc) and returns the id of the
        /// first one whose ICD9 code equals codiceDiagnosi exactly and that is active. The result
        /// is the most recent active problem for that code. A null or empty code returns null
        /// without a query.
        /// </summary>
        private String GetIdProblemaDaICD9Millepat(IIdUser idPaziente, String codiceDiagnosi)
        {
            if (String.IsNullOrEmpty(codiceDiagnosi)) return null;
            String filtro = "codice=" + idPaziente.IdEsa + "|ordinamento=ordine_data_desc";
            string[] arrayCampo = new string[] { "codice_icd9_cm", "attivo", "id_problema_mw" };
            DataTable tabella = LeggiDataTable("problema", filtro, arrayCampo);
            String idProblema = null;
            foreach (DataRow riga in tabella.Rows)
            {
                if (riga.IsNull("codice_icd9_cm")) continue;
                if (!codiceDiagnosi.Equals((string)riga["codice_icd9_cm"])) continue;
                string isActive = "";
                if (!riga.IsNull("attivo"))
                {
                    isActive = (string)riga["attivo"];
                }
                // Only the exact lowercase text "true" counts as active. A null attivo becomes ""
                // and the row is skipped, as is "TRUE".
                if (!"true".Equals(isActive)) continue;
                idProblema = (string)riga["id_problema_mw"];
                break;
            }
            return idProblema;
        }

        /// <summary>
        /// Reads the pa_medi column of nos_002 for the patient through raw SQL and returns it
        /// through GenericUtils.ConvertToHex, or String.Empty when no row exists.
        /// </summary>
        private String GetIdTitolareFromIdPazienteMillepat(IIdUser idPaziente)
        {
            // EscapeSql doubles single quotes so that the id fits inside the quoted literal of the
            // query.
            String cmd = "select pa_medi from nos_002 where codice = '" + EscapeSql(idPaziente.IdStr) + "'";
            String[] arrayCampo = new String[] { "pa_medi" };
            DataTable tabella = ExecuteSelect(cmd, arrayCampo);
            if (tabella.Rows.Count > 0)
            {
                return GenericUtils.ConvertToHex(Convert.ToString(tabella.Rows[0]["pa_medi"]));
            }
            return String.Empty;
        }
        /// <summary>
        /// Lists prescriptions from the impegnativa dataset. The patient, prescription id,
        /// titolare, non-null comment, date range and concesso_ssn are filter terms, while the
        /// prescriber is checked row by row in code. Without a patient the filter starts with
        /// codice=% to cover all patients.
        /// </summary>
        private List<Impegnativa> GetImpegnativeMillepat(IdMwUser idTitolare, IdMwUser idPrescrittore, IIdUser idPaziente, DateTime? dataInizio, DateTime? dataFine, string idImpegnativa, bool concessoSsn, bool commentoNonNullo)
        {
            string filtro = idPaziente != null ? "codice= " + idPaziente.IdEsa : "codice=%";
            if (!String.IsNullOrEmpty(idImpegnativa))
                filtro += "|key2=" + idImpegnativa;
            if (idTitolare != null)
                filtro += "|titolare=" + idTitolare.IdEsa;
            if (commentoNonNullo)
                filtro += "|filtro_commento_impegnativa_non_nullo";
            if (dataInizio != null)
                filtro += "|dalla_data=" + dataInizio.Value.ToString("yyyy-MM-dd");
            if (dataFine != null)
                filtro += "|alla_data=" + dataFine.Value.ToString("yyyy-MM-dd");
            if (concessoSsn)
                filtro += "|concesso_ssn=S";

            String[] campi = new string[] { "id_paziente_mw", "id_impegnativa_mw", "id_aggiuntivo", "data_prescrizione", "commento", "id_medico_firmatario_impegnativa_mw" };
            DataTable tabella = LeggiDataTable("impegnativa", filtro, campi);
            List<Impegnativa> listImpegnative = new List<Impegnativa>();

            foreach (DataRow row in tabella.Rows)
            {
                // Rows without a prescription id or patient id are skipped, since both are needed
                // to build the Impegnativa below.
                if (row.IsNull("id_impegnativa_mw")) continue;
                if (row.IsNull("id_paziente_mw")) continue;
                // The signer column is turned into an IdMwUser with GetIdMw and compared by IdEsa.
                // Whenever a prescriber is requested, rows with no signer are dropped.
                if (idPrescrittore != null)
                {
                    if (row.IsNull("id_medico_firmatario_impegnativa_mw")) continue;
                    if (!IdMwUser.GetIdMw((string)row["id_medico_firmatario_impegnativa_mw"]).IdEsa.Equals(idPrescrittore.IdEsa)) continue;
                }
                Impegnativa impegnativa = new Impegnativa(true);
                impegnativa.Id = (String)row["id_impegnativa_mw"];
                if (!row.IsNull("id_aggiuntivo"))
                    impegnativa.BAR1BAR2 = (String)row["id_aggiuntivo"];
                String pazMw = (String)row["id_paziente_mw"];
                // When IdMwPatient throws on the stored id, the id is kept as an IdUserGeneric, so
                // the row is still returned.
                try
                {
                    impegnativa.IdPazienteMw = new IdMwPatient(pazMw);
                }
                catch
                {
                    impegnativa.IdPazienteMw = new IdUserGeneric(pazMw);
                }
                // data_prescrizione is cast and converted without a DBNull test, so every row that
                // reaches this point has to carry a date.
                String data = (string)row["data_prescrizione"];
                impegnativa.Data = Convert.ToDateTime(data);

                if (!row.IsNull("commento"))
                    impegnativa.Commento = (string)row["commento"];
                listImpegnative.Add(impegnativa);
            }
            return listImpegnative;
        }

        /// <summary>
        /// Reads incentive services for the titolare's patients in the date range, keeps rows
        /// according to extract_opt, and maps each to a Visita whose Tipologia follows the service
        /// code.
        /// </summary>
        private List<Visita> GetListaPPIPAdiADpAttiveMillepat(DateTime dataDa, DateTime dataA, IdMwUser userIdMw, int extract_opt)
        {

            string cmd = "codice=%|titolare=" + userIdMw.IdEsa + "|dalla_data=" + dataDa.ToString("yyyy-MM-dd") + "|alla_data=" + dataA.ToString("yyyy-MM-dd");
            string[] campi = new String[] { "data_esecuzione", "codice_mw_tipo_pip", "id_paziente_mw", "codice_mw_pip", "nome_prestazione", "id_prestazione_mw", "pip_addenda_asl" };
            // The alias and value arrays go to the five-argument overload of
            // millepat.LeggiDataTable. The value list holds tipo P and the same nine service codes
            // that the switch below maps.
            string[] aliasCampi = new String[] { "codice_mw_tipo_pip", "|codice_mw_pip" };
            string[] valoreCampi = new String[] { "P", "0000024|0000023|0000195|0000196|0000197|0000198|0000199|0000200|0000201" };
            DataTable tabella = millepat.LeggiDataTable("prestazione_incentivante", cmd, campi, aliasCampi, valoreCampi);
            List<Visita> visite = new List<Visita>();

            foreach (DataRow riga in tabella.Rows)
            {
                String nota = Convert.ToString(riga["pip_addenda_asl"]);

                // extract_opt selects rows by the pip_addenda_asl note: 0 keeps rows with no note,
                // 1 keeps rows with any note, 2 keeps notes without "KO", 3 keeps notes without
                // "OK", and any other value keeps every row. For example a note "OK inviato"
                // passes 1 and 2 but not 0 or 3.
                if (extract_opt == 0)
                {
                    if (!string.IsNullOrEmpty(nota)) continue;
                }
                else if (extract_opt == 1)
                {
                    if (string.IsNullOrEmpty(nota)) continue;
                }
                else if (extract_opt == 2)
                {
                    if (string.IsNullOrEmpty(nota) || nota.Contains("KO")) continue;
                }
                else if (extract_opt == 3)
                {
                    if (string.IsNullOrEmpty(nota) || nota.Contains("OK")) continue;
                }

                String codiceTipo = Convert.ToString(riga["codice_mw_tipo_pip"]);
                String codice = Convert.ToString(riga["codice_mw_pip"]);
                String nomePrestazione = Convert.ToString(riga["nome_prestazione"]);
                String paziente = Elvetia.Sylenor.Contract.Utils.ConvertToHex(Convert.ToString(riga["id_paziente_mw"]));
                String dataEffettuazione = Convert.ToString(riga["data_esecuzione"]);

                // Creo visita.
                Visita visita = new Visita();
                visita.IdPaziente = new IdMwPatient(paziente);
                visita.IdPrestazioneOvisita = Elvetia.Sylenor.Contract.Utils.ConvertToHex(Convert.ToString(riga["id_prestazione_mw"]));
                visita.DataEffettuazione = Convert.ToDateTime(dataEffettuazione);
                // Tipologia starts as ADI, so a code the switch doesn't list keeps ADI.
                visita.Tipologia = Tipologia.ADI;

                switch (codice)
                {
                    //ADI
                    case "0000024":
                    case "0000197":
                    case "0000198":
                    case "0000199":
                    case "0000201":
                        visita.Tipologia = Tipologia.ADI;
                        break;

                    //ADP
                    case "0000195":
                        visita.Tipologia = Tipologia.ADP;
                        break;
                    case "0000196":
                        visita.Tipologia = Tipologia.ADP_SOLSAN;
                        break;

                    //PIP DI PALLIATIVE 
                    case "0000023":
                    case "0000200":
                        visita.Tipologia = Tipologia.PIP_DI_PALLIATIVE;
                        break;
                }

                visita.Nota = nota;
                visita.NomePrestazione = nomePrestazione;
                visite.Add(visita);
            }

            return visite;
        }

        /// <summary>
        /// Same row filtering as GetListaPPIPAdiADpAttiveMillepat, but returns PPIP objects. With
        /// domiciliari the query uses the home-care code list; otherwise every incentive service is
        /// read and those codes are removed in code, and rows performed by another doctor are
        /// dropped too.
        /// </summary>
        private List<PPIP> GetListaPPIPMillepat(DateTime dataDa, DateTime dataA, IIdUser userIdMw, int extract_opt, bool domiciliari)
        {

            string cmd = "codice=%|titolare=" + userIdMw.IdEsa + "|dalla_data=" + dataDa.ToString("yyyy-MM-dd") + "|alla_data=" + dataA.ToString("yyyy-MM-dd");
            String[] campi = new String[] { "id_esecutore_pipp", "data_esecuzione", "codice_mw_tipo_pip", "id_paziente_mw", "codice_mw_pip", "nome_prestazione", "id_prestazione_mw", "pip_addenda_asl", "breve_nota_prestazione" };
            DataTable tabella = null;
            if (domiciliari)
            {
                string[] aliasCampi = new String[] { "codice_mw_tipo_pip", "|codice_mw_pip" };
                string[] valoreCampi = new String[] { "P", "0000024|0000023|0000195|0000196|0000197|0000198|0000199|0000200|0000201" };
                tabella = millepat.LeggiDataTable("prestazione_incentivante", cmd, campi, aliasCampi, valoreCampi);
            }
            else
                tabella = millepat.LeggiDataTable("prestazione_incentivante", cmd, campi);
            List<PPIP> ppips = new List<PPIP>();

            foreach (DataRow riga in tabella.Rows)
            {
                String nota = Convert.ToString(riga["pip_addenda_asl"]);

                if (extract_opt == 0)
                {
                    if (!string.IsNullOrEmpty(nota)) continue;
                }
                else if (extract_opt == 1)
                {
                    if (string.IsNullOrEmpty(nota)) continue;
                }
                else if (extract_opt == 2)
                {
                    if (string.IsNullOrEmpty(nota) || nota.Contains("KO")) continue;
                }
                else if (extract_opt == 3)
                {
                    if (string.IsNullOrEmpty(nota) || nota.Contains("OK")) continue;
                }

                String codice = Convert.ToString(riga["codice_mw_pip"]);

                // Every case falls through to continue, so when domiciliari is false each listed
                // code is skipped and only the other services remain.
                if (!domiciliari)
                {
                    switch (codice)
                    {
                        //ADI
                        case "0000024":
                        case "0000197":
                        case "0000198":
                        case "0000199":
                        case "0000201":

                        //ADP
                        case "0000195":
                        case "0000196":

                        //PIP DI PALLIATIVE 
                        case "0000023":
                        case "0000200":
                            continue;
                    }

                    // The executor defaults to the titolare when its column is empty. A row is
                    // skipped when the executor's IdEsa differs from the titolare's; if IdMwUser
                    // throws on the stored value, the empty catch keeps the row.
                    string idMedicoEsecutore = null;
                    if (!riga.IsNull("id_esecutore_pipp"))
                        idMedicoEsecutore = riga["id_esecutore_pipp"].ToString();
                    if (string.IsNullOrEmpty(idMedicoEsecutore))
                        idMedicoEsecutore = userIdMw.IdStr;

                    IdMwUser idMedicoPIP = null;
                    try
                    {
                        idMedicoPIP = new IdMwUser(idMedicoEsecutore);
                        if (idMedicoPIP.IdEsa != userIdMw.IdEsa) continue;
                    }
                    catch { }
                }

                String codiceTipo = Convert.ToString(riga["codice_mw_tipo_pip"]);
                String nomePrestazione = Convert.ToString(riga["nome_prestazione"]);
                String paziente = Elvetia.Sylenor.Contract.Utils.ConvertToHex(Convert.ToString(riga["id_paziente_mw"]));
                String dataEffettuazione = Convert.ToString(riga["data_esecuzione"]);

                // Creo visita.
                PPIP ppip = new PPIP();
                ppip.IdPaziente = new IdMwPatient(paziente);
                ppip.IdPrestazioneOvisita = Elvetia.Sylenor.Contract.Utils.ConvertToHex(Convert.ToString(riga["id_prestazione_mw"]));
                ppip.DataEffettuazione = Convert.ToDateTime(dataEffettuazione);
                // Here the short note goes to Nota and the pip_addenda_asl text goes to Stato,
                // while the Visita variant above puts pip_addenda_asl in Nota.
                if (!riga.IsNull("breve_nota_prestazione")) ppip.Nota = riga["breve_nota_prestazione"].ToString();
                ppip.Tipologia = Tipologia.ADI;

                switch (codice)
                {
                    //ADI
                    case "0000024":
                    case "0000197":
                    case "0000198":
                    case "0000199":
                    case "0000201":
                        ppip.Tipologia = Tipologia.ADI;
                        break;

                    //ADP
                    case "0000195":
                        ppip.Tipologia = Tipologia.ADP;
                        break;
                    case "0000196":
                        ppip.Tipologia = Tipologia.ADP_SOLSAN;
                        break;

                    //PIP DI PALLIATIVE 
                    case "0000023":
                    case "0000200":
                        ppip.Tipologia = Tipologia.PIP_DI_PALLIATIVE;
                        break;
                }

                ppip.Stato = nota;
                ppip.NomePrestazione = nomePrestazione;
                ppip.Codice = codice;

                ppips.Add(ppip);
            }

            return ppips;
        }

        /// <summary>
        /// Collects three groups in a fixed order: intolerances recorded as problems, drug
        /// intolerances from their own dataset, then allergies recorded as problems. Each row goes
        /// through CreaAllergiaMillepat and null results are skipped, so the list order follows
        /// this sequence.
        /// </summary>
        private List<Allergia> GetListaAllergieMillepat(IIdUser idPaziente, Boolean soloEvidenze)
        {

            List<Allergia> list = new List<Allergia>();

            //INTOLLERANZE (DA PROBLEMA)
            string[] campi = new string[] {"id_problema_mw", "id_intolleranza_mw",
                "codice_minsan", "nome_intolleranza",
                "codice_icd9_cm", "nome_problema",
                "data_registrazione", "breve_nota_intolleranza", "data_inizio"
            };
            String cmd = "codice=" + idPaziente.IdEsa + "|filtro_classe_patologia=intolleranze";
            if (soloEvidenze) cmd += "|filtro_solo_evidenze";
            // These problem rows go through the intolerance-from-problem path of
            // CreaAllergiaMillepat (both flags true), which reads the ICD9 code and the problem
            // name.
            DataTable tabella = LeggiDataTable("problema", cmd, campi);
            foreach (DataRow riga in tabella.Rows)
            {
                Allergia all = CreaAllergiaMillepat(riga, true, true);
                if (all == null) continue;

                list.Add(all);
            }

            //INTOLLERANZE (NON DA PROBLEMA)
            cmd = "codice=" + idPaziente.IdEsa;
            if (soloEvidenze) cmd += "|filtro_solo_evidenze";
            String[] campi2 = new String[] {"id_intolleranza_mw",
                "codice_minsan", "nome_intolleranza",
                "data_registrazione", "breve_nota_intolleranza"
            };
            // Drug intolerances use only the intolerance columns, so CreaAllergiaMillepat is
            // called with isIntolleranza alone and reads the Minsan code.
            DataTable tabella2 = LeggiDataTable("intolleranza_da_farmaco", cmd, campi2);
            foreach (DataRow riga in tabella2.Rows)
            {
                Allergia all = CreaAllergiaMillepat(riga, true, false);
                if (all == null) continue;

                list.Add(all);
            }

            //ALLERGIE
            cmd = "codice=" + idPaziente.IdEsa + "|filtro_classe_patologia=allergie";
            if (soloEvidenze) cmd += "|filtro_solo_evidenze";
            // The allergy query reuses campi. Here each row is wrapped in try/catch, so a row that
            // throws, for example on a cast or on a date ParseExact rejects, is skipped instead of
            // ending the whole list.
            DataTable tabella3 = LeggiDataTable("problema", cmd, campi);
            foreach (DataRow riga in tabella3.Rows)
            {
                try
                {
                    Allergia all = CreaAllergiaMillepat(riga, false, false);
                    if (all == null) continue;

                    list.Add(all);
                }
                catch (Exception)
                {
                    continue;
                }
            }

            return list;
        }

        /// <summary>
        /// Reads the numeric results of one accertamento code, newest first, and maps each row to a
        /// BMI whose Valore keeps the result text as stored.
        /// </summary>
        private List<Beans.BMI> GetListaBMIMillepat(IIdUser idPaziente)
        {

            List<Beans.BMI> list = new List<Beans.BMI>();

            //prescrizione_accertamento
            string[] campi = new string[] {"id_prescrizione_mw",
                "data_esecuzione", "risultato_valore_breve"};
            String cmd = "codice=" + idPaziente.IdEsa +
                "|filtro_lista_codici_accertamento_spaziati=2609" +
                "|filtro_con_risultato_numerico" +
                "|ordinamento=ordine_data_desc";
            DataTable dt = LeggiDataTable("prescrizione_accertamento", cmd, campi);

            foreach (DataRow dr in dt.Rows)
            {
                BMI bmiObj = new BMI();

                bmiObj.Id = (string)dr["id_prescrizione_mw"];
                if (!dr.IsNull("data_esecuzione"))
                {
                    // An execution date outside yyyy-MM-dd throws FormatException and ends the
                    // whole read; a null date leaves DataEsecuzione unset.
                    bmiObj.DataEsecuzione = DateTime.ParseExact((string)dr["data_esecuzione"],
                                                                "yyyy-MM-dd",
                                                                CultureInfo.InvariantCulture);
                }

                bmiObj.Valore = (string)dr["risultato_valore_breve"];
                list.Add(bmiObj);
            }

            return list;
        }

        /// <summary>
        /// Reads the patient's unexpired exemptions and maps each row that has an id to an
        /// Esenzione. Dates are parsed with TryParse, so an unreadable date leaves the property
        /// unset instead of failing.
        /// </summary>
        private List<Esenzione> GetListaEsenzioniMillepat(IIdUser idPaziente)
        {

            string[] arrayAttributi = new String[] { "id_esenzione_mw", "data_rilascio", "data_scadenza", "codice_mw_esenzione", "numero_esenzione", "nome_esenzione", "codice_mw_tipo_esenzione", "codice_icd9_cm", "codice_regionale_esenzione" };
            string cmdW = "codice=" + idPaziente.IdEsa + "|filtro_esenzioni_non_scadute";
            DataTable dt = LeggiDataTable("Elenco_esenzioni", cmdW, arrayAttributi);
            List<Esenzione> list = new List<Esenzione>();

            foreach (DataRow dr in dt.Rows)
            {
                if (dr.IsNull("id_esenzione_mw")) continue;
                Esenzione ese = new Esenzione();
                ese.IdPazienteMw = idPaziente;
                // GetValueFromRow returns String.Empty instead of throwing, although the null test
                // above has already ruled out a missing id.
                ese.Id = GetValueFromRow(dr, "id_esenzione_mw");

                if (!dr.IsNull("data_rilascio"))
                {
                    DateTime dtUso;
                    if (DateTime.TryParse(dr["data_rilascio"].ToString(), out dtUso))
                    {
                        ese.DataRilascio = dtUso;
                    }
                }

                if (!dr.IsNull("data_scadenza"))
                {
                    DateTime dtUso;
                    if (DateTime.TryParse(dr["data_scadenza"].ToString(), out dtUso))
                    {
                        ese.DataScadenza = dtUso;
                    }
                }

                if (!dr.IsNull("codice_mw_esenzione"))
                {
                    // ESENZIONI - Codice
                    ese.Codice = (string)dr["codice_mw_esenzione"];
                }

                // CodiceEsterno is filled only by this reader;
                // GetListaEsenzioniSuPazientiPerUtente does not select the regional code.
                if (!dr.IsNull("codice_regionale_esenzione"))
                {
                    ese.CodiceEsterno = (string)dr["codice_regionale_esenzione"];
                }

                if (!dr.IsNull("numero_esenzione"))
                    ese.Numero = (string)dr["numero_esenzione"];
                if (!dr.IsNull("nome_esenzione"))
                    ese.Nome = (string)dr["nome_esenzione"];
                if (!dr.IsNull("codice_mw_tipo_esenzione"))
                    ese.Sigla = (string)dr["codice_mw_tipo_esenzione"];
                if (!dr.IsNull("codice_icd9_cm"))
                    ese.Icd9 = (string)dr["codice_icd9_cm"];

                list.Add(ese);
            }

            return list;
        }

        /// <summary>
        /// Searches by surname and name initials and walks the millepat cursor: Carica returns the
        /// match count, each pass reads the current record and Skip moves to the next. At least one
        /// of cognome or nome must be given. Titolare, revoked and deceased options add filter
        /// terms.
        /// </summary>
        private List<Paziente> GetListaPazientiMillepat(string cognome, string nome, bool includiRevocati, bool includiDeceduti, int maxRows, string titolare, bool leggiContatti)
        {

            if (String.IsNullOrEmpty(cognome) && String.IsNullOrEmpty(nome))
                throw new Exception("Specificare almeno un parametro");

            string cmd = "iniziali_cognome=" + cognome + "|iniziali_nome=" + nome;
            if (!string.IsNullOrEmpty(titolare))
            {
                    cmd += "|titolare=" + titolare;
            }
            if (includiRevocati)
                cmd += "|non_filtrare_per_data";
            if (includiDeceduti)
                cmd += "|anche_deceduti";

            millepat.SelectSingle("__RESET__CACHE__");
            int rows = millepat.Carica(cmd, "alfabetico");

            // maxRows of 0 or less means no limit. Otherwise a count above it throws with a
            // message asking to refine the search; for example maxRows 50 with 73 matches throws
            // before any record is read.
            if (maxRows > 0)
            {
                if (rows > maxRows)
                    throw new Exception("La ricerca ha trovato più di " + maxRows + " Pazienti (" + rows + "). Raffinare la ricerca.");
            }

            List<Paziente> pazienti = new List<Paziente>();

            for (int i = 1; i <= rows; i++)
            {
                Paziente paziente = LeggiAttributiBasePazienteMillepat();
                // Records whose id fails the check in LeggiAttributiBasePazienteMillepat carry an
                // ErrorMessage and are left out. Skip still runs for them, so the cursor stays in
                // step with i.
                if (string.IsNullOrEmpty(paziente.ErrorMessage))
                {
                    if (leggiContatti)
                    {
                        paziente.Email = millepat.LeggiAttributo("e-mail");
                        paziente.Cellulare = millepat.LeggiAttributo("persona\\telefono_cellulare");
                    }

                    pazienti.Add(paziente);
                }

                millepat.Skip();
            }

            return pazienti;
        }

        /// <summary>
        /// Reads the patient's problems, with optional evidence and active filters, and maps them
        /// to Problema. Rows with no id or ICD9 code are skipped, as are rows whose code is in the
        /// excluded prefix and exact lists below.
        /// </summary>
        private List<Problema> GetListaProblemiMillepat(IIdUser idPaziente, Boolean soloEvidenze, Boolean soloAttivi)
        {

            string[] arrayAttributi = new String[] { "id_problema_mw", "stato", "codice_icd9_cm", "codice_mw_estensione_icd9", "nome_problema", "data_inizio", "certezza", "modalita", "codice_mw_attivo", "profondita" };
            string cmdW = "codice=" + idPaziente.IdEsa;
            if (soloEvidenze) cmdW += "|filtro_solo_evidenze";
            if (soloAttivi) cmdW += "|filtro_attivi";
            DataTable dt = LeggiDataTable("problema", cmdW, arrayAttributi);
            List<Problema> list = new List<Problema>();

            foreach (DataRow dr in dt.Rows)
            {
                if (dr.IsNull("id_problema_mw")) continue;
                if (dr.IsNull("codice_icd9_cm")) continue;

                // StartsWith excludes every code that begins with the given text, so "V42" drops
                // V42.0 and V42.89. The three == tests drop only those exact codes and not their
                // subcodes.
                string icd9 = (string)dr["codice_icd9_cm"];
                if (icd9.StartsWith("995.3")) continue;
                if (icd9.StartsWith("955.9")) continue;
                if (icd9.StartsWith("V14")) continue;
                if (icd9.StartsWith("V42")) continue;
                if (icd9.StartsWith("V43")) continue;
                if (icd9.StartsWith("V45.0")) continue;
                if (icd9.StartsWith("V45.8")) continue;
                if (icd9 == "V45.2") continue;
                if (icd9 == "V45.3") continue;
                if (icd9 == "V45.4") continue;

                Problema pb = new Problema();
                pb.IdPazienteMw = idPaziente;
                pb.Id = GetValueFromRow(dr, "id_problema_mw");

                if (!dr.IsNull("data_inizio"))
                    pb.DataInizio = Convert.ToDateTime(dr["data_inizio"]);
                if (!dr.IsNull("nome_problema"))
                    pb.Descrizione = (string)dr["nome_problema"];
                if (!dr.IsNull("codice_icd9_cm"))
                    pb.Icd9 = icd9;
                if (!dr.IsNull("codice_mw_estensione_icd9"))
                    pb.Icd9_sub = (string)dr["codice_mw_estensione_icd9"];
                if (!dr.IsNull("stato"))
                    pb.Stato = (string)dr["stato"];
                // When codice_mw_attivo is present it overwrites the value from stato, so Stato
                // ends up holding the active code rather than the status text.
                if (!dr.IsNull("codice_mw_attivo"))
                    pb.Stato = (string)dr["codice_mw_attivo"];

                if (!dr.IsNull("certezza"))
                    pb.Certezza = (string)dr["certezza"];
                if (!dr.IsNull("modalita"))
                    pb.Modalita = (string)dr["modalita"];
                // Evidenza is true only for the exact value "I". Any other value gives false, and
                // a null leaves the default.
                if (!dr.IsNull("profondita"))
                    pb.Evidenza = ((string)dr["profondita"] == "I");

                list.Add(pb);
            }
            return list;
        }

        /// <summary>
        /// Lists RIC-type accertamenti for the titolare's patients in the date range and builds a
        /// Ricovero for each, with diagnosis kind, admission type and reason. Rows without a
        /// request date are skipped, as are rows marked stampabile N.
        /// </summary>
        private List<Ricovero> GetListaRicoveriMillepat(DateTime dataDa, DateTime dataA, IdMwUser userIdMw)
        {
            string cmd = "codice=%|titolare=" + userIdMw.IdEsa + "|dalla_data=" + dataDa.ToString("yyyy-MM-dd") + "|alla_data=" + dataA.ToString("yyyy-MM-dd");
            cmd += "|filtro_tipo_accertamento=RIC";
            String[] campi = new String[] { "data_richiesta", "stampabile", "id_paziente_mw", "id_problema_mw", "codice_mw_indotto", "urgenza_accertamento", "id_prescrizione_mw", "nome_prescrizione" };
            DataTable tabella = LeggiDataTable("prescrizione_accertamento", cmd, campi);
            List<Ricovero> ricoveri = new List<Ricovero>();
            foreach (DataRow riga in tabella.Rows)
            {
                if (riga.IsNull("data_richiesta")) continue;
                String stampabile = Convert.ToString(riga["stampabile"]);
                if ("N".Equals(stampabile)) continue;
                Ricovero ricovero = new Ricovero();
                String paziente = Convert.ToString(riga["id_paziente_mw"]);
                ricovero.IdPaziente = new IdMwPatient(paziente);
                String dataEffettuazione = Convert.ToString(riga["data_richiesta"]);
                ricovero.DataEffettuazione = Convert.ToDateTime(dataEffettuazione);
                ricovero.NomePrestazione = Convert.ToString(riga["nome_prescrizione"]);
                String idProblema = Convert.ToString(riga["id_problema_mw"]);
                // The problem id "01" marks the main diagnosis. Any other value, including an
                // empty one, gives Secondaria.
                if (idProblema.Equals("01"))
                    ricovero.TipoDiagnosi = TipoDiagnosi.Principale;
                else
                    ricovero.TipoDiagnosi = TipoDiagnosi.Secondaria;
                ricovero.Tipo = TipoRicovero.Ordinario;
                String cod_indotto = "";
                if (!riga.IsNull("codice_mw_indotto"))
                    cod_indotto = Convert.ToString(riga["codice_mw_indotto"]);
                String urgenza = "";
                if (!riga.IsNull("urgenza_accertamento"))
                    urgenza = Convert.ToString(riga["urgenza_accertamento"]);
                // The admission type starts as Ordinario. With codice_mw_indotto S it becomes
                // Urgente, or FuoriLea when urgenza is 1, 4 or 8. Without S, urgenza D gives Big5
                // and 1, 4 or 8 keep Ordinario. Example: indotto S with urgenza 4 gives FuoriLea;
                // an empty indotto with urgenza D gives Big5.
                if ("S".Equals(cod_indotto))
                {
                    // URGENZA
                    ricovero.Tipo = TipoRicovero.Urgente;
                    if (urgenza.Equals("1") || urgenza.Equals("4") || urgenza.Equals("8"))
                        ricovero.Tipo = TipoRicovero.FuoriLea;
                }
                else
                {
                    // ORDINARIO
                    if (urgenza.Equals("1") || urgenza.Equals("4") || urgenza.Equals("8"))
                        ricovero.Tipo = TipoRicovero.Ordinario;
                    if (urgenza.Equals("D"))
                        ricovero.Tipo = TipoRicovero.Big5;
                }
                MotivoRicovero motivoRicovero = new MotivoRicovero();
                // Each admission costs two more queries: the ICD9 code of its problem, with the
                // problem id converted by ConvertToHex, and the reason text from GetIpotesi.
                motivoRicovero.CodiceICD9 = GetICD9DaIdProblemaMillepat(ricovero.IdPaziente.IdEsa, Elvetia.Sylenor.Contract.Utils.ConvertToHex(idProblema));
                string impegnativa = Convert.ToString(riga["id_prescrizione_mw"]);
                motivoRicovero.Ipotesi = GetIpotesi(paziente, impegnativa);
                ricovero.Motivo = motivoRicovero;
                ricoveri.Add(ricovero);
            }
            return ricoveri;
        }

        /// <summary>
        /// Same shape as GetListaBMIMillepat, with a different accertamento code in the filter,
        /// producing Altezza objects.
        /// </summary>
        private List<Beans.Altezza> GetListaRilevazioniAltezzaMillepat(IIdUser idPaziente)
        {

            List<Beans.Altezza> list = new List<Beans.Altezza>();

            string[] arrayAttributi = new string[] {"id_prescrizione_mw",
                "data_esecuzione", "risultato_valore_breve"};
            String cmd = "codice=" + idPaziente.IdEsa +
                "|filtro_lista_codici_accertamento_spaziati=height" +
                "|filtro_con_risultato_numerico" +
                "|ordinamento=ordine_data_desc";
            DataTable dt = LeggiDataTable("prescrizione_accertamento", cmd, arrayAttributi);

            foreach (DataRow dr in dt.Rows)
            {
                Beans.Altezza altezzaObj = new Beans.Altezza();
                altezzaObj.Id = (string)dr["id_prescrizione_mw"];
                if (!dr.IsNull("data_esecuzione"))
                {
                    altezzaObj.DataEsecuzione = DateTime.ParseExact((string)dr["data_esecuzione"],
                                                                    "yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                altezzaObj.Valore = (string)dr["risultato_valore_breve"];
                list.Add(altezzaObj);
            }

            return list;
        }

        /// <summary>
        /// Same shape as the height reader, with its own code in the filter; a date that ParseExact
        /// rejects throws and ends the whole read.
        /// </summary>
        private List<Beans.Peso> GetListaRilevazioniPesoMillepat(IIdUser idPaziente)
        {
            List<Beans.Peso> list = new List<Beans.Peso>();

            string[] arrayAttributi = new string[] {"id_prescrizione_mw",
                "data_esecuzione", "risultato_valore_breve"};
            String cmd = "codice=" + idPaziente.IdEsa +
                "|filtro_lista_codici_accertamento_spaziati=weight" +
                "|filtro_con_risultato_numerico" +
                "|ordinamento=ordine_data_desc";
            DataTable dt = LeggiDataTable("prescrizione_accertamento", cmd, arrayAttributi);

            foreach (DataRow dr in dt.Rows)
            {
                Beans.Peso pesoObj = new Beans.Peso();
                pesoObj.Id = (string)dr["id_prescrizione_mw"];
                if (!dr.IsNull("data_esecuzione"))
                {
                    pesoObj.DataEsecuzione = DateTime.ParseExact((string)dr["data_esecuzione"],
                                                                    "yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                pesoObj.Valore = (string)dr["risultato_valore_breve"];
                list.Add(pesoObj);
            }

            return list;
        }


        /// <summary>
        /// Glucose readings use filtro_solo_con_risultato instead of the numeric-result filter, and
        /// Valore is set only when the result is not DBNull.
        /// </summary>
        private List<Beans.Glicemia> GetListaRilevamentiGlicemiaMillepat(IIdUser idPaziente)
        {

            List<Beans.Glicemia> list = new List<Beans.Glicemia>();

            string[] arrayAttributi = new string[] {"id_prescrizione_mw",
                "data_esecuzione", "risultato_valore_breve"};
            String cmd = "codice=" + idPaziente.IdEsa +
                "|filtro_lista_codici_accertamento_spaziati= 697" +
                "|filtro_solo_con_risultato" +
                "|ordinamento=ordine_data_desc";
            DataTable dt = LeggiDataTable("prescrizione_accertamento", cmd, arrayAttributi);

            foreach (DataRow dr in dt.Rows)
            {
                Beans.Glicemia glicemiaObj = new Beans.Glicemia();
                glicemiaObj.Id = (string)dr["id_prescrizione_mw"];
                if (!dr.IsNull("data_esecuzione"))
                {
                    glicemiaObj.DataEsecuzione = DateTime.ParseExact((string)dr["data_esecuzione"],
                                                                     "yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                if (!dr.IsNull("risultato_valore_breve"))
                {
                    glicemiaObj.Valore = (string)dr["risultato_valore_breve"];
                }
                list.Add(glicemiaObj);
            }

            return list;
        }

        /// <summary>
        /// Reads the pressure records that have a result. Every text field goes through
        /// GetValueFromRow, so a null or unreadable field becomes String.Empty, while the date
        /// still uses ParseExact.
        /// </summary>
        private List<MisurePressione> GetListaRilevamentiPressioneMillepat(IIdUser idPaziente)
        {

            List<MisurePressione> list = new List<MisurePressione>();

            string[] arrayAttributi = new string[] {"id_pressione_mw", "data_esecuzione",
                "pressione_minima", "pressione_massima", "frequenza_cardiaca", "breve_nota_pressione" };
            String cmd = "codice=" + idPaziente.IdEsa + "|filtro_solo_con_risultato";
            DataTable dt = LeggiDataTable("pressione", cmd, arrayAttributi);

            foreach (DataRow dr in dt.Rows)
            {
                MisurePressione pressione = new MisurePressione();
                pressione.Id = GetValueFromRow(dr, "id_pressione_mw");
                if (!dr.IsNull("data_esecuzione"))
                {
                    pressione.DataEsecuzione = DateTime.ParseExact((string)dr["data_esecuzione"],
                                                                   "yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                pressione.Minima = GetValueFromRow(dr, "pressione_minima");
                pressione.Massima = GetValueFromRow(dr, "pressione_massima");
                pressione.FrequenzaCardiaca = GetValueFromRow(dr, "frequenza_cardiaca");
                pressione.Nota = GetValueFromRow(dr, "breve_nota_pressione");
                list.Add(pressione);
            }

            return list;
        }

        /// <summary>
        /// Lists the users that have a non-empty parola. When millepat is not connected yet, it is
        /// initialised here and disconnected at the end; an existing connection is left open.
        /// </summary>
        private List<User> GetListaUtentiMillepat()
        {
            bool connesso = false;
            if (!millepat.IsConnected)
            {
                connesso = true;
                millepat.Init("", "", true);
            }
            string sql = "SELECT userid, nomeuser, parola, tipo_utente, cognomeuser, nomepass, sono_ospite FROM users WHERE parola is not null AND parola != ''";
            // DataTable columns are named by position, so the SQL column tipo_utente is read under
            // the name tipoutente. The two lists must keep the same order and length.
            string[] campi = new string[] { "userid", "nomeuser", "parola", "tipoutente", "cognomeuser", "nomepass", "sono_ospite" };
            DataTable tabella = ExecuteSelect(sql, campi);

            List<User> _List = new List<User>();

            foreach (DataRow riga in tabella.Rows)
            {
                User _user = new User();
                _user.IdMw = IdMwUser.GetIdMw(riga["userid"] as string);
                _user.Nome = riga["nomeuser"] as string;
                _user.Password = riga["parola"] as string;
                _user.Cognome = riga["cognomeuser"] as string;
                _user.Username = riga["nomepass"] as string;
                String userType_ = riga["tipoutente"] as string;
                _user.Tipo = Beans.Utils.StringToTipoUtente(userType_);
                // SonoOspite is considered only for titolari, and only a value of S, in either
                // case, sets it.
                if (_user.Tipo == TipoUtente.Titolare)
                {
                    string ospite = riga["sono_ospite"] as string;
                    if (!string.IsNullOrEmpty(ospite) && "S".Equals(ospite.ToUpper()))
                        _user.SonoOspite = true;
                }
                _List.Add(_user);
            }

            if (connesso) millepat.Disconnetti();
            return _List;
        }

        /// <summary>
        /// Reads performed or planned vaccinations, depending on eseguite. Execution and expiry
        /// dates are parsed exactly as yyyy-MM-dd, and the text fields go through GetValueFromRow.
        /// </summary>
        private List<Vaccino> GetListaVaccinazioniMillepat(IIdUser idPaziente, Boolean eseguite)
        {

            List<Vaccino> list = new List<Vaccino>();

            string[] arrayAttributi = new String[] { "id_vaccino_mw",
                "data_esecuzione", "codice_regionale_categoria_rischio_vaccino", "data_scadenza",
                "nome_vaccino", "nome_categoria_rischio_vaccino", "breve_nota_vaccino",
                "codice_atc", "lotto"
            };
            String cmd = "codice=" + idPaziente.IdEsa;
            if (eseguite)
            {
                cmd += "|filtro_vaccini_eseguiti";
            }
            else
            {
                cmd += "|filtro_vaccini_da_fare";
            }
            DataTable dt = LeggiDataTable("vaccino", cmd, arrayAttributi);

            foreach (DataRow dr in dt.Rows)
            {
                Vaccino v = new Vaccino();
                v.Id = (string)dr["id_vaccino_mw"];
                if (!dr.IsNull("data_esecuzione"))
                {
                    v.DataEsecuzione = DateTime.ParseExact((string)dr["data_esecuzione"],
                                                           "yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                v.CodiceVaccino = GetValueFromRow(dr, "codice_atc");
                if (!dr.IsNull("data_scadenza"))
                {
                    v.DataScadenza = DateTime.ParseExact((string)dr["data_scadenza"],
                                                         "yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                v.Nome = GetValueFromRow(dr, "nome_vaccino");
                v.CodiceCatRischio = GetValueFromRow(dr, "codice_regionale_categoria_rischio_vaccino");
                v.DescrizioneCatRischio = GetValueFromRow(dr, "nome_categoria_rischio_vaccino");
                v.Note = GetValueFromRow(dr, "breve_nota_vaccino");
                v.Lotto = GetValueFromRow(dr, "lotto");
                list.Add(v);
            }

            return list;
        }

        /// <summary>
        /// Lists a titolare's visits in the date range through raw SQL that joins the visits to
        /// nos_002 on pa_medi, ordered by open date. The three select columns are mapped by
        /// position onto campi.
        /// </summary>
        private List<Visita> GetListaVisiteMillepat(DateTime dataDa, DateTime dataA, IdMwUser userIdMw)
        {

            String[] campi = new string[] { "id_paziente", "data_visita", "tipo_visita" };
            String cmd = "select Visite.codice, VISITE.data_open as Data_Visita, Visite.tipo from  CART_VISITE Visite "
                         + "join NOS_002 n on n.codice = visite.codice " // patient join
                         + "where n.pa_medi = '"+ EscapeSql(userIdMw.IdStr)+"' "+"and Visite.data_open >= '" + dataDa.ToString("yyyy-MM-dd") + "' "
                         + "and Visite.data_open <= '" + dataA.ToString("yyyy-MM-dd") +"' order by Visite.data_open"
                         ;

            DataTable tabella = ExecuteSelect(cmd, campi);
            List<Visita> visite = new List<Visita>();

            foreach (DataRow riga in tabella.Rows)
            {
                if (riga.IsNull("data_visita")) continue;

                String tipo = null;
                if (!riga.IsNull("tipo_visita"))
                    tipo = Convert.ToString(riga["tipo_visita"]);
                // Visit type av is dropped. ad maps to Ambulatoriale and dd to Domiciliare, while
                // td, ai or an empty type map to Telefonica. Any other code keeps whatever
                // Tipologia a new Visita starts with.
                if ("av".Equals(tipo)) continue;

                Visita visita = new Visita();
                visita.DataEffettuazione = Convert.ToDateTime(riga["data_visita"]);
                visita.IdPaziente = new IdMwPatient(Convert.ToString(riga["id_paziente"]));

                if ("ad".Equals(tipo))
                    visita.Tipologia = Tipologia.Ambulatoriale;
                if ("dd".Equals(tipo))
                    visita.Tipologia = Tipologia.Domiciliare;
                if ("td".Equals(tipo))
                    visita.Tipologia = Tipologia.Telefonica;
                if ("ai".Equals(tipo))
                    visita.Tipologia = Tipologia.Telefonica;
                if (string.IsNullOrEmpty(tipo))
                    visita.Tipologia = Tipologia.Telefonica;          
                visite.Add(visita);
            }

            return visite;
        }

        /// <summary>
        /// Returns "cognome|nome" for the first patient with the fiscal code, or just the surname
        /// when the name is null. When nothing matches or the surname is empty it returns
        /// String.Empty, because the name is appended only to a non-empty surname.
        /// </summary>
        private string GetNominativoPazienteByCodiceFiscaleMillepat(String codiceFiscale)
        {
            string[] arrayAttributi = new String[] { "cognome", "nome" };
            string chiave1 = "filtro_codice_fiscale=" + codiceFiscale;
            chiave1 += "|codice=%";
            DataTable tabella = LeggiDataTable("paziente", chiave1, arrayAttributi);
            string nominativo = String.Empty;
            if (tabella.Rows.Count > 0)
            {
                if (!tabella.Rows[0].IsNull("cognome"))
                    nominativo = (string)tabella.Rows[0]["cognome"];
                if (!string.IsNullOrEmpty(nominativo))
                    if (!tabella.Rows[0].IsNull("nome"))
                        nominativo = nominativo + "|" + (string)tabella.Rows[0]["nome"];
            }

            return nominativo;
        }

        /// <summary>
        /// Same result shape as the method above but uses raw SQL with LIKE, so the caller can pass
        /// % or _ wildcards in codiceFiscale.
        /// </summary>
        private string GetNominativoPazienteLikeCodiceFiscaleMillepat(String codiceFiscale)
        {
            string cmd = "select cognome, nome from pazienti " +
                         " where codice_fiscale like '" + EscapeSql(codiceFiscale) + "' ";
            string[] arrayAttributi = new String[] { "cognome", "nome"};
            DataTable tabella = ExecuteSelect(cmd, arrayAttributi);
            string nominativo = String.Empty;
            if (tabella.Rows.Count > 0)
            {
                if (!tabella.Rows[0].IsNull("cognome"))
                    nominativo = (string)tabella.Rows[0]["cognome"];
                if (!string.IsNullOrEmpty(nominativo))
                    if (!tabella.Rows[0].IsNull("nome"))
                        nominativo = nominativo + "|" + (string)tabella.Rows[0]["nome"];
            }
            return nominativo;
        }

        /// <summary>
        /// Contains-style search on ICD9 descriptions: "cardi" becomes "%cardi%". Rows without a
        /// code are skipped.
        /// </summary>
        private List<Nosologico> GetNosologiciMillepat(string filtro)
        {
            string filtroLike = "%" + filtro + "%";
            DataTable tabella = millepat.TabelleGetResultsetPerRicerca("tabella_icd9", "elenco_attributi_problemi_da_likenome", filtroLike);
            List<Nosologico> nosologici = new List<Nosologico>();
            foreach (DataRow re in tabella.Rows)
            {
                if (re.IsNull("icd9")) continue;
                Nosologico n = new Nosologico();
                n.Codice = (string)(re["icd9"]);
                n.Descrizione = (string)(re["denominazione"]);
                nosologici.Add(n);
            }
            return nosologici;
        }

        /// <summary>
        /// Selects the patient on millepat, reads the base attributes through
        /// LeggiAttributiBasePazienteMillepat, then reads the rest from the same selection. The
        /// whole method relies on no other call changing the selection in between.
        /// </summary>
        private Paziente GetPazienteMillepat(IIdUser id)
        {
            millepat.SelectSingle(id.IdStr);
            Paziente paziente = LeggiAttributiBasePazienteMillepat();
            paziente.IDTitolare = IdMwUser.GetIdMw(millepat.LeggiAttributo("id_titolare"));
            paziente.ComuneNascita = millepat.LeggiAttributo("comune_di_nascita");
            paziente.CodiceFiscale = millepat.LeggiAttributo("codice_fiscale").Trim();
            paziente.ProvinciaNascita = millepat.LeggiAttributo("provincia_di_nascita");
            paziente.CodiceComuneNascita = millepat.LeggiAttributo("persona\\nascita\\codice_comune_istat");
            paziente.CodiceCatastaleComuneNascita = DecodificaCatastaleDaIstat(millepat.LeggiAttributo("persona\\nascita\\codice_comune_istat"));

            //Posso trovare anche indirizziConCivico, interi inclusivi del numero civico...
            String indirizzo = millepat.LeggiAttributo("residenza_indirizzo");
            string numeRes = millepat.LeggiAttributo("persona\\residenza\\indirizzo\\numero_civico");
            // When the civic number attribute is set, it is used as it is. Otherwise the number is
            // taken from the end of the address: the text is split on spaces and commas and the
            // last piece is tested with IsCivicNumber. Example: "Via Roma, 12" splits into Via,
            // Roma, an empty piece and 12, so Numero becomes 12 and Via becomes "Via Roma" once
            // the trailing comma is removed.
            if (!string.IsNullOrEmpty(numeRes))
            {
                paziente.Residenza.Via = indirizzo;
                paziente.Residenza.Numero = numeRes;
            }
            else
            {
                //...quindi devo isolare il va civico
                indirizzo += numeRes;
                string[] pzt = indirizzo.Split(new char[] { ' ', ',' });
                numeRes = pzt[pzt.Length - 1];
                if (Utility.GenericUtils.IsCivicNumber(numeRes))
                {
                    paziente.Residenza.Via = indirizzo.Substring(0, indirizzo.Length - numeRes.Length).TrimEnd();
                    if (paziente.Residenza.Via.EndsWith(",")) paziente.Residenza.Via = paziente.Residenza.Via.TrimEnd().Remove(paziente.Residenza.Via.Length - 1);
                    paziente.Residenza.Numero = numeRes;
                }
                else
                {
                    // When the last piece is not a number, as in "Piazza Duomo", the whole text
                    // becomes Via and Numero is empty.
                    paziente.Residenza.Via = indirizzo;
                    paziente.Residenza.Numero = string.Empty;
                }
            }

            paziente.Residenza.Comune.Nome = millepat.LeggiAttributo("residenza_comune");
            paziente.Residenza.Comune.CodiceCatastale = DecodificaCatastaleDaIstat(millepat.LeggiAttributo("residenza_codice_comune"));
            paziente.Residenza.Comune.CodiceIstat = millepat.LeggiAttributo("residenza_codice_comune");
            paziente.Residenza.Cap = millepat.LeggiAttributo("residenza_cap");
            paziente.Residenza.Provincia = millepat.LeggiAttributo("residenza_provincia");


            //Posso trovare anche indirizziConCivico, interi inclusivi del numero civico...
            indirizzo = millepat.LeggiAttributo("domicilio_indirizzo");
            string numeDom = millepat.LeggiAttributo("persona\\domicilio\\indirizzo\\numero_civico");
            // The domicile branch tests the attribute with IsCivicNumber instead of a non-empty
            // check. A set attribute that is not a number is appended to the address text, and the
            // split below then runs on the joined result.
            if (GenericUtils.IsCivicNumber(numeDom))
            {
                paziente.Domicilio.Via = indirizzo;
                paziente.Domicilio.Numero = numeDom;
            }
            else
            {
                //...quindi devo isolare il va civico
                indirizzo += numeDom;
                string[] pzt = indirizzo.Split(new char[] { ' ', ',' });
                numeDom = pzt[pzt.Length - 1];
                if (GenericUtils.IsCivicNumber(numeDom))
                {
                    paziente.Domicilio.Via = indirizzo.Substring(0, indirizzo.Length - numeDom.Length).TrimEnd();
                    if (paziente.Domicilio.Via.EndsWith(",")) paziente.Domicilio.Via = paziente.Domicilio.Via.TrimEnd().Remove(paziente.Domicilio.Via.Length - 1);
                    paziente.Domicilio.Numero = numeDom;
                }
                else
                {
                    paziente.Domicilio.Via = indirizzo;
                    paziente.Domicilio.Numero = string.Empty;
                }
            }

            paziente.Domicilio.Comune.Nome = millepat.LeggiAttributo("domicilio_comune");
            string cod_cat = millepat.LeggiAttributo("domicilio_codice_comune");
            // The domicile codes are set only when the code attribute is present, while the
            // residence codes above are always looked up.
            if (!string.IsNullOrEmpty(cod_cat))
            {
                paziente.Domicilio.Comune.CodiceCatastale = DecodificaCatastaleDaIstat(cod_cat);
                paziente.Domicilio.Comune.CodiceIstat = cod_cat;
            }
            paziente.Domicilio.Cap = millepat.LeggiAttributo("domicilio_cap");
            paziente.Domicilio.Provincia = millepat.LeggiAttributo("domicilio_provincia");
            string sesso = millepat.LeggiAttributo("sesso");
            // Only M maps to Maschio; any other value, including empty, gives Femmina.
            paziente.Sesso = "M".Equals(sesso) ? Sesso.Maschio : Sesso.Femmina;
            paziente.CodiceTesseraSanitaria = millepat.LeggiAttributo("persona\\team\\numero_tessera");
            String codiceAsl1 = string.Empty;
            String provinciaAsl1 = string.Empty;
            String codiceAsl2 = string.Empty;
            String provinciaAsl2 = string.Empty;
            // The first ASL code falls back to the assistance ASL when the membership ASL has
            // none; its province is still read from membership.
            codiceAsl1 = millepat.LeggiAttributo("asl_di_appartenenza\\asl\\codice_asl");
            if (string.IsNullOrEmpty(codiceAsl1))
                codiceAsl1 = millepat.LeggiAttributo("asl_di_assistenza\\asl\\codice_asl");
            // Pads the code to three characters by prefixing zeros and keeping the last three: "5"
            // becomes "005", "123" stays "123" and an empty code becomes "000".
            codiceAsl1 = "000" + codiceAsl1;
            codiceAsl1 = codiceAsl1.Substring(codiceAsl1.Length - 3);
            provinciaAsl1 = millepat.LeggiAttributo("asl_di_appartenenza\\asl\\sigla_provincia");
            codiceAsl2 = millepat.LeggiAttributo("asl_di_assistenza\\asl\\codice_asl");
            codiceAsl2 = "000" + codiceAsl2;
            codiceAsl2 = codiceAsl2.Substring(codiceAsl2.Length - 3);
            provinciaAsl2 = millepat.LeggiAttributo("asl_di_assistenza\\asl\\sigla_provincia");
            paziente.Appartenenza.Codice = codiceAsl1;
            paziente.Appartenenza.Provincia = provinciaAsl1;
            paziente.Assistenza.Codice = codiceAsl2;
            paziente.Assistenza.Provincia = provinciaAsl2;
            paziente.Email = millepat.LeggiAttributo("e-mail");
            paziente.Cellulare = millepat.LeggiAttributo("persona\\telefono_cellulare");
            paziente.Telefono = millepat.LeggiAttributo("persona\\telefono\\numero_telefono");
            // Privacy codes 1, 2 and 3 select the restricted levels; anything else, after
            // trimming, keeps Normale.
            string privacy = millepat.LeggiAttributo("privacy_autorizzazione").Trim();
            paziente.LivelloPrivacy = LivelloPrivacy.Normale;
            if ("1".Equals(privacy))
                paziente.LivelloPrivacy = LivelloPrivacy.InformazioniMittiMinori;
            if ("2".Equals(privacy))
                paziente.LivelloPrivacy = LivelloPrivacy.VietataLetturaMMG;
            if ("3".Equals(privacy))
                paziente.LivelloPrivacy = LivelloPrivacy.VietataLetturaMMGMilleuno;
            string lingua = millepat.LeggiAttributo("codice_lingua");
            // An empty language means Italiano. DE and IT are mapped, and any other code leaves
            // Lingua at its default.
            if (string.IsNullOrEmpty(lingua))
                paziente.Lingua = Lingua.Italiano;
            else
            {
                if ("DE".Equals(lingua))
                    paziente.Lingua = Lingua.Tedesco;
                if ("IT".Equals(lingua))
                    paziente.Lingua = Lingua.Italiano;
            }
            string tipoconv = millepat.LeggiAttributo("convenzione_ssn");
            paziente.TipoConvenzione = Beans.Utils.ConvertConvenzione(tipoconv);
            return paziente;
        }

        /// <summary>
        /// Walks the millepat cursor over the patients of a registry for the given user. Unlike
        /// GetListaPazientiMillepat, it keeps records that come back with an ErrorMessage.
        /// </summary>
        public List<Paziente> GetPazientiPerRegistro(IdMwUser idMw, string registro)
        {

            List<Paziente> pazienti = new List<Paziente>();

            string filtro = "presenti_nel_registro=" + registro + "|";
            filtro = filtro + "userid=" + idMw.IdEsa + "|";

            int rows = millepat.Carica(filtro, "alfabetico");

            for (int i = 1; i <= rows; i++)
            {
                Paziente paziente = LeggiAttributiBasePazienteMillepat();
                pazienti.Add(paziente);
                millepat.Skip();
            }

            return pazienti;
        }

        /// <summary>
        /// Light patient read for data flows: one paziente dataset query with a few fields. When no
        /// row matches, an empty Paziente is returned, not null.
        /// </summary>
        private Paziente GetPazientePerFlussiMillepat(IIdUser idPaziente)
        {

            string cmd = "codice=" + idPaziente.IdEsa;
            string[] campi = new string[] {
                "id_paziente_mw",
                "cognome",
                "nome",
                "data_nascita",
                "comune_di_nascita",
                "codice_fiscale",
                "sesso",
                "privacy_autorizzazione",
                "convenzione_ssn"
            };
            DataTable tabella = LeggiDataTable("paziente", cmd, campi);
            Paziente paziente = new Paziente();
            if (tabella.Rows.Count > 0)
            {
                DataRow riga = tabella.Rows[0];
                String id = System.Convert.ToString(riga["id_paziente_mw"]);
                paziente.IdMw = new IdMwPatient(id);
                paziente.Cognome = System.Convert.ToString(riga["cognome"]);
                paziente.Nome = System.Convert.ToString(riga["nome"]);
                String data = System.Convert.ToString(riga["data_nascita"]);
                if (!string.IsNullOrEmpty(data))
                {
                    // ParseExact with a null provider uses the current culture, but the yyyy-MM-dd
                    // pattern fixes the layout.
                    paziente.DataNascita = DateTime.ParseExact(data, "yyyy-MM-dd", null);
                }
                paziente.ComuneNascita = System.Convert.ToString(riga["comune_di_nascita"]);
                paziente.CodiceFiscale = System.Convert.ToString(riga["codice_fiscale"]).Trim();
                String sesso = System.Convert.ToString(riga["sesso"]);
                paziente.Sesso = "M".Equals(sesso) ? Sesso.Maschio : Sesso.Femmina;
                string privacy = System.Convert.ToString(riga["privacy_autorizzazione"]).Trim();
                paziente.LivelloPrivacy = LivelloPrivacy.Normale;
                if ("1".Equals(privacy))
                    paziente.LivelloPrivacy = LivelloPrivacy.InformazioniMittiMinori;
                if ("2".Equals(privacy))
                    paziente.LivelloPrivacy = LivelloPrivacy.VietataLetturaMMG;
                if ("3".Equals(privacy))
                    paziente.LivelloPrivacy = LivelloPrivacy.VietataLetturaMMGMilleuno;
                string esenzionesn = System.Convert.ToString(riga["convenzione_ssn"]);
                paziente.TipoConvenzione = Beans.Utils.ConvertConvenzione(esenzionesn);
            }

            return paziente;
        }

        /// <summary>
        /// Active problems as ICD9 code and description pairs; rows without a code are skipped.
        /// </summary>
        private List<Nosologico> GetProblemiPazienteMillepat(IIdUser idPaziente)
        {
            string cmd = "codice=" + idPaziente.IdEsa + "|filtro_attivi";
            string[] campi = new string[] { "codice_icd9_cm", "nome_problema" };
            DataTable tabella = LeggiDataTable("problema", cmd, campi);
            List<Nosologico> nosologici = new List<Nosologico>();
            foreach (DataRow riga in tabella.Rows)
            {
                if (riga.IsNull("codice_icd9_cm")) continue;
                Nosologico n = new Nosologico();
                n.Codice = (string)(riga["codice_icd9_cm"]);
                n.Descrizione = (string)(riga["nome_problema"]);
                nosologici.Add(n);
            }
            return nosologici;
        }

        /// <summary>
        /// Loads one professional through an i_professionista handle keyed by userid. When idMw is
        /// null or no row is found the returned User is empty; the handle is destroyed in both
        /// cases.
        /// </summary>
        private User GetProfessionistaMillepat(IdMwUser idMw)
        {

            User professionista = new User();
            string handle = millepat.NewObject("i_professionista", "");
            if (idMw != null)
            {
                string idUserStr = "userid=" + idMw.IdEsa;
                if (Convert.ToInt32(millepat.Carica(handle, idUserStr, "")) > 0)
                {
                    professionista.IdMw = idMw;
                    professionista.CodiceFiscale = millepat.LeggiAttributo(handle, "codice_fiscale");
                    professionista.CodiceRegionale = millepat.LeggiAttributo(handle, "codice_regionale_mmg");
                    professionista.PartitaIva = millepat.LeggiAttributo(handle, "codice_partita_iva");
                    professionista.CodiceAsl = millepat.LeggiAttributo(handle, "ASL_DI_CONVENZIONE\\ASL\\codice_asl");
                    professionista.CodiceRegione = millepat.LeggiAttributo(handle, "ASL_DI_CONVENZIONE\\ASL\\codice_regione");
                    professionista.CodiceDistretto = millepat.LeggiAttributo(handle, "ASL_DI_CONVENZIONE\\ASL\\distretto_asl");
                    professionista.Cognome = millepat.LeggiAttributo(handle, "cognome");
                    professionista.Nome = millepat.LeggiAttributo(handle, "nome");
                    professionista.Email = millepat.LeggiAttributo(handle, "email");
                    // Credentials are cleared here; Connetti copies the login values back in after
                    // this call.
                    professionista.Password = string.Empty;
                    professionista.Username = string.Empty;
                    // tipo_mille T, S and C map to Titolare, Sostituto and Estraneo; other values
                    // leave Tipo at its default.
                    String tipo = millepat.LeggiAttributo(handle, "tipo_mille");
                    if (tipo.Equals("T"))
                        professionista.Tipo = TipoUtente.Titolare;
                    if (tipo.Equals("S"))
                        professionista.Tipo = TipoUtente.Sostituto;
                    if (tipo.Equals("C"))
                        professionista.Tipo = TipoUtente.Estraneo;
                    professionista.SonoOspite = millepat.LeggiAttributo(handle, "sono_ospite").ToUpper() == "S";
                    // Each contract code maps to one TipoContratto; an unlisted code leaves
                    // Contratto at its default, and the test below then reads that value.
                    String contratto = millepat.LeggiAttributo(handle, "contratto");
                    if (contratto.Equals("MMG"))
                        professionista.Contratto = TipoContratto.Mmg;
                    else if (contratto.Equals("PLS"))
                        professionista.Contratto = TipoContratto.Pls;
                    else if (contratto.Equals("MCA"))
                        professionista.Contratto = TipoContratto.MedicoCardiologo;
                    else if (contratto.Equals("MSP"))
                        professionista.Contratto = TipoContratto.MedicoServizioPronto;
                    else if (contratto.Equals("MSA"))
                        professionista.Contratto = TipoContratto.MedicoSerivizioAssociato;
                    else if (contratto.Equals("MTI"))
                        professionista.Contratto = TipoContratto.MedicoTipoInferniera;

                    // Only the MSP contract reads the health facility code; every other contract
                    // gets String.Empty.
                    if (professionista.Contratto.Equals(TipoContratto.MedicoServizioPronto))
                    {
                        string codstruttura = millepat.LeggiAttributo(handle, "cod_struttura_sanitaria");
                        professionista.CodiceStrutturaSanitaria = codstruttura;
                    }
                    else
                    {
                        professionista.CodiceStrutturaSanitaria = String.Empty;
                    }

                    // The associating titolari come as a pipe-separated list of fiscal codes. Each
                    // Remove drops one occurrence, here of the professional's own code and of an
                    // empty entry, so "A|B|" for professional A leaves just B.
                    IList<String> associanti = Elvetia.Sylenor.Contract.Utils.StringToList(millepat.LeggiAttributo(handle, "lista_titolari_associanti_codice_fiscale").Split('|'));
                    associanti.Remove(professionista.CodiceFiscale);
                    associanti.Remove("");
                    professionista.TitolariAssociati = associanti;

                    // The six stamp lines are options stored per fiscal code, read one at a time
                    // through GetOpzionePerAssociante, so loading a professional makes at least
                    // six option reads.
                    Timbro t = new Timbro();
                    t.Riga1 = GetOpzionePerAssociante(professionista.CodiceFiscale, "timbro_riga1");
                    t.Riga2 = GetOpzionePerAssociante(professionista.CodiceFiscale, "timbro_riga2");
                    t.Riga3 = GetOpzionePerAssociante(professionista.CodiceFiscale, "timbro_riga3");
                    t.Riga4 = GetOpzionePerAssociante(professionista.CodiceFiscale, "timbro_riga4");
                    t.Riga5 = GetOpzionePerAssociante(professionista.CodiceFiscale, "timbro_riga5");
                    t.Riga6 = GetOpzionePerAssociante(professionista.CodiceFiscale, "timbro_riga6");
                    professionista.TimbroRicetta = t;

                    // Defaults to true; only a substitute whose no_credenziali option equals "1"
                    // is marked as not registered.
                    professionista.IsSostitutoCensitoAsl = true;
                    // Informazione in più solo per i sostituti
                    if (professionista.Tipo == TipoUtente.Sostituto)
                    {
                        professionista.IsSostitutoCensitoAsl = (GetOpzionePerAssociante(professionista.CodiceFiscale, "no_credenziali") != "1");
                    }



                }
            }

            millepat.DestroyObject(handle);
            return professionista;
        }

        /// <summary>
        /// Reads problem annotations filtered by any mix of patient, problem code and doctor. At
        /// least one must be given, or an exception is thrown before any query. Patient and doctor
        /// ids are copied onto every result because the query does not return them.
        /// </summary>
        private List<SOVP> GetSOVPMillepat(IIdUser idPaziente, String codiceProblema, IIdUser idMedico)
        {
            List<SOVP> lista = new List<SOVP>();

            String cmd = "";
            if (idPaziente != null)
                cmd += "codice=" + idPaziente.IdEsa + "|";
            if (!String.IsNullOrEmpty(codiceProblema))
                cmd += "pb_code=" + codiceProblema + "|";
            if (idMedico != null)
                cmd += "userid=" + idMedico.IdEsa + "|";
            if (String.IsNullOrEmpty(cmd))
                throw new Exception("Specificare almeno un parametro");

            String[] campi = new string[] { "testo_annotazione", "data_registrazione", "tipo_annotazione", "id_problema_mw" };
            DataTable tabella = millepat.LeggiDataTable("annotazione_problema", cmd, campi);
            foreach (DataRow riga in tabella.Rows)
            {
                SOVP sovp = new SOVP();
                if (!riga.IsNull("testo_annotazione"))
                    sovp.Descrizione = (string)riga["testo_annotazione"];
                if (!riga.IsNull("data_registrazione"))
                    sovp.DataOpen = Convert.ToDateTime(DataRow_Value_S(riga, "data_registrazione"));
                if (!riga.IsNull("tipo_annotazione"))
                    sovp.Tipo = Beans.Utils.StringToSovpType((string)riga["tipo_annotazione"]);
                if (!riga.IsNull("id_problema_mw"))
                    sovp.CodiceProblema = (string)riga["id_problema_mw"];

                if (idPaziente != null)
                    sovp.IdPazienteMw = idPaziente;
                if (idMedico != null)
                    sovp.IdMedico = idMedico;
                lista.Add(sovp);
            }

            return lista;
        }

        /// <summary>
        /// Reads drug prescriptions and builds a Terapia for each row that has a name. Besides the
        /// row data, it calls GetDettaglioFarmaco about ten times per row to fill drug-table
        /// details from the Minsan code, so large lists cost many lookups.
        /// </summary>
        private List<Terapia> GetTerapiePazienteMillepat(IIdUser idPaziente, Boolean soloContinuativi, Boolean soloOdierni)
        {

            String cmd = "codice=" + idPaziente.IdEsa;
            if (soloContinuativi)
                cmd += "|filtro_continuativi";
            if (soloOdierni)
                cmd += "|odierni";
            String[] campi = new string[] {
                "assunzione_ogni_giorni", "numero_somministrazioni_giornaliere", "dose_singola_somministrazione",
                "unita_di_misura_somministrazione","momento_assunzione", "durata_giorni", "tipo_durata_con_freq_mw",
                "codice_mw_farmaco_continuativo", "somm_die", "tipo_durata_prescrizione", "unita_per_somm",
                "codice_mw_classe_farmaco", "codice_minsan", "nome_prescrizione",
                "codice_atc","data_fine", "codice_principio_attivo", "data_prescrizione", "id_paziente_mw",
                "id_problema_mw", "id_prescrizione_mw","codice_nota_cuf_assegnata",
                "farmaco_continuativo", "evidenza", "farmaco_fascia", "nota_cuf_assegnata", "prezzo_unitario_euro",
                "posologia", "quantita", "codice_mw_indotto", "origine_spesa_indotto"
            };
            DataTable tabella = LeggiDataTable("prescrizione_farmaco", cmd, campi);
            List<Terapia> terapie = new List<Terapia>();
            int riga = 0;

            foreach (DataRow dr in tabella.Rows)
            {

                if (dr.IsNull("nome_prescrizione")) continue;
                String nome = DataRow_Value_S(dr, "nome_prescrizione");

                Terapia t = new Terapia();
                t.Id = DataRow_Value_S(dr, "id_prescrizione_mw");
                t.Nome = nome;
                t.Confezione = String.Empty;
                // The pack text is whatever follows the first separator found, trying *, ®, … and
                // · in that order. "NAME*20 cpr" gives Confezione "20 cpr", and a name with none
                // of them leaves Confezione empty.
                string[] conf = nome.Split('*');
                if (conf.Length == 1) conf = nome.Split('®');
                if (conf.Length == 1) conf = nome.Split('…');
                if (conf.Length == 1) conf = nome.Split('·');
                if (conf.Length > 1) t.Confezione = conf[1];
                t.CodiceMinsan = DataRow_Value_S(dr, "codice_minsan");
                t.ATC = new ATCcode();
                t.ATC.CodiceAtc = DataRow_Value_S(dr, "codice_atc");
                t.CodiceForma = GetDettaglioFarmaco(DettaglioFarmaco.CodiceMwForma, t.CodiceMinsan);
                t.IdProblema = DataRow_Value_S(dr, "id_problema_mw");
                t.Posologia = DataRow_Value_S(dr, "posologia");
                t.CodiceMwIndotto = DataRow_Value_S(dr, "codice_mw_indotto");
                t.Fascia = DataRow_Value_S(dr, "farmaco_fascia");
                t.CodiceParticolarita = GetDettaglioFarmaco(DettaglioFarmaco.CodiceNotaParticolaritaDelGiorno, t.CodiceMinsan);
                t.CodicePrescrivibilita = GetDettaglioFarmaco(DettaglioFarmaco.CodicePrescrivibilita, t.CodiceMinsan);
                t.CodiceTabellaSsn = GetDettaglioFarmaco(DettaglioFarmaco.CodiceAic, t.CodiceMinsan);
                t.CodiceTipoRicetta = GetDettaglioFarmaco(DettaglioFarmaco.CodiceTipRic, t.CodiceMinsan);
                t.Principio_Attivo = new PrincipioAttivo();
                t.Principio_Attivo.CodicePrincipioAttivo = DataRow_Value_S(dr, "codice_principio_attivo");
                t.Principio_Attivo.Descrizione = GetDettaglioFarmaco(DettaglioFarmaco.Componente, t.CodiceMinsan);
                t.NotaSSN = GetDettaglioFarmaco(DettaglioFarmaco.CodiceNota, t.CodiceMinsan);
                t.Prezzo = DataRow_Value_S(dr, "prezzo_unitario_euro");
                t.PrezzoRifGenerico = GetDettaglioFarmaco(DettaglioFarmaco.CodiceClasse, t.CodiceMinsan);
                // A quantity that is missing or not a number becomes 0 through DataRow_Value_I.
                t.Quantita = DataRow_Value_I(dr, "quantita");
                String data = DataRow_Value_S(dr, "data_prescrizione");
                if (!String.IsNullOrEmpty(data))
                    t.DataPrecrizione = Convert.ToDateTime(data);
                String ric = GetDettaglioFarmaco(DettaglioFarmaco.TabellaEq, t.CodiceMinsan);
                // The register flag is set when the TabellaEq detail is S or 1.
                t.RegistroAsl = ((ric == "S") || (ric == "1"));
                // RigaId counts from "1" here because riga is incremented first, unlike
                // GetAccertamentiPazienteMillepat, which starts at "0".
                riga++;
                t.RigaId = riga.ToString();
                t.TipoProdotto = GetDettaglioFarmaco(DettaglioFarmaco.MwTipoProdotto, t.CodiceMinsan);

                terapie.Add(t);
            }

            return terapie;
        }

        /// <summary>
        /// Reads the base fields of the record millepat currently points to: the selected patient,
        /// or the cursor row after Carica. It must therefore run after a selection or a Carica.
        /// </summary>
        private Paziente LeggiAttributiBasePazienteMillepat()
        {

            string id = millepat.LeggiAttributo("id_paziente_mw");
            Paziente paziente = new Paziente();
            paziente.Cognome = millepat.LeggiAttributo("cognome");
            // Hyphens in the first name become spaces, so "AB-CD" is returned as "AB CD".
            paziente.Nome = millepat.LeggiAttributo("nome").Replace("-", " ");
            paziente.CodiceFiscale = millepat.LeggiAttributo("codice_fiscale");
            String data = millepat.LeggiAttributo("data_nascita");
            if (!string.IsNullOrEmpty(data))
            {
                paziente.DataNascita = DateTime.ParseExact(data, "yyyy-MM-dd", null);
            }
            // Only a 22-character id is accepted. Any other length leaves IdMw unset, puts the
            // permission message in ErrorMessage and returns early without the titolare fields;
            // callers test ErrorMessage to drop or report the record.
            if (id.Length == 22)
            {
                paziente.IdMw = new IdMwPatient(id);
            }
            else
            {
                paziente.ErrorMessage = "Attenzione\nL'operazione richiesta non è consentita.\nL'utente non ha sufficienti diritti perché\n non è collaboratore/sostituto del Medico di MMG di " + paziente.Cognome + " " + paziente.Nome;
                return paziente;
            }
            paziente.CFTitolare = millepat.LeggiAttributo("mmg\\persona\\codice_fiscale");
            paziente.CodiceRegionaleTitolare = millepat.LeggiAttributo("mmg\\codice_regionale_mmg");
            return paziente;
        }
        #endregion Private methods

        #region Implementation of ISylenor Interface

        public void Connetti(string swChiamante, String idApplicazione, IUser user, DBConnectionParams backEnd)
        {
        }

        /// <summary>
        /// Logs in. It stores the back end and identifiers, closes a previous session, initialises
        /// millepat and, when a username is given, connects and loads the professional from
        /// millepat or from MillepatPorting. With a null or empty username only the initialisation
        /// runs, and User stays null.
        /// </summary>
        public void Connetti(string swChiamante, String idApplicazione, String username, string password, DBConnectionParams backEnd = null)
        {
            _backEnd = backEnd;

            // A non-null user means an open session, which Disconnetti closes and clears before
            // the new login.
            if (user != null)
                Disconnetti();

            mwIdApplicazione = idApplicazione;
            mwSwChiamante = swChiamante;

            millepat.Init(swChiamante, idApplicazione, false);

            if (username == null || username == String.Empty)
            {
                millepat.IsLogged = false;
                return;
            }

            mwUsername = username;
            mwPassword = password;

            millepat.Connetti(username, password);
            millepat.IsLogged = true;

            User professionista = null;


            if (_backEnd == null)
            {
                // The logged-in user id is read as an attribute; a text containing ERRORE is
                // raised as an exception with that text as message.
                String userId = millepat.LeggiAttributo("userid_utente");
                if (userId.Contains("ERRORE")) throw new Exception(userId);
                professionista = GetProfessionista(IdMwUser.GetIdMw(userId));
                // Credentials are copied onto the User because GetProfessionistaMillepat sets them
                // to empty strings.
                professionista.Username = username;
                professionista.Password = password;
            }
            else
            {
                professionista = MillepatPorting.Connetti(username, password, _backEnd);
                professionista.Username = username;
                professionista.Password = password;
            }
            user = professionista;
        }

        /// <summary>
        /// Closes the millepat session and forgets both the user and the back-end patient; the
        /// stored credentials and _backEnd are kept.
        /// </summary>
        public void Disconnetti()
        {
            millepat.Disconnetti();
            user = null;
            _currentPatient = null;
        }

        /// <summary>
        /// Avoids a reselect when millepat already holds the patient: the current id_paziente_mw is
        /// compared with IdStr, and SelectSingle runs only when they differ. With a back end only
        /// _currentPatient is set.
        /// </summary>
        public void SelectSingleLight(IIdUser idPaziente)
        {
            if (_backEnd != null)
            {
                _currentPatient = idPaziente;
                return;
            }

            if (idPaziente.IdStr == millepat.LeggiAttributo("id_paziente_mw")) return;
            millepat.SelectSingle(idPaziente.IdEsa);
        }

        /// <summary>
        /// With a back end only _currentPatient is recorded; otherwise millepat selects the patient
        /// by IdEsa, which later attribute reads depend on.
        /// </summary>
        public void SelectSingle(IIdUser idPaziente)
        {
            if (_backEnd != null)
            {
                _currentPatient = idPaziente;
                return;
            }
            millepat.SelectSingle(idPaziente.IdEsa);
        }

        public void SelectSingle(String idPaziente)
        {
            IIdUser patId = new IdMwPatient(idPaziente);
            SelectSingle(patId);
        }

        /// <summary>
        /// Reads from the record millepat currently has selected, so callers select a patient
        /// first.
        /// </summary>
        public String LeggiAttributo(String attributo)
        {
            return millepat.LeggiAttributo(attributo);
        }

        public String GetInfoEssenziali(String idPaziente)
        {
            IIdUser pId = new IdMwPatient(idPaziente);
            return GetInfoEssenziali(pId);
        }

        /// <summary>
        /// Pass-through used by every private reader here. The filter is a pipe-separated list of
        /// key=value terms and flags, and the columns of the returned table follow arrayAttributi.
        /// </summary>
        public DataTable LeggiDataTable(string dataset, string filtro, string[] arrayAttributi)
        {
            return millepat.LeggiDataTable(dataset, filtro, arrayAttributi);
        }

        /// <summary>
        /// Verifica che il titolare abbia nella lista dei progetti associati quello richiesto.
        /// </summary>
        /// <param name="codiceFiscale"></param>
        /// <param name="licenza"></param>
        /// <returns></returns>
        public bool ControlloLicenza(string codiceFiscale, string licenza)
        {
            try
            {
                // Only licenza is lowercased, so the match works only when the project names come
                // back in lowercase. Any exception, including a null licenza, gives false.
                List<String> progetti = GetListaProgetti(codiceFiscale);
                return progetti.Contains(licenza.ToLower());
            }
            catch
            {
                return false;
            }
        }

        public IUser User
        {
            get
            {
                return user;
            }
        }

        public string UltimoUtente
        {
            get
            {
                // macchina locale
                string ultimoutente = null;
                // Reads the last user name from a value under the local machine registry. A
                // missing key gives null, and the key is closed after reading.
                Microsoft.Win32.RegistryKey localMachineKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Elvetia-Teltaza");
                if (localMachineKey == null)
                {
                    return null;
                }
                else
                {
                    ultimoutente = (String)localMachineKey.GetValue("ultimo_utente");
                    localMachineKey.Close();
                    return ultimoutente;
                }

            }
        }

        public string GetIstatFromDenominazione(string denominazione)
        {
            string codiceIstat = string.Empty;

            // Any failure in either path is swallowed, and the method then returns String.Empty.
            try
            {
                if (_backEnd != null)
                {
                    codiceIstat = MillepatPorting.GetIstatFromDenominazione(denominazione, _backEnd);
                }
                else
                {
                    codiceIstat = millepat.TabelleLeggiAttributoGenericoPlus("tabella_comuni", "istat", "denominazione", denominazione);
                }
            }
            catch
            { }

            return codiceIstat;
        }

        public List<Paziente> GetListaPazienti(string cognome, string nome, bool includiRevocati, bool includiDeceduti, int maxRows)
        {
            if (_backEnd != null)
            {
                // The back-end path needs a logged-in user because it passes user.IdMw.IdStr; the
                // millepat path passes no titolare and so searches all patients.
                return MillepatPorting.GetListaPazienti(cognome, nome, includiRevocati, includiDeceduti, maxRows, user.IdMw.IdStr, false, _backEnd);
            }

            return GetListaPazientiMillepat(cognome, nome, includiRevocati, includiDeceduti, maxRows, null, false);

        }

        public List<Paziente> GetListaPazienti(string cognome, string nome, int maxRows)
        {
            return GetListaPazienti(cognome, nome, false, false, maxRows);
        }

        public List<Paziente> GetListaPazientiPropri(string cognome, string nome, int maxRows, IdMwUser userIdMw)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.GetListaPazienti(cognome, nome, false, false, maxRows, userIdMw.IdStr, true, _backEnd);
            }

            // Own patients only: both paths restrict to userIdMw and read the contact details too,
            // the millepat path with the IdEsa form of the id.
            return GetListaPazientiMillepat(cognome, nome, false, false, maxRows, userIdMw.IdEsa, true);
        }

        public Paziente GetPaziente(string id)
        {
            IIdUser idPaziente = new IdMwPatient(id);
            return GetPaziente(idPaziente);
        }

        /// <summary>
        /// With a back end MillepatPorting loads the patient; otherwise GetPazienteMillepat selects
        /// it on millepat, which changes the current selection.
        /// </summary>
        public Paziente GetPaziente(IIdUser id)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.GetPaziente(id, _backEnd);
            }

            return GetPazienteMillepat(id);
        }

        public PazienteMW GetPazienteExtended(string id)
        {
            IIdUser idPaziente = new IdMwPatient(id);
            return GetPazienteExtended(idPaziente);
        }

        public PazienteMW GetPazienteExtended(IIdUser id)
        {
            // Builds the extended view in two stages. It copies the registry fields from
            // GetPaziente, then attaches the clinical lists, each through its own public method,
            // so the back-end choice applies to every part. A patient with an ErrorMessage is
            // returned at once with only that message.
            Paziente paziente = GetPaziente(id);

            PazienteMW eccoTi = new PazienteMW();
            eccoTi.ErrorMessage = paziente.ErrorMessage;
            if (!string.IsNullOrEmpty(eccoTi.ErrorMessage)) return eccoTi;

            // IdMw is rebuilt from the requested id instead of being copied from the loaded
            // patient.
            eccoTi.IdMw = new IdMwPatient(id.IdEsa);
            eccoTi.Cognome = paziente.Cognome;
            eccoTi.Nome = paziente.Nome;
            eccoTi.DataNascita = paziente.DataNascita;
            eccoTi.IDTitolare = paziente.IDTitolare;
            eccoTi.CFTitolare = paziente.CFTitolare;
            eccoTi.CodiceRegionaleTitolare = paziente.CodiceRegionaleTitolare;
            eccoTi.CodiceFiscale = paziente.CodiceFiscale;
            eccoTi.ComuneNascita = paziente.ComuneNascita;
            eccoTi.CodiceComuneNascita = paziente.CodiceComuneNascita;
            eccoTi.ProvinciaNascita = paziente.ProvinciaNascita;
            eccoTi.Residenza = paziente.Residenza;
            eccoTi.Domicilio = paziente.Domicilio;
            eccoTi.Sesso = paziente.Sesso;
            eccoTi.CodiceTesseraSanitaria = paziente.CodiceTesseraSanitaria;
            eccoTi.GruppoSanguigno = paziente.GruppoSanguigno;
            eccoTi.Rh = paziente.Rh;
            eccoTi.MmgDataScelta = paziente.MmgDataScelta;
            eccoTi.MmgDataRevoca = paziente.MmgDataRevoca;
            eccoTi.Appartenenza.Codice = paziente.Appartenenza.Codice;
            eccoTi.Appartenenza.Provincia = paziente.Appartenenza.Provincia;
            eccoTi.Appartenenza.CodiceRegione = paziente.Appartenenza.CodiceRegione;
            eccoTi.Assistenza.Codice = paziente.Assistenza.Codice;
            eccoTi.Assistenza.Provincia = paziente.Assistenza.Provincia;
            eccoTi.Assistenza.CodiceRegione = paziente.Assistenza.CodiceRegione;
            eccoTi.Email = paziente.Email;
            eccoTi.Cellulare = paziente.Cellulare;
            eccoTi.Telefono = paziente.Telefono;
            eccoTi.LivelloPrivacy = paziente.LivelloPrivacy;
            eccoTi.Lingua = paziente.Lingua;
            eccoTi.TipoConvenzione = paziente.TipoConvenzione;

            eccoTi.Problemi = GetListaProblemiAperti(id);
            eccoTi.Allergie = GetListaAllergie(id, false);
            eccoTi.Esenzioni = GetListaEsenzioni(id);

            eccoTi.Vaccini = new List<Vaccino>();
            // Performed vaccinations are added before planned ones in the same list.
            eccoTi.Vaccini.AddRange(GetListaVaccinazioni(id)); // Vaccini eseguiti
            eccoTi.Vaccini.AddRange(GetListaVaccinazioni(id, false)); // Vaccini da fare
            eccoTi.Terapie = GetTerapiePaziente(id, true, false);
            // Accertamenti are limited to one code through the four-argument overload, which adds
            // stampabili "AS" and no date filter.
            eccoTi.Accertamenti = GetAccertamentiPaziente(id, false, true, "2631");

            eccoTi.RilevazioniBMI = GetListaBMI(id);
            eccoTi.RilevazioniPeso = GetListaRilevazioniPeso(id);
            eccoTi.RilevazioniAltezza = GetListaRilevazioniAltezza(id);
            eccoTi.Pressioni = GetListaRilevamentiPressione(id);
            eccoTi.RilevazioniGlicemia = GetListaRilevamentiGlicemia(id);

            return eccoTi;
        }

        public List<Glicemia> GetListaRilevamentiGlicemia(IIdUser idPaziente)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.GetListaRilevamentiGlicemia(idPaziente, _backEnd);
            }
            return GetListaRilevamentiGlicemiaMillepat(idPaziente);
        }

        public List<Glicemia> GetListaRilevamentiGlicemia(String idPaziente)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GetListaRilevamentiGlicemia(userId);
        }

        public List<Altezza> GetListaRilevazioniAltezza(IIdUser idPaziente)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.GetListaRilevazioniAltezza(idPaziente, _backEnd);
            }
            return GetListaRilevazioniAltezzaMillepat(idPaziente);
        }

        public List<Altezza> GetListaRilevazioniAltezza(String idPaziente)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GetListaRilevazioniAltezza(userId);
        }

        public List<Peso> GetListaRilevazioniPeso(IIdUser idPaziente)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.GetListaRilevazioniPeso(idPaziente, _backEnd);
            }
            return GetListaRilevazioniPesoMillepat(idPaziente);
        }

        public List<Peso> GetListaRilevazioniPeso(String idPaziente)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GetListaRilevazioniPeso(userId);
        }

        public List<BMI> GetListaBMI(String idPaziente)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GetListaBMI(userId);
        }

        public List<BMI> GetListaBMI(IIdUser idPaziente)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.GetListaBMI(idPaziente, _backEnd);
            }
            return GetListaBMIMillepat(idPaziente);
        }

        public List<MisurePressione> GetListaRilevamentiPressione(IIdUser idPaziente)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.GetListaRilevamentiPressione(idPaziente, _backEnd);
            }
            return GetListaRilevamentiPressioneMillepat(idPaziente);
        }

        public List<MisurePressione> GetListaRilevamentiPressione(String idPaziente)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GetListaRilevamentiPressione(userId);
        }

        public List<Vaccino> GetListaVaccinazioni(String idPaziente)
        {
            return GetListaVaccinazioni(idPaziente, true);
        }

        public List<Vaccino> GetListaVaccinazioni(String idPaziente, Boolean eseguite)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GetListaVaccinazioni(userId, eseguite);
        }

        public List<Vaccino> GetListaVaccinazioni(IIdUser idPaziente)
        {
            return GetListaVaccinazioni(idPaziente, true);
        }

        public List<Vaccino> GetListaVaccinazioni(IIdUser idPaziente, Boolean eseguite)
        {
            // The back-end path reads the logged-in user's CodiceRegione, so it needs a completed
            // login.
            if (_backEnd != null)
            {
                String codiceRegione = this.user.CodiceRegione;
                return MillepatPorting.GetListaVaccinazioni(idPaziente, eseguite, _backEnd, codiceRegione);
            }

            return GetListaVaccinazioniMillepat(idPaziente, eseguite);
        }

        public Paziente GetPazientePerFlussi(String idPaziente)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GetPazientePerFlussi(userId);
        }

        public Paziente GetPazientePerFlussi(IIdUser idPaziente)
        {
            // With a back end there is no light read, so the full patient is loaded.
            if (_backEnd != null)
            {
                return GetPaziente(idPaziente);
            }

            return GetPazientePerFlussiMillepat(idPaziente);
        }

        public Paziente GetUltimoPazienteSelezionato()
        {
            // Resolves the patient named in the change-patient event file and loads it; a missing
            // or too short file gives null.
            String idPaziente = idPazienteFromCambiatoPaziente();
            if (string.IsNullOrEmpty(idPaziente)) return null;
            return GetPaziente(idPaziente);
        }

        public Paziente GetUltimoPazienteSelezionatoLight()
        {
            String idPaziente = idPazienteFromCambiatoPaziente();
            if (string.IsNullOrEmpty(idPaziente)) return null;
            return GetPazientePerFlussi(idPaziente);
        }

        /// <summary>
        /// Reads the change-patient event file under the application directory and returns its last
        /// 44 characters as the patient id. Text of 52 characters or fewer, or a missing file,
        /// gives String.Empty. For example, a 60-character file yields characters 16 to 59.
        /// </summary>
        public string idPazienteFromCambiatoPaziente()
        {
            string appPath = AppDomain.CurrentDomain.BaseDirectory;
            string filePath = Path.Combine(appPath, @"mw_gate\events\evento_cambiato_paziente.txt");

            if (!File.Exists(filePath)) return string.Empty;

            string text = "";
            using (FileStream fileStream = File.OpenRead(filePath))
            {
                TextReader reader = new StreamReader(fileStream);
                // ReadToEnd takes the whole file, including the first line that
                // GetIdMacchinaDaCambiatoPaziente reads separately.
                text = reader.ReadToEnd();
            }


            if (!(text.Length > 52)) return string.Empty;
            return text.Substring(text.Length - 44);
        }

        /// <summary>
        /// Returns the first line of the same event file, which RefreshOpzioni and
        /// RiprescriviTerapia pass as the first argument of AzioneIstantanea; a missing file gives
        /// null.
        /// </summary>
        public string GetIdMacchinaDaCambiatoPaziente()
        {
            string idkSo = string.Empty;
            string appPath = AppDomain.CurrentDomain.BaseDirectory;
            string filePath = Path.Combine(appPath, @"mw_gate\events\evento_cambiato_paziente.txt");

            if (!System.IO.File.Exists(filePath)) return null;

            using (StreamReader reader = new StreamReader(filePath))
            {
                idkSo = reader.ReadLine();
            }

            return idkSo;
        }

        public List<Nosologico> GetNosologici(String filtro)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.GetNosologici(filtro, _backEnd);
            }

            return GetNosologiciMillepat(filtro);
        }

        public List<Nosologico> GetProblemiPaziente(String idPaziente)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GetProblemiPaziente(userId);
        }

        public List<Nosologico> GetProblemiPaziente(IIdUser idPaziente)
        {
            if (_backEnd != null)
            {
                List<Nosologico> problemiPaziente = MillepatPorting.GetProblemiPaziente(idPaziente, _backEnd);
                return problemiPaziente;
            }

            return GetProblemiPazienteMillepat(idPaziente);
        }

        public List<SOVP> GetSOVP(String idPaziente, String codiceProblema, String idMedico)
        {
            // Empty ids become null so GetSOVPMillepat leaves them out of the filter; if all three
            // are empty it throws.
            IIdUser userId = null, medicoId = null;
            if (!String.IsNullOrEmpty(idPaziente))
                userId = new IdMwPatient(idPaziente);
            if (!String.IsNullOrEmpty(idMedico))
                medicoId = new IdMwUser(idMedico);
            return GetSOVP(userId, codiceProblema, medicoId);
        }

        public List<SOVP> GetSOVP(IIdUser idPaziente, String codiceProblema, IIdUser idMedico)
        {
            if (_backEnd != null)
            {
                // The back-end path does not receive idMedico.
                return MillepatPorting.GetSOVP(idPaziente, codiceProblema, _backEnd);
            }

            return GetSOVPMillepat(idPaziente, codiceProblema, idMedico);
        }

        /// <summary>
        /// Legge il valore di un'opzione suddividendo in base alla tipologia (Macchina, Utente, Titolare)
        /// </summary>
        /// <param name="tipo">Tipologia di Opzione</param>
        /// <param name="nome">Nome dell'opzione da leggere</param>
        /// <returns>Il valore dell'opzione</returns>
        public string GetOpzione(TipoOpzione tipo, string nome)
        {
            // Both paths need a login. The back end reads User.IdMw, and the millepat path
            // reconnects with the stored credentials when the connection has dropped.
            if (_backEnd != null)
            {
                return MillepatPorting.get_opzione(tipo, User.IdMw.IdStr, nome, _backEnd);
            }

            if (!millepat.IsConnected) Connetti(mwSwChiamante, mwIdApplicazione, mwUsername, mwPassword,null);

            string tipoOpzione = "";
            // A TipoOpzione outside the five cases leaves the scope as an empty string, which is
            // still passed on.
            switch (tipo)
            {
                case TipoOpzione.Utente:
                    tipoOpzione = TIPO_OPZ_UTENTE;
                    break;
                case TipoOpzione.Titolare:
                    tipoOpzione = TIPO_OPZ_TITOLARE;
                    break;
                case TipoOpzione.Macchina:
                    tipoOpzione = TIPO_OPZ_MACCHINA;
                    break;
                case TipoOpzione.Database:
                    tipoOpzione = TIPO_OPZ_DB;
                    break;
                case TipoOpzione.Sistema:
                    tipoOpzione = TIPO_OPZ_SISTEMA;
                    break;
            }

            return millepat.GetOpzione(tipoOpzione, nome);
        }

        /// <summary>
        /// Legge un'opzione legata ad un Utente
        /// </summary>
        /// <param name="codiceFiscaleUtente">Codice Fiscale dell'utente</param>
        /// <param name="nome">Nome dell'opzione</param>
        /// <returns>Valore dell'opzione</returns>
        public string GetOpzionePerAssociante(string codiceFiscaleUtente, string nome)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.GetOpzionePerAssociante(codiceFiscaleUtente, nome, _backEnd);
            }


            if (!millepat.IsConnected) Connetti(mwSwChiamante, mwIdApplicazione, mwUsername, mwPassword,null);

            return millepat.GetOpzionePerAssociante(codiceFiscaleUtente, nome);
        }

        /// <summary>
        /// Always writes through millepat, even when a back end is set, and does not reconnect
        /// first.
        /// </summary>
        public void SetOpzione(TipoOpzione tipo, string nome, string valore)
        {
            string tipoOpzione = "";
            switch (tipo)
            {
                case TipoOpzione.Utente:
                    tipoOpzione = TIPO_OPZ_UTENTE;
                    break;
                case TipoOpzione.Titolare:
                    tipoOpzione = TIPO_OPZ_TITOLARE;
                    break;
                case TipoOpzione.Macchina:
                    tipoOpzione = TIPO_OPZ_MACCHINA;
                    break;
                case TipoOpzione.Database:
                    tipoOpzione = TIPO_OPZ_DB;
                    break;
                case TipoOpzione.Sistema:
                    tipoOpzione = TIPO_OPZ_SISTEMA;
                    break;
            }
            millepat.SetOpzione(tipoOpzione, nome, valore);
        }

        /// <summary>
        /// Creates a patient through millepat.carica_nuovo, then completes it with two SQL updates,
        /// each followed by commit: birth place in pazienti, then domicile, residence, phone and GP
        /// dates in nos_002. DataNascita must have a value. A failed update throws with the new id
        /// in the message after the earlier commits have already stored the record.
        /// </summary>
        public string CreaPaziente(string user_id, Paziente paziente)
        {
            string pazienteId = string.Empty;
            string ssn = paziente.IsSSN ? "S" : "L";
            DateTime dataNasc = paziente.DataNascita.Value;
            string sesso = paziente.Sesso == Sesso.Maschio ? "M" : "F";
            try
            {
                pazienteId = millepat.carica_nuovo(user_id, paziente.Cognome, paziente.Nome, sesso, dataNasc.ToString("yyyy-MM-dd"),
                                                "S", paziente.CodiceFiscale, paziente.CodiceTesseraSanitaria);
                this.ExecuteCommand("commit");
                // Each value goes through Quote, so null becomes '' and embedded quotes are
                // doubled.
                string sqlCmd = " UPDATE pazienti SET comune_di_nascita = " + Quote(paziente.ComuneNascita);
                sqlCmd += " ,provincia_nascita = " + Quote(paziente.ProvinciaNascita);
                sqlCmd += " WHERE codice = " + Quote(pazienteId);
                if (!this.ExecuteCommand(sqlCmd))
                    throw new Exception("Aggiornamento del paziente " + pazienteId + " non riuscito");
                this.ExecuteCommand("commit");

                sqlCmd = " UPDATE nos_002 SET pa_ind = " + Quote(paziente.Domicilio.Via);
                sqlCmd += " ,domi_civico = " + Quote(paziente.Domicilio.Numero);
                sqlCmd += " ,pa_pro = " + Quote(paziente.Domicilio.Provincia);
                sqlCmd += " ,pa_cit = " + Quote(paziente.Domicilio.Comune.Nome);
                sqlCmd += " ,pa_cap = " + Quote(paziente.Domicilio.Cap);

                sqlCmd += " ,resid_indi = " + Quote(paziente.Residenza.Via);
                sqlCmd += " ,resid_civico = " + Quote(paziente.Residenza.Numero);
                sqlCmd += " ,resid_pro = " + Quote(paziente.Residenza.Provincia);
                sqlCmd += " ,comu_resid = " + Quote(paziente.Residenza.Comune.Nome);
                sqlCmd += " ,resid_cap = " + Quote(paziente.Residenza.Cap);

                sqlCmd += " ,pa_tel = " + Quote(paziente.Telefono);

                // Revocation and choice dates are set only when present, so a null keeps whatever
                // the new record holds.
                if (paziente.MmgDataRevoca != null)
                {
                    DateTime data = (DateTime) paziente.MmgDataRevoca;
                    sqlCmd += " ,pa_drevoca = " + Quote(data.ToString("yyyy-MM-dd"));
                }
                if (paziente.MmgDataScelta != null)
                {
                    DateTime data = (DateTime)paziente.MmgDataScelta;
                    sqlCmd += " ,pa_dscelta = " + Quote(data.ToString("yyyy-MM-dd"));
                }

                // data_upd and time_last are stamped with the current local time as yyyy-MM-dd
                // HH:mm:ss.
                sqlCmd += " ,data_upd = " + Quote(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                sqlCmd += " ,time_last = " + Quote(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                sqlCmd += " WHERE codice = " + Quote(pazienteId);
                if (!this.ExecuteCommand(sqlCmd))
                    throw new Exception("Aggiornamento del paziente " + pazienteId + " non riuscito");
                this.ExecuteCommand("commit");
            }
            catch
            {
                throw;
            }
            return pazienteId;
        }

        /// <summary>
        /// Adds a user to ut_story only when no row with the same userid and nomeuser exists. Any
        /// failure is swallowed, so the caller gets no error and can't tell whether the row was
        /// written.
        /// </summary>
        public void AggiuntiUtenteinUt_Story(string user_id, string nome_utente)
        {
            try
            {   
                string sqlCmd = "select * from ut_story where userid = '" + EscapeSql(user_id) 
                                + "' and nomeuser = '" + EscapeSql(nome_utente) + "'" ;
                List<string> rows = ExecuteSelect(sqlCmd);

                if (rows.Count == 0)
                {
                    sqlCmd = " INSERT INTO ut_story ";
                    sqlCmd += " (nomeuser, userid, data_upd, time_last) ";
                    sqlCmd += " VALUES ";
                    sqlCmd += " (" + Quote(nome_utente) + ",";
                    sqlCmd += Quote(user_id) + ",";
                    sqlCmd += Quote(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) + ",";
                    sqlCmd += Quote(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    sqlCmd += ")";
                    this.ExecuteCommand(sqlCmd);
                    this.ExecuteCommand("commit");
                }
            }
            catch { }
        }

        protected string Quote(string Value)
        {
            // Wraps a value as an SQL string literal: a'b becomes 'a''b' and null becomes ''.
            return "'" + (Value ?? string.Empty).Replace("'", "''") + "'";
        }

        private static string EscapeSql(string value)
        {
            // Unlike Quote, this adds no surrounding quotes; it is used for values placed inside
            // literals that the query text already quotes. Null becomes empty.
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        public List<Comune> GetComuni(string nome)
        {

            if (_backEnd != null)
            {
                return MillepatPorting.GetComuni(nome, _backEnd);
            }

            return GetComuniMillepat(nome);

        }

        public string GetDettaglioFarmaco(DettaglioFarmaco tipo_dettaglio, string minsan)
        {
            if (_backEnd != null)
            {
                // The back-end path passes the logged-in user's id, so it needs a completed login.
                return MillepatPorting.get_dettaglio_farmaco( tipo_dettaglio, minsan, User.IdMw.IdStr, _backEnd);
            }

            // The millepat path passes the enum's integer value as text, so a member with value 3
            // is sent as "3".
            int tipo = (int)tipo_dettaglio;
            return millepat.GetDettaglioFarmaco(tipo.ToString(), minsan);
        }

        /// <summary>
        /// Restituisce il codice del farmaco con il quale si possono trovare farmaci generici che sostituiscono il farmaco indicato come parametro.
        /// </summary>
        /// <param name="minsan">Codice Minsan del farmaco di confronto.</param>
        /// <returns></returns>
        public string GetGruppoFarmacoSostituibile(string minsan)
        {
            // Returns the three characters after the first #, so a comparison value "ABC#XYZ1"
            // gives "XYZ". A missing value, or one without #, returns the Minsan code itself.
            // Fewer than three characters after # make Substring throw
            // ArgumentOutOfRangeException.
            string confronto = GetDettaglioFarmaco(DettaglioFarmaco.ConfrontoTerapeutico, minsan);
            if (string.IsNullOrEmpty(confronto))
            {
                return minsan;
            }
            else
            {
                if (!confronto.Contains("#"))
                {
                    return minsan;
                }
                else
                {
                    confronto = confronto.Substring(confronto.IndexOf("#") + 1, 3);
                    return confronto;
                }
            }
        }

        public List<String> GetListaProgetti(string codicefiscale)
        {
            // Each project method opens its own GestoreProgetti and disposes it with using; the
            // list methods look projects up under the Sylenor name.
            using (ProjectsManager.GestoreProgetti dmm = new DAO.ProjectsManager.GestoreProgetti())
            {
                return dmm.GetListaProgetti("Sylenor", codicefiscale);
            }
        }

        public List<String> GetListaProgettiAttivi(string elencoCodiciFiscali)
        {
            using (ProjectsManager.GestoreProgetti dmm = new DAO.ProjectsManager.GestoreProgetti())
            {
                return dmm.GetListaProgettiAttivi("Sylenor", elencoCodiciFiscali);
            }
        }

        public string GetInfoProgettoWrap(string nomeprogetto, string nomeattributo)
        {
            using (ProjectsManager.GestoreProgetti dmm = new DAO.ProjectsManager.GestoreProgetti())
            {
                return dmm.GetInfoProgettoWrap(nomeprogetto, nomeattributo);
            }
        }

        public void InserisciCertificatoConAllegato(string idPaziente, string titolo, string codice, string testo, string files, DateTime dataRegistrazione, DateTime? dataInizio, int? ggPrognosi, string codiceDiagnosi)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            InserisciCertificatoConAllegato(userId, titolo, codice, testo, files, dataRegistrazione, dataInizio, ggPrognosi, codiceDiagnosi);
        }

        /// <summary>
        /// Selects the patient, stores the certificate through millepat and throws when no id comes
        /// back. Only when start date, prognosis days and diagnosis code are all given does it
        /// reopen the certificate as a dataset row, keyed by its id through ConvertToHex, to add
        /// those fields and, when the patient has a matching active problem, that problem's id.
        /// </summary>
        public void InserisciCertificatoConAllegato(IIdUser idPaziente, string titolo, string codice, string testo, string files, DateTime dataRegistrazione, DateTime? dataInizio, int? ggPrognosi, string codiceDiagnosi)
        {
            millepat.SelectSingle(idPaziente.IdEsa);
            string idMwCertificato = millepat.InserisciCertificatoConAllegato(titolo, codice, testo, files);
            if (String.IsNullOrEmpty(idMwCertificato))
                throw new Exception("Errore nel salvataggio certificato!");

            if (dataInizio != null && ggPrognosi != null && codiceDiagnosi != null)
            {
                String handleHL = millepat.NewObject("i_hl_dataset", "certificato");
                String chiaveCert = "codice=" + idPaziente.IdEsa + "|key2=" + Elvetia.Sylenor.Contract.Utils.ConvertToHex(idMwCertificato);
                millepat.Carica(handleHL, chiaveCert, "");
                millepat.ScriviAttributo(handleHL, "data_registrazione", dataRegistrazione.ToString("yyyy-MM-dd"));
                if (dataInizio != null)
                    millepat.ScriviAttributo(handleHL, "inizio_malattia", dataInizio.Value.ToString("yyyy-MM-dd"));
                if (ggPrognosi != null)
                    millepat.ScriviAttributo(handleHL, "giorni_prognosi", ggPrognosi.Value.ToString());
                // The problem id is looked up by exact ICD9 match among active problems; when none
                // exists the attribute is left unset.
                String problema = GetIdProblemaDaICD9Millepat(idPaziente, codiceDiagnosi);
                if (!string.IsNullOrEmpty(problema))
                    millepat.ScriviAttributo(handleHL, "id_problema_mw", problema);
                millepat.Aggiorna(handleHL);
                millepat.DestroyObject(handleHL);
            }
        }

        public void InserisciIupNre(string idPaziente, string idImpegnativa, string iup, string nre)
        {
            if (String.IsNullOrEmpty(idPaziente))
                throw new ArgumentNullException("idPaziente");
            IIdUser userId = new IdMwPatient(idPaziente);
            InserisciIupNre(userId, idImpegnativa, iup, nre);
        }

        /// <summary>
        /// Stores the IUP in id_aggiuntivo of a prescription and, when given, the NRE as a comment
        /// marker. If creating the dataset handle throws, millepat is disconnected, reinitialised
        /// and reconnected, the patient is selected again and one more attempt is made; a second
        /// failure propagates.
        /// </summary>
        public void InserisciIupNre(IIdUser idPaziente, string idImpegnativa, string iup, string nre)
        {
            if (idPaziente == null)
                throw new ArgumentNullException("idPaziente");
            if (String.IsNullOrEmpty(idImpegnativa))
                throw new ArgumentNullException("idImpegnativa");
            if (!millepat.IsConnected) Connetti(mwSwChiamante, mwIdApplicazione, mwUsername, mwPassword, null);


            string handle = String.Empty;
            millepat.SelectSingle(idPaziente.IdEsa);

            try
            {
                handle = millepat.NewObject("i_hl_dataset", "impegnativa");
            }
            catch (Exception)
            {
                millepat.Disconnetti();
                millepat.Init(mwSwChiamante, mwIdApplicazione, false);
                millepat.Connetti(mwUsername, mwPassword);
                millepat.SelectSingle(idPaziente.IdEsa);
                handle = millepat.NewObject("i_hl_dataset", "impegnativa");
            }
            
            
            string chiave1 = "codice=" + idPaziente.IdEsa + "|key2=" + idImpegnativa;
            millepat.Carica(handle, chiave1, "");
            // A prescription that is not found ends the call quietly once the handle is released.
            int nrighe = millepat.RowCount(handle);
            if (nrighe == 0)
            {
                millepat.DestroyObject(handle);
                return;
            }
            // SetRow selects the first loaded row; rows are numbered from 1.
            millepat.SetRow(handle, "1");
            millepat.ScriviAttributo(handle, "id_aggiuntivo", iup);
            millepat.Aggiorna(handle);

            if (!String.IsNullOrEmpty(nre))
            {
                // The NRE is written only when no extended NRE value exists yet, appended to the
                // comment as *@# + nre + @#, so nre N1 appends "*@#N1@#". The private
                // SalvaCommentoImpegnativa works on the open handle, which is why a second
                // Aggiorna follows.
                string ex_nre = GetExtendedImpegnativa(idPaziente, idImpegnativa, "NRE");

                if (String.IsNullOrEmpty(ex_nre))
                {
                    string commento = "*@#" + nre + "@#";
                    SalvaCommentoImpegnativa(idPaziente, idImpegnativa, commento, handle);
                    millepat.Aggiorna(handle);
                }
            }

            millepat.DestroyObject(handle);
        }

        public string DecodificaComuneDaCatastale(string codiceCatastale)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.DecodificaComuneDaCatastale(codiceCatastale, _backEnd);
            }

            // The three lookups each read one column of tabella_comuni by matching another; the
            // arguments are table, column to return, column to match, then the value.
            return millepat.TabelleLeggiAttributoGenericoPlus("tabella_comuni", "denominazione", "codice_catastale",
                           codiceCatastale);
        }

        public string DecodificaCatastaleDaComune(string nome)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.DecodificaCatastaleDaComune(nome, _backEnd);
            }

            return millepat.TabelleLeggiAttributoGenericoPlus("tabella_comuni", "codice_catastale", "denominazione",
                           nome);
        }

        public string DecodificaCatastaleDaIstat(string codiceIstat)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.DecodificaCatastaleDaIstat(codiceIstat, _backEnd);
            }

            return millepat.TabelleLeggiAttributoGenericoPlus("tabella_comuni", "codice_catastale", "istat",
                           codiceIstat);
        }

        public string SetExtendedImpegnativa(string idPaziente, string srowid, string tipo_ext, string valore)
        {
            IIdUser patId = new IdMwPatient(idPaziente);
            return SetExtendedImpegnativa(patId, srowid, tipo_ext, valore);
        }

        /// <summary>
        /// Back-end path: tipo_ext is parsed as an ExtendedImpegnativaType name (an unknown name
        /// throws), the prescription is loaded, null is returned when it is missing, and otherwise
        /// the value is set and stored without updating the last-modification info. Success returns
        /// String.Empty and a failed store throws. Without a back end millepat does the work.
        /// </summary>
        public string SetExtendedImpegnativa(IIdUser idPaziente, string srowid, string tipo_ext, string valore)
        {
            if (_backEnd != null)
            {
                try
                {
                    ExtendedImpegnativaType iett = (ExtendedImpegnativaType)Enum.Parse(typeof(ExtendedImpegnativaType), tipo_ext);
                    IImpegnativaAdapter<Impegnativa> iiia = new ImpegnativaAdapter(_backEnd);
                    Impegnativa imp = iiia.GetImpegnativaByID(srowid, idPaziente.IdStr);
                    if (imp == null)
                    {
                        return null;
                    }
                    else
                    {
                        imp.SetExtendedImpegnativa(iett, valore);
                        if (!iiia.Store(impegnative: new List<Impegnativa>() { imp }, updateLastModificationInfo: false))
                        {
                            throw new Exception("Failed to store data");
                        }
                    }
                }
                catch (Exception aioe)
                {
                    throw aioe;
                }
                return String.Empty;
            }
            else
            {
                return millepat.SetExtendedImpegnativa(idPaziente.IdEsa, srowid, tipo_ext, valore);
            }
        }

        public string GetExtendedImpegnativa(string idPaziente, string srowid, string tipo_ext)
        {
            IIdUser patId = new IdMwPatient(idPaziente);
            return GetExtendedImpegnativa(patId, srowid, tipo_ext);
        }

        /// <summary>
        /// Back-end path: parses tipo_ext the same way, returns null for a missing prescription and
        /// otherwise the stored extended value; without a back end millepat reads it by IdEsa.
        /// </summary>
        public string GetExtendedImpegnativa(IIdUser idPaziente, string srowid, string tipo_ext)
        {
            if (_backEnd != null)
            {
                try
                {
                    ExtendedImpegnativaType iett = (ExtendedImpegnativaType)Enum.Parse(typeof(ExtendedImpegnativaType), tipo_ext);
                    IImpegnativaAdapter<Impegnativa> iiia = new ImpegnativaAdapter(_backEnd);
                    Impegnativa imp = iiia.GetImpegnativaByID(srowid, idPaziente.IdStr); 
                    if (imp == null)
                    {
                        return null;
                    }
                    else
                    {
                        return imp.GetExtendedImpegnativa(iett);
                    }
                }
                catch (Exception aioe)
                {
                    throw aioe;
                }
            }
            else
            {
                return millepat.GetExtendedImpegnativa(idPaziente.IdEsa, srowid, tipo_ext);
            }
        }

        /// <summary>
        /// Overloads without soloOdierni pass false.
        /// </summary>
        public List<Terapia> GetTerapiePaziente(String idPaziente, Boolean soloContinuativi)
        {
            return GetTerapiePaziente(idPaziente, soloContinuativi, false);
        }

        public List<Terapia> GetTerapiePaziente(IIdUser idPaziente, Boolean soloContinuativi)
        {
            return GetTerapiePaziente(idPaziente, soloContinuativi, false);
        }

        public List<Terapia> GetTerapiePaziente(String idPaziente, Boolean soloContinuativi, Boolean soloOdierni)
        {
            IIdUser patId = new IdMwPatient(idPaziente);
            return GetTerapiePaziente(patId, soloContinuativi, soloOdierni);
        }

        public List<Terapia> GetTerapiePaziente(IIdUser idPaziente, Boolean soloContinuativi, Boolean soloOdierni)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.GetTerapiePaziente(idPaziente, soloContinuativi, soloOdierni, _backEnd);
            }

            return GetTerapiePazienteMillepat(idPaziente, soloContinuativi, soloOdierni);
        }

        public List<Accertamento> GetAccertamentiPaziente(String idPaziente, Boolean soloOdierni, Boolean escludi_acc_figli, String codice_accertamento)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GetAccertamentiPaziente(userId, soloOdierni, escludi_acc_figli, codice_accertamento);
        }

        public List<Accertamento> GetAccertamentiPaziente(IIdUser idPaziente, Boolean soloOdierni, Boolean escludi_acc_figli, String codice_accertamento)
        {
            // The short overloads pass stampabili "AS" and no date filter.
            return GetAccertamentiPaziente(idPaziente, soloOdierni, escludi_acc_figli, "AS", codice_accertamento, null);
        }

        public List<Accertamento> GetAccertamentiPaziente(String idPaziente, Boolean soloOdierni, Boolean escludi_acc_figli, String stampabili, String codice_accertamento, DateTime? filtro_data)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GetAccertamentiPaziente(userId, soloOdierni, escludi_acc_figli, stampabili, codice_accertamento, filtro_data);
        }

        public List<Accertamento> GetAccertamentiPaziente(IIdUser idPaziente, Boolean soloOdierni, Boolean escludi_acc_figli, String stampabili, string codice_accertamento, DateTime? filtro_data)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.GetAccertamentiPaziente(idPaziente, soloOdierni, escludi_acc_figli, stampabili, codice_accertamento, filtro_data, _backEnd);
            }
            return GetAccertamentiPazienteMillepat(idPaziente, soloOdierni, escludi_acc_figli, stampabili, codice_accertamento, filtro_data);
        }

        /// <summary>
        /// All three prescription queries use millepat even when a back end is set. This one lists
        /// the logged-in titolare's SSN prescriptions in the range, while
        /// GetImpegnativeByPrescriptorId filters by signer instead of titolare.
        /// </summary>
        public List<Impegnativa> GetImpegnative(DateTime dataInizio, DateTime dataFine, Boolean commentoNonNullo)
        {
            return GetImpegnativeMillepat(this.User.IdMw, null, null, dataInizio, dataFine, null, true, commentoNonNullo);
        }

        public List<Impegnativa> GetImpegnative(String idPaziente, String idImpegnativa)
        {
            IIdUser patId = new IdMwPatient(idPaziente);
            return GetImpegnative(patId, idImpegnativa);
        }

        public List<Impegnativa> GetImpegnative(IIdUser idPaziente, String idImpegnativa)
        {
            // No SSN, date or comment filter: every prescription of the patient, narrowed to one
            // id when idImpegnativa is given.
            return GetImpegnativeMillepat(null, null, idPaziente, null, null, idImpegnativa, false, false);
        }

        public List<Impegnativa> GetImpegnativeByPrescriptorId(DateTime dataInizio, DateTime dataFine, Boolean commentoNonNullo)
        {
            return GetImpegnativeMillepat(null, this.User.IdMw, null, dataInizio, dataFine, null, true, commentoNonNullo);
        }

        public String GeneraXmlString(string tipoXml, String idPaziente, String filtro)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GeneraXmlString(tipoXml, userId, filtro);
        }

        public String GeneraXmlString(string tipoXml, IIdUser idPaziente, String filtro)
        {
            // Selects the patient on millepat before generating, so the current selection changes
            // as a side effect.
            millepat.SelectSingle(idPaziente.IdEsa);
            return millepat.GeneraXmlString(tipoXml, filtro);
        }

        [Obsolete("Utilizzare GeneraPublImpegnativaString")]
        public void GeneraXmlImpegnativa(string idPaziente, string IdImpegnativa, string Filename)
        {
            // Loads the patient with the same non_filtrare_per_data and anche_deceduti flags that
            // GetListaPazientiMillepat adds for revoked and deceased patients, then writes the XML
            // to Filename.
            millepat.Carica("non_filtrare_per_data|anche_deceduti|id=" + idPaziente, "");
            millepat.GeneraXml("Publ_Impegnativa", "rowid=" + IdImpegnativa, Filename);
        }

        /// <summary>
        /// Metodo light di chiamata alle funzioni di Millepat.
        /// </summary>
        /// <param name="idPaziente"></param>
        /// <param name="idImpegnativa"></param>
        /// <param name="userid_medico_inviante_per_intestazione"></param>
        /// <returns></returns>
        public String GeneraPublImpegnativaStringLight(string idPaziente, string idImpegnativa, String userid_medico_inviante_per_intestazione)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GeneraPublImpegnativaStringLight(userId, idImpegnativa, userid_medico_inviante_per_intestazione); 
        }

        public String GeneraPublImpegnativaStringLight(IIdUser idPaziente, string idImpegnativa, String userid_medico_inviante_per_intestazione)
        {
            return this.millepat.GeneraPublImpegnativaStringLight(idPaziente.IdEsa, idImpegnativa, userid_medico_inviante_per_intestazione);
        }

        /// <summary>
        /// Metodo light di chiamata alle funzioni di Millepat.
        /// </summary>
        /// <param name="idPaziente"></param>
        /// <param name="idImpegnativa"></param>
        /// <returns></returns>
        public String GeneraPublImpegnativaString(string idPaziente, string idImpegnativa)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GeneraPublImpegnativaString(userId, idImpegnativa);
        }

        public String GeneraPublImpegnativaString(IIdUser idPaziente, string idImpegnativa)
        {
            return this.millepat.GeneraPublImpegnativaString(idPaziente.IdEsa, idImpegnativa);
        }

        public string GeneraXmlImpegnativaString(string idPaziente, string idImpegnativa)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GeneraXmlImpegnativaString(userId, idImpegnativa);
        }

        public string GeneraXmlImpegnativaString(IIdUser idPaziente, string idImpegnativa)
        {
            // Same patient load as GeneraXmlImpegnativa, but returns the XML as a string instead
            // of writing a file.
            millepat.Carica("non_filtrare_per_data|anche_deceduti|id=" + idPaziente.IdEsa, "");
            return millepat.GeneraXmlString("Publ_Impegnativa", "rowid=" + idImpegnativa);
        }

        public String GeneraXmlAnagraficaString(string idPaziente)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GeneraXmlAnagraficaString(userId);
        }

        public string GeneraXmlAnagraficaString(IIdUser idPaziente)
        {
            // Selects again only when the currently selected id differs from the requested one.
            string pazienteSelezionato = millepat.LeggiAttributo("id");
            if (pazienteSelezionato != idPaziente.IdEsa)
                millepat.SelectSingle(idPaziente.IdEsa);
            return millepat.GeneraXmlString("Publ_Paziente", "rowid=" + idPaziente.IdEsa);
        }

        public void SalvaCommentoImpegnativa(string idPaziente, string IdImpegnativa, string commento)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            SalvaCommentoImpegnativa(userId, IdImpegnativa, commento);
        }

        /// <summary>
        /// Appends commento to the trimmed existing comment without a separator, so "abc " plus
        /// "def" stores "abcdef".
        /// </summary>
        public void SalvaCommentoImpegnativa(IIdUser idPaziente, string IdImpegnativa, string commento)
        {
            string handle = millepat.NewObject("i_hl_dataset", "impegnativa");
            string chiave1 = "codice=" + idPaziente.IdEsa + "|key2=" + IdImpegnativa;
            millepat.Carica(handle, chiave1, "");
            string testoGiaPresente = millepat.LeggiAttributo(handle, "commento").Trim();
            string commentoFinale = "";
            if (!string.IsNullOrEmpty(testoGiaPresente))
            {
                commentoFinale += testoGiaPresente;
            }
            commentoFinale += commento;
            millepat.ScriviAttributo(handle, "commento", commentoFinale);
            millepat.Aggiorna(handle);
            millepat.DestroyObject(handle);
        }

        public void DisattivaPPIP(string idPaziente, string IdIprestazione, string commento)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            DisattivaPPIP(userId, IdIprestazione, commento);
        }

        /// <summary>
        /// Writes commento into pip_addenda_asl, replacing any previous note. A non-empty note
        /// moves the service out of extract_opt 0 in the PPIP readers and into 1, and into 2 or 3
        /// depending on whether it contains OK or KO.
        /// </summary>
        public void DisattivaPPIP(IIdUser idPaziente, string IdIprestazione, string commento)
        {
            if (_backEnd != null)
            {
                MillepatPorting.DisattivaPPIP(idPaziente, IdIprestazione, commento, _backEnd);
            }
            else
            {
                string handle = millepat.NewObject("i_hl_dataset", "prestazione_incentivante");
                string chiave1 = "codice=" + idPaziente.IdEsa + "|key2=" + IdIprestazione;
                millepat.Carica(handle, chiave1, "");
                string nota = "";
                nota += commento;

                millepat.ScriviAttributo(handle, "pip_addenda_asl", nota);
                millepat.Aggiorna(handle);
                millepat.DestroyObject(handle);
            }
        }

        /// <summary>
        /// Variant for an open handle: it leaves Aggiorna and DestroyObject to the caller, as
        /// InserisciIupNre does.
        /// </summary>
        private void SalvaCommentoImpegnativa(IIdUser idPaziente, string IdImpegnativa, string commento, String handle)
        {
            string testoGiaPresente = millepat.LeggiAttributo(handle, "commento").Trim();
            string commentoFinale = "";
            if (!string.IsNullOrEmpty(testoGiaPresente))
            {
                commentoFinale += testoGiaPresente;
            }
            commentoFinale += commento;
            millepat.ScriviAttributo(handle, "commento", commentoFinale);
        }

        public void SalvaCommentoImpegnativaById(string idPaziente, string IdImpegnativa, string commento)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            SalvaCommentoImpegnativaById(userId, IdImpegnativa, commento); 
        }

        /// <summary>
        /// Same append as SalvaCommentoImpegnativa, but finds the prescription by
        /// filtro_id_impegnativa instead of key2.
        /// </summary>
        public void SalvaCommentoImpegnativaById(IIdUser idPaziente, string IdImpegnativa, string commento)
        {
            string handle = millepat.NewObject("i_hl_dataset", "impegnativa");
            string chiave1 = "codice=" + idPaziente.IdEsa + "|filtro_id_impegnativa=" + IdImpegnativa;
            millepat.Carica(handle, chiave1, "");
            string testoGiaPresente = millepat.LeggiAttributo(handle, "commento").Trim();
            string commentoFinale = "";
            if (!string.IsNullOrEmpty(testoGiaPresente))
            {
                commentoFinale += testoGiaPresente;
            }
            commentoFinale += commento;
            millepat.ScriviAttributo(handle, "commento", commentoFinale);
            millepat.Aggiorna(handle);
            millepat.DestroyObject(handle);
        }

        public string GetIdPrivatoMedTrackPaziente(string idFonte, string idPaziente)
        {
            // The id is passed as given, not through IdEsa; with an empty id the current selection
            // is used.
            if (!string.IsNullOrEmpty(idPaziente)) millepat.SelectSingle(idPaziente);
            millepat.ImpostaIdentificativoPrivatoFonte(idFonte);
            return millepat.LeggiAttributo("identificativo_privato\\identificativo");
        }

        public String GetIdPazienteByCodiceFiscale(string codiceFiscale)
        {
            IdMwUser idTitolare = null;
            // Only a titolare narrows the search to their own patients; other user types search
            // all patients, and this method always uses millepat.
            if (user.Tipo == TipoUtente.Titolare)
                idTitolare = user.IdMw;
            return GetIdPazienteByCodiceFiscaleAndTitolareMillepat(codiceFiscale, idTitolare);
        }

        public string GetNominativoPazienteByCodiceFiscale(string codiceFiscale)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.GetNominativoPazienteByCodiceFiscale(User.IdMw, codiceFiscale, _backEnd);
            }

            return GetNominativoPazienteByCodiceFiscaleMillepat(codiceFiscale);
        }

        public string GetNominativoPazienteLikeCodiceFiscale(string codiceFiscale)
        {
            return GetNominativoPazienteLikeCodiceFiscaleMillepat(codiceFiscale);
        }

        /// <summary>
        /// Asks the application to reload its options through AzioneIstantanea, addressed by the id
        /// from the event file, after loading the last selected patient. Without a selected patient
        /// nothing is sent and String.Empty is returned.
        /// </summary>
        public string RefreshOpzioni()
        {
            string riscontro = string.Empty;
            string idKb = GetIdMacchinaDaCambiatoPaziente();
            Paziente pazienteCorrente = GetUltimoPazienteSelezionatoLight();
            if (pazienteCorrente != null)
            {
                string id = pazienteCorrente.IdMw.IdEsa;
                millepat.Carica("id=" + id, "");
                riscontro = millepat.AzioneIstantanea(idKb, "pds", "refresh_opzioni", "", "");
            }

            return riscontro;
        }

        public string RiprescriviTerapia(string descrizione, string minsan, string idprescrizione, string idPaziente, int qta, string rowid)
        {
            millepat.SelectSingle(idPaziente);
            string risultato = string.Empty;
            string idKb = GetIdMacchinaDaCambiatoPaziente();
            // Sends an add-therapy action with pipe-separated KEY=value parameters, such as
            // DESCR=d|MINSAN=m|ID=p|CODICE=c|QTA=2|ROWID=r, after selecting the patient by the raw
            // id.
            string parametri = "DESCR=" + descrizione + "|MINSAN=" + minsan + "|ID=" + idprescrizione;
            parametri += "|CODICE=" + idPaziente + "|QTA=" + qta + "|ROWID=" + rowid;
            return millepat.AzioneIstantanea(idKb, "pds", "aggiungi_terapia", parametri, "");
        }

        public String GetIdPazienteByCodiceFiscaleAndTitolare(string codiceFiscale, IdMwUser idTitolare)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.GetIdPazienteByCodiceFiscale(idTitolare, codiceFiscale, _backEnd);
            }
            return GetIdPazienteByCodiceFiscaleAndTitolareMillepat(codiceFiscale, idTitolare);
        }

        public String GetCommentoImpegnativaById(String idPaziente, String idRicetta)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GetCommentoImpegnativaById(userId, idRicetta);
        }

        public String GetCommentoImpegnativaById(IIdUser idPaziente, String idRicetta)
        {
            // Finds the prescription by filtro_id_impegnativa and returns its comment as stored,
            // without trimming.
            String cmd = "codice=" + idPaziente.IdEsa + "|filtro_id_impegnativa=" + idRicetta;
            String handle = millepat.NewObject("i_hl_dataset", "impegnativa");
            millepat.Carica(handle, cmd, "");
            string commento = millepat.LeggiAttributo(handle, "commento");
            millepat.DestroyObject(handle);
            return commento;
        }

        public Boolean EsisteImpegnativa(String idPaziente, String idRicetta)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return EsisteImpegnativa(userId, idRicetta);
        }

        public Boolean EsisteImpegnativa(IIdUser idPaziente, String idRicetta)
        {
            // True when at least one prescription row loads for the patient and key2 value.
            String cmd = "codice=" + idPaziente.IdEsa + "|key2=" + idRicetta;
            String handle = millepat.NewObject("i_hl_dataset", "impegnativa");
            int righe = Convert.ToInt32(millepat.Carica(handle, cmd, ""));
            millepat.DestroyObject(handle);
            return righe > 0;
        }

        public List<Ricovero> GetListaRicoveri(DateTime dataDa, DateTime dataA)
        {
            return GetListaRicoveri(dataDa, dataA, user.IdMw);
        }

        public List<Ricovero> GetListaRicoveri(DateTime dataDa, DateTime dataA, IdMwUser userIdMw)
        {
            return GetListaRicoveriMillepat(dataDa, dataA, userIdMw);
        }

        public Impegnativa GetImpegnativaFromIdImp(string idPrescrizione)
        {

            // Looks up a prescription by id_imp among records whose time_last is within the last
            // three months. The two selected columns are read by position as id_paziente_mw and
            // data_prescrizione. Returns null when nothing matches.
            string cmd = "select codice, data_open from cart_impegnative " +
                         " where id_imp = '" + EscapeSql(idPrescrizione) + "' " + 
                         " and time_last > '" + DateTime.Now.AddMonths(-3).ToString("yyyy-MM-dd") + "'";
            string[] arrayAttributi = new String[] { "id_paziente_mw", "data_prescrizione" };
            DataTable tabella = ExecuteSelect(cmd, arrayAttributi);

            Impegnativa impegnativa = new Impegnativa(true);
            if (tabella.Rows.Count > 0)
            {
                string pazMw = Convert.ToString(tabella.Rows[0]["id_paziente_mw"]);
                try
                {
                    impegnativa.IdPazienteMw = new IdMwPatient(pazMw);
                }
                catch
                {
                    impegnativa.IdPazienteMw = new IdUserGeneric(pazMw);
                }
                String data = Convert.ToString(tabella.Rows[0]["data_prescrizione"]);
                impegnativa.Data = Convert.ToDateTime(data);

                return impegnativa;
            }

            return null;
        }

        public string GetIdImpegnativaFromCommento(string commento)
        {
            // Searches comments that contain #@ + commento + #@ among records changed in the last
            // three months and returns the first id, or String.Empty.
            string cmd = "select id_imp from cart_impegnative " +
                         " where commento LIKE '%#@" + EscapeSql(commento) + "#@%' " +
                         "and time_last > '" + DateTime.Now.AddMonths(-3).ToString("yyyy-MM-dd") + "'";
            string[] arrayAttributi = new String[] { "id_impegnativa_mw" };
            DataTable tabella = ExecuteSelect(cmd, arrayAttributi);

            Impegnativa impegnativa = new Impegnativa(true);

            if (tabella.Rows.Count > 0)
            {
                return Convert.ToString(tabella.Rows[0]["id_impegnativa_mw"]);
            }

            return string.Empty;
        }

        public string GetIdTitolareFromIdPaziente(String idPaziente)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GetIdTitolareFromIdPaziente(userId);
        }

        public string GetIdTitolareFromIdPaziente(IIdUser idPaziente)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.GetIdTitolareFromIdPaziente(idPaziente, _backEnd);
            }
            return GetIdTitolareFromIdPazienteMillepat(idPaziente);
        }

        private string GetIpotesi(string idPaziente, string idPrescrizione)
        {
            // Reads the distinct reasons of prescriptions linked to the accertamento and returns
            // the first one with double quotes and carriage returns removed. Empty inputs or no
            // rows give an empty string.
            if (string.IsNullOrEmpty(idPaziente) || string.IsNullOrEmpty(idPrescrizione)) return "";

            String cmd = "select distinct(motivo) from cart_impegnative i join cart_righe_impegnative r "
                + "on r.codice = i.codice and r.rowid_imp= i.rowid where r.codice = '" + EscapeSql(idPaziente) + "' "
                + "and r.rowid_tar = '" + EscapeSql(idPrescrizione) + "'";
            List<String> imp = ExecuteSelect(cmd);

            if (imp.Count > 0)
            {
                string motivo = imp[0].Replace("\"", "").Replace("\r", "");

                return motivo;
            }

            return "";
        }

        /// <summary>
        /// Runs a query through SqlDumpString and returns one string per non-empty line; an empty
        /// dump gives an empty list.
        /// </summary>
        public List<String> ExecuteSelect(String query)
        {
            string dump = this.millepat.SqlDumpString("TODO", query);
  
            if (string.IsNullOrEmpty(dump)) return new List<string>();

            List<string> _res = Elvetia.Sylenor.Contract.Utils.StringToList(dump.Split('\n'));
            _res.RemoveAll(item => string.IsNullOrEmpty(item));
            return _res;
        }

        /// <summary>
        /// Same as ExecuteSelect for large dumps, where a value can contain line breaks that split
        /// one row across several lines.
        /// </summary>
        public List<String> ExecuteSelectLarge(String query)
        {
            string dump = this.millepat.sql_dump_large_string(string.Empty, query);

            if (string.IsNullOrEmpty(dump)) return new List<string>();

            List<string> _res = Elvetia.Sylenor.Contract.Utils.StringToList(dump.Split('\n'));

            //Verifico che la linea spezzata da sql_dump_large_string venga unita con la successiva
            for (int rowIndex = 0; rowIndex < _res.Count - 1; rowIndex++)
            {
                // A complete row ends with a tab or a closing quote followed by CR. Any other line
                // is joined with the following lines, separated by a newline, and each absorbed
                // line is blanked, until the row is complete or the list ends. Example: a quoted
                // note holding a line break arrives as two lines; the second is appended to the
                // first and then removed below.
                if (string.IsNullOrEmpty(_res[rowIndex])) continue;

                int lastUsedRow = rowIndex + 1;
                while (!(_res[rowIndex].EndsWith("\t\r") || _res[rowIndex].EndsWith("\"\r")))
                {
                    _res[rowIndex] = _res[rowIndex] + "\n" + _res[lastUsedRow];
                    _res[lastUsedRow] = string.Empty;
                    lastUsedRow++;
                    if (lastUsedRow >= _res.Count) { break; }
                }
            }

            _res.RemoveAll(item => string.IsNullOrEmpty(item));

            return _res;
        }

        /// <summary>
        /// Runs a statement through SqlExec and returns true only when the result text is exactly
        /// "1"; empty or any other text gives false.
        /// </summary>
        public bool ExecuteCommand(String query)
        {
            string _res = this.millepat.SqlExec("TODO", query);
            if (string.IsNullOrEmpty(_res)) return false;
            return _res == "1";
        }

        private DataTable ExecuteSelect(String query, String[] campi)
        {
            List<String> result = ExecuteSelect(query);
            return GetDataTableFromListofString(result, campi);
        }

        /// <summary>
        /// Builds a table with one string column per name in campi and fills it by position from
        /// each tab-separated line, removing CR and double quotes. Empty values stay DBNull, so
        /// IsNull checks work. Every line needs at least campi.Length fields, and the column names
        /// come from campi, not from the query.
        /// </summary>
        public DataTable GetDataTableFromListofString(List<String> resArray, String[] campi)
        {
            DataTable res = new DataTable();

            foreach (String colonna in campi)
            {
                res.Columns.Add(colonna, typeof(String));
            }

            foreach (String riga in resArray)
            {
                List<string> val = Elvetia.Sylenor.Contract.Utils.StringToList(riga.Replace("\r", "").Split('\t'));
                DataRow dr = res.NewRow();
                for (int i = 0; i < campi.Length; i++)
                {
                    string ele = val[i].Replace(@"""", "");

                    if (!string.IsNullOrEmpty(ele))
                    {
                        dr[i] = ele;
                    }

                }
                res.Rows.Add(dr);
            }

            return res;
        }


        public bool IsRrsSyncInProgress()
        {
            // The lock row's chiave1 holds an expiry time; a sync counts as running while that
            // time is now or later. A missing row or an unparsable value gives false.
            string query = "Select chiave1 from tables WHERE tabella = 'rrs_embedded_lock_sync'";
            List<String> result = ExecuteSelect(query);

            try
            {
                if (result.Count > 0)
                {
                    string lock_expire_date = result[0];
                    lock_expire_date = lock_expire_date.Replace("\r", string.Empty).Replace("\"", string.Empty);
                    DateTime expire = Convert.ToDateTime(lock_expire_date);
                    return expire >= DateTime.Now;
                }
            }
            catch { }

            return false;
        }

        public List<Visita> GetListaPPIPAdiADp(DateTime dataDa, DateTime dataA)
        {
            return GetListaPPIPAdiADp(dataDa, dataA, user.IdMw);
        }
        public List<Visita> GetListaPPIPAdiADp(DateTime DataDa, DateTime DataA, IdMwUser UserIdMw)
        {
            // Lists services for the titolare's patients in the range and maps them by type. R
            // rows become PPIP records with a secondary diagnosis, P rows become visits only for
            // the codes checked below, and every other row is dropped. PPIP objects go into the
            // Visita list, so PPIP derives from Visita.
            String chiave1 = "codice=%|titolare=" + UserIdMw.IdEsa + "|dalla_data=" + DataDa.ToString("yyyy-MM-dd") + "|alla_data=" + DataA.ToString("yyyy-MM-dd");
            String[] campi = new String[] { "data_esecuzione", "codice_mw_tipo_pip", "id_paziente_mw", "codice_mw_pip", "nome_prestazione", "data_autorizzazione_pip", "id_prestazione_mw" };
            DataTable tabella = LeggiDataTable("prestazione_incentivante", chiave1, campi);
            List<Visita> visite = new List<Visita>();

            foreach (DataRow riga in tabella.Rows)
            {
                String codiceTipo = Convert.ToString(riga["codice_mw_tipo_pip"]);
                String codice = Convert.ToString(riga["codice_mw_pip"]);
                String paziente = Elvetia.Sylenor.Contract.Utils.ConvertToHex(Convert.ToString(riga["id_paziente_mw"]));
                String dataEffettuazione = Convert.ToString(riga["data_esecuzione"]);

                // Authorisation date and service id are optional; a missing id leaves
                // IdPrestazioneOvisita as String.Empty.
                String dataAutorizzazione = null;
                if (!riga.IsNull("data_autorizzazione_pip"))
                {
                    dataAutorizzazione = Convert.ToString(riga["data_autorizzazione_pip"]);
                }
                String idPrestazione = string.Empty;
                if (!riga.IsNull("id_prestazione_mw"))
                {
                    idPrestazione = Elvetia.Sylenor.Contract.Utils.ConvertToHex(Convert.ToString(riga["id_prestazione_mw"]));
                }

                // Se "riabilitazione"
                if ("R".Equals(codiceTipo))
                {
                    // Creo visita.
                    PPIP ppip = new PPIP();
                    ppip.TipoDiagnosi = TipoDiagnosi.Secondaria;
                    ppip.IdPaziente = new IdMwPatient(paziente);
                    ppip.DataEffettuazione = Convert.ToDateTime(dataEffettuazione);
                    ppip.Codice = codice;
                    ppip.IdPrestazioneOvisita = idPrestazione;
                    if (dataAutorizzazione != null)
                    {
                        ppip.DataAutorizzazione = Convert.ToDateTime(dataAutorizzazione);
                    }
                    if (!riga.IsNull("nome_prestazione"))
                        ppip.Descrizione = Convert.ToString(riga["nome_prestazione"]);
                    visite.Add(ppip);
                }

                // Se "prestazione"
                if ("P".Equals(codiceTipo))
                {
                    // Se "neuropsichiatria infantile"
                    if ("0000313".Equals(codice))
                    {
                        // Creo visita.
                        Visita visita = new Visita();
                        visita.IdPaziente = new IdMwPatient(paziente);
                        visita.DataEffettuazione = Convert.ToDateTime(dataEffettuazione);
                        visita.Tipologia = Tipologia.NeuropsichiatriaInfantile;
                        visita.IdPrestazioneOvisita = idPrestazione;
                        if (dataAutorizzazione != null)
                        {
                            visita.DataAutorizzazione = Convert.ToDateTime(dataAutorizzazione);
                        }
                        visite.Add(visita);
                    }

                    // Se "assistenza diabetologica"
                    if ("0000312".Equals(codice))
                    {
                        // Creo visita.
                        Visita visita = new Visita();
                        visita.IdPaziente = new IdMwPatient(paziente);
                        visita.DataEffettuazione = Convert.ToDateTime(dataEffettuazione);
                        visita.Tipologia = Tipologia.AssistenzaDiabetologica;
                        visita.IdPrestazioneOvisita = idPrestazione;
                        if (dataAutorizzazione != null)
                        {
                            visita.DataAutorizzazione = Convert.ToDateTime(dataAutorizzazione);
                        }
                        visite.Add(visita);
                    }

                    // Se "assistenza domiciliare"
                    if ("0000024".Equals(codice) || "0000290".Equals(codice))
                    {
                        // Creo visita.
                        Visita visita = new Visita();
                        visita.IdPaziente = new IdMwPatient(paziente);
                        visita.DataEffettuazione = Convert.ToDateTime(dataEffettuazione);
                        visita.Tipologia = Tipologia.AssistenzaDomiciliare;
                        visita.IdPrestazioneOvisita = idPrestazione;
                        if (dataAutorizzazione != null)
                        {
                            visita.DataAutorizzazione = Convert.ToDateTime(dataAutorizzazione);
                        }
                        visite.Add(visita);
                    }

                    // Se "palliative"
                    if ("0000023".Equals(codice) || "0000289".Equals(codice))
                    {
                        // Creo visita.
                        Visita visita = new Visita();
                        visita.IdPaziente = new IdMwPatient(paziente);
                        visita.DataEffettuazione = Convert.ToDateTime(dataEffettuazione);
                        visita.Tipologia = Tipologia.Palliative;
                        visita.IdPrestazioneOvisita = idPrestazione;
                        if (dataAutorizzazione != null)
                        {
                            visita.DataAutorizzazione = Convert.ToDateTime(dataAutorizzazione);
                        }
                        visite.Add(visita);
                    }
                }
            }

            return visite;
        }

        public List<Visita> GetListaPPIPAdiADpAttive(DateTime dataDa, DateTime dataA, IdMwUser userIdMw, int extract_opt, List<string> filtro)
        {
            // The back-end path also receives filtro; the millepat path ignores it.
            if (_backEnd != null)
            {
                return MillepatPorting.GetListaPPIPAdiADpAttive(dataDa, dataA, userIdMw, extract_opt, _backEnd, filtro);
            }

            return GetListaPPIPAdiADpAttiveMillepat(dataDa, dataA, userIdMw, extract_opt);
        }

        public List<PPIP> GetListaPPIP(DateTime dataDa, DateTime dataA, IIdUser userIdMw, int extract_opt, bool domiciliari)
        {
            List<PPIP> ppips = new List<PPIP>();

            if (_backEnd != null)
            {
                // extract_opt and domiciliari keep the meaning described at GetListaPPIPMillepat
                // on both paths.
                ppips = MillepatPorting.GetListaPPIP(dataDa, dataA, userIdMw, extract_opt, domiciliari, _backEnd);
                return ppips;
            }

            ppips = GetListaPPIPMillepat(dataDa, dataA, userIdMw, extract_opt, domiciliari);
            return ppips;
        }

        public List<Visita> GetListaVisite(DateTime dataDa, DateTime dataA)
        {
            return GetListaVisite(dataDa, dataA, user.IdMw);
        }

        public List<Visita> GetListaVisite(DateTime dataDa, DateTime dataA, IdMwUser userIdMw)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.GetListaVisite(userIdMw, dataDa, dataA, _backEnd);
            }

            return GetListaVisiteMillepat(dataDa, dataA, userIdMw);
        }

        public List<Esenzione> GetListaEsenzioni(String idPaziente)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GetListaEsenzioni(userId);
        }

        public List<Esenzione> GetListaEsenzioni(IIdUser idPaziente)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.GetListaEsenzioni(idPaziente, user.CodiceRegione, _backEnd);
            }

            return GetListaEsenzioniMillepat(idPaziente);
        }

        public List<Allergia> GetListaAllergie(String idPaziente, Boolean soloEvidenze)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GetListaAllergie(userId, soloEvidenze);
        }

        public List<Allergia> GetListaAllergie(IIdUser idPaziente, Boolean soloEvidenze)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.GetListaAllergie(idPaziente, soloEvidenze, _backEnd);
            }

            return GetListaAllergieMillepat(idPaziente, soloEvidenze);
        }

        public List<Problema> GetListaProblemi(String idPaziente, Boolean soloEvidenze)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GetListaProblemi(userId, soloEvidenze);
        }

        public List<Problema> GetListaProblemi(IIdUser idPaziente, Boolean soloEvidenze)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.GetListaProblemi(idPaziente, soloEvidenze, false, _backEnd);
            }

            return GetListaProblemiMillepat(idPaziente, soloEvidenze, false);
        }

        public List<Problema> GetListaProblemiAperti(String idPaziente)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GetListaProblemiAperti(userId);
        }

        public List<Problema> GetListaProblemiAperti(IIdUser idPaziente)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.GetListaProblemi(idPaziente, false, true, _backEnd);
            }

            return GetListaProblemiMillepat(idPaziente, false, true);
        }

        public List<PianoTerapeutico> GetPianiTerapeutici(String idPaziente)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return GetPianiTerapeutici(userId);
        }

        public List<PianoTerapeutico> GetPianiTerapeutici(IIdUser idPaziente)
        {
            // Always uses millepat. Only registry codes starting with F are plans: the rest of the
            // code goes through Base32ToMinsan to give the Minsan code, and two drug-table lookups
            // add the description and the PA code.
            String[] campi = new String[] { "codice_mw_autorizzazione_registro", "data_fine_autorizzazione_pip", "data_inizio", "numero_autorizzazione_pip", "note_autorizzazione_pip" };
            String cmd = "codice=" + idPaziente.IdEsa;
            DataTable tabella = LeggiDataTable("registri_e_autorizzazioni", cmd, campi);
            List<PianoTerapeutico> pianiTerapeutici = new List<PianoTerapeutico>();

            foreach (DataRow riga in tabella.Rows)
            {
                string idMw = string.Empty;
                idMw = ((string)riga["codice_mw_autorizzazione_registro"]);
                if (idMw.Substring(0, 1) == "F")
                {
                    PianoTerapeutico piano = new PianoTerapeutico();
                    piano.CodiceMinsan = Elvetia.Sylenor.Contract.Utils.Base32ToMinsan(idMw.Substring(1));
                    if (!Convert.IsDBNull(riga["data_inizio"]))
                        piano.DataAutorizzazione = Convert.ToDateTime(riga["data_inizio"]);
                    if (!Convert.IsDBNull(riga["data_fine_autorizzazione_pip"]))
                        piano.DataFineAutorizzazione = Convert.ToDateTime(riga["data_fine_autorizzazione_pip"]);
                    if (!Convert.IsDBNull(riga["note_autorizzazione_pip"]))
                        piano.Note = (string)riga["note_autorizzazione_pip"];
                    if (!Convert.IsDBNull(riga["numero_autorizzazione_pip"]))
                        piano.NumeroAutorizzazione = (string)riga["numero_autorizzazione_pip"];
                    piano.Descrizione = GetDettaglioFarmaco(DettaglioFarmaco.DescrizioneMwFarmacoFacilitato, piano.CodiceMinsan);
                    piano.CodicePa = GetDettaglioFarmaco(DettaglioFarmaco.CodicePa, piano.CodiceMinsan);
                    pianiTerapeutici.Add(piano);
                }
            }

            return pianiTerapeutici;
        }

        public void SalvaEsenzione(Esenzione ese)
        {
            // With no Id a new exemption is created for the patient. With an Id, the patient's
            // exemptions with the same code are loaded and the row whose id matches is updated, so
            // an unmatched Id changes nothing. DataRilascio must have a value on both paths, and a
            // null expiry is written as an empty string.
            string handle = millepat.NewObject("i_hl_dataset", "esenzione");
            if (String.IsNullOrEmpty(ese.Id))
            {
                String idPaz = "";
                if (ese.IdPazienteMw != null)
                    idPaz = ese.IdPazienteMw.IdEsa;
                string cmd = idPaz + "|";
                String cmdK1 = millepat.CaricaNuovo(handle, cmd);
                millepat.ScriviAttributo(handle, "codice_mw_esenzione", ese.Codice);
                millepat.ScriviAttributo(handle, "nome_esenzione", ese.Nome);
                millepat.ScriviAttributo(handle, "codice_mw_tipo_esenzione", ese.Sigla);
                millepat.ScriviAttributo(handle, "data_rilascio", ese.DataRilascio.Value.ToString("yyyy-MM-dd"));
                millepat.ScriviAttributo(handle, "data_scadenza", ese.DataScadenza.HasValue ? ese.DataScadenza.Value.ToString("yyyy-MM-dd") : "");                
                millepat.Aggiorna(handle);
            }
            else
            {
                String idPaz = "";
                if (ese.IdPazienteMw != null)
                    idPaz = ese.IdPazienteMw.IdEsa;
                String cmdK1 = "codice=" + idPaz + "|filtro_esenzione=" + ese.Codice;
                millepat.Carica(handle, cmdK1, "");
                int nrEse = millepat.RowCount(handle);
                // Rows are addressed from 1 with SetRow, hence i + 1; the loop stops at the first
                // match.
                for (int i = 0; i < nrEse; i++)
                {
                    millepat.SetRow(handle, (i + 1).ToString());
                    String idEse = millepat.LeggiAttributo(handle, "id_esenzione_mw");
                    if (ese.Id.Equals(idEse))
                    {
                        millepat.ScriviAttributo(handle, "data_rilascio", ese.DataRilascio.Value.ToString("yyyy-MM-dd"));
                        millepat.ScriviAttributo(handle, "data_scadenza", ese.DataScadenza.HasValue ? ese.DataScadenza.Value.ToString("yyyy-MM-dd") : "");                        
                        // Sigla is uppercased only when updating; a new record keeps it as given.
                        millepat.ScriviAttributo(handle, "codice_mw_tipo_esenzione", ese.Sigla.ToUpper());
                        millepat.Aggiorna(handle);
                        break;
                    }
                }

            }
            millepat.DestroyObject(handle);
        }

        public List<User> GetListaUtenti()
        {
            if (_backEnd != null)
            {
                return MillepatPorting.GetListaUtenti(_backEnd);
            }

            return GetListaUtentiMillepat();
        }

        public String Url
        {
            get { return url; }
            set { url = value; }
        }

        #region ImmaginiCon99
        public bool UpdateCartImmagini(cart_immagini img)
        {
            // Marks an image row as handled by setting ora to 99:99, which GetCartImmagini then
            // leaves out. millepat is initialised when needed and disconnected only in that case.
            bool connected = false;
            if (!millepat.IsConnected)
            {
                connected = true;
                millepat.Init("","",false);
            }
            string query = "UPDATE cart_immagini SET ora = '99:99', time_last = Now()," +
                            "data_upd = Now() WHERE tabella = 'cart_impegnative' " +
                            "AND tipo = 'X' " +
                            "AND userid ='" + EscapeSql(img.userIdMw.IdStr) + "' " +
                            "AND codice = '" + EscapeSql(img.codice) + "' " +
                            "AND rowid = '" + EscapeSql(img.rowid) + "'";

            bool _res = ExecuteCommand(query);

            if (connected) millepat.Disconnetti();
            return _res;
        }

        public List<cart_immagini> GetCartImmagini(IdMwUser user_id)
        {
            // Returns prescription images not yet marked 99:99, for one user or, with a null
            // user_id, for all users. A null numero becomes 0, and the date columns are converted
            // without a null check.
            bool connected = false;
            if (!millepat.IsConnected)
            {
                connected = true;
                millepat.Init("", "", false);
            }
            string userString = (user_id == null) ? String.Empty : " AND userid ='" + EscapeSql(user_id.IdStr) + "'";
            string query = "SELECT codice,data_upd,time_last,ora,rowid,userid,tabella,indirizzo," +
                            "numero,note,tipo,dati FROM cart_immagini WHERE tabella = 'cart_impegnative'" +
                            userString + 
                            " AND ora <> '99:99'";

            string[] campi = new string[] {"codice","data_upd","time_last","ora","rowid","userid","tabella",
                                          "indirizzo","numero","note","tipo","dati"};

            DataTable tabella = ExecuteSelect(query, campi);
            List<cart_immagini> listaImmagini = new List<cart_immagini>();

            foreach (DataRow riga in tabella.Rows)
            {
                cart_immagini img = new cart_immagini();

                img.codice = riga["codice"] as string;
                img.data_upd = Convert.ToDateTime( riga["data_upd"]);
                img.time_last = Convert.ToDateTime(riga["time_last"]);
                img.Ora = riga["ora"] as string;
                img.dati = riga["dati"] as string;
                img.indirizzo = riga["indirizzo"] as string;
                img.note = riga["note"] as string;
                img.numero = riga.IsNull("numero") ? 0 : Convert.ToInt32(riga["numero"]);
                img.rowid = riga["rowid"] as string;
                img.tabella = riga["tabella"] as string;
                img.time_last = Convert.ToDateTime(riga["time_last"]);
                img.tipo = riga["tipo"] as string;
                img.userIdMw = IdMwUser.GetIdMw(riga["userid"] as string);

                listaImmagini.Add(img);
            }

            if (connected) millepat.Disconnetti();
            return listaImmagini;
        }
        #endregion


        public List<Figura> GetListaFigure()
        {
 
            // Lists figure links where both linked users have a non-empty parola; fi_funz X, C, T
            // and S map to Anonimo, Estraneo, Titolare and Sostituto, and other codes keep the
            // default.
            string sql = "SELECT ut_code, fi_medi, fi_funz, figure.data_upd, figure.time_last " +
                         "FROM figure INNER JOIN users as u1 ON figure.ut_code=u1.userid INNER JOIN users as u2 ON figure.fi_medi =u2.userid " +
                         "WHERE  (u1.parola != '' AND u1.parola is not NULL AND u2.parola != '' AND u2.parola is not NULL) "
                         ;

            string[] campi = new string[] { "ut_code", "fi_medi", "fi_funz", "data_upd", "time_last" };
            DataTable tabella = ExecuteSelect(sql, campi);
            List<Figura> result = new List<Figura>();

            foreach (DataRow riga in tabella.Rows)
            {
                Figura figura = new Figura();
                figura.CodiceUtente = IdMwUser.GetIdMw(riga["ut_code"] as string);
                figura.CodiceMedico = IdMwUser.GetIdMw(riga["fi_medi"] as string);
                figura.DataUpd = riga["data_upd"] as DateTime?;
                figura.TimeLast = riga["time_last"] as DateTime?;
                switch (riga["fi_funz"] as string)
                {
                    case "X":
                        figura.TipoUtente = TipoUtente.Anonimo;
                        break;
                    case "C":
                        figura.TipoUtente = TipoUtente.Estraneo;
                        break;
                    case "T":
                        figura.TipoUtente = TipoUtente.Titolare;
                        break;
                    case "S":
                        figura.TipoUtente = TipoUtente.Sostituto;
                        break;
                }

                result.Add(figura);
            }

            return result;
        }

        public Elvetia.Sylenor.Contract.ITransCod GetTransCod(String TranscodFile)
        {
            return new DAO.Transcod.TransCod(TranscodFile);
        }

        public User GetProfessionista(IdMwUser idMw)
        {
            if (_backEnd != null)
            {
                return MillepatPorting.GetProfessionista(idMw, _backEnd);
            }

            return GetProfessionistaMillepat(idMw);
        }

        public User GetProfessionistaByCf(string cfProfessionista)
        {

            // Returns an empty User when the code is empty or does not match exactly one
            // professional.
            User professionista = new User();

            if (!string.IsNullOrEmpty(cfProfessionista))
            {
                IdMwUser idMw = GetIdMwProfessionistaByCodiceFiscale(cfProfessionista);
                if (idMw != null)
                {
                    professionista = GetProfessionista(idMw);
                }
            }

            return professionista;
        }

        public IdMwUser GetIdMwProfessionistaByCodiceFiscale(string cfProfessionista)
        {
            // Exactly one match is required; none or several give null.
            IdMwUser idMw = null;

            if (!string.IsNullOrEmpty(cfProfessionista))
            {
                string handle = millepat.NewObject("i_professionista", "");
                string filtro = "filtro_codice_fiscale=" + cfProfessionista;
                int nrighe = Convert.ToInt32(millepat.Carica(handle, filtro, ""));
                if (nrighe == 1)
                {
                    idMw = IdMwUser.GetIdMw(millepat.LeggiAttributo(handle, "id"));
                }
                else
                {
                    idMw = null;
                }
                millepat.DestroyObject(handle);
            }

            return idMw;
        }

        public List<User> GetListaAssocianti(IdMwUser id)
        {
            
            // Resolves each non-empty id in lista_titolari_associanti_id through
            // GetProfessionista, one load per id. An unknown id or a null input gives an empty
            // list.
            List<User> associati = new List<User>();
            string handle = millepat.NewObject("i_professionista", "");
            
            if (id != null)
            {
                string chiave1 = "userid=" + id.IdEsa;
                if (Convert.ToInt32(millepat.Carica(handle, chiave1, "")) > 0)
                {
                    IList<String> lista = Elvetia.Sylenor.Contract.Utils.StringToList(millepat.LeggiAttributo(handle, "lista_titolari_associanti_id").Split('|'));
                    //Estrazione solo se ID non empty
                    foreach (string s in lista)
                    {
                        if (!string.IsNullOrEmpty(s))
                        {
                            User ass = GetProfessionista(IdMwUser.GetIdMw(s));
                            associati.Add(ass);
                        }
                    }
                }
            }
            
            millepat.DestroyObject(handle);
            return associati;
        }

        public void AbortImpegnativa(string idPaziente, string rowidImpegnativa)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            AbortImpegnativa(userId, rowidImpegnativa);
        }

        public void AbortImpegnativa(IIdUser idPaziente, string rowidImpegnativa)
        {
            millepat.AbortImpegnativa(idPaziente.IdEsa, rowidImpegnativa);
        }

        public static unsafe string codice_esenzione_libretto_to_mw(string cod_ese_libretto, string codice_regione)
        {
            // Rejects empty inputs with ArgumentNullException, then builds a string from what
            // RGRegole returns.
            string res = string.Empty;

            if (string.IsNullOrEmpty(cod_ese_libretto)) throw new ArgumentNullException("cod_ese_libretto", "Codice esenzione vuoto");
            if (string.IsNullOrEmpty(codice_regione)) throw new ArgumentNullException("codice_regione", "Codice regione vuoto");

            res = new string(RGRegole.codice_esenzione_libretto_to_mw(cod_ese_libretto, codice_regione));

            return res;
        }

        public static unsafe string codice_esenzione_regionale_to_sylenor(string cod_ese_reg, string codice_regione, string asl_medico)
        {
            string res = string.Empty;

            if (string.IsNullOrEmpty(cod_ese_reg)) throw new ArgumentNullException("cod_ese_mw", "Codice esenzione vuoto");
            if (string.IsNullOrEmpty(codice_regione)) throw new ArgumentNullException("codice_regione", "Codice regione vuoto");
            // An empty asl_medico becomes "", and an empty comune_medico is always passed.
            if (string.IsNullOrEmpty(asl_medico)) asl_medico = "";
            string comune_medico = "";


            res = new string(RGRegole.codice_esenzione_reg_to_mw(cod_ese_reg, codice_regione, asl_medico, comune_medico));

            return res;
        }

        public static unsafe string codice_esenzione_sylenor_to_regionale(string cod_ese_naz, string codice_regione, string asl_medico)
        {
            string res = string.Empty;

            if (string.IsNullOrEmpty(cod_ese_naz)) throw new ArgumentNullException("cod_ese_naz", "Codice esenzione vuoto");
            if (string.IsNullOrEmpty(codice_regione)) throw new ArgumentNullException("codice_regione", "Codice regione vuoto");
            if (string.IsNullOrEmpty(asl_medico)) asl_medico = "";

            // Same checks as the two conversions above, with asl_medico defaulting to "".
            res = new string(RGRegole.codice_esenzione_mw_to_reg(cod_ese_naz, codice_regione, asl_medico));

            return res;
        }

        public static bool? IsMedicoGiovane(string codice_fiscale, string codice_attivazione)
        {
            // The result is never null: a native result above 0 gives true, and 0 or a negative
            // value gives false.
            bool? res = null;

            if (string.IsNullOrEmpty(codice_fiscale)) throw new ArgumentNullException("codice_fiscale", "Codice fiscale vuoto");
            if (string.IsNullOrEmpty(codice_attivazione)) throw new ArgumentNullException("codice_attivazione", "Codice attivazione vuoto");

            int r = -1;

            r = RGRegole.get_in_giovani_s(IntPtr.Zero, codice_attivazione, codice_fiscale);

            if (r > 0) res = true;
            else res = false;


            return res;
        }

        public static bool? IsInBlackList(string codice_fiscale, string codice_attivazione)
        {
            // Same mapping as IsMedicoGiovane: above 0 gives true, anything else false.
            bool? res = null;

            if (string.IsNullOrEmpty(codice_fiscale)) throw new ArgumentNullException("codice_fiscale", "Codice fiscale vuoto");
            if (string.IsNullOrEmpty(codice_attivazione)) throw new ArgumentNullException("codice_attivazione", "Codice attivazione vuoto");

            int r = -1;

            r = RGRegole.get_in_bl_s(IntPtr.Zero, codice_attivazione, codice_fiscale);

            if (r > 0) res = true;
            else res = false;


            return res;
        }

        public string GetNomeOpzioneEventualmentePrefissatoConProfessionista(User professionista, string nome_opzione)
        {

            // Options of another professional are stored under that person's fiscal code as
            // prefix: for a different professional with code CF, "timbro" becomes "CF_timbro",
            // while the logged-in user's own options use the bare name. A professional without
            // IdMw gives String.Empty, which the two wrappers below treat as nothing to do.
            if (professionista.IdMw == null)
            {
                return string.Empty;
            }
            else
            {
                string nomeFinale;

                if (professionista.IdMw.IdEsa.Equals(User.IdMw.IdEsa))
                {
                    nomeFinale = nome_opzione;
                }
                else
                {
                    nomeFinale = professionista.CodiceFiscale + "_" + nome_opzione;
                }

                return nomeFinale;
            }
        }

        public string GetOpzioneConNomeEventualmentePrefissatoConProfessionista(User professionista, string nome_opzione, TipoOpzione tipo)
        {
            string nomeFinale = GetNomeOpzioneEventualmentePrefissatoConProfessionista(professionista, nome_opzione);

            if (!string.IsNullOrEmpty(nomeFinale))
                return GetOpzione(tipo, nomeFinale);
            else
                return string.Empty;
        }

        public bool SetOpzioneConNomeEventualmentePrefissatoConProfessionista(User professionista, string nome_opzione, TipoOpzione tipo, string valore)
        {
            string nomeFinale = GetNomeOpzioneEventualmentePrefissatoConProfessionista(professionista, nome_opzione);

            if (!string.IsNullOrEmpty(nomeFinale))
            {
                SetOpzione(tipo, nomeFinale, valore);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Restituisce l'utente o il suo titolare in base al tipo di utente.
        /// </summary>
        /// <returns></returns>
        public User GetIntestatarioCertificatoByUserAndTitolare(User user, User titolare)
        {
            // When the user is not a titolare and the titolare has no id, the result is null.
            bool utenteTitolare = user.Tipo == TipoUtente.Titolare;
            bool titolareValorizzato = titolare.IdMw != null;

            if (utenteTitolare) return user;
            else if (titolareValorizzato) return titolare;
            else return null;
        }
        
        /// <summary>
        /// Verifica se il barcode è già presente tra le impegnative.
        /// </summary>
        /// <param name="BarCode"></param>
        /// <returns></returns>
        public bool EsisteBarCodeInDB(string BarCode)
        {
            // Matches the first 12 characters of the barcode as a prefix, so a shorter barcode
            // makes Substring throw. The COUNT result is read under the name numero_impegnative by
            // position.
            string sqlCmd = " SELECT COUNT(*) " +
                " FROM   CART_IMPEGNATIVE " +
                " WHERE  ID_IMP LIKE '" + EscapeSql(BarCode.Substring(0, 12)) + "%'";

            string[] arrayAttributi = new String[] { "numero_impegnative" };
            DataTable tabella = ExecuteSelect(sqlCmd, arrayAttributi);

            return ((Convert.ToInt16(tabella.Rows[0]["numero_impegnative"]) > 0) ? true : false);
        }

        public List<string> GetListaCodiciFiscaliPazientiDaNonModificarePerUtente(string user_id)
        {
            List<string> listaCodiciFiscali = new List<string>();


            // Collects the fiscal codes of the user's patients that are revoked on or before
            // today, deceased, or under convenzione L, reading through the large-dump path.
            string sql =
              "select pazienti.codice_fiscale " +
                     " FROM pazienti " +
                        " inner join nos_002 on pazienti.codice = nos_002.codice " +
                        " where " +
                        " pazienti.codice_fiscale IS NOT NULL AND " +
                        " pazienti.codice_fiscale <>'' AND " +
                        " nos_002.pa_medi='" + EscapeSql(user_id) + "' " +
                        " and ( " +
                        "( not(nos_002.pa_drevoca is null) AND nos_002.pa_drevoca <= today() ) " +
                        "  OR (not( pazienti.decesso is null )) " +
                        " OR (coalesce( pazienti.pa_convenzione,'') = 'L') " +
                      " ) ";



            string[] campi = new String[] { "codice_fiscale_paziente" };
            DataTable tabella = GetDataTableFromListofString(ExecuteSelectLarge(sql), campi);

            foreach (DataRow riga in tabella.Rows)
            {
                if (riga.IsNull("codice_fiscale_paziente")) continue;

                string codfisc = (string)riga["codice_fiscale_paziente"];
                listaCodiciFiscali.Add(codfisc);
            }
            return listaCodiciFiscali;
        }

        public List<Esenzione> GetListaEsenzioniSuPazientiPerUtente(string user_id)
        {
            // Counterpart of the method above: exemptions marked b or B for the user's patients
            // that are active, living and not under convenzione L, ordered by patient and then
            // sigla descending. Columns are mapped by position onto campi, so the select list and
            // campi must stay aligned.
            string sqlCmd =
            " select cart_paz_ese.codice, cart_paz_ese.rowid, dese, dscdese, cod_ese, numese, motese, sigla_si, cp_code " +
             " FROM cart_paz_ese " +
                " inner join nos_002 on cart_paz_ese.codice = nos_002.codice " +
                " inner join pazienti on pazienti.codice = nos_002.codice " +
                " where nos_002.pa_medi='" + EscapeSql(user_id) + "' " +
                " and ( sigla_si = 'b' or sigla_si = 'B') " +
                "  and ( nos_002.pa_drevoca is null OR nos_002.pa_drevoca > today() )  " +
                "  AND pazienti.decesso is null " +
                "  AND coalesce( pazienti.pa_convenzione,'') <> 'L' " + 
                " order by cart_paz_ese.codice, sigla_si desc ";

            string[] campi = new String[] { "id_paziente_mw", "id_esenzione_mw", "data_rilascio",
                                            "data_scadenza", "codice_mw_esenzione", "numero_esenzione",
                                            "nome_esenzione", "codice_mw_tipo_esenzione", "codice_icd9_cm"
            };
            DataTable tabella = GetDataTableFromListofString(ExecuteSelectLarge(sqlCmd), campi);
            List<Esenzione> list = new List<Esenzione>();


            foreach (DataRow dr in tabella.Rows)
            {
                if (dr.IsNull("id_esenzione_mw")) continue;
                Esenzione ese = new Esenzione();
                string pazMw = (string)dr["id_paziente_mw"];
                try
                {
                    ese.IdPazienteMw = new IdMwPatient(pazMw);
                }
                catch
                {
                    ese.IdPazienteMw = new IdUserGeneric(pazMw);
                }
                ese.Id = (string)dr["id_esenzione_mw"];

                if (!dr.IsNull("data_rilascio"))
                {
                    DateTime dtUso;
                    if (DateTime.TryParse(dr["data_rilascio"].ToString(), out dtUso))
                    {
                        ese.DataRilascio = dtUso;
                    }
                }

                if (!dr.IsNull("data_scadenza"))
                {
                    DateTime dtUso;
                    if (DateTime.TryParse(dr["data_scadenza"].ToString(), out dtUso))
                    {
                        ese.DataScadenza = dtUso;
                    }
                }

                if (!dr.IsNull("codice_mw_esenzione"))
                {
                    // ESENZIONI - Codice
                    ese.Codice = (string)dr["codice_mw_esenzione"];
                }

                if (!dr.IsNull("numero_esenzione"))
                    ese.Numero = (string)dr["numero_esenzione"];
                if (!dr.IsNull("nome_esenzione"))
                    ese.Nome = (string)dr["nome_esenzione"];
                if (!dr.IsNull("codice_mw_tipo_esenzione"))
                    ese.Sigla = (string)dr["codice_mw_tipo_esenzione"];
                if (!dr.IsNull("codice_icd9_cm"))
                    ese.Icd9 = (string)dr["codice_icd9_cm"];

                list.Add(ese);
            }

            return list;
        }

        public string GetListaPazientiConEsenzioniAttive(string user_id, string listaEsenzioni)
        {
            // Returns a pipe-delimited string that starts with | and closes each entry with |.
            // Each entry is the patient code joined to the exemption code and passed through
            // ConvertToHex. ASCII(sigla_si) <= 96 leaves out lowercase sigla values, such as the b
            // that DisattivaEsenzioni sets.
            string res = string.Empty;

            string[] esenzioni = listaEsenzioni.Split('|');


            string sqlCmd =
            " SELECT codice || cod_ese " +
             " FROM cart_paz_ese " +
             " WHERE codice in (SELECT codice FROM nos_002 WHERE pa_medi= '" + EscapeSql(user_id) + "') ";

            // String.Split always returns at least one element, so the IN list is always added; an
            // empty listaEsenzioni gives IN ('').
            if (esenzioni.Length > 0)
            {
                sqlCmd += " AND cod_ese IN (";
                foreach (string s in esenzioni)
                {
                    sqlCmd += "'" + EscapeSql(s) + "'" + ",";
                }

                // Removes the trailing comma before closing the list: 'A','B', becomes 'A','B'.
                sqlCmd = sqlCmd.Remove(sqlCmd.Length - 1, 1);
                sqlCmd += ")";
            }

            sqlCmd += " AND ASCII(sigla_si) <= 96 ";


            string ris_mw = millepat.sql_dump_large_string(string.Empty, sqlCmd);
            using (StringReader sr = new StringReader(ris_mw))
            {
                res += "|";
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    string codFis = Elvetia.Sylenor.Contract.Utils.ConvertToHex(line.Replace(@"""", ""));
                    res += codFis + "|";
                }
            }

            return res;
        }

        public List<Paziente> GetListaPazientiConAccertamento(string user_id, string ac_code, string paziente_id)
        {
            List<Paziente> lista = new List<Paziente>();

            // Finds the user's patients that have the accertamento code and loads each through
            // GetPaziente, one full read per patient.
            string sqlCmd = " SELECT DISTINCT codice " +
                            " FROM cart_accert " +
                            " WHERE userid = " + Quote(user_id) +
                            " AND ac_code = " + Quote(ac_code);
            if (!String.IsNullOrEmpty(paziente_id))
                sqlCmd += " AND codice = " + Quote(paziente_id);
            
            string ris_mw = millepat.sql_dump_large_string(string.Empty, sqlCmd);
            List<string> listaCodiciFiscali = new List<string>();
            using (StringReader sr = new StringReader(ris_mw))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    string codFis = Elvetia.Sylenor.Contract.Utils.ConvertToHex(line.Replace(@"""", ""));
                    listaCodiciFiscali.Add(codFis);
                }
            }

            foreach (string s in listaCodiciFiscali)
            {
                Paziente pazItem = GetPaziente(s);
                lista.Add(pazItem);
            }


            return lista;
        }

        public bool DisattivaEsenzioni(string user_id, List<Esenzione> listaEsenzioni)
        {
            // Marks exemptions with sigla_si b for the user's patients, limited to the ids in the
            // list. With an empty list no rowid filter is added, so every exemption of those
            // patients is marked. Commit runs only when the update reports success.
            string sqlCmd = "UPDATE cart_paz_ese " +
                            " SET sigla_si = 'b', time_last = now(), data_upd = now()" +
                            " WHERE cart_paz_ese.codice IN " +
            "(select cart_paz_ese.codice from cart_paz_ese inner join nos_002 on cart_paz_ese.codice = nos_002.codice where nos_002.pa_medi = '" + EscapeSql(user_id) +"') ";

            if (listaEsenzioni.Count > 0)
            {
                sqlCmd += " AND cart_paz_ese.rowid IN (";
                foreach (Esenzione esenzione in listaEsenzioni)
                {
                    sqlCmd += "'" + EscapeSql(esenzione.Id) + "'" + ",";
                }

                sqlCmd = sqlCmd.Remove(sqlCmd.Length - 1, 1);
                sqlCmd += ")";
            }

            bool res = ExecuteCommand(sqlCmd);
            if (res) ExecuteCommand("commit");

            return res;
        }

      

        public void InserisciAvviso(string idPaziente, string avviso)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            InserisciAvviso(userId, avviso);
        }

        public void InserisciAvviso(IIdUser idPaziente, string avviso)
        {
            // Selects the patient first because InserisciAvviso acts on millepat's current
            // selection.
            millepat.SelectSingle(idPaziente.IdEsa);
            millepat.InserisciAvviso(avviso);
        }

        public void InserisciDescrizioneInDiario(IIdUser idPaziente, string messaggio)
        {
            millepat.SelectSingle(idPaziente.IdEsa);
            millepat.InserisciDescrizioneInDiario(messaggio);
        }

        public void InserisciInRegistro(bool selezionaPaziente, string idPaziente, string registro)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            InserisciInRegistro(selezionaPaziente, userId, registro);
        }

        public void InserisciInRegistro(bool selezionaPaziente, IIdUser idPaziente, string registro)
        {
            // With selezionaPaziente false, the registry operation applies to whichever patient
            // millepat already has selected.
            if (selezionaPaziente)
                millepat.SelectSingle(idPaziente.IdEsa);
            millepat.InserisciInRegistro(registro);
        }

        public void RimuoviDaRegistro(bool selezionaPaziente, string idPaziente, string registro)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            RimuoviDaRegistro(selezionaPaziente, userId, registro);
        }

        public void RimuoviDaRegistro(bool selezionaPaziente, IIdUser idPaziente, string registro)
        {
            if (selezionaPaziente)
                millepat.SelectSingle(idPaziente.IdEsa);
            millepat.RimuoviDaRegistro(registro);
        }
        
        public bool InserisciAvvisoSuiPazienti(List<string> idPazienti, string messaggio)
        {
            List<IIdUser> lista = new List<IIdUser>();
            foreach (String idp in idPazienti)
            {
                lista.Add(new IdMwPatient(idp));
            }
            return InserisciAvvisoSuiPazienti(lista, messaggio);
        }

        public bool InserisciAvvisoSuiPazienti(List<IIdUser> idPazienti, string messaggio)
        {
            // Sends the notice in batches of 500 ids joined with |. The counter starts at 1 and is
            // compared before it increments, so the 500th id triggers a send and a reset; 1,200
            // ids give sends of 500, 500 and 200. An empty reply stops with false at once, leaving
            // earlier batches sent.
            string idPaz = "";
            string riscontro = String.Empty;
            int nRighe = 1;
            foreach (IIdUser idp in idPazienti)
            {
                idPaz = idPaz + idp.IdEsa + "|";
                if (nRighe++ == 500)
                {
                    nRighe = 1;
                    riscontro = millepat.InserisciAvvisoPerCodicePazienti(idPaz, messaggio);
                    idPaz = "";
                    if (riscontro == null || riscontro == "")
                    {
                        return false;
                    }
                }
            }
            if (idPaz.Length>0)
            {
                riscontro = millepat.InserisciAvvisoPerCodicePazienti(idPaz, messaggio);
                if (riscontro == null || riscontro == "")
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        ///     Imposta il paziente corrente in caso di MilleApp in uso
        /// </summary>
        /// <param name="idPaziente"></param>
        /// <returns></returns>
        public int SetCurrentPatient(String idPaziente)
        {
            IIdUser patId = new IdMwPatient(idPaziente);
            
            return SetCurrentPatient(patId);
        }

        /// <summary>
        ///     Imposta il paziente corrente in caso di MilleApp in uso
        /// </summary>
        /// <param name="idPaziente"></param>
        /// <returns></returns>
        public int SetCurrentPatient(IIdUser idPaziente)
        {
            // Creates the MilleApp link on first use and connects it with the stored credentials
            // when needed; if it is still not connected the method returns -1.
            if (milleapp == null) milleapp = new MilleApp();
            //instanzio una nuova MilleApp
            if (!milleapp.isConnected) milleapp.Connetti(mwUsername, mwPassword);
            //Se è connessa imposto il paziente corrente.
            if (milleapp.isConnected)
            {
                return milleapp.SetCurrentPatient(idPaziente.IdEsa);
            }

            return -1;

        }

        /// <summary>
        ///     Forza il controllo dei messaggi in MilleApp
        /// </summary>
        /// <returns></returns>
        public string ForzaControlloMessaggi()
        {
            // Same on-demand connect as SetCurrentPatient; an empty string means MilleApp could
            // not be connected.
            if (milleapp == null) milleapp = new MilleApp();
            //instanzio una nuova MilleApp
            if (!milleapp.isConnected) milleapp.Connetti(mwUsername, mwPassword);
            //Se è connessa eseguo la ForzaControlloMessaggi.
            if (milleapp.isConnected)
            {
                return milleapp.ForzaControlloMessaggi();
            }
            return "";
        }

        public string ForzaRiletturaConfigurazioneStampanti()
        {
            // Same connect pattern; returns "" when MilleApp cannot be reached.
            if (milleapp == null) milleapp = new MilleApp();
            //instanzio una nuova MilleApp
            if (!milleapp.isConnected) milleapp.Connetti(mwUsername, mwPassword);
            //Se è connessa eseguo la ForzaRiletturaConfigurazioneStampanti.
            if (milleapp.isConnected)
            {
                return milleapp.ReloadPrintersConfiguration();
            }

            return "";
        }

        public string MWRestore()
        {
            // Same connect pattern; returns "" when MilleApp cannot be reached.
            if (milleapp == null) milleapp = new MilleApp();
            //instanzio una nuova MilleApp
            if (!milleapp.isConnected) milleapp.Connetti(mwUsername, mwPassword);
            //Se è connessa eseguo il Restore.
            if (milleapp.isConnected)
            {
                return milleapp.Restore();
            }

            return "";
        }

        public int ProcessaFileDaGestoreRicezione()
        {
            // Same connect pattern, returning -1 when MilleApp cannot be reached.
            if (milleapp == null) milleapp = new MilleApp();
            //instanzio una nuova MilleApp
            if (!milleapp.isConnected) milleapp.Connetti(mwUsername, mwPassword);
            //Se è connessa eseguo la ProcessaFileDaGestoreRicezione.
            if (milleapp.isConnected)
            {
                return milleapp.ProcessaFileDaGestoreRicezione();
            }

            return -1;
        }

        public void AggiornaRao(string idPaziente, string idIprestazione, string rao)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            AggiornaRao(userId, idIprestazione, rao);
        }

        public void AggiornaRao(IIdUser idPaziente, string idIprestazione, string rao)
        {
            // Writes the RAO code into codice_giustificazione_prescrizione of the accertamento
            // found by patient and key2.
            string handle = millepat.NewObject("i_hl_dataset", "prescrizione_accertamento");
            string chiave1 = "codice=" + idPaziente.IdEsa + "|key2=" + idIprestazione;
            millepat.Carica(handle, chiave1, "");
            millepat.ScriviAttributo(handle, "codice_giustificazione_prescrizione", rao);
            millepat.Aggiorna(handle);
            millepat.DestroyObject(handle);
        }

        public void AggiornaAccertamentoValore(string idPaziente, string idIprestazione, string valore, string evidenza)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            AggiornaAccertamentoValore(userId, idIprestazione, valore, evidenza);
        }

        public void AggiornaAccertamentoValore(IIdUser idPaziente, string idIprestazione, string valore, string evidenza)
        {
            // Does nothing when both values are empty; otherwise it writes only the non-empty
            // ones.
            if (!string.IsNullOrEmpty(valore) || !string.IsNullOrEmpty(evidenza))
            {
                string handle = millepat.NewObject("i_hl_dataset", "prescrizione_accertamento");
                string chiave1 = "codice=" + idPaziente.IdEsa + "|key2=" + idIprestazione;
                millepat.Carica(handle, chiave1, "");

                if (!String.IsNullOrEmpty(valore))
                    millepat.ScriviAttributo(handle, "risultato_referto", valore);

                if (!String.IsNullOrEmpty(evidenza))
                {
                    millepat.ScriviAttributo(handle, "evidenza", evidenza);
                }
                millepat.Aggiorna(handle);
                millepat.DestroyObject(handle);
            }
        }

        public void AggiornaAccertamentoItem(string idPaziente, string idIprestazione, string alias, string valore_alias)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            AggiornaAccertamentoItem(userId, idIprestazione, alias, valore_alias);           
        }

        public void AggiornaAccertamentoItem(IIdUser idPaziente, string idIprestazione, string alias, string valore_alias)
        {
            // Writes an attribute named by alias, and only when both alias and value are
            // non-empty.
            if (!string.IsNullOrEmpty(alias) && !string.IsNullOrEmpty(valore_alias))
            {
                string handle = millepat.NewObject("i_hl_dataset", "prescrizione_accertamento");
                string chiave1 = "codice=" + idPaziente.IdEsa + "|key2=" + idIprestazione;
                millepat.Carica(handle, chiave1, "");
                millepat.ScriviAttributo(handle, alias, valore_alias);
                millepat.Aggiorna(handle);
                millepat.DestroyObject(handle);
            }
        }

        public string GetIdImpegnativaFromIdAccertamento(string id_accert)
        {
            string impRowid = string.Empty;
            // Follows accertamento to prescription line to prescription and returns the first
            // rowid without CR and quotes. No result gives String.Empty because the index error is
            // caught.
            string query = "SELECT cart_impegnative.rowid " +
                           "FROM cart_impegnative, cart_righe_impegnative, cart_accert " +
                           "WHERE cart_impegnative.rowid = cart_righe_impegnative.rowid_imp " +
                                 "AND cart_righe_impegnative.rowid_tar = cart_accert.rowid " +
                                 "AND cart_accert.rowid = " + Quote(id_accert);
            List<String> result = ExecuteSelect(query);
            try
            {
                impRowid = result[0];
                impRowid = impRowid.Replace("\r", string.Empty);
                impRowid = impRowid.Replace("\"", string.Empty);
            }
            catch { }
            return impRowid;
        }

        public string GetAccMemFromAccertamento(string codice, string rowid)
        {
            string ac_mem = string.Empty;
            // Reads ac_mem of one accertamento; no row gives String.Empty through the caught index
            // error.
            string query = "SELECT ac_mem " +
                            "FROM cart_accert " +
                            "WHERE codice = " + Quote(codice) + 
                            " AND  rowid = " + Quote(rowid);
            List<String> result = ExecuteSelect(query);

            try
            {
                ac_mem = result[0];
                ac_mem = ac_mem.Replace("\r", string.Empty);
                ac_mem = ac_mem.Replace("\"", string.Empty);
            }
            catch { }
            return ac_mem;
        }

        public string AggiungiAccertamento(string codice_prestazione, string codice_problema)
        {
            return millepat.AggiungiAccertamento(codice_prestazione, codice_problema);
        }

        public void AggiungiAllegato(string idPaziente, string filename, string nota)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            AggiungiAllegato(userId, filename, nota);
        }

        public void AggiungiAllegato(IIdUser idPaziente, string filename, string nota)
        {
            // Copies the file into the image directory under a unique name, so an existing file is
            // not overwritten, and attaches it to the selected patient by file name only. A
            // missing source file throws before anything is selected.
            if (!System.IO.File.Exists(filename)) throw new Exception("Il file non esiste");

            millepat.SelectSingle(idPaziente.IdEsa);
            string dirImm = GetDirImmagini();
            string partialName = System.IO.Path.GetFileName(filename);
            partialName = System.IO.Path.Combine(dirImm, partialName);
            partialName = Utility.Tools.GetUniqueFilename(partialName);
            System.IO.File.Copy(filename, partialName);
            partialName = System.IO.Path.GetFileName(partialName);
            millepat.AggiungiAllegato(partialName, "cart_immagini", "", nota);
        }

        private string GetDirImmagini()
        {
            // The image directory comes from the imgdir registry value, or the Immagini folder
            // under the application directory when that value is missing or empty.
            string dir = null;
            Microsoft.Win32.RegistryKey opzioni = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Elvetia-Teltaza\OPZIONI");
            if (opzioni != null)
            {
                dir = (String)opzioni.GetValue("imgdir");
                opzioni.Close();
            }
            if (String.IsNullOrEmpty(dir))
            {
                string appPath = AppDomain.CurrentDomain.BaseDirectory;
                dir = Path.Combine(appPath, @"Immagini");
            }
            return dir;
        }

        public string AggiungiPressione(string idPaziente, MisurePressione press)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return AggiungiPressione(userId, press);
        }

        public string AggiungiPressione(IIdUser idPaziente, MisurePressione press)
        {
            return AggiungiPressioneMillepat(idPaziente, press);
        }

        public string AggiungiFarmaco(string idPaziente, Terapia terapia, DateTime? dataFine)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return AggiungiFarmaco(userId, terapia, dataFine);
        }

        public string AggiungiFarmaco(IIdUser idPaziente, Terapia terapia, DateTime? dataFine)
        {
            // Adds a drug prescription and returns its id_prescrizione_mw, or null when nothing
            // was created. Both paths need a Minsan code: a code known to the drug table fills
            // name, ATC, class and active ingredient from that table, falling back to the Terapia
            // values, while an unknown code needs an ATC code and a name and writes the Terapia
            // values directly.
            String handle = null;

            string minsan = terapia.CodiceMinsan;
            if (!string.IsNullOrEmpty(minsan))
            {
                string nomeFarmaco = GetDettaglioFarmaco(DettaglioFarmaco.DescrizioneFarmaco, minsan);
                if (!string.IsNullOrEmpty(nomeFarmaco))
                {
                    string handleHL = millepat.NewObject("i_hl_dataset", "prescrizione_farmaco");
                    string creazioneHL = idPaziente.IdEsa + "|";
                    handle = millepat.CaricaNuovo(handleHL, creazioneHL);
                    if (terapia.DataPrecrizione != null)
                        millepat.ScriviAttributo(handleHL, "data_prescrizione", terapia.DataPrecrizione.Value.ToString("yyyy-MM-dd"));

                    // Quantities of 0 or less are stored as 1.
                    if (terapia.Quantita > 0)
                        millepat.ScriviAttributo(handleHL, "quantita", terapia.Quantita.ToString());
                    else
                        millepat.ScriviAttributo(handleHL, "quantita", "1");

                    millepat.ScriviAttributo(handleHL, "codice_minsan", minsan);

                    string atc = GetDettaglioFarmaco(DettaglioFarmaco.AtcCode, minsan);
                    if (!string.IsNullOrEmpty(atc)) millepat.ScriviAttributo(handleHL, "codice_atc", atc);
                    else if (terapia.ATC != null)
                    {
                        if (!string.IsNullOrEmpty(terapia.ATC.CodiceAtc))
                            millepat.ScriviAttributo(handleHL, "codice_atc", terapia.ATC.CodiceAtc);
                    }
 
                    nomeFarmaco = GetDettaglioFarmaco(DettaglioFarmaco.DescrizioneFarmaco, minsan);
                    if (!string.IsNullOrEmpty(nomeFarmaco)) millepat.ScriviAttributo(handleHL, "nome_prescrizione", nomeFarmaco);
                    else if (!string.IsNullOrEmpty(terapia.Nome)) millepat.ScriviAttributo(handleHL, "nome_prescrizione", terapia.Nome);
                  
                    string classeFarmaco = GetDettaglioFarmaco(DettaglioFarmaco.CodiceClasse, minsan);
                    if (!string.IsNullOrEmpty(classeFarmaco)) millepat.ScriviAttributo(handleHL, "codice_mw_classe_farmaco", classeFarmaco);

                    string principioAttivo = GetDettaglioFarmaco(DettaglioFarmaco.CodiceComponente, minsan);
                    if (!string.IsNullOrEmpty(principioAttivo)) millepat.ScriviAttributo(handleHL, "codice_principio_attivo", principioAttivo);
                    else
                        if (terapia.Principio_Attivo != null)
                    {
                        if (!string.IsNullOrEmpty(terapia.Principio_Attivo.CodicePrincipioAttivo))
                            millepat.ScriviAttributo(handleHL, "codice_principio_attivo", terapia.Principio_Attivo.CodicePrincipioAttivo);
                    }

                    if (!string.IsNullOrEmpty(terapia.CodiceMwContinuativo))
                        millepat.ScriviAttributo(handleHL, "codice_mw_farmaco_continuativo", terapia.CodiceMwContinuativo);
                    if (!string.IsNullOrEmpty(terapia.Posologia))
                        millepat.ScriviAttributo(handleHL, "posologia", terapia.Posologia);

                    millepat.Aggiorna(handleHL);
                    // handle first holds what CaricaNuovo returned and is replaced by the saved
                    // record's id after Aggiorna.
                    handle = millepat.LeggiAttributo(handleHL, "id_prescrizione_mw");
                    millepat.DestroyObject(handleHL);
                }
                else if (terapia.ATC != null && !string.IsNullOrEmpty(terapia.Nome))
                {
                    if (!string.IsNullOrEmpty(terapia.ATC.CodiceAtc))
                    {
                        string handleHL = millepat.NewObject("i_hl_dataset", "prescrizione_farmaco");
                        string creazioneHL = idPaziente.IdEsa + "|";
                        handle = millepat.CaricaNuovo(handleHL, creazioneHL);
                        if (!string.IsNullOrEmpty(minsan)) millepat.ScriviAttributo(handleHL, "codice_minsan", minsan);
                        if (!string.IsNullOrEmpty(terapia.Nome)) millepat.ScriviAttributo(handleHL, "nome_prescrizione", terapia.Nome);
                        if (!string.IsNullOrEmpty(terapia.ATC.CodiceAtc)) millepat.ScriviAttributo(handleHL, "codice_atc", terapia.ATC.CodiceAtc);
                        if (terapia.Principio_Attivo.CodicePrincipioAttivo != null)
                            if (!string.IsNullOrEmpty(terapia.Principio_Attivo.CodicePrincipioAttivo)) millepat.ScriviAttributo(handleHL, "codice_principio_attivo", terapia.Principio_Attivo.CodicePrincipioAttivo);
                        if (terapia.DataPrecrizione != null)
                            millepat.ScriviAttributo(handleHL, "data_prescrizione", terapia.DataPrecrizione.Value.ToString("yyyy-MM-dd"));
                        // This path writes the continuativo code to farmaco_continuativo, while
                        // the path above writes it to codice_mw_farmaco_continuativo.
                        if (!string.IsNullOrEmpty(terapia.CodiceMwContinuativo))
                            millepat.ScriviAttributo(handleHL, "farmaco_continuativo", terapia.CodiceMwContinuativo);
                        if (!string.IsNullOrEmpty(terapia.Posologia))
                            millepat.ScriviAttributo(handleHL, "posologia", terapia.Posologia);

                        if (terapia.Quantita > 0)
                            millepat.ScriviAttributo(handleHL, "quantita", terapia.Quantita.ToString());
                        else
                            millepat.ScriviAttributo(handleHL, "quantita", "1");

                        millepat.Aggiorna(handleHL);
                        handle = millepat.LeggiAttributo(handleHL, "id_prescrizione_mw");
                        millepat.DestroyObject(handleHL);
                    }
                }
            }
            return handle;
        }

        public string FixContinuativi(string minsan, string idPaziente, string idMedico)
        {
            IIdUser userId = new IdMwPatient(idPaziente);
            return FixContinuativi(minsan, userId, idMedico);
        }

        //Imposta come continuativa la prescrizione più recente di ogni
        //farmaco, togliendo il flag continuativo dalle altre
        public string FixContinuativi(string minsan, IIdUser idPaziente, string idMedico)
        {
            // Among the patient's prescriptions of this drug by this doctor, clears the C flag on
            // each flagged row, then sets it on the row with the latest open date. Returns "1" or
            // "0" for that final update, or null when no row has a readable date.
            string ret = null;

            string query = "SELECT rowid, dateformat(data_open, 'yyyymmdd'), te_c_flag " +
                           "FROM cart_terap " +
                           "WHERE co_codifa = " + Quote(minsan) +
                           " AND codice = " + Quote(idPaziente.IdStr) + " AND userid = " + Quote(idMedico);
            string[] campi = new String[] { "rowid", "data_open", "continuativo" };
            List<String> sRes = ExecuteSelectLarge(query);
            DataTable listRes = GetDataTableFromListofString(sRes, campi);
            DateTime? minData = null;
            string prescrMin = null;

            // Example: r1, older and flagged, and r2, newer and unflagged. r1 is cleared in the
            // loop, and r2, as the latest, gets C afterwards. If r2 was already flagged it is
            // cleared and then set again.
            foreach (DataRow row in listRes.Rows)
            {
                if (row.IsNull("rowid")) continue;
                string rowid = (String)row["rowid"];

                DateTime? dataOpen = null;
                if (!row.IsNull("data_open"))
                {
                    DateTime dataTm;
                    if (DateTime.TryParseExact(row["data_open"].ToString(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dataTm))
                    {
                        dataOpen = dataTm;
                        // minData holds the latest date seen, since a later dataTm replaces it.
                        if (minData == null)
                        {
                            minData = dataTm;
                            prescrMin = rowid;
                        }
                        else
                        {
                            if (dataTm > minData)
                            {
                                minData = dataTm;
                                prescrMin = rowid;
                            }
                        }
                    }
                }
                else continue;

                // Rows with a null date are skipped entirely and keep their flag, while a date
                // that fails to parse still lets the flag be cleared.
                if (!row.IsNull("continuativo"))
                {
                    String continuativo = row["continuativo"].ToString();
                    if (continuativo.ToLower() == "c")
                        UpdateContinuitaFarmaco(rowid, false);
                }
            }

            //Assegno al valore di ritorno l'eventuale errore
            if (!string.IsNullOrEmpty(prescrMin))
            {
                ret = (UpdateContinuitaFarmaco(prescrMin, true) ? "1" : "0");
            }

            return ret;
        }

        private bool UpdateContinuitaFarmaco(string rowid, Boolean continuativo)
        {
            // Sets te_c_flag to C or empty and stamps the update times, then commits; the result
            // reports the update, not the commit.
            DateTime today = DateTime.Now;
            string todayStr = today.ToString("yyyyMMdd");
            String query = "UPDATE cart_terap SET data_upd = now(), time_last = now(), ";
            if (continuativo)
                query += "te_c_flag = 'C' ";
            else
                query += "te_c_flag = '' ";
            query += "WHERE rowid = " + Quote(rowid);
            bool ret = ExecuteCommand(query);
            this.ExecuteCommand("commit");

            return ret;
        }

        public bool SetFarmacoStampato(string rowid, Boolean setStampato)
        {
            // Same update-and-commit pattern for the stampato column, set to 1 or 0.
            string query = "UPDATE cart_terap SET data_upd = now(), time_last = now(), stampato = ";
            if (setStampato)
                query += "'1' "; 
            else
                query += "'0' ";
            query += "WHERE rowid = " + Quote(rowid);
            bool ret = ExecuteCommand(query);
            this.ExecuteCommand("commit");
            return ret;
        }

        #endregion Implementation of ISylenor Interface
    }
}
