/*
 * Record pairing a description, an opening date and a SOVPType with a problem code and the patient
 * and doctor ids.
 */
using System;
using Beans.Interface;

namespace Beans
{
    public class SOVP
    {
        public string Descrizione { get; set; }
        public DateTime? DataOpen { get; set; }
        public SOVPType Tipo { get; set; }
        public string CodiceProblema { get; set; }
        public IIdUser IdPazienteMw { get; set; }
        public IIdUser IdMedico { get; set; }
    }
}
