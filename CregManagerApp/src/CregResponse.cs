/*
 * Builds the PRESCRIZIONI_RESPONSE XML text from a header and a list of services. The root holds
 * one headerRichiesta element followed by one prestazione element per service. Each element is
 * filled with fixed child elements through XmlUtils.AppendXmlChild.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;

namespace CregManagerApp
{
    public class CregResponse
    {

        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Dati identificativi della richiesta")]
        [Category("CREG")]
        [DisplayName("Richiesta")]
        public HeaderRequest HEADER_RICHIESTA
        {
            get;
            set;
        }

        [Browsable(true)]
        [ReadOnly(true)]
        [Description("Elenco deglle prestazioni per le quali è previsto una richiesta")]
        [Category("CREG")]
        [DisplayName("Elenco Prestazioni")]
        public List<Prestazione> PRESTAZIONI
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the document as a string that starts with an XML declaration naming utf-8 and
        /// standalone no. The declaration is only text and does not encode the returned string.
        /// HEADER_RICHIESTA and PRESTAZIONI must both be set, or a NullReferenceException is
        /// thrown.
        /// </summary>
        public String retrieveCreg_response()
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();


            System.Xml.XmlDeclaration declaration = doc.CreateXmlDeclaration("1.0", System.Text.Encoding.UTF8.WebName, "no");
            doc.AppendChild(declaration);

            System.Xml.XmlElement docRoot =  doc.CreateElement("", "PRESCRIZIONI_RESPONSE", "");
            doc.AppendChild(docRoot);

            System.Xml.XmlElement headerRichiesta = XmlUtils.AppendXmlChild(doc, docRoot, "headerRichiesta", "");
            
            // Receivers see the header children in this fixed order, whatever the header's values.
            XmlUtils.AppendXmlChild(doc, headerRichiesta, "ID_CLIENT", HEADER_RICHIESTA.ID_CLIENT);
            XmlUtils.AppendXmlChild(doc, headerRichiesta, "DATA_RICHIESTA", HEADER_RICHIESTA.DATA_RICHIESTA);
            XmlUtils.AppendXmlChild(doc, headerRichiesta, "ID_RICHIESTA", HEADER_RICHIESTA.ID_RICHIESTA);
            XmlUtils.AppendXmlChild(doc, headerRichiesta, "CODICE_MMM", HEADER_RICHIESTA.CODICE_MMM);
            XmlUtils.AppendXmlChild(doc, headerRichiesta, "CODICE_FISCALE_MMG", HEADER_RICHIESTA.CODICE_FISCALE_MMG);

            System.Xml.XmlElement prestazione = null;


            // Services are siblings of headerRichiesta directly under the root; an empty list
            // yields a response with only the header.
            foreach (Prestazione item in this.PRESTAZIONI)
            {

                prestazione = XmlUtils.AppendXmlChild(doc, docRoot, "prestazione", "");
                // Of these fields, only RIF_CM_PRESTAZIONE is filled by CregRequest parsing; the
                // other six are not set there.
                XmlUtils.AppendXmlChild(doc, prestazione, "RIF_CM_PRESTAZIONE", item.RIF_CM_PRESTAZIONE);
                XmlUtils.AppendXmlChild(doc, prestazione, "DATA_RICETTA", item.DATA_RICETTA);
                XmlUtils.AppendXmlChild(doc, prestazione, "QUESITO_DIAGNOSTICO", item.QUESITO_DIAGNOSTICO);
                XmlUtils.AppendXmlChild(doc, prestazione, "IUP", item.IUP);
                XmlUtils.AppendXmlChild(doc, prestazione, "RUR", item.RUR);
                XmlUtils.AppendXmlChild(doc, prestazione, "CODICE_ESENZIONE", item.CODICE_ESENZIONE);
                XmlUtils.AppendXmlChild(doc, prestazione, "PRIORITA", item.PRIORITA);
            }

            return doc.InnerXml;
        }



    }
}
