/*
 * A flat record that combines a prescription's identifiers, type, date, status, error code and
 * item details with the patient's name, tax code and contact data. Every field is an
 * auto-implemented string property.
 */
namespace Beans
{
    public class Prescription
    {
        public string Id { get; set; }

        public string PrescriptionId { get; set; }

        public string PatientId { get; set; }

        public string Tipo { get; set; }

        /// <summary>
        /// Data and Quantita are strings like every other property here, so dates and quantities
        /// must be parsed by the caller. All properties start null.
        /// </summary>
        public string Data { get; set; }

        public string Status { get; set; }

        public string ErrorCode { get; set; }

        public string Descrizione { get; set; }

        public string Quantita { get; set; }

        public string Nota { get; set; }

        public string Esenzione { get; set; }

        public string Cognome { get; set; }

        public string Nome { get; set; }

        public string CodiceFiscale { get; set; }

        public string Email { get; set; }

        public string Indirizzo { get; set; }

        public string Comune { get; set; }

        public string Cap { get; set; }

        public string Provincia { get; set; }

        public string Telefono { get; set; }

        public string Cellulare { get; set; }

    }
}
