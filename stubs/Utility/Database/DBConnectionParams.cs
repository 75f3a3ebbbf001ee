// Stand-in for the outside library Utility (Utility.dll): the parameters of a direct connection to the
// host program's database (the "back end" given to Sylenor.Connetti). Here the database is the host
// stand-in's SQLite file.
namespace Utility
{
    public class DBConnectionParams
    {
        /// <summary>Path of the host database; empty means the host stand-in's default file.</summary>
        public string Database { get; set; }
    }
}
