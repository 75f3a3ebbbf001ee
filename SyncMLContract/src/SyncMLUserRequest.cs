/*
 * Base request naming one user by id; the get and put variants extend it.
 */
namespace SyncMLContract {
  public class SyncMLUserRequest : SyncMLBaseRequest
  {
    public string UserId { get; set; }
  }
}
