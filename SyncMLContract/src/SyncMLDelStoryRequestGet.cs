/*
 * Get variant of the patient-scoped request, adding a TimeRilascio timestamp.
 */
using System;

namespace SyncMLContract {
  public class SyncMLDelStoryRequestGet : SyncMLDelStoryRequest
  {
    public DateTime TimeRilascio { get; set; }
  }
}
