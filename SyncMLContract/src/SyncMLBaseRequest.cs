/*
 * Base for sync requests: a SyncML header plus connection parameters held as a JSON string.
 */
namespace SyncMLContract
{
    public class SyncMLBaseRequest
    {
        public SyncMLHdr Header { get; set; }

        public string JsonConnectionParameters { get; set; }
    }
}
