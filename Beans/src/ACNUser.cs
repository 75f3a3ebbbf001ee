/*
 * Wraps an IUser as a User: the constructor assigns its identity, contact and affiliation members
 * one by one. The class then adds licence flags, an entry flag and two send counters, none of
 * which is derived from the source user.
 */
namespace Beans
{
    public class ACNUser : User
    {
        /// <summary>
        /// The three licence flags are independent; no code here keeps them consistent with each
        /// other or with PuoEntrare.
        /// </summary>
        private bool halicenza;
        private bool halicenza_solo_inps;
        private bool halicenza_solo_mef;

        private bool puoentrare;
        private int progressivoinviocertmalattia;
        private int progressivoinviocertinvalidita;

        /// <summary>
        /// mwUser must not be null, since the first assignment dereferences it; members not listed
        /// here, including the flags and counters, keep their defaults of false and 0.
        /// </summary>
        public ACNUser(IUser mwUser)
        {
            Password = mwUser.Password;
            Username = mwUser.Username;
            IdMw = mwUser.IdMw;
            Cognome = mwUser.Cognome;
            Nome = mwUser.Nome;
            Tipo = mwUser.Tipo;
            Contratto = mwUser.Contratto;
            SonoOspite = mwUser.SonoOspite;
            CodiceStrutturaSanitaria = mwUser.CodiceStrutturaSanitaria;
            CodiceRegionale = mwUser.CodiceRegionale;
            CodiceRegione = mwUser.CodiceRegione;
            CodiceFiscale = mwUser.CodiceFiscale;
            CodiceAsl = mwUser.CodiceAsl;
            CodiceDistretto = mwUser.CodiceDistretto;
            TitolariAssociati = mwUser.TitolariAssociati;
            Email = mwUser.Email;
            IsSostitutoCensitoAsl = mwUser.IsSostitutoCensitoAsl;
        }

        public bool HaLicenza
        {
            get { return halicenza; }
            set { halicenza = value; }
        }

        public bool HaLicenza_solo_inps
        {
            get { return halicenza_solo_inps; }
            set { halicenza_solo_inps = value; }
        }
        public bool HaLicenza_solo_mef
        {
            get { return halicenza_solo_mef; }
            set { halicenza_solo_mef = value; }
        }
        public bool PuoEntrare
        {
            get { return puoentrare; }
            set { puoentrare = value; }
        }

        /// <summary>
        /// Plain stored counter with no range check; any increment or reset is left to the caller.
        /// </summary>
        public int ProgressivoInvioCertMalattia
        {
            get
            {
                return progressivoinviocertmalattia;
            }
            set
            {
                progressivoinviocertmalattia = value;
            }
        }
        public int ProgressivoInvioCertInvalidita
        {
            get
            {
                return progressivoinviocertinvalidita;
            }
            set
            {
                progressivoinviocertinvalidita = value;
            }
        }


    }
}
