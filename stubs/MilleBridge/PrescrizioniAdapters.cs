// Stand-in for MilleBridge.dll: adapters of exams, incentive services (PPIP) and prescriptions (impegnative),
// on the host program's database (cart_accert, prestazione_incentivante, cart_impegnative, extended_impegnativa).
using System;
using System.Collections.Generic;
using Beans;
using Beans.Interface;
using MilleBridge.Adapter.Interface;
using Utility;
using Riga = System.Collections.Generic.Dictionary<string, string>;

namespace MilleBridge.Adapter
{
    public class AccertamentoPrescrAdapter : HostAdapter, IAccertamentoPrescrAdapter<Accertamento>
    {
        public AccertamentoPrescrAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        /// <summary>Accertamenti del paziente richiesti dal giorno "dal" e dalla data "data", dei codici dati; inAttesaDiStampa: stampabili e non stampati.</summary>
        public List<Accertamento> GetAccertamenti(string idPaziente, DateTime? dal, DateTime? data, List<string> codici, bool escludiFigli, bool inAttesaDiStampa, bool soloEseguiti)
        {
            List<object> valori = new List<object> { idPaziente, Giorno(dal), Giorno(data) };
            string sql = "SELECT rowid, * FROM cart_accert WHERE codice = @p0 AND (@p1 IS NULL OR data_richiesta >= @p1) AND (@p2 IS NULL OR data_richiesta >= @p2)"
                + (inAttesaDiStampa ? " AND ifnull(stampabile, '') NOT IN ('', 'N') AND ifnull(stampato, '') NOT IN ('S', '1')" : "")
                + (soloEseguiti ? " AND data_esecuzione <> ''" : "");
            if (codici != null && codici.Count > 0)
            {
                List<string> p = new List<string>();
                foreach (string c in codici) { p.Add("@p" + valori.Count); valori.Add(c); }
                sql += " AND trim(ac_code) IN (" + string.Join(", ", p) + ")";
            }
            return Leggi(sql + " ORDER BY data_richiesta, rowid", valori.ToArray()).ConvertAll(r => new Accertamento
            {
                Id = r["rowid"], IdPazienteMw = new IdMwPatient(idPaziente), Nome = r["nome_prescrizione"], CodiceAccertamento = r["ac_code"],
                CodiceAccertamentoNomenclatore = r["codice_nomenclatore_tariffario"], BrancaIniziale = r["codice_mw_tipo_prescrizione"],
                CodiceEsenzione = r["codice_mw_esenzione"], SiglaEsenzione = r["codice_mw_tipo_esenzione"], IdProblema = r["id_problema_mw"],
                Associabilita = r["stampabile"], OrigineSpesa = r["origine_spesa_indotto"], Risultato = r["ac_mem"], ValoreBreve = r["risultato_valore_breve"],
                ValoreNormale = r["risultato_valori_normali"], Prezzo = r["prezzo_unitario_euro"]
            });
        }

        public DateTime? GetDataRichiesta(Accertamento accertamento)
        {
            return Data(accertamento, "data_richiesta");
        }

        public DateTime? GetDataEsecuzione(Accertamento accertamento)
        {
            return Data(accertamento, "data_esecuzione");
        }

        /// <summary>Origine della spesa indotta, testo vuoto se assente.</summary>
        public object GetOrigineSpesaIndotto(string origine)
        {
            return (origine ?? string.Empty).Trim();
        }

        private DateTime? Data(Accertamento accertamento, string colonna)
        {
            List<Riga> r = Leggi("SELECT " + colonna + " FROM cart_accert WHERE rowid = @p0", accertamento.Id);
            return r.Count == 0 ? null : Data(r[0], colonna);
        }
    }

    public class PpipPrescrAdapter : HostAdapter, IPpipPrescrAdapter<PPIP>
    {
        public PpipPrescrAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public PPIP GetPpipByID(IIdUser idPaziente, string id)
        {
            List<PPIP> p = Ppip("codice = @p0 AND rowid = @p1", idPaziente.IdStr, id);
            return p.Count == 0 ? null : p[0];
        }

        /// <summary>Salva le prestazioni: aggiorna quelle con Id, inserisce le altre.</summary>
        public bool Insert(List<PPIP> ppip, bool updateLastModificationInfo)
        {
            foreach (PPIP p in ppip)
            {
                object[] v = { p.IdPaziente == null ? null : p.IdPaziente.IdStr, p.IdMedico == null ? null : p.IdMedico.IdStr, Giorno(p.DataEffettuazione),
                    p.Codice, p.Descrizione, p.Stato, p.Esecutore, p.Nota, p.Id };
                if (string.IsNullOrEmpty(p.Id))
                    Esegui("INSERT INTO prestazione_incentivante (codice, userid, data_esecuzione, codice_mw_pip, nome_prestazione, pip_addenda_asl, id_esecutore_pipp, breve_nota_prestazione) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)", v);
                else if (Esegui("UPDATE prestazione_incentivante SET codice = @p0, userid = @p1, data_esecuzione = @p2, codice_mw_pip = @p3, nome_prestazione = @p4, pip_addenda_asl = @p5, id_esecutore_pipp = @p6, breve_nota_prestazione = @p7 WHERE rowid = @p8", v) == 0)
                    return false;
            }
            return true;
        }

        /// <summary>Prestazioni eseguite nel periodo, filtrate per paziente, titolare, esecutore, codici e tipo (P/R) quando dati.</summary>
        public List<PPIP> GetPpip(string idPaziente, string idTitolare, string idEsecutore, DateTime dal, DateTime al, List<string> codici, string tipo)
        {
            List<object> valori = new List<object> { Giorno(dal), Giorno(al), idPaziente, idTitolare, idEsecutore, tipo };
            string cond = "(@p2 IS NULL OR codice = @p2) AND (@p3 IS NULL OR userid = @p3) AND (@p4 IS NULL OR id_esecutore_pipp = @p4) AND (@p5 IS NULL OR codice_mw_tipo_pip = @p5)";
            if (codici != null)
            {
                List<string> p = new List<string>();
                foreach (string c in codici) { p.Add("@p" + valori.Count); valori.Add(c); }
                cond += " AND codice_mw_pip IN (" + (p.Count == 0 ? "NULL" : string.Join(", ", p)) + ")";
            }
            return Ppip(cond + " AND data_esecuzione >= @p0 AND data_esecuzione <= @p1", valori.ToArray());
        }

        private List<PPIP> Ppip(string condizione, params object[] valori)
        {
            return Leggi("SELECT rowid, * FROM prestazione_incentivante WHERE " + condizione + " ORDER BY data_esecuzione, rowid", valori).ConvertAll(r => new PPIP
            {
                Id = r["rowid"], IdPaziente = new IdMwPatient(r["codice"]), IdMedico = IdMwUser.GetIdMw(r["userid"] ?? ""),
                DataEffettuazione = Data(r, "data_esecuzione") ?? DateTime.MinValue, DataAutorizzazione = Data(r, "data_autorizzazione_pip") ?? DateTime.MinValue,
                IdPrestazioneOvisita = r["codice_mw_pip"], Codice = r["codice_mw_pip"], Descrizione = r["nome_prestazione"], NomePrestazione = r["nome_prestazione"],
                Stato = r["pip_addenda_asl"], Esecutore = r["id_esecutore_pipp"], Nota = r["breve_nota_prestazione"]
            });
        }
    }

    public class ImpegnativaAdapter : HostAdapter, IImpegnativaAdapter<Impegnativa>
    {
        public ImpegnativaAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        /// <summary>Impegnativa (rowid) del paziente con i suoi dati estesi; null se non c'è.</summary>
        public Impegnativa GetImpegnativaByID(string rowid, string patientIdStr)
        {
            List<Riga> righe = Leggi("SELECT rowid, * FROM cart_impegnative WHERE rowid = @p0 AND codice = @p1", rowid, patientIdStr);
            if (righe.Count == 0) return null;
            Impegnativa imp = new Impegnativa(true);
            imp.Id = righe[0]["rowid"];
            imp.IdPazienteMw = new IdMwPatient(righe[0]["codice"]);
            imp.Data = Data(righe[0], "data_open");
            imp.Commento = righe[0]["commento"];
            foreach (Riga r in Leggi("SELECT tipo_ext, valore FROM extended_impegnativa WHERE rowid_imp = @p0", imp.Id))
            {
                ExtendedImpegnativaType tipo;
                if (Enum.TryParse(r["tipo_ext"], out tipo)) imp.SetExtendedImpegnativa(tipo, r["valore"]);
            }
            imp.BAR1BAR2 = imp.GetExtendedImpegnativa(ExtendedImpegnativaType.BAR1BAR2);
            return imp;
        }

        /// <summary>Salva commento e dati estesi delle impegnative (già esistenti).</summary>
        public bool Store(List<Impegnativa> impegnative, bool updateLastModificationInfo)
        {
            foreach (Impegnativa imp in impegnative)
            {
                string ora = updateLastModificationInfo ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") : null;
                if (Esegui("UPDATE cart_impegnative SET commento = @p1, data_upd = ifnull(@p2, data_upd), time_last = ifnull(@p2, time_last) WHERE rowid = @p0", imp.Id, imp.Commento, ora) == 0)
                    return false;
                foreach (ExtendedImpegnativaType tipo in Enum.GetValues(typeof(ExtendedImpegnativaType)))
                {
                    string valore = imp.GetExtendedImpegnativa(tipo);
                    if (valore == null) continue;
                    Esegui("DELETE FROM extended_impegnativa WHERE rowid_imp = @p0 AND tipo_ext = @p1", imp.Id, tipo.ToString());
                    Esegui("INSERT INTO extended_impegnativa (rowid_imp, tipo_ext, valore) VALUES (@p0, @p1, @p2)", imp.Id, tipo.ToString(), valore);
                }
            }
            return true;
        }
    }
}
