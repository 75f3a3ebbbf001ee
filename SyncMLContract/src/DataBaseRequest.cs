/*
 * Carries only a version string for a database request.
 */
namespace SyncMLContract {
  public class DataBaseRequest
  {
    public string Version { get; set; }
  }
}
