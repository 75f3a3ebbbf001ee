/*
 * One requested service, shared by request parsing, database storage and the response. Parsing
 * fills ID_RICHIESTA, CODICE_FISCALE, COD_PREST_REG, DATA_PREVISTA, RIF_CM_PRESTAZIONE and
 * RIF_PAI, and sets OUT to 0. The response writes RIF_CM_PRESTAZIONE plus six prescription fields
 * that parsing leaves unset. The attributes show every property read-only under one category in a
 * property grid.
 */
using log4net;
using System.ComponentModel;

namespace CregManagerApp
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Prestazione
    {
        /// <summary>
        /// Copied from the request header, not read from the service's own element.
        /// </summary>
        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Riferimento alla prestazione cm")]
        [Category("Prestazione")]
        [DisplayName("ID RICHIESTA CM")]
        public string ID_RICHIESTA { get; set; }

        /// <summary>
        /// Set from the owning patient after that patient's whole element is read, so the order of
        /// elements inside the patient does not matter.
        /// </summary>
        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Riferimento al codice Fiscale dell'assistito")]
        [Category("Prestazione")]
        [DisplayName("CODICE FISCALE")]
        public string CODICE_FISCALE { get; set; }

        /// <summary>
        /// Used with ID_RICHIESTA as the key in CregManager.GetPrestazione, and written back in
        /// each response prestazione element.
        /// </summary>
        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Riferimento Creg Manager della prestazione")]
        [Category("Prestazione")]
        [DisplayName("RIFERIMENTO CM")]
        public string RIF_CM_PRESTAZIONE { get; set; }

        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Riferimento Sylenor della prestazione")]
        [Category("Prestazione")]
        [DisplayName("RIFERIMENTO MW")]
        public string RIF_MW { get; set; }

        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Riferimento al PAI autorizzato")]
        [Category("Prestazione")]
        [DisplayName("RIFERIMENTO PAI")]
        public string RIF_PAI { get; set; }

        /// <summary>
        /// Compared exactly with CatalogoItem.CD_PRESTAZIONE_SISS during import; a service is
        /// stored only when an unexpired catalog entry has the same code.
        /// </summary>
        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Riferimento al codice regionale della prestazione")]
        [Category("Prestazione")]
        [DisplayName("RIFERIMENTO CATALOGO")]
        public string COD_PREST_REG { get; set; }

        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Riferimento al codice del problema a cui è associata la prestazione")]
        [Category("Prestazione")]
        [DisplayName("CODICE PROBLEMA")]
        public string COD_PROBLEMA { get; set; }

        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Data prevista della prestazione")]
        [Category("Prestazione")]
        [DisplayName("DATA PREVISTA")]
        public string DATA_PREVISTA { get; set; }

        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Data della prestazione")]
        [Category("Prestazione")]
        [DisplayName("DATA RICETTA")]
        public string DATA_RICETTA { get; set; }

        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Testo del quesito diagnostico")]
        [Category("Prestazione")]
        [DisplayName("QUESITO DIAGNOSTICO")]
        public string QUESITO_DIAGNOSTICO { get; set; }

        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Iup")]
        [Category("Prestazione")]
        [DisplayName("IUP")]
        public string IUP { get; set; }

        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Numero di ricetta elettronica")]
        [Category("Prestazione")]
        [DisplayName("NRE")]
        public string RUR { get; set; }

       
        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Codice esenzione")]
        [Category("Prestazione")]
        [DisplayName("CODICE ESENZIONE")]
        public string CODICE_ESENZIONE { get; set; }

        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Priorità della prestazione")]
        [Category("Prestazione")]
        [DisplayName("PRIORITA")]
        public string PRIORITA { get; set; }

        /// <summary>
        /// An int rather than a string; request parsing sets it to 0.
        /// </summary>
        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Priorità della prestazione")]
        [Category("Prestazione")]
        [DisplayName("OUT")]
        public int OUT { get; set; }

        


    }
}
