/*
 * Prescriptions query: Status and Codice strings, an int Limit, a Dataset name, a NewStatus string
 * and an Update flag.
 */
namespace SyncMLContract {
  public class SyncMLPrescriptionsRequestGet : SyncMLBaseRequest
  {
    public string Status { get; set; }

    public string Codice { get; set; }

    public int Limit { get; set; }

    public string Dataset { get; set; }

    public string NewStatus { get; set; }

    public bool Update { get; set; }
  }
}
