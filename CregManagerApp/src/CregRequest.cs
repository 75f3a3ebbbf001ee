/*
 * Parses a PRESCRIZIONI_REQUEST XML document into a header and a list of patients, each carrying
 * its requested services. Header and service fields are read by fixed element paths, and missing
 * ones become empty strings. Patient fields are matched to AnagraficaAssistito properties by
 * element name through reflection. The result feeds CregManager.SetCregRequest.
 */
using System.Collections.Generic;
using System.Reflection;
using log4net;
using System.Xml;
using System.ComponentModel;

namespace CregManagerApp
{
    public class CregRequest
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
        [Description("Elenco degli assistiti per i quali è previsto una richiesta")]
        [Category("CREG")]
        [DisplayName("Elenco Assisstiti")]
        public List<AnagraficaAssistito> ANAGRAFICA_ASSISTITI
        {
            get;
            set;
        }







        /// <summary>
        /// The input must be well-formed XML text, or LoadXml throws. A missing header yields a
        /// header of empty strings. A missing patient section yields an empty list, never null.
        /// </summary>
        public static CregRequest Deserialize(string Xml)
        {
           

            XmlDocument xDoc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the input are not
            // fetched.
            xDoc.XmlResolver = null;
            xDoc.LoadXml(Xml);

            CregRequest cregRequest = new CregRequest();
            XmlNode headerCregRequest = xDoc.SelectSingleNode("//PRESCRIZIONI_REQUEST/headerRichiesta");
            HeaderRequest headerRichiesta = new HeaderRequest();
            headerRichiesta.DATA_RICHIESTA = getValueFromNode(xDoc, "//PRESCRIZIONI_REQUEST/headerRichiesta/DATA_RICHIESTA");
            headerRichiesta.ID_CLIENT = getValueFromNode(xDoc, "//PRESCRIZIONI_REQUEST/headerRichiesta/ID_CLIENT");
            headerRichiesta.ID_RICHIESTA = getValueFromNode(xDoc, "//PRESCRIZIONI_REQUEST/headerRichiesta/ID_RICHIESTA");
            headerRichiesta.CODICE_FISCALE_MMG = getValueFromNode(xDoc, "//PRESCRIZIONI_REQUEST/headerRichiesta/CODICE_FISCALE_MMG");
            headerRichiesta.CODICE_MMM= getValueFromNode(xDoc, "//PRESCRIZIONI_REQUEST/headerRichiesta/CODICE_MMM");

            cregRequest.HEADER_RICHIESTA = headerRichiesta;


            // Decodes only anagraficaAssistito elements that sit directly under a
            // PRESCRIZIONI_REQUEST element anywhere in the document.
            XmlNodeList anagraficaAssistitoNodo = xDoc.SelectNodes("//PRESCRIZIONI_REQUEST/anagraficaAssistito");
            List<AnagraficaAssistito> anagraficaAssistitoList = new List<AnagraficaAssistito>();

            foreach (XmlNode nodo in anagraficaAssistitoNodo)
            {
                // The request id is copied down so every patient and service can be stored under
                // it.
                AnagraficaAssistito anaAssistito = DecodeAnagrafichaAssistito(nodo, headerRichiesta.ID_RICHIESTA);
                anagraficaAssistitoList.Add(anaAssistito);
            }

            cregRequest.ANAGRAFICA_ASSISTITI = anagraficaAssistitoList;



            return cregRequest;
        }

        /// <summary>
        /// Walks the patient's direct children in order. Each prestazione element becomes a
        /// service. Any other node whose name equals a property, such as NOME, sets that property
        /// to its text, and a repeated element leaves the last value. Names with no matching
        /// property, and text or comment nodes, make the reflection call throw and are ignored. An
        /// element named PRESTAZIONI is ignored the same way, because a string cannot be assigned
        /// to a list.
        /// </summary>
        private static AnagraficaAssistito DecodeAnagrafichaAssistito(XmlNode nodo, string id_richiesta)
        {
            AnagraficaAssistito anagraficaAssistito = new AnagraficaAssistito();
            anagraficaAssistito.ID_RICHIESTA = id_richiesta;

            List<Prestazione> prestazioni = new List<Prestazione>();

            foreach (XmlNode subNodo in nodo)
            {

                if (subNodo.Name == "prestazione")
                {
                    // CODICE_FISCALE may still be null here when that element comes after the
                    // services; the loop after this one overwrites it.
                    Prestazione prestazione = DecodePrestazione(subNodo, id_richiesta, anagraficaAssistito.CODICE_FISCALE);
                    prestazioni.Add(prestazione);

                }
                else
                {
                    try
                    {
                        //Se non la trova la lascia vuota 
                        //Per poter ricevere solo le informazioni necessarie
                        anagraficaAssistito.GetType().GetProperty(subNodo.Name).SetValue(anagraficaAssistito,subNodo.InnerText,null);                                           
                    }
                    catch { }
                }
            }
            //Il codice fiscale può seguire le prestazioni
            foreach (Prestazione prestazione in prestazioni)
                prestazione.CODICE_FISCALE = anagraficaAssistito.CODICE_FISCALE;
            // Never null, possibly empty.
            anagraficaAssistito.PRESTAZIONI = prestazioni;

            return anagraficaAssistito;
        }

        /// <summary>
        /// Child element names are relative paths, so only direct children of this service node are
        /// read; OUT always starts at 0.
        /// </summary>
        private static Prestazione DecodePrestazione(XmlNode subNodo, string id_richiesta,string codice_fiscale)
        {
            Prestazione prestazione = new Prestazione();
            prestazione.ID_RICHIESTA = id_richiesta;
            prestazione.CODICE_FISCALE = codice_fiscale; 
            prestazione.COD_PREST_REG = getValueFromNode(subNodo, "COD_PREST_REG");
            prestazione.DATA_PREVISTA = getValueFromNode(subNodo, "DATA_PREVISTA");
            prestazione.RIF_CM_PRESTAZIONE = getValueFromNode(subNodo, "RIF_CM_PRESTAZIONE");
            prestazione.RIF_PAI = getValueFromNode(subNodo, "RIF_PAI");
            prestazione.OUT = 0;
            return prestazione;
        }


        /// <summary>
        /// Returns the first match's text, or an empty string when nothing matches, so callers
        /// never get null. A path starting with // searches the whole document even when called on
        /// a node.
        /// </summary>
        private static string getValueFromNode(XmlNode doc, string nodePath)
        {
            XmlNode nodo;
            nodo = doc.SelectSingleNode(nodePath);
            if (nodo != null) 
            {
                return nodo.InnerText;
            }

            return string.Empty;
        }

    }
}
