/*
 * Extends the updater response with a setup version string.
 */
namespace SyncMLContract {
  public class CatalogoResponse : UpdaterResponse
  {
    public string VersionSetup { get; set; }
  }
}
