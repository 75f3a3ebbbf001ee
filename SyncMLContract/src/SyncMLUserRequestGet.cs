/*
 * User get request: TimeRilascio and OppositeTimeRilascio timestamps, plus a FindOnlyChange flag.
 */
using System;

namespace SyncMLContract {
  public class SyncMLUserRequestGet : SyncMLUserRequest
  {
    public DateTime TimeRilascio { get; set; }

    public DateTime OppositeTimeRilascio { get; set; }

    public bool FindOnlyChange { get; set; }
  }
}
