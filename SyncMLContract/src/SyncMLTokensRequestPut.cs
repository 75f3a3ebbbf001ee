/*
 * Tokens put request whose only field beyond the base fields is a string payload.
 */
namespace SyncMLContract {
  public class SyncMLTokensRequestPut : SyncMLBaseRequest
  {
    public string Data { get; set; }
  }
}
