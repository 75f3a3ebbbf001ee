/*
 * Put variant of the patient request: TimeRilascio and TimeStartSyncro timestamps, a string data
 * payload, UpdateTimeLast and ForcedInsert flags, and a token identifier.
 */
using System;

namespace SyncMLContract {
  public class SyncMLPatientRequestPut : SyncMLPatientRequest
  {
    public DateTime TimeRilascio { get; set; }

    public DateTime TimeStartSyncro { get; set; }

    public string Data { get; set; }

    public bool UpdateTimeLast { get; set; }

    public bool ForcedInsert { get; set; }

    public string TokenIdentifier { get; set; }
  }
}
