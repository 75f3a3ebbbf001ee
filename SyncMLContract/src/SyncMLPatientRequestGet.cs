/*
 * Get variant of the patient request, adding a TimeRilascio timestamp.
 */
using System;

namespace SyncMLContract {
  public class SyncMLPatientRequestGet : SyncMLPatientRequest
  {
    public DateTime TimeRilascio { get; set; }
  }
}
