/*
 * Lists the three commands a sync method can perform: delete, get, put.
 */
namespace SyncMLContract {
  public enum MethodCommand
  {
    DELETE,
    GET,
    PUT,
  }
}
