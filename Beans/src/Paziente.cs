/*
 * Holds the full record of a patient: health-card data, blood group, privacy level, the holder it
 * belongs to, external identifiers, a contact person and free-text clinical and emergency notes,
 * on top of what PazienteBase already carries. Nearly every member is plain storage with no
 * checks. The only logic is ValueFromKey, which turns a text key into one field's value as a
 * string. It reads both the fields declared here and members inherited from PazienteBase, so a
 * caller can fill a keyed template or message from one patient object.
 */
using System;
using System.Collections.Generic;
using Beans.Interface;
using Beans.Beans;

namespace Beans
{
    /// <summary>
    /// Inherits the personal, address and health-authority members used by ValueFromKey from
    /// PazienteBase, and adds the card, clinical, privacy and holder data below.
    /// </summary>
    public class Paziente : PazienteBase, IPaziente
    {
        /// <summary>
        /// Holder data. ValueFromKey reads IDTitolare.IdEsa for the key id_titolare, so IDTitolare
        /// must be set before that key is requested.
        /// </summary>
        private IdMwUser idtitolare;
        private string cftitolare;
        private string crtitolare;
        /// <summary>
        /// The card strings start empty rather than null, so they can be concatenated or compared
        /// without a null check until a caller stores null in them. The expiry date starts null.
        /// </summary>
        private string codicetesserasanitaria = string.Empty;
        private DateTime? scadenzaTesseraSantiaria = null;
        private string identificativoIstituzioneTessera = string.Empty;
        private string identificativoPersonaleTessera = string.Empty;
        private string codiceNazioneTessera = string.Empty;
        /// <summary>
        /// Until it is set this holds the enum value whose integer is 0, and ValueFromKey reports
        /// it as that integer.
        /// </summary>
        private LivelloPrivacy livelloprivacy;
        private string gruppo_sanguigno;
        private string rh;
        /// <summary>
        /// Starts as an empty dictionary, so entries can be added right away. The setter accepts
        /// any replacement, including null.
        /// </summary>
        private Dictionary<string, string> identificativoEsterno = new Dictionary<string, string>();
        private IPazienteBase referente;
        private string noteEmergenza;
        private string flash;
        private string storiaClinica;
        private bool isDonatore;
        private bool isDonatoreOrgani;
        private string notaPrivacy;
        private string etnicita;
        private string servizioMilitare;
        #region PROPERTY
        public IdMwUser IDTitolare
        {
            get { return idtitolare; }
            set { idtitolare = value; }
        }

        public string CFTitolare
        {
            get { return cftitolare; }
            set { cftitolare = value; }
        }

        public string CodiceRegionaleTitolare
        {
            get { return crtitolare; }
            set { crtitolare = value; }
        }

        public string CodiceTesseraSanitaria
        {
            get { return codicetesserasanitaria; }
            set { codicetesserasanitaria = value; }
        }

        public string GruppoSanguigno
        {
            get { return gruppo_sanguigno; }
            set { gruppo_sanguigno = value; }
        }
        public string Rh
        {
            get { return rh; }
            set { rh = value; }
        }

        public Dictionary<string, string> IdentificativoEsterno
        {
            get { return identificativoEsterno; }
            set { identificativoEsterno = value; }
        }

        public IPazienteBase Referente
        {
            get { return referente; }
            set { referente = value; }
        }

        public string NoteEmergenza
        {
            get { return noteEmergenza; }
            set { noteEmergenza = value; }
        }

        public string Flash
        {
            get { return flash; }
            set { flash = value; }
        }

        public string StoriaClinica
        {
            get { return storiaClinica; }
            set { storiaClinica = value; }
        }

        public bool IsDonatore
        {
            get { return isDonatore; }
            set { isDonatore = value; }
        }

        public bool IsDonatoreOrgani
        {
            get { return isDonatoreOrgani; }
            set { isDonatoreOrgani = value; }
        }

        public string NotaPrivacy
        {
            get { return notaPrivacy; }
            set { notaPrivacy = value; }
        }

        public string Etnicita
        {
            get { return etnicita; }
            set { etnicita = value; }
        }

        public string ServizioMilitare
        {
            get { return servizioMilitare; }
            set { servizioMilitare = value; }
        }

        public DateTime? ScadenzaTesseraSantiaria
        {
            get { return scadenzaTesseraSantiaria; }
            set { scadenzaTesseraSantiaria = value; }
        }

        public string IdentificativoIstituzioneTessera
        {
            get { return identificativoIstituzioneTessera; }
            set { identificativoIstituzioneTessera = value; }
        }

        public string IdentificativoPersonaleTessera
        {
            get { return identificativoPersonaleTessera; }
            set { identificativoPersonaleTessera = value; }
        }

        public string CodiceNazioneTessera
        {
            get { return codiceNazioneTessera; }
            set { codiceNazioneTessera = value; }
        }

        public LivelloPrivacy LivelloPrivacy
        {
            set { livelloprivacy = value; }
            get { return livelloprivacy; }
        }
        #endregion
        private static string ConvertToHex(string asciiString)
        {
            string hex = "";
            try
            {
                foreach (char c in asciiString)
                {
                    int tmp = c;
                    hex += String.Format("{0:x2}", System.Convert.ToUInt32(tmp.ToString()));
                }
            }
            catch
            {
                return string.Empty;
            }
            return hex.ToUpper();
        }
        //restituisce il valore del campo a partire dalla chiave
        public string ValueFromKey(string key_name)
        {
            // Looks the key up with an exact, case-sensitive match against the cases below. Two
            // key styles are accepted: flat names such as nome, and backslash-separated paths such
            // as persona\nascita\comune. Each case copies one value, and dates are formatted as
            // text.
            string value = string.Empty;
            switch (key_name)
            {
                case "nome":
                    value = Nome;
                    break;
                case "cognome":
                    value = Cognome;
                    break;
                case "codice_fiscale":
                    value = CodiceFiscale;
                    break;
                case "data_nascita":
                    // Dates are written as yyyy-MM-dd whatever the current culture. A birth date
                    // of 7 March 1980 gives "1980-03-07"; a missing date leaves the result empty.
                    if (DataNascita.HasValue)
                    {
                        value = DataNascita.Value.ToString("yyyy-MM-dd");
                    }
                    break;
                case "privacy_autorizzazione":
                    // The privacy level is written as its integer value, not its name. The enum
                    // member with value 2 gives "2".
                    value = ((int)livelloprivacy).ToString();
                    break;
                case "id_titolare":
                    value = IDTitolare.IdEsa;
                    break;
                case "hex_id_paziente_mw":
                    if (IdMw != null)
                        value = IdMw.IdEsa;
                    break;
                case "sesso":
                    // Only Sesso.Maschio gives "M"; every other value of the enum gives "F".
                    value = this.Sesso == Sesso.Maschio ? "M" : "F";
                    break;
                case "domicilio_comune":
                    value = Domicilio.Comune.Nome;
                    break;
                case "domicilio_provincia":
                    value = Domicilio.Comune.Provincia;
                    break;
                case "domicilio_indirizzo":
                    // Street and number are joined with one space. Via "Roma" and Numero "5" give
                    // "Roma 5". A null Numero gives "Roma " with a trailing space, because
                    // concatenation treats null as empty.
                    value = Domicilio.Via + " " + Domicilio.Numero;
                    break;
                // In the C# literal each doubled backslash is one character, so the key that
                // matches here is persona\nascita\comune.
                case "persona\\nascita\\comune":
                    value = ComuneNascita;
                    break;
                case "persona\\nascita\\sigla_provincia":
                    value = ProvinciaNascita;
                    break;
                // These address keys read Domicilio, and most of them also read Domicilio.Comune,
                // so both objects must be present when these keys are requested.
                case "persona\\domicilio\\indirizzo\\via_piazza":
                    value = Domicilio.Via;
                    break;
                case "persona\\domicilio\\indirizzo\\numero_civico":
                    value = Domicilio.Numero;
                    break;
                case "persona\\domicilio\\indirizzo\\comune":
                    value = Domicilio.Comune.Nome;
                    break;
                case "persona\\domicilio\\indirizzo\\sigla_provincia":
                    value = Domicilio.Comune.Provincia;
                    break;
                case "persona\\domicilio\\indirizzo\\cap":
                    value = Domicilio.Comune.Cap;
                    break;
                case "persona\\residenza\\indirizzo\\via_piazza":
                    value = Residenza.Via;
                    break;
                case "persona\\residenza\\indirizzo\\numero_civico":
                    value = Residenza.Numero;
                    break;
                case "persona\\residenza\\indirizzo\\comune":
                    value = Residenza.Comune.Nome;
                    break;
                case "persona\\residenza\\indirizzo\\sigla_provincia":
                    value = Residenza.Comune.Provincia;
                    break;
                case "persona\\residenza\\indirizzo\\cap":
                    value = Residenza.Comune.Cap;
                    break;
                case "persona\\telefono\\numero_telefono":
                    value = Telefono;
                    break;
                // The two health-authority keys read Codice from Appartenenza and from Assistenza,
                // which are separate objects.
                case "asl_di_appartenenza\\asl\\codice_asl":
                    value = Appartenenza.Codice;
                    break;
                case "asl_di_assistenza\\asl\\codice_asl":
                    value = Assistenza.Codice;
                    break;
                case "gruppo_sanguigno":
                    value = gruppo_sanguigno;
                    break;
                // The blood group and Rh keys return the raw fields declared in this class, with
                // no formatting.
                case "attributi_paziente\\rh":
                    value = rh;
                    break;
                case "mmg_data_scelta":
                    if (MmgDataScelta.HasValue)
                    {
                        value = MmgDataScelta.Value.ToString("yyyy-MM-dd");
                    }
                    break;
                case "mmg_data_revoca":
                    if (MmgDataRevoca.HasValue)
                    {
                        value = MmgDataRevoca.Value.ToString("yyyy-MM-dd");
                    }
                    break;
            }

            // Any key that matches no case returns an empty string, never null, unless the matched
            // field itself held null.
            return value;
        }

    }
}
