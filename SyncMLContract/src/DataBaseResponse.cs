/*
 * Answers a database request with a version and whether an upgrade is possible.
 */
namespace SyncMLContract {
  public class DataBaseResponse
  {
    public string Version { get; set; }

    public bool IsUpgradeable { get; set; }
  }
}
