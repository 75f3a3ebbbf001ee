/*
 * Patient search request: a user id, an onlyMine flag, codiceFiscale, nome and cognome search
 * strings, and an int limit.
 */
namespace SyncMLContract {
  public class SyncMLNetPatientRequestSearch : SyncMLBaseRequest
  {
    public string idUser { get; set; }

    public bool onlyMine { get; set; }

    public string codiceFiscaleSearch { get; set; }

    public string nomeSearch { get; set; }

    public string cognomeSearch { get; set; }

    public int limit { get; set; }
  }
}
