/*
 * Holds one user's identity as an IIdUser, together with the CodiceFiscale, Abilitazione,
 * AttivazioneSylenor and AttivazioneRRSNet strings. The class has no logic.
 */
using System;
using Beans.Interface;

namespace Beans
{
    public class UtenzaSylenor
    {
        /// <summary>
        /// UserMw starts null while every string starts empty, so only the identity needs a null
        /// check before use.
        /// </summary>
        IIdUser userMw = null;
        String codiceFiscale = String.Empty;
        String abilitazione = String.Empty;
        String attivazioneSylenor = String.Empty;
        String attivazioneRRSNet = String.Empty;

        public IIdUser UserMw
        {
            get { return this.userMw; }
            set { this.userMw = value; }
        }

        public String CodiceFiscale
        {
            get { return this.codiceFiscale; }
            set { this.codiceFiscale = value; }
        }

        public String Abilitazione
        {
            get { return this.abilitazione; }
            set { this.abilitazione = value; }
        }

        public String AttivazioneSylenor
        {
            get { return this.attivazioneSylenor; }
            set { this.attivazioneSylenor = value; }
        }

        public String AttivazioneRRSNet
        {
            get { return this.attivazioneRRSNet; }
            set { this.attivazioneRRSNet = value; }
        }
    }
}
