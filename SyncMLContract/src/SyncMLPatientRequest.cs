/*
 * Base request naming one patient by id; the get and put variants extend it.
 */
namespace SyncMLContract
{
    public class SyncMLPatientRequest : SyncMLBaseRequest
    {
        public string PatientId { get; set; }
    }
    
}
