/*
 * User put request: a TimeStartSyncro timestamp, a string data payload and an UpdateTimeLast flag.
 */
using System;

namespace SyncMLContract {
  public class SyncMLUserRequestPut : SyncMLUserRequest
  {
    public DateTime TimeStartSyncro { get; set; }

    public string Data { get; set; }

    public bool UpdateTimeLast { get; set; }
  }
}
