/*
 * Sync reply: an int status, a string data payload and a list of alert strings.
 */
using System.Collections.Generic;

namespace SyncMLContract {
  public class SyncMLResponse
  {
    public int Status { get; set; }

    public string Data { get; set; }

    public List<string> Alerts { get; set; }
  }
}
