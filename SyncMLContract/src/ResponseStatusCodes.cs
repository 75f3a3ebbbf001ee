/*
 * Holds integer response status constants: 101 means in progress, 200 through 206 are success
 * variants, and 500 means failure.
 */
namespace SyncMLContract {
  public class ResponseStatusCodes
  {
    public const int IN_PROGRESS = 101;
    public const int OK = 200;
    public const int ITEM_ADDED = 201;
    public const int ACCEPTED_FOR_PROCESSING = 202;
    public const int NON_AUTHORITATIVE_RESPONSE = 203;
    public const int NO_CONTENT = 204;
    public const int RESET_CONTENT = 205;
    public const int PARTIAL_CONTENT = 206;
    public const int FAILED = 500;
  }
}
