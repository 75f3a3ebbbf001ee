/*
 * Holds one health-authority entry: its code, region code, province and district. IsValid reports
 * whether any of the four has been filled.
 */
using System;
using Beans.Interface;

namespace Beans.Beans
{
    public class Asl : IAsl
    {
        private String codice;
        private String codiceRegione;
        private String provincia;
        private String distretto;

        public string Codice
        {
            get { return codice; }
            set { codice = value; }
        }

        public string CodiceRegione
        {
            get { return codiceRegione; }
            set { codiceRegione = value; }
        }

        public string Provincia
        {
            get { return provincia; }
            set { provincia = value; }
        }

        public string Distretto
        {
            get { return distretto; }
            set { distretto = value; }
        }

        /// <summary>
        /// Returns false only when all four strings are null or empty. A single non-empty field is
        /// enough for true; for example, only Provincia set gives true.
        /// </summary>
        public bool IsValid()
        {
            return (string.IsNullOrEmpty(distretto) && string.IsNullOrEmpty(codice) && string.IsNullOrEmpty(provincia) && string.IsNullOrEmpty(codiceRegione)) ? false : true;
        }
    }
}
