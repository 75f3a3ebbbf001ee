// Stand-in for the medical-records host program reached as COM ProgID "Sylenor.Server" (DAO Millepat.cs calls it
// with Type.InvokeMember; every argument and result is a string). It works on the host stand-in database
// (stubs/HostDb): session and users, main patient cursor, dataset handles, options, prescriptions and raw SQL.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Linq;
using Mono.Data.Sqlite;

[assembly: System.Reflection.AssemblyFileVersion("7.0.700.0")]

namespace SylenorServer
{
    [ComVisible(true)]
    [ProgId("Sylenor.Server")]
    public class Server
    {
        private class Insieme
        {
            public Dataset Dataset;
            public List<Dictionary<string, string>> Righe = new List<Dictionary<string, string>>();
            public int Riga;
            public HashSet<string> Scritti = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, string> Corrente { get { return Riga < Righe.Count ? Righe[Riga] : null; } }
        }

        // Codes of Beans.DettaglioFarmaco (the values Sylenor sends) → column of farmaci
        private static readonly Dictionary<int, string> Dettagli = new Dictionary<int, string>
        {
            [11] = "codice_forma", [12] = "codice_principio_attivo", [13] = "codice_atc", [14] = "principio_attivo",
            [15] = "classe", [16] = "nome", [17] = "tipo_ricetta", [22] = "nota_ssn", [24] = "prescrivibilita",
            [25] = "registro_usl", [48] = "codice_tipo_prodotto", [2018] = "codice_minsan", [2019] = "codice_tipo_prodotto",
            [2020] = "confronto_terapeutico", [2021] = "nome",
        };

        private static int contatore;
        private SqliteConnection db;
        private string utente;
        private Insieme principale = new Insieme { Dataset = Dataset.Tutti["paziente"] };
        private readonly Dictionary<string, object> oggetti = new Dictionary<string, object>();

        static Server()
        {
            foreach (var f in new[] { typeof(Today), typeof(Now), typeof(DateFormat), typeof(Ascii) })
                SqliteFunction.RegisterFunction(f);
        }

        #region helpers
        /// <summary>An id given hex-encoded (user 14, patient 44, record 14 chars) is decoded; otherwise kept.</summary>
        internal static string Raw(string id)
        {
            id = (id ?? "").Trim();
            if ((id.Length == 14 || id.Length == 44) && id.All(Uri.IsHexDigit))
                return new string(Enumerable.Range(0, id.Length / 2).Select(i => (char)Convert.ToByte(id.Substring(2 * i, 2), 16)).ToArray());
            return id;
        }

        private static string Hex(string s) { return string.Concat(s.Select(c => ((int)c).ToString("X2"))); }

        internal static List<Dictionary<string, string>> Righe(SqliteCommand cmd)
        {
            var righe = new List<Dictionary<string, string>>();
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                {
                    var riga = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < r.FieldCount; i++)
                        riga[r.GetName(i)] = r.IsDBNull(i) ? "" : Convert.ToString(r.GetValue(i), CultureInfo.InvariantCulture);
                    righe.Add(riga);
                }
            return righe;
        }

        private SqliteConnection Db { get { return db ?? (db = HostDb.HostDatabase.Open()); } }

        private SqliteCommand Cmd(string sql, params object[] valori)
        {
            var cmd = Db.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < valori.Length; i++)
                cmd.Parameters.AddWithValue("@" + i, valori[i] ?? DBNull.Value);
            return cmd;
        }

        private int Exec(string sql, params object[] valori)
        {
            using (var cmd = Cmd(sql, valori))
                return cmd.ExecuteNonQuery();
        }

        private string Valore(string sql, params object[] valori)
        {
            using (var cmd = Cmd(sql, valori))
            {
                object o = cmd.ExecuteScalar();
                return o == null || o is DBNull ? "" : Convert.ToString(o, CultureInfo.InvariantCulture);
            }
        }

        private long Inserisci(string sql, params object[] valori)
        {
            using (var cmd = Cmd(sql + "; SELECT last_insert_rowid()", valori))
                return Convert.ToInt64(cmd.ExecuteScalar());
        }

        private static string Oggi() { return DateTime.Now.ToString("yyyy-MM-dd"); }

        private static string Id(long rowid) { return rowid.ToString("0000000"); }

        private string Paziente()
        {
            var riga = principale.Corrente;
            if (riga == null)
                throw new InvalidOperationException("ERRORE: nessun paziente selezionato");
            return riga["codice"];
        }

        private Insieme Handle(string h)
        {
            object o;
            if (!oggetti.TryGetValue(h ?? "", out o) || !(o is Insieme))
                throw new ArgumentException("ERRORE: handle non valido " + h);
            return (Insieme)o;
        }

        private static string Leggi(Insieme s, string attributo)
        {
            string v;
            return s.Corrente != null && s.Corrente.TryGetValue(attributo, out v) ? v : "";
        }

        private List<string> Colonne(string tabella)
        {
            using (var cmd = Cmd("PRAGMA table_info(" + tabella + ")"))
                return Righe(cmd).Select(r => r["name"]).ToList();
        }

        /// <summary>Rows as the host dumps them: fields in quotes, TAB-separated, each row ended by CRLF.</summary>
        private string Dump(string sql)
        {
            var sb = new StringBuilder();
            using (var cmd = Cmd(sql))
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                    sb.Append(string.Join("\t", Enumerable.Range(0, r.FieldCount).Select(i => "\"" +
                        (r.IsDBNull(i) ? "" : Convert.ToString(r.GetValue(i), CultureInfo.InvariantCulture)) + "\""))).Append("\r\n");
            return sb.ToString();
        }
        #endregion

        #region session
        public string @new() { return ""; }

        public string connetti(string username, string password)
        {
            utente = Valore("SELECT userid FROM users WHERE nomepass = @0 AND parola = @1 AND coalesce(parola, '') <> ''", username, password);
            return utente == "" ? "Utente o password non validi" : "";
        }

        public string disconnetti() { utente = null; principale.Righe.Clear(); oggetti.Clear(); return ""; }

        public string destroy() { return disconnetti(); }

        public string free()
        {
            db?.Dispose();
            db = null;
            return "";
        }

        public string get_error() { return ""; }

        public string utente_leggi_attributo(string attributo)
        {
            var s = new Insieme { Dataset = Dataset.Tutti["i_professionista"] };
            s.Righe = s.Dataset.Carica(Db, "userid=" + utente, "");
            return Leggi(s, attributo);
        }
        #endregion

        #region patients (main cursor)
        public string carica(string filtro, string ordine)
        {
            var f = "|" + filtro + "|";
            principale.Righe = principale.Dataset.Carica(Db, filtro, ordine,
                f.Contains("|non_filtrare_per_data|") ? "1" : "coalesce(n.pa_drevoca, '') = '' OR n.pa_drevoca > today()",
                f.Contains("|anche_deceduti|") ? "1" : "coalesce(t.decesso, '') = ''");
            principale.Riga = 0;
            return principale.Righe.Count.ToString();
        }

        public string select_single(string id)
        {
            principale.Righe = id == "__RESET__CACHE__" ? new List<Dictionary<string, string>>() : principale.Dataset.Carica(Db, "id=" + id, "");
            principale.Riga = 0;
            return "";
        }

        public string skip(string indietro) { principale.Riga += indietro == "true" ? -1 : 1; return ""; }

        public string leggi_attributo(string attributo)
        {
            if (attributo == "userid_utente")
                return string.IsNullOrEmpty(utente) ? "ERRORE: utente non connesso" : utente;
            return Leggi(principale, attributo);
        }

        public string carica_nuovo(string titolare, string cognome, string nome, string sesso, string nascita,
            string convenzione, string codiceFiscale, string tessera)
        {
            string codice = Valore("SELECT printf('%022d', coalesce(max(CAST(codice AS INTEGER)), 0) + 1) FROM pazienti");
            Exec("INSERT INTO pazienti (codice, cognome, nome, sesso, data_nascita, pa_convenzione, codice_fiscale, numero_tessera) " +
                "VALUES (@0, @1, @2, @3, @4, @5, @6, @7)", codice, cognome, nome, sesso, nascita, convenzione, codiceFiscale, tessera);
            Exec("INSERT INTO nos_002 (codice, pa_medi, pa_dscelta, data_upd, time_last) VALUES (@0, @1, today(), now(), now())",
                codice, Raw(titolare));
            return codice;
        }

        public string imposta_identificativo_privato_fonte(string idFonte)
        {
            string codice = Paziente();
            Exec("UPDATE pazienti SET identificativo_privato = @1 || '-' || lower(hex(randomblob(8))) " +
                "WHERE codice = @0 AND coalesce(identificativo_privato, '') = ''", codice, idFonte);
            principale.Righe[principale.Riga] = principale.Dataset.Carica(Db, "id=" + codice, "")[0];
            return "";
        }

        public string esegui_comando(string flag, string comando, string valore)
        {
            string codice = Paziente();
            if (comando == "inserisci_avviso")
                Exec("INSERT INTO avvisi (codice, testo, userid, data_upd) VALUES (@0, @1, @2, now())", codice, valore, utente);
            else if (comando == "inserisci_in_registro_autorizzazione")
                Exec("INSERT INTO registri (codice, registro, userid, data_upd) SELECT @0, @1, @2, now() " +
                    "WHERE NOT EXISTS (SELECT 1 FROM registri WHERE codice = @0 AND registro = @1)", codice, valore, utente);
            else if (comando == "togli_da_registro_autorizzazione")
                Exec("DELETE FROM registri WHERE codice = @0 AND (registro = @1 OR @1 = '')", codice, valore ?? "");
            else
                return "ERRORE: comando sconosciuto " + comando;
            return "";
        }

        public string inserisci_avviso_per_codice_pazienti(string codici, string testo)
        {
            int n = 0;
            foreach (var c in codici.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                n += Exec("INSERT INTO avvisi (codice, testo, userid, data_upd) SELECT codice, @1, @2, now() FROM pazienti WHERE codice = @0",
                    Raw(c), testo, utente);
            return n > 0 ? n.ToString() : "";
        }

        public string inserisci_descrizione(string tipo, string sottotipo, string testo)
        {
            Exec("INSERT INTO diario (codice, tipo, testo, userid, data_upd) VALUES (@0, @1, @2, @3, now())", Paziente(), tipo, testo, utente);
            return "";
        }

        public string inserisci_certificato_con_allegato(string titolo, string codice, string testo, string files)
        {
            return Id(Inserisci("INSERT INTO certificato (codice, userid, titolo, codice_certificato, testo, allegati, data_registrazione) " +
                "VALUES (@0, @1, @2, @3, @4, @5, today())", Paziente(), utente, titolo, codice, testo, files));
        }

        public string aggiungi_allegato(string file, string tabella, string tipo, string nota)
        {
            Inserisci("INSERT INTO cart_immagini (codice, userid, tabella, indirizzo, note, tipo, ora, data_upd, time_last) " +
                "VALUES (@0, @1, 'pazienti', @2, @3, @4, strftime('%H:%M', 'now', 'localtime'), now(), now())", Paziente(), utente, file, nota, tipo);
            return "";
        }
        #endregion

        #region handles
        public string new_object(string classe, string parametro)
        {
            Dataset d;
            if (!Dataset.Tutti.TryGetValue(classe == "i_professionista" ? classe : parametro ?? "", out d))
                throw new ArgumentException("ERRORE: oggetto sconosciuto " + classe + " " + parametro);
            string h = "H" + System.Threading.Interlocked.Increment(ref contatore);
            oggetti[h] = new Insieme { Dataset = d };
            return h;
        }

        public string destroy_object(string handle) { oggetti.Remove(handle ?? ""); return ""; }

        public string call_method(string handle, string metodo, string p1)
        {
            var s = Handle(handle);
            switch (metodo)
            {
                case "leggi_attributo": return Leggi(s, p1);
                case "rowcount": return s.Righe.Count.ToString();
                case "setrow": s.Riga = int.Parse(p1) - 1; s.Scritti.Clear(); return "";
            }
            throw new ArgumentException("ERRORE: metodo sconosciuto " + metodo);
        }

        public string call_method(string handle, string metodo, string p1, string p2)
        {
            var s = Handle(handle);
            if (metodo != "scrivi_attributo" || s.Corrente == null)
                throw new ArgumentException("ERRORE: " + metodo + " non possibile");
            s.Corrente[p1] = p2;
            s.Scritti.Add(p1);
            return "";
        }

        public string call_method_pipe(string handle, string metodo, string parametri)
        {
            var s = Handle(handle);
            var d = s.Dataset;
            if (metodo == "carica")
            {
                s.Righe = d.Carica(Db, parametri, "");
                s.Riga = 0;
                s.Scritti.Clear();
                return s.Righe.Count.ToString();
            }
            var colonne = Colonne(d.Tabella);
            if (metodo == "carica_nuovo")
            {
                string p = parametri.Split('|')[0];
                var campi = new[] { "codice", "userid" }.Where(colonne.Contains).ToArray();
                long rowid = Inserisci("INSERT INTO " + d.Tabella + " (" + string.Join(", ", campi) + ") VALUES (" +
                    string.Join(", ", campi.Select((c, i) => "@" + i)) + ")", p == "" ? Paziente() : Raw(p), utente);
                s.Righe = d.Carica(Db, "", "", "t.rowid = " + rowid);
                s.Riga = 0;
                s.Scritti.Clear();
                return Id(rowid);
            }
            if (metodo == "aggiorna" && s.Corrente != null)
            {
                var valori = new Dictionary<string, object>();
                foreach (var a in s.Scritti.Where(a => d.Colonna(a, colonne) != null))
                    valori[d.Colonna(a, colonne)] = s.Corrente[a];
                if (valori.Count > 0)
                    Exec("UPDATE " + d.Tabella + " SET " + string.Join(", ", valori.Keys.Select((c, i) => c + " = @" + (i + 1))) + " WHERE rowid = @0",
                        new[] { (object)s.Corrente["rowid_"] }.Concat(valori.Values).ToArray());
                s.Scritti.Clear();
                return "";
            }
            throw new ArgumentException("ERRORE: metodo sconosciuto " + metodo);
        }
        #endregion

        #region options and tables
        private string Chiave(string oggetto)
        {
            switch ((oggetto ?? "").ToLowerInvariant())
            {
                case "utente": return utente;
                case "titolare": return Valore("SELECT coalesce((SELECT fi_medi FROM figure WHERE ut_code = @0 LIMIT 1), @0)", utente);
                default: return oggetto.ToUpperInvariant();
            }
        }

        public string get_opzione(string oggetto, string nome)
        {
            return Valore("SELECT valore FROM user_opzioni WHERE userid = @0 AND opzione = @1", Chiave(oggetto), nome);
        }

        public string set_opzione(string oggetto, string nome, string valore)
        {
            string k = Chiave(oggetto);
            if (Exec("UPDATE user_opzioni SET valore = @2, data_upd = now() WHERE userid = @0 AND opzione = @1", k, nome, valore) == 0)
                Exec("INSERT INTO user_opzioni (userid, opzione, valore, data_upd) VALUES (@0, @1, @2, now())", k, nome, valore);
            return "";
        }

        public string get_opzione_per_associante(string codiceFiscale, string opzione)
        {
            return Valore("SELECT o.valore FROM user_opzioni o JOIN users u ON u.userid = o.userid WHERE u.codice_fiscale = @0 AND o.opzione = @1",
                codiceFiscale, opzione);
        }

        public string get_dettaglio_farmaci(string tipo, string minsan)
        {
            string colonna;
            return Dettagli.TryGetValue(int.Parse(tipo), out colonna)
                ? Valore("SELECT " + colonna + " FROM farmaci WHERE codice_minsan = @0", minsan) : "";
        }

        private static string Nome(string identificatore)
        {
            if (!identificatore.All(c => char.IsLetterOrDigit(c) || c == '_'))
                throw new ArgumentException("ERRORE: nome non valido " + identificatore);
            return identificatore;
        }

        public string tabelle_leggi_attributo_generico_plus(string tabella, string cercato, string noto, string valore)
        {
            return Valore("SELECT " + Nome(cercato) + " FROM " + Nome(tabella) + " WHERE " + Nome(noto) + " = @0 LIMIT 1", valore);
        }

        public string tabelle_get_resultset_per_ricerca(string tabella, string modo, string valore)
        {
            string sql;
            if (modo == "elenco_attributi_comuni_da_likenome")
                sql = "SELECT denominazione, cap, provincia, istat AS codice_catastale FROM tabella_comuni WHERE denominazione LIKE @0 ORDER BY denominazione";
            else if (modo == "elenco_attributi_problemi_da_likenome")
                sql = "SELECT icd9, denominazione FROM tabella_icd9 WHERE denominazione LIKE @0 ORDER BY icd9";
            else
                throw new ArgumentException("ERRORE: ricerca sconosciuta " + modo);
            if (valore == "?header?")
                return string.Join("\t", sql.Substring(7, sql.IndexOf(" FROM") - 7).Split(',').Select(c => c.Split(' ').Last()));
            using (var cmd = Cmd(sql, valore))
                return string.Join("\r\n", Righe(cmd).Select(r => string.Join("\t", r.Values)));
        }

        public string azione_istantanea(string idApplicazione, string mittente, string azione, string parametri, string messaggi)
        {
            if (azione == "refresh_opzioni")
                return "";
            if (azione != "aggiungi_terapia")
                return "ERRORE: azione sconosciuta " + azione;
            var p = parametri.Split('|').Where(x => x.Contains('=')).ToDictionary(x => x.Substring(0, x.IndexOf('=')), x => x.Substring(x.IndexOf('=') + 1));
            Func<string, string> v = k => p.ContainsKey(k) ? p[k] : "";
            Inserisci("INSERT INTO cart_terap (codice, userid, co_codifa, nome_prescrizione, quantita, data_open, te_c_flag, posologia) " +
                "SELECT @0, @1, @2, @3, @4, today(), t.te_c_flag, t.posologia FROM (SELECT 1) LEFT JOIN cart_terap t ON t.rowid = @5",
                Raw(v("CODICE")), utente, v("MINSAN"), v("DESCR"), v("QTA"), Raw(v("ROWID")));
            return "";
        }
        #endregion

        #region raw SQL
        public string sql_dump_string(string certificato, string sql) { return Dump(sql); }

        public string sql_exec(string certificato, string sql)
        {
            if (sql.Trim().Equals("commit", StringComparison.OrdinalIgnoreCase))
                return "1";
            try
            {
                Exec(sql);
                return "1";
            }
            catch (SqliteException e)
            {
                return e.Message;
            }
        }

        public string sql_dump_large_string_h(string certificato, string sql)
        {
            string testo = Dump(sql), h = "L" + System.Threading.Interlocked.Increment(ref contatore);
            var parti = new Queue<string>();
            for (int i = 0; i < testo.Length; i += 4096)
                parti.Enqueue(testo.Substring(i, Math.Min(4096, testo.Length - i)));
            oggetti[h] = parti;
            return h;
        }

        public string sql_dump_large_string_get(string handle)
        {
            object o;
            var parti = oggetti.TryGetValue(handle ?? "", out o) ? o as Queue<string> : null;
            if (parti == null || parti.Count == 0)
            {
                oggetti.Remove(handle ?? "");
                return "";
            }
            return parti.Dequeue();
        }
        #endregion

        #region prescriptions
        /// <summary>Adds the exam to the current patient and, as the host does, the prescription for it with IUP and NRE.</summary>
        public string aggiungi_richiesta_accertamento(string codice, string problema)
        {
            string paziente = Paziente();
            long esame = Inserisci("INSERT INTO cart_accert (codice, userid, ac_code, nome_prescrizione, codice_nomenclatore_tariffario, " +
                "codice_mw_tipo_prescrizione, data_richiesta, id_problema_mw, stampabile, stampato, data_upd, time_last) " +
                "VALUES (@0, @1, @2, @2, @2, 'RIC', today(), @3, 'S', '0', now(), now())", paziente, utente, codice, problema);
            long imp = Inserisci("INSERT INTO cart_impegnative (codice, userid, firmatario, data_open, motivo, codice_esenzione, priorita, " +
                "concesso_ssn, data_upd, time_last) SELECT @0, @1, @1, today(), coalesce(p.nome_problema, ''), " +
                "coalesce((SELECT cod_ese FROM cart_paz_ese e WHERE e.codice = @0 AND e.cp_code = p.codice_icd9_cm AND lower(coalesce(e.sigla_si, '')) <> 'b'), ''), " +
                "'P', 'S', now(), now() FROM (SELECT 1) LEFT JOIN problema p ON p.codice = @0 AND (p.codice_icd9_cm = @2 OR p.rowid = @2)",
                paziente, utente, Raw(problema));
            string regione = Valore("SELECT coalesce(codice_regione, '') FROM users WHERE userid = @0", utente);
            string nre = regione + "A" + imp.ToString("00000000000"), iup = regione + "1" + imp.ToString("00000000000");
            Exec("UPDATE cart_impegnative SET id_imp = @1, id_aggiuntivo = @2 WHERE rowid = @0", imp, nre, iup);
            Exec("INSERT INTO cart_righe_impegnative (codice, rowid_imp, rowid_tar, quantita) VALUES (@0, @1, @2, '1')", paziente, imp, esame);
            set_extended_per_impegnativa(paziente, imp.ToString(), "NRE", nre);
            set_extended_per_impegnativa(paziente, imp.ToString(), "BAR1BAR2", iup);
            return Hex(Id(esame));
        }

        public string set_extended_per_impegnativa(string paziente, string rowid, string tipo, string valore)
        {
            Exec("DELETE FROM extended_impegnativa WHERE rowid_imp = @0 AND tipo_ext = @1", Raw(rowid), tipo);
            Exec("INSERT INTO extended_impegnativa (rowid_imp, tipo_ext, valore) VALUES (@0, @1, @2)", Raw(rowid), tipo, valore);
            return "";
        }

        public string get_extended_per_impegnativa(string paziente, string rowid, string tipo)
        {
            return Valore("SELECT valore FROM extended_impegnativa WHERE rowid_imp = @0 AND tipo_ext = @1", Raw(rowid), tipo);
        }

        public string abort_impegnativa(string paziente, string rowid)
        {
            foreach (var sql in new[] { "DELETE FROM cart_righe_impegnative WHERE rowid_imp = @0", "DELETE FROM extended_impegnativa WHERE rowid_imp = @0",
                "DELETE FROM cart_impegnative WHERE rowid = @0 AND codice = @1" })
                Exec(sql, Raw(rowid), Raw(paziente));
            return "";
        }

        public string genera_publ_impegnativa(string paziente, string rowid)
        {
            using (var cmd = Cmd("SELECT i.*, i.rowid AS rowid_, p.codice_fiscale, p.cognome, p.nome, p.sesso, p.data_nascita, n.pa_medi " +
                "FROM cart_impegnative i JOIN pazienti p ON p.codice = i.codice LEFT JOIN nos_002 n ON n.codice = i.codice WHERE i.rowid = @0", Raw(rowid)))
            {
                var r = Righe(cmd).FirstOrDefault();
                var radice = new XElement("Publ_Impegnativa", new XElement("Intestazione",
                    new XElement("data_generazione", DateTime.Now.ToString("yyyyMMdd")), new XElement("id_utente_mw", utente)));
                if (r == null)
                    return radice.ToString();
                Func<string, string> data = d => d.Replace("-", "").PadRight(8).Substring(0, 8).Trim();
                radice.Add(new XElement("Elenco_pazienti", new XElement("PAZIENTE", new XElement("id_paziente_mw", r["codice"]),
                    new[] { "codice_fiscale", "cognome", "nome", "sesso" }.Select(c => new XElement(c, r[c])), new XElement("data_nascita", data(r["data_nascita"])))));
                radice.Add(new XElement("Elenco_impegnative", new XElement("IMPEGNATIVA", new XAttribute("id_aggiuntivo", r["id_aggiuntivo"]),
                    new XElement("id_impegnativa_mw", Id(long.Parse(r["rowid_"]))), new XElement("id_medico_titolare_mw", r["pa_medi"]),
                    new XElement("id_medico_firmatario_impegnativa_mw", r["firmatario"]), new XElement("data_impegnativa", data(r["data_open"])),
                    new XElement("quesito_diagnostico", r["motivo"]), new XElement("codice_esenzione", r["codice_esenzione"]),
                    new XElement("priorita", r["priorita"]), new XElement("nre", get_extended_per_impegnativa(paziente, rowid, "NRE")),
                    new XElement("iup", r["id_aggiuntivo"]))));
                using (var c2 = Cmd("SELECT a.ac_code, a.nome_prescrizione, r.quantita FROM cart_righe_impegnative r " +
                    "JOIN cart_accert a ON a.rowid = r.rowid_tar WHERE r.rowid_imp = @0", Raw(rowid)))
                    radice.Add(new XElement("Elenco_prescrizioni_accertamenti", Righe(c2).Select(a => new XElement("PRESCRIZIONE_ACCERTAMENTO",
                        new XElement("codice_accertamento", a["ac_code"]), new XElement("descrizione", a["nome_prescrizione"]), new XElement("quantita", a["quantita"])))));
                return radice.ToString();
            }
        }

        public string genera_publ_impegnativa_light(string paziente, string rowid, string userid) { return genera_publ_impegnativa(paziente, rowid); }

        public string genera_xml_extract32k(string tipo, string parametro, string opzioni)
        {
            string id = (parametro ?? "").StartsWith("rowid=") ? parametro.Substring(6) : parametro;
            if (tipo == "Publ_Impegnativa")
                return genera_publ_impegnativa("", id);
            if (tipo != "Publ_Paziente")
                return "";
            var r = Dataset.Tutti["paziente"].Carica(Db, "id=" + id, "").FirstOrDefault();
            return new XElement("Publ_Paziente", r == null ? null : new XElement("PAZIENTE",
                new[] { "id_paziente_mw", "codice_fiscale", "cognome", "nome", "sesso", "data_nascita" }.Select(c => new XElement(c, r[c])))).ToString();
        }

        public string genera_xml(string tipo, string parametro, string file)
        {
            File.WriteAllText(file, genera_xml_extract32k(tipo, parametro, ""));
            return "";
        }
        #endregion
    }
}
