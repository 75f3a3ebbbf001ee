/*
 * SyncML message header: DTD and protocol versions, a target and a source, a credential, and a
 * session id.
 */
namespace SyncMLContract
{
    public class SyncMLHdr
    {
        public string VerDTD { get; set; }

        public string VerProt { get; set; }

        public string Target { get; set; }

        public string Source { get; set; }

        public SyncMLHCred Credential { get; set; }

        public string SessionID { get; set; }
    }
}
