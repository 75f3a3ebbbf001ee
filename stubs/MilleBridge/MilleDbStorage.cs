// Stand-in for MilleBridge.dll: generic reads of the host tables user_opzioni and elenco_tabelle.
using System;
using System.Collections.Generic;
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
            throw new NotImplementedException();
        }

        public List<DBModel.elenco_tabelle> GetGenericElencoTabelle(string where)
        {
            throw new NotImplementedException();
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
