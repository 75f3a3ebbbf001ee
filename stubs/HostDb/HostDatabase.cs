// Stand-in for the database of the medical-records host program ("Sylenor.Server"): one SQLite file,
// created from the embedded schema.sql and seed.sql when it is missing.
using System;
using System.IO;
using Mono.Data.Sqlite;

namespace HostDb
{
    public static class HostDatabase
    {
        /// <summary>Env SYLENOR_DB, else sylenor.db3 in the application folder.</summary>
        public static string Path()
        {
            string p = Environment.GetEnvironmentVariable("SYLENOR_DB");
            return string.IsNullOrEmpty(p) ? System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sylenor.db3") : p;
        }

        public static SqliteConnection Open()
        {
            string path = Path();
            bool nuovo = !File.Exists(path);
            var conn = new SqliteConnection("Data Source=" + path + ";Version=3;");
            conn.Open();
            if (nuovo)
            {
                using (var tr = conn.BeginTransaction())
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = Risorsa("schema.sql") + Risorsa("seed.sql");
                    cmd.ExecuteNonQuery();
                    tr.Commit();
                }
            }
            return conn;
        }

        private static string Risorsa(string nome)
        {
            using (var s = typeof(HostDatabase).Assembly.GetManifestResourceStream("HostDb." + nome))
            using (var r = new StreamReader(s))
            {
                return r.ReadToEnd() + "\n";
            }
        }
    }
}
