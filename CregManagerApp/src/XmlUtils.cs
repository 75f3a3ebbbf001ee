using System.Xml;

namespace CregManagerApp
{
    public class XmlUtils
    {
        public static System.Xml.XmlElement AppendXmlChild(System.Xml.XmlDocument xDoc, System.Xml.XmlElement xElemUp, string element_name, string value)
        {
            System.Xml.XmlElement xElem = xDoc.CreateElement(element_name);
            xElem.InnerText = value;
            xElemUp.AppendChild(xElem);
            return xElem;
       
        }

        public static System.Xml.XmlElement AppendXmlChild(System.Xml.XmlDocument xDoc, System.Xml.XmlElement xElemUp, string element_name, string value, string attribute_name, string attribute_value)
        {
            System.Xml.XmlElement xElem = xDoc.CreateElement(element_name);
            xElem.InnerText = value;
            xElem.SetAttribute(attribute_name, attribute_value);
            if (xElemUp == null) xDoc.AppendChild(xElem);
            else xElemUp.AppendChild(xElem);
            return xElem;
        }


        /// <summary>
        /// Ricerca l'elemento per tag name ed attributo (ultimo che trova)
        /// es. trova l'elemento con tag name "Service" e che abbia come primo
        /// attributo "CSP2NP"
        /// </summary>
        /// <param name="xDoc"></param>
        /// <param name="tag_name"></param>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public static System.Xml.XmlElement FindElementByTag_Attribute(System.Xml.XmlDocument xDoc, string tag_name, string attribute)
        {
            System.Xml.XmlElement xElemReturned = null;

            XmlNodeList xNodeLst = xDoc.GetElementsByTagName(tag_name);

            for (int index = 0; index < xNodeLst.Count; index++)
            {
                if (xNodeLst[index].Attributes.Count > 0 && xNodeLst[index].Attributes[0].Value == attribute)
                {
                    xElemReturned = (XmlElement)xNodeLst[index];
                }
            }
            return xElemReturned;
        }

        /// <summary>
        ///  Ricerca l'elemento per tag name (primo che trova)
        /// es. trova il primo elemento con tag name "Service"
        /// </summary>
        /// <param name="xDoc"></param>
        /// <param name="tag_name"></param>
        /// <returns></returns>
        public static System.Xml.XmlElement FindElementByTag_Attribute(System.Xml.XmlDocument xDoc, string tag_name)
        {
            System.Xml.XmlElement xElemReturned = null;

            XmlNodeList xNodeLst = xDoc.GetElementsByTagName(tag_name);

            if (xNodeLst.Count > 0) xElemReturned = (XmlElement)xNodeLst[0];            

            return xElemReturned;
        }
    }
}
