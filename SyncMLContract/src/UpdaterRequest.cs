/*
 * Updater query: a table name, a version, a CodiceRegione string and a MaxDate timestamp.
 */
using System;

namespace SyncMLContract {
  public class UpdaterRequest
  {
    public string TableName { get; set; }

    public string Version { get; set; }

    public string CodiceRegione { get; set; }

    public DateTime MaxDate { get; set; }
  }
}
