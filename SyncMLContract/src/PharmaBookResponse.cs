/*
 * Exposes the inherited MustTruncate flag as "full": IsFull reads it and SetFull writes it.
 */
namespace SyncMLContract {
  public class PharmaBookResponse : UpdaterResponse
  {
    public bool IsFull()
    {
      return this.MustTruncate;
    }

    public void SetFull(bool isFull)
    {
      this.MustTruncate = isFull;
    }
  }
}
