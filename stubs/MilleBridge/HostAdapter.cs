// Stand-in for MilleBridge.dll: common access of the adapters to the host program's database
// (here the host stand-in's SQLite file: DBConnectionParams.Database, or HostDb's default file).
using System;
using System.Collections.Generic;
using System.Globalization;
using Mono.Data.Sqlite;
using Utility;

namespace MilleBridge.Adapter
{
    public abstract class HostAdapter
    {
        protected readonly DBConnectionParams backEnd;

        protected HostAdapter(DBConnectionParams backEnd)
        {
            this.backEnd = backEnd;
        }

        internal static SqliteConnection Apri(DBConnectionParams backEnd)
        {
            if (backEnd == null || string.IsNullOrEmpty(backEnd.Database)) return HostDb.HostDatabase.Open();
            SqliteConnection conn = new SqliteConnection("Data Source=" + backEnd.Database + ";Version=3;FailIfMissing=True;");
            conn.Open();
            return conn;
        }

        /// <summary>Righe del risultato (colonna → testo, null se NULL; rowid come id di 7 cifre, come i record dell'host); i valori sono i parametri @p0, @p1, …</summary>
        internal static List<Dictionary<string, string>> Leggi(DBConnectionParams backEnd, string sql, params object[] valori)
        {
            List<Dictionary<string, string>> righe = new List<Dictionary<string, string>>();
            using (SqliteConnection conn = Apri(backEnd))
            using (SqliteCommand cmd = Comando(conn, sql, valori))
            using (SqliteDataReader r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    Dictionary<string, string> riga = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < r.FieldCount; i++)
                        riga[r.GetName(i)] = r.IsDBNull(i) ? null : r.GetName(i) == "rowid" ? Convert.ToInt64(r.GetValue(i)).ToString("0000000")
                            : Convert.ToString(r.GetValue(i), CultureInfo.InvariantCulture);
                    righe.Add(riga);
                }
            }
            return righe;
        }

        protected List<Dictionary<string, string>> Leggi(string sql, params object[] valori)
        {
            return Leggi(backEnd, sql, valori);
        }

        protected int Esegui(string sql, params object[] valori)
        {
            using (SqliteConnection conn = Apri(backEnd))
            using (SqliteCommand cmd = Comando(conn, sql, valori))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        private static SqliteCommand Comando(SqliteConnection conn, string sql, object[] valori)
        {
            SqliteCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < valori.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, valori[i] ?? DBNull.Value);
            return cmd;
        }

        protected static string Testo(Dictionary<string, string> riga, string colonna)
        {
            string valore;
            return riga.TryGetValue(colonna, out valore) ? valore : null;
        }

        /// <summary>Date del database host: testo yyyy-MM-dd (eventualmente con l'ora).</summary>
        protected static DateTime? Data(Dictionary<string, string> riga, string colonna)
        {
            string valore = Testo(riga, colonna);
            DateTime data;
            if (string.IsNullOrEmpty(valore) || !DateTime.TryParse(valore, CultureInfo.InvariantCulture, DateTimeStyles.None, out data)) return null;
            return data;
        }

        protected static string Giorno(DateTime? data)
        {
            return data.HasValue ? data.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : null;
        }
    }
}
