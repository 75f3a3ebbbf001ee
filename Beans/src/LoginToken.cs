/*
 * Holds the result of a login together with the user's profile details as independent
 * auto-properties with no logic. Autenticato starts false and every string starts null, so any
 * field the login did not fill must be null-checked.
 */
using System;

namespace Beans
{
    public class LoginToken
    {
        public bool Autenticato { get; set; }
        public string Info { get; set; }
        public String Password { get; set; }
        public String Username { get; set; }
        public String IdEsaMw { get; set; }
        //Informazioni
        public String Cognome { get; set; }
        public String Nome { get; set; }
        public String Ruolo { get; set; }
        //scheda_anagrafica
        public String CodiceRegionale { get; set; }
        public String CodiceRegione { get; set; }
        public String CodiceFiscale { get; set; }
        public String CodiceAsl { get; set; }
        public String CodiceDistretto { get; set; }

        public String Email { get; set; }
        public String Telefono { get; set; }
        public String Cellulare { get; set; }

        public String Indirizzo { get; set; }
        public String Comune { get; set; }
        public String Cap { get; set; }
        public String Provincia { get; set; }
    }
}
