// Stand-in for the host program "Sylenor.Server": its datasets (the records read and written through handles and
// through the main patient cursor), defined on the tables of the host stand-in database (stubs/HostDb), and the
// SQL functions of the host dialect (today, now, dateformat, ascii).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mono.Data.Sqlite;

namespace SylenorServer
{
    /// <summary>A dataset: base table (alias t), joins, attributes that are not plain columns, filters.</summary>
    internal class Dataset
    {
        public string Tabella, Join = "", Data;
        public Dictionary<string, string> Alias = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Filtri = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // Filter values that are ids: given raw or hex-encoded
        public static readonly string[] ChiaviId = { "codice", "titolare", "userid", "id", "key2", "filtro_id_impegnativa", "pb_code" };

        /// <param name="alias">"attributo=espressione;…"</param>
        /// <param name="filtri">"chiave=condizione;…" (@v = the value); they override the common ones</param>
        private static Dataset D(string tabella, string data, string alias, string filtri = "", string join = "")
        {
            var d = new Dataset { Tabella = tabella, Data = data == null ? null : "t." + data, Join = join };
            foreach (var f in new[] { "codice=t.codice = @v", "key2=t.rowid = @v", "titolare=t.userid = @v", "userid=t.userid = @v",
                "dalla_data=" + d.Data + " >= @v", "alla_data=" + d.Data + " <= @v", "odierni=" + d.Data + " = today()" }
                .Concat(filtri.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)))
            {
                int i = f.IndexOf('=');
                d.Filtri[f.Substring(0, i).Trim()] = f.Substring(i + 1);
            }
            foreach (var a in alias.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int i = a.IndexOf('=');
                d.Alias[a.Substring(0, i).Trim()] = a.Substring(i + 1);
            }
            return d;
        }

        private const string Id = "printf('%07d', t.rowid)";

        private static readonly Dataset Esenzioni = D("cart_paz_ese", "dese",
                "id_esenzione_mw=" + Id + ";id_paziente_mw=t.codice;data_rilascio=t.dese;data_scadenza=t.dscdese;codice_mw_esenzione=t.cod_ese;" +
                "numero_esenzione=t.numese;nome_esenzione=t.motese;codice_mw_tipo_esenzione=t.sigla_si;codice_icd9_cm=t.cp_code;codice_regionale_esenzione=t.cod_reg",
                "filtro_esenzioni_non_scadute=coalesce(t.dscdese, '') = '' OR t.dscdese >= today();filtro_esenzione=t.cod_ese = @v");

        public static readonly Dictionary<string, Dataset> Tutti = new Dictionary<string, Dataset>(StringComparer.OrdinalIgnoreCase)
        {
            ["paziente"] = D("pazienti", null,
                "id_paziente_mw=t.codice;id=hex(t.codice);id_titolare=n.pa_medi;id_titolare_riferimento=n.pa_medi;" +
                @"mmg\persona\codice_fiscale=m.codice_fiscale;mmg\codice_regionale_mmg=m.codice_regionale_mmg;" +
                @"provincia_di_nascita=t.provincia_nascita;persona\nascita\codice_comune_istat=t.codice_istat_nascita;" +
                @"residenza_indirizzo=n.resid_indi;persona\residenza\indirizzo\numero_civico=n.resid_civico;residenza_comune=n.comu_resid;" +
                "residenza_codice_comune=n.resid_istat;residenza_cap=n.resid_cap;residenza_provincia=n.resid_pro;" +
                @"domicilio_indirizzo=n.pa_ind;persona\domicilio\indirizzo\numero_civico=n.domi_civico;domicilio_comune=n.pa_cit;" +
                "domicilio_codice_comune=n.domi_istat;domicilio_cap=n.pa_cap;domicilio_provincia=n.pa_pro;" +
                @"persona\team\numero_tessera=t.numero_tessera;persona\telefono_cellulare=t.telefono_cellulare;" +
                @"persona\telefono\numero_telefono=n.pa_tel;e-mail=t.email;convenzione_ssn=t.pa_convenzione;" +
                @"asl_di_appartenenza\asl\codice_asl=n.asl_appartenenza;asl_di_assistenza\asl\codice_asl=n.asl_assistenza;" +
                @"asl_di_appartenenza\asl\sigla_provincia=n.resid_pro;asl_di_assistenza\asl\sigla_provincia=n.resid_pro;" +
                @"identificativo_privato\identificativo=t.identificativo_privato",
                "titolare=n.pa_medi = @v;userid=n.pa_medi = @v;id=t.codice = @v;filtro_codice_fiscale=t.codice_fiscale = @v;" +
                "iniziali_cognome=t.cognome LIKE @v || '%';iniziali_nome=t.nome LIKE @v || '%';" +
                "presenti_nel_registro=EXISTS (SELECT 1 FROM registri r WHERE r.codice = t.codice AND r.registro = @v)",
                "JOIN nos_002 n ON n.codice = t.codice LEFT JOIN users m ON m.userid = n.pa_medi"),
            ["i_professionista"] = D("users", null,
                @"id=t.userid;nome=t.nomeuser;cognome=t.cognomeuser;ASL_DI_CONVENZIONE\ASL\codice_asl=t.codice_asl;" +
                @"ASL_DI_CONVENZIONE\ASL\codice_regione=t.codice_regione;ASL_DI_CONVENZIONE\ASL\distretto_asl=t.distretto_asl;" +
                "lista_titolari_associanti_codice_fiscale=(SELECT group_concat(u.codice_fiscale, '|') FROM figure f JOIN users u ON u.userid = f.fi_medi WHERE f.ut_code = t.userid);" +
                "lista_titolari_associanti_id=(SELECT group_concat(f.fi_medi, '|') FROM figure f WHERE f.ut_code = t.userid)",
                "filtro_codice_fiscale=t.codice_fiscale = @v"),
            ["prescrizione_accertamento"] = D("cart_accert", "data_richiesta",
                "id_prescrizione_mw=" + Id + ";id_paziente_mw=t.codice;codice_mw_prescrizione=t.ac_code;risultato_referto=t.ac_mem",
                "filtro_codice_accertamento=t.ac_code = @v;filtro_lista_codici_accertamento_spaziati=(' ' || @v || ' ') LIKE ('% ' || t.ac_code || ' %');" +
                "filtro_con_risultato_numerico=CAST(t.risultato_valore_breve AS REAL) || '' = t.risultato_valore_breve OR CAST(t.risultato_valore_breve AS INTEGER) || '' = t.risultato_valore_breve;" +
                "filtro_solo_con_risultato=coalesce(t.risultato_valore_breve, '') <> '';filtro_tipo_accertamento=t.codice_mw_tipo_prescrizione = @v"),
            ["problema"] = D("problema", "data_inizio",
                "id_problema_mw=" + Id + ";id_intolleranza_mw=" + Id + ";id_paziente_mw=t.codice;codice_mw_attivo=t.attivo;nome_intolleranza=t.nome_problema",
                "filtro_classe_patologia=t.classe_patologia = @v;filtro_solo_evidenze=t.profondita = 'I';filtro_attivi=t.attivo = 'true'"),
            ["Elenco_problemi"] = D("problema", "data_inizio", "id_problema_mw=" + Id, "pb_code=t.rowid = @v"),
            ["annotazione_problema"] = D("annotazione_problema", "data_registrazione", "", "pb_code=t.id_problema_mw = @v"),
            ["intolleranza_da_farmaco"] = D("intolleranza_da_farmaco", "data_registrazione",
                "id_intolleranza_mw=" + Id, "filtro_solo_evidenze=t.profondita = 'I'"),
            ["Elenco_esenzioni"] = Esenzioni,
            ["esenzione"] = Esenzioni,
            ["impegnativa"] = D("cart_impegnative", "data_open",
                "id_impegnativa_mw=" + Id + ";id_paziente_mw=t.codice;data_prescrizione=t.data_open;id_medico_firmatario_impegnativa_mw=t.firmatario",
                "filtro_id_impegnativa=t.rowid = @v;filtro_commento_impegnativa_non_nullo=coalesce(t.commento, '') <> '';concesso_ssn=t.concesso_ssn = @v"),
            ["prestazione_incentivante"] = D("prestazione_incentivante", "data_esecuzione", "id_prestazione_mw=" + Id + ";id_paziente_mw=t.codice"),
            ["pressione"] = D("pressione", "data_esecuzione", "id_pressione_mw=" + Id,
                "filtro_solo_con_risultato=coalesce(t.pressione_massima, '') <> ''"),
            ["vaccino"] = D("vaccino", "data_esecuzione", "id_vaccino_mw=" + Id,
                "filtro_vaccini_eseguiti=coalesce(t.data_esecuzione, '') <> '';filtro_vaccini_da_fare=coalesce(t.data_esecuzione, '') = ''"),
            ["prescrizione_farmaco"] = D("cart_terap", "data_open",
                "id_prescrizione_mw=" + Id + ";id_paziente_mw=t.codice;codice_minsan=t.co_codifa;data_prescrizione=t.data_open;" +
                "codice_mw_farmaco_continuativo=t.te_c_flag;farmaco_continuativo=t.te_c_flag",
                "filtro_continuativi=upper(t.te_c_flag) = 'C'"),
            ["registri_e_autorizzazioni"] = D("registri_e_autorizzazioni", "data_inizio", ""),
            ["certificato"] = D("certificato", "data_registrazione", "id_certificato_mw=" + Id),
        };

        /// <summary>Column of the base table written for an attribute, or null.</summary>
        public string Colonna(string attributo, ICollection<string> colonne)
        {
            string e;
            string c = Alias.TryGetValue(attributo, out e) ? (e.StartsWith("t.") ? e.Substring(2) : null) : attributo;
            return c != null && colonne.Contains(c) ? c : null;
        }

        /// <summary>Reads the records selected by a "k=v|flag|…" filter (unknown keys are ignored).</summary>
        public List<Dictionary<string, string>> Carica(SqliteConnection db, string filtro, string ordine, params string[] condizioni)
        {
            var where = condizioni.Select(c => "(" + c + ")").ToList();
            string order = Data == null ? "t.rowid" : Data + ", t.rowid";
            using (var cmd = db.CreateCommand())
            {
                foreach (var parte in (filtro ?? "").Split('|'))
                {
                    int i = parte.IndexOf('=');
                    string k = (i < 0 ? parte : parte.Substring(0, i)).Trim(), v = i < 0 ? null : parte.Substring(i + 1).Trim(), sql;
                    if (k == "ordinamento" && v == "ordine_data_desc" && Data != null)
                        order = Data + " DESC, t.rowid DESC";
                    if (!Filtri.TryGetValue(k, out sql) || v == "%" || (v == "" && sql.Contains("@v")))
                        continue;
                    string p = "@p" + cmd.Parameters.Count;
                    cmd.Parameters.AddWithValue(p, ChiaviId.Contains(k) ? Server.Raw(v) : v);
                    where.Add("(" + sql.Replace("@v", p) + ")");
                }
                if (ordine == "alfabetico")
                    order = "t.cognome, t.nome";
                cmd.CommandText = "SELECT t.rowid AS rowid_, t.*" + string.Concat(Alias.Select(a => ", " + a.Value + " AS \"" + a.Key + "\"")) +
                    " FROM " + Tabella + " t " + Join + (where.Count > 0 ? " WHERE " + string.Join(" AND ", where) : "") + " ORDER BY " + order;
                return Server.Righe(cmd);
            }
        }
    }

    [SqliteFunction(Name = "today", Arguments = 0, FuncType = FunctionType.Scalar)]
    internal class Today : SqliteFunction
    {
        public override object Invoke(object[] args) { return DateTime.Now.ToString("yyyy-MM-dd"); }
    }

    [SqliteFunction(Name = "now", Arguments = 0, FuncType = FunctionType.Scalar)]
    internal class Now : SqliteFunction
    {
        public override object Invoke(object[] args) { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }
    }

    /// <summary>dateformat(date, 'yyyymmdd'): yyyy, mm, dd, hh, nn, ss of the host's format strings.</summary>
    [SqliteFunction(Name = "dateformat", Arguments = 2, FuncType = FunctionType.Scalar)]
    internal class DateFormat : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            DateTime d;
            string s = Convert.ToString(args[0]);
            if (!DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                return null;
            string f = Convert.ToString(args[1]).ToLowerInvariant();
            foreach (var t in new[] { "yyyy", "mm", "dd", "hh", "nn", "ss" })
                f = f.Replace(t, "{" + t + "}");
            return f.Replace("{yyyy}", d.ToString("yyyy")).Replace("{mm}", d.ToString("MM")).Replace("{dd}", d.ToString("dd"))
                .Replace("{hh}", d.ToString("HH")).Replace("{nn}", d.ToString("mm")).Replace("{ss}", d.ToString("ss"));
        }
    }

    [SqliteFunction(Name = "ascii", Arguments = 1, FuncType = FunctionType.Scalar)]
    internal class Ascii : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            string s = args[0] as string;
            return string.IsNullOrEmpty(s) ? (object)null : (long)s[0];
        }
    }
}
