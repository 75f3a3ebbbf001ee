/*
 * Result of submitting one prescription: the prescription text, an acceptance time, a protocol
 * string and any errors returned as ErroreEsito items.
 */
using System;
using System.Collections.Generic;

namespace Beans
{
    public class EsitoRicetta
    {
        /// <summary>
        /// The list is created empty, so Errori can be enumerated or added to without a null check
        /// unless a caller assigns null.
        /// </summary>
        private List<ErroreEsito> errori
            = new List<ErroreEsito>();

        public List<ErroreEsito> Errori
        {
            get { return errori; }
            set { errori = value; }
        }

        private string ricetta;

        public string Ricetta
        {
            get { return ricetta; }
            set { ricetta = value; }
        }

        /// <summary>
        /// The field is not nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        private DateTime dataaccoglienza;

        public DateTime DataAccoglienza
        {
            get { return dataaccoglienza; }
            set { dataaccoglienza = value; }
        }

        private string protocollosac;

        public string ProtocolloSac
        {
            get { return protocollosac; }
            set { protocollosac = value; }
        }

    }
}
