/*
 * Request identifying a user by user name and email, on top of the base header fields.
 */
namespace SyncMLContract {
  public class SyncMLUserSemaforoRequest : SyncMLBaseRequest
  {
    public string UserName { get; set; }

    public string Email { get; set; }
  }
}
