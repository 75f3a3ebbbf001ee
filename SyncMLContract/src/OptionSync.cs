/*
 * Describes one table to sync: its name, a Base64 payload, where and order clauses, and truncate
 * and local flags. Its CLR type is found by reflection as MilleBridge.DBModel plus a name, in the
 * MilleBridge assembly. SetType stores the type for a custom table; GetType falls back to
 * TableName when no type is stored.
 */
using System;

namespace SyncMLContract {
  public class OptionSync
  {
    private Type _type = null;
    public string TableName { get; set; }
    public string Base64Data { get; set; }
    public string WhereCondition { get; set; }
    public bool MustTruncate { get; set; }
    private bool isLocal = false;

        public bool IsLocal { get { return isLocal; } set { isLocal = value; } }
     public string OrderCondition { get; set; }

    /// <summary>
    /// Hides object.GetType. With no stored type, the lookup runs again on every call and returns
    /// null when the name does not resolve.
    /// </summary>
    public Type GetType()
    {
      if (this._type == null)
        return Type.GetType("MilleBridge.DBModel." + this.TableName + ", MilleBridge");
      return this._type;
    }

    public void SetType(string customTable)
    {
      // If the lookup throws, nothing is stored, so GetType falls back to TableName.
      try
      {
        this._type = Type.GetType("MilleBridge.DBModel." + customTable + ", MilleBridge");
      }
      catch
      {
        this._type = null;
      }
    }
  }
}
