/*
 * Holds one patient's registry data for a request. CregRequest.Deserialize fills it by matching
 * XML element names to these properties, and the patient's services go in PRESTAZIONI.
 */
using System.Collections.Generic;
using log4net;
using System.ComponentModel;

namespace CregManagerApp
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class AnagraficaAssistito
    {

        public string ID_RICHIESTA { get; set; }
        public string NOME { get; set; }
        public string COGNOME { get; set; }
        public string CODICE_FISCALE { get; set; }
        public string DATA_NASCITA { get; set; }
        public string COMUNE_NASCITA { get; set; }
        public string SESSO { get; set; }
        public List<Prestazione> PRESTAZIONI { get; set; }

    }
}
