// Stand-in for MilleBridge.dll: generic reads of the host tables user_opzioni and elenco_tabelle.
// The where text is the caller's own SQL condition, appended after WHERE.
using System;
using System.Collections.Generic;
using MilleBridge.Adapter;
using Utility;

namespace MilleBridge
{
    public class MilleDbStorage : IDisposable
    {
        private readonly DBConnectionParams backEnd;

        public MilleDbStorage(DBConnectionParams backEnd)
        {
            this.backEnd = backEnd;
        }

        public List<DBModel.user_opzioni> GetGenericUserOpzioni(string where)
        {
            List<DBModel.user_opzioni> lista = new List<DBModel.user_opzioni>();
            foreach (Dictionary<string, string> r in HostAdapter.Leggi(backEnd, "SELECT userid, opzione, valore, data_upd FROM user_opzioni WHERE " + where))
            {
                DateTime data;
                lista.Add(new DBModel.user_opzioni
                {
                    userid = r["userid"], opzione = r["opzione"], valore = r["valore"],
                    data_upd = DateTime.TryParse(r["data_upd"], out data) ? data : (DateTime?)null
                });
            }
            return lista;
        }

        public List<DBModel.elenco_tabelle> GetGenericElencoTabelle(string where)
        {
            List<DBModel.elenco_tabelle> lista = new List<DBModel.elenco_tabelle>();
            foreach (Dictionary<string, string> r in HostAdapter.Leggi(backEnd, "SELECT tabella, chiave1 FROM elenco_tabelle WHERE " + where))
                lista.Add(new DBModel.elenco_tabelle { tabella = r["tabella"], chiave1 = r["chiave1"] });
            return lista;
        }

        public void Dispose()
        {
        }
    }
}

namespace MilleBridge.DBModel
{
    public class user_opzioni
    {
        public string userid { get; set; }
        public string opzione { get; set; }
        public string valore { get; set; }
        public DateTime? data_upd { get; set; }
    }

    public class elenco_tabelle
    {
        public string tabella { get; set; }
        public string chiave1 { get; set; }
    }
}
