/*
 * Request carrying a user id, a list of table names and a TimeRilascio timestamp.
 */
using System;
using System.Collections.Generic;

namespace SyncMLContract {
  public class SyncMLDelStoryTableRequest : SyncMLBaseRequest
  {
    public string UserId { get; set; }

    /// <summary>
    /// Stays null unless a caller sets it, because it has no initializer.
    /// </summary>
    public List<string> Tables { get; set; }

    public DateTime TimeRilascio { get; set; }
  }
}
