/*
 * Request header fields, read from the headerRichiesta XML element by CregRequest and written back
 * into it by CregResponse. The attributes show each field as a read-only entry under one category
 * in a property grid. The type converter lets the header expand there as a nested object.
 */
using log4net;
using System.ComponentModel;


namespace CregManagerApp
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class HeaderRequest
    {
        
        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Id Client")]
        [Category("Intestazione")]
        [DisplayName("ID CLIENT")]
        public string ID_CLIENT { get; set; }

        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Data della richiesta")]
        [Category("Intestazione")]
        [DisplayName("DATA RICHIESTA")]
        public string DATA_RICHIESTA { get; set; }

        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Id della richiesta")]
        [Category("Intestazione")]
        [DisplayName("ID RICHIESTA")]
        public string ID_RICHIESTA { get; set; }

        /// <summary>
        /// Named like the CODICE_MMM element used in both XML directions.
        /// </summary>
        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Codice regionale del Medico")]
        [Category("Intestazione")]
        [DisplayName("CODICE MEDICO")]
        public string CODICE_MMM { get; set; }

        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Codice Fiscale del Medico")]
        [Category("Intestazione")]
        [DisplayName("COODICE FISCALE MEDICO")]
        public string CODICE_FISCALE_MMG { get; set; }




        
    }
}
