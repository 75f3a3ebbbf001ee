// Stand-in for MilleBridge.dll: adapters of users, places, patients, ICD9 catalogue and drugs,
// read from the host program's database (users, figure, tabella_comuni, pazienti, nos_002, tabella_icd9, farmaci).
using System;
using System.Collections.Generic;
using Beans;
using Beans.Interface;
using MilleBridge.Adapter.Interface;
using Utility;
using Riga = System.Collections.Generic.Dictionary<string, string>;

namespace MilleBridge.Adapter
{
    public class UserAdapter : HostAdapter, IUserAdapter<IUser>
    {
        public UserAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public object GetUserFromUsername(string username)
        {
            return Primo(Leggi("SELECT * FROM users WHERE nomepass = @p0", username));
        }

        public IUser GetUserFromCF(string codiceFiscale)
        {
            return Primo(Leggi("SELECT * FROM users WHERE codice_fiscale = @p0", codiceFiscale));
        }

        public IUser GetUserFromId(string idStr)
        {
            return Primo(Leggi("SELECT * FROM users WHERE userid = @p0", idStr));
        }

        /// <summary>Titolari per cui l'utente lavora (figure: ut_code lavora per fi_medi).</summary>
        public IList<IUser> GetTitolariACuiSonoAssociato(IIdUser id)
        {
            List<IUser> lista = new List<IUser>();
            foreach (Riga r in Leggi("SELECT u.* FROM users u JOIN figure f ON f.fi_medi = u.userid WHERE f.ut_code = @p0 ORDER BY u.userid", id.IdStr))
                lista.Add(Utente(r));
            return lista;
        }

        /// <summary>Utenti con password del tipo chiesto (tipo_utente X, C, S, T, I); i tipi senza codice non hanno utenti.</summary>
        public IList<IUser> GetList(TipoUtente tipo)
        {
            List<IUser> lista = new List<IUser>();
            foreach (Riga r in Leggi("SELECT * FROM users WHERE parola IS NOT NULL AND parola <> '' ORDER BY userid"))
            {
                User u = Utente(r);
                u.Tipo = Beans.Utils.StringToTipoUtente(r["tipo_utente"]);
                if (u.Tipo == tipo) lista.Add(u);
            }
            return lista;
        }

        private static User Primo(List<Riga> righe)
        {
            return righe.Count == 0 ? null : Utente(righe[0]);
        }

        private static User Utente(Riga r)
        {
            User u = new User();
            u.IdMw = new IdMwUser(r["userid"]);
            u.Username = r["nomepass"];
            u.Password = r["parola"];
            u.Cognome = r["cognomeuser"];
            u.Nome = r["nomeuser"];
            u.CodiceFiscale = r["codice_fiscale"];
            u.CodiceRegionale = r["codice_regionale_mmg"];
            u.PartitaIva = r["codice_partita_iva"];
            u.CodiceAsl = r["codice_asl"];
            u.CodiceRegione = r["codice_regione"];
            u.CodiceDistretto = r["distretto_asl"];
            u.Email = r["email"];
            string tipo = r["tipo_mille"];
            if (tipo == "T") u.Tipo = TipoUtente.Titolare;
            if (tipo == "S") u.Tipo = TipoUtente.Sostituto;
            if (tipo == "C") u.Tipo = TipoUtente.Estraneo;
            u.SonoOspite = "S".Equals((r["sono_ospite"] ?? "").ToUpper());
            switch (r["contratto"])
            {
                case "MMG": u.Contratto = TipoContratto.Mmg; break;
                case "PLS": u.Contratto = TipoContratto.Pls; break;
                case "MCA": u.Contratto = TipoContratto.MedicoCardiologo; break;
                case "MSP": u.Contratto = TipoContratto.MedicoServizioPronto; break;
                case "MSA": u.Contratto = TipoContratto.MedicoSerivizioAssociato; break;
                case "MTI": u.Contratto = TipoContratto.MedicoTipoInferniera; break;
            }
            u.CodiceStrutturaSanitaria = u.Contratto == TipoContratto.MedicoServizioPronto ? r["cod_struttura_sanitaria"] : string.Empty;
            return u;
        }
    }

    public class ComuniAdapter : HostAdapter, IComuniAdapter<IComune>
    {
        public ComuniAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        /// <summary>Comuni di nome uguale (esatta) o che inizia con la descrizione.</summary>
        public IList<IComune> GetComuniFromDescrizione(string descrizione, bool esatta)
        {
            return Comuni(esatta ? "denominazione = @p0 COLLATE NOCASE" : "denominazione LIKE @p0 || '%'", descrizione);
        }

        public IComune GetComuneFromCodiceIstat(string codiceIstat)
        {
            IList<IComune> c = Comuni("istat = @p0", codiceIstat);
            return c.Count == 0 ? null : c[0];
        }

        public IComune GetComuneFromCodiceCatastale(string codiceCatastale)
        {
            IList<IComune> c = Comuni("codice_catastale = @p0", codiceCatastale);
            return c.Count == 0 ? null : c[0];
        }

        private IList<IComune> Comuni(string condizione, string valore)
        {
            List<IComune> lista = new List<IComune>();
            foreach (Riga r in Leggi("SELECT * FROM tabella_comuni WHERE " + condizione + " ORDER BY denominazione", valore))
                lista.Add(new Comune { Nome = r["denominazione"], CodiceIstat = r["istat"], CodiceCatastale = r["codice_catastale"], Cap = r["cap"], Provincia = r["provincia"] });
            return lista;
        }
    }

    public class PazienteAdapter : HostAdapter, IPatientAdapter<IPaziente>
    {
        private const string Select = "SELECT n.*, p.*, u.codice_fiscale AS cf_titolare, u.codice_regionale_mmg AS cr_titolare, "
            + "cn.codice_catastale AS catastale_nascita, cr.codice_catastale AS catastale_residenza, cd.codice_catastale AS catastale_domicilio "
            + "FROM pazienti p LEFT JOIN nos_002 n ON n.codice = p.codice LEFT JOIN users u ON u.userid = n.pa_medi "
            + "LEFT JOIN tabella_comuni cn ON cn.istat = p.codice_istat_nascita LEFT JOIN tabella_comuni cr ON cr.istat = n.resid_istat "
            + "LEFT JOIN tabella_comuni cd ON cd.istat = n.domi_istat ";
        // pazienti del titolare o dei titolari per cui l'utente lavora
        private const string Visibili = " AND (n.pa_medi = @p{0} OR n.pa_medi IN (SELECT fi_medi FROM figure WHERE ut_code = @p{0}))";

        public PazienteAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public List<IPaziente> SearchPatient(string nome, string cognome, int max, bool escludiRevocati, bool escludiDeceduti, string titolare)
        {
            string sql = Select + "WHERE p.cognome LIKE @p0 || '%' AND p.nome LIKE @p1 || '%'";
            if (escludiRevocati) sql += " AND (n.pa_drevoca IS NULL OR n.pa_drevoca = '' OR n.pa_drevoca > date('now'))";
            if (escludiDeceduti) sql += " AND (p.decesso IS NULL OR p.decesso = '')";
            if (!string.IsNullOrEmpty(titolare)) sql += string.Format(Visibili, 2);
            sql += " ORDER BY p.cognome, p.nome" + (max > 0 ? " LIMIT " + max : "");
            return Pazienti(sql, cognome ?? "", nome ?? "", titolare);
        }

        public IPaziente GetPatientFromCF(string idUser, string codiceFiscale)
        {
            string sql = Select + "WHERE p.codice_fiscale = @p0 COLLATE NOCASE" + (string.IsNullOrEmpty(idUser) ? "" : string.Format(Visibili, 1));
            List<IPaziente> p = Pazienti(sql, codiceFiscale, idUser);
            return p.Count == 0 ? null : p[0];
        }

        public IPaziente GetPatientFromId(string idStr)
        {
            List<IPaziente> p = Pazienti(Select + "WHERE p.codice = @p0", idStr);
            return p.Count == 0 ? null : p[0];
        }

        private List<IPaziente> Pazienti(string sql, params object[] valori)
        {
            List<IPaziente> lista = new List<IPaziente>();
            foreach (Riga r in Leggi(sql, valori))
                lista.Add(Paziente(r));
            return lista;
        }

        private static Paziente Paziente(Riga r)
        {
            Paziente p = new Paziente();
            p.IdMw = new IdMwPatient(r["codice"]);
            p.Cognome = r["cognome"];
            p.Nome = (r["nome"] ?? "").Replace("-", " ");
            p.CodiceFiscale = (r["codice_fiscale"] ?? "").Trim();
            p.DataNascita = Data(r, "data_nascita");
            p.CFTitolare = r["cf_titolare"];
            p.CodiceRegionaleTitolare = r["cr_titolare"];
            p.IDTitolare = string.IsNullOrEmpty(r["pa_medi"]) ? null : IdMwUser.GetIdMw(r["pa_medi"]);
            p.ComuneNascita = r["comune_di_nascita"];
            p.ProvinciaNascita = r["provincia_nascita"];
            p.CodiceComuneNascita = r["codice_istat_nascita"];
            p.CodiceCatastaleComuneNascita = r["catastale_nascita"];
            Indirizzo(p.Residenza, r["resid_indi"], r["resid_civico"], r["comu_resid"], r["resid_istat"], r["catastale_residenza"], r["resid_cap"], r["resid_pro"]);
            Indirizzo(p.Domicilio, r["pa_ind"], r["domi_civico"], r["pa_cit"], r["domi_istat"], r["catastale_domicilio"], r["pa_cap"], r["pa_pro"]);
            p.Sesso = "M".Equals(r["sesso"]) ? Sesso.Maschio : Sesso.Femmina;
            p.CodiceTesseraSanitaria = r["numero_tessera"];
            p.Appartenenza.Codice = Asl(string.IsNullOrEmpty(r["asl_appartenenza"]) ? r["asl_assistenza"] : r["asl_appartenenza"]);
            p.Assistenza.Codice = Asl(r["asl_assistenza"]);
            p.Email = r["email"];
            p.Cellulare = r["telefono_cellulare"];
            p.Telefono = r["pa_tel"];
            string privacy = (r["privacy_autorizzazione"] ?? "").Trim();
            p.LivelloPrivacy = privacy == "1" ? LivelloPrivacy.InformazioniMittiMinori : privacy == "2" ? LivelloPrivacy.VietataLetturaMMG
                : privacy == "3" ? LivelloPrivacy.VietataLetturaMMGMilleuno : LivelloPrivacy.Normale;
            p.Lingua = "DE".Equals(r["codice_lingua"]) ? Lingua.Tedesco : Lingua.Italiano;
            p.TipoConvenzione = Beans.Utils.ConvertConvenzione(r["pa_convenzione"]);
            return p;
        }

        private static void Indirizzo(IIndirizzo i, string via, string numero, string comune, string istat, string catastale, string cap, string provincia)
        {
            i.Via = via;
            i.Numero = numero ?? string.Empty;
            i.Comune.Nome = comune;
            i.Comune.CodiceIstat = istat;
            i.Comune.CodiceCatastale = catastale;
            i.Cap = cap;
            i.Provincia = provincia;
        }

        private static string Asl(string codice)
        {
            string c = "000" + codice;
            return c.Substring(c.Length - 3);
        }
    }

    public class ProblemaBaseAdapter : HostAdapter, IProblemaAdapter<ProblemaBase>
    {
        public ProblemaBaseAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        /// <summary>Voci del catalogo ICD9 la cui descrizione è (esatto) o contiene il nome.</summary>
        public List<ProblemaBase> GetProblemByName(string nome, bool esatto, bool soloIcd9)
        {
            List<ProblemaBase> lista = new List<ProblemaBase>();
            string sql = "SELECT icd9, denominazione FROM tabella_icd9 WHERE " + (esatto ? "denominazione = @p0" : "denominazione LIKE '%' || @p0 || '%'");
            foreach (Riga r in Leggi(sql + (soloIcd9 ? " AND icd9 IS NOT NULL" : "") + " ORDER BY icd9", nome))
                lista.Add(new ProblemaBase { Icd9 = r["icd9"], Descrizione = r["denominazione"] });
            return lista;
        }
    }

    public class FarmacoAdapter : HostAdapter, IFarmacoAdapter<Farmaco>
    {
        public FarmacoAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public Farmaco GetFarmacoByMinsan(string minsan)
        {
            List<Riga> righe = Leggi("SELECT * FROM farmaci WHERE codice_minsan = @p0", minsan);
            if (righe.Count == 0) return null;
            Riga r = righe[0];
            Farmaco f = new Farmaco();
            f.CodiceMinsan = r["codice_minsan"];
            f.Nome = r["nome"];
            f.ATC = new ATCcode { CodiceAtc = r["codice_atc"] };
            f.Principio_Attivo = new PrincipioAttivo { CodicePrincipioAttivo = r["codice_principio_attivo"], Descrizione = r["principio_attivo"] };
            f.Classe = r["classe"];
            f.CodiceFormaFarmaceutica = r["codice_forma"];
            f.CodiceTipoRicetta = r["tipo_ricetta"];
            f.NotaSsn = new NotaSSN { Id = r["nota_ssn"], OnRegistroUsl = r["registro_usl"] == "S" || r["registro_usl"] == "1" };
            f.Prescrivibile = new Prescrivibilita { Id = r["prescrivibilita"] };
            f.CodiceTipoProdotto = r["codice_tipo_prodotto"];
            return f;
        }
    }
}
