/*
 * Tokens query filtered by Codice, Origine and a TipoGettone value.
 */
namespace SyncMLContract {
  public class SyncMLTokensRequestGet : SyncMLBaseRequest
  {
    public string Codice { get; set; }

    public string Origine { get; set; }

    public TipoGettone Tipo { get; set; }
  }
}
