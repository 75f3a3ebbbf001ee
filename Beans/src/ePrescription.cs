/*
 * An immutable record of a patient id, date, prescription id and IdMwUser, fixed at construction.
 */
using System.Xml.Serialization;
using Beans.Interface;

namespace Beans
{
    public class ePrescription
    {
        private string _id_paziente;
        public string IdPaziente { get { return _id_paziente; } }

        private string _data;
        public string Data { get { return _data; } }

        private string _id_prescription;
        public string IdPrescription { get { return _id_prescription; } }

        private IdMwUser _id_user;
        public IdMwUser IdUser { get { return _id_user; } }


        /// <summary>
        /// This is the only place the fields are written. Arguments are stored as given, with no
        /// null or format check, and the properties have no setters.
        /// </summary>
        public ePrescription(string vIdPaziente, string vData, string vIdPrescription, IdMwUser vIdUser)
        {
            _id_paziente = vIdPaziente;

            _data = vData;

            _id_prescription = vIdPrescription;

            _id_user = vIdUser;
        }
    }
}
