/*
 * Put variant: a patient id plus a TimeRilascio timestamp and a string data payload.
 */
using System;

namespace SyncMLContract {
  public class SyncMLDelStoryRequestPut : SyncMLDelStoryRequest
  {
    public DateTime TimeRilascio { get; set; }

    public string Data { get; set; }
  }
}
