/*
 * Request carrying a user id and a TimeRilascio timestamp, on top of the base header fields.
 */
using System;

namespace SyncMLContract {
  public class SyncMLDelStoryPatientDeletedRequestGet : SyncMLBaseRequest
  {
    public string UserId { get; set; }

    public DateTime TimeRilascio { get; set; }
  }
}
