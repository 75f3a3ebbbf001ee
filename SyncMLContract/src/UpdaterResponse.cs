/*
 * Updater answer that is itself an OptionSync, adding upgrade, version and silent fields.
 */
namespace SyncMLContract
{
  public class UpdaterResponse : OptionSync
  {
    public bool IsUpgradeable { get; set; }

    public string Version { get; set; }

    public bool IsSilent { get; set; }

    /// <summary>
    /// Returns this same instance, not a copy, so changes made through the result also change this
    /// response.
    /// </summary>
    public OptionSync GenerateSyncOption()
    {
      return this;
    }
  }
}
