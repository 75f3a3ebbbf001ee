/*
 * Holds one doctor's account and practice data. It covers login and credential strings, identity
 * and regional codes, the prescription stamp, linked holders, the current substitute, default
 * printers for each kind of print, and contact details. Every member is plain get/set storage with
 * no validation. The only behaviour is ToString, which gives a display name. One instance serves
 * both IUser and IPdsUser, so a change made through either interface shows through the other.
 */
using System.Collections.Generic;
using Beans.Interface;
using Beans;

namespace Beans
{
    /// <summary>
    /// Both interfaces share this single set of fields.
    /// </summary>
    public class User : IUser, IPdsUser
    {
        string username;
        /// <summary>
        /// Identificativo del medico usato nelle funzioni PDS.
        /// Può coincidere con l'username e il codice regionale ma non deve forzatamente essere in questa forma.
        /// </summary>
        IdMwUser idMw;
        string cognome;
        string nome;
        TipoUtente tipo;
        TipoContratto contratto;
        bool sonoOspite;
        string codiceStrutturaSanitaria;
        string codiceRegionale;
        string codiceRegione;
        string codiceFiscale;
        string partitaIva;
        string codiceAsl;
        string codiceDistretto;
        string password;
        string email;
        Timbro timbro;
        /// <summary>
        /// Starts as an empty list, so codes can be added at once. The setter can swap in another
        /// list or null.
        /// </summary>
        IList<string> titolariAssociati = new List<string>();
        string rrsnetUsername;
        string rrsnetPassword;
        IdMwUser _sostitutoAttualeIdMw;
        /// <summary>
        /// Stored as an int, with no range check and no conversion.
        /// </summary>
        int _stampaDiretta;
        /// <summary>
        /// One printer name per print kind: default, without SSN, demat and demat coll. Each starts
        /// null and is kept as given.
        /// </summary>
        string _defaultPrinter;
        string _defaultPrinterNoSSN;
        string _defaultPrinterDemat;
        string _defaultPrinterDematColl;
        Indirizzo domicilio;
        string telefono;
        string cellulare;
        string qualifica;
        string codiceEsterno;
        bool _isSostitutoCensitoAsl;

        public string RrsnetUsername
        {
            get { return rrsnetUsername; }
            set { rrsnetUsername = value; }
        }

        public string RrsnetPassword
        {
            get { return rrsnetPassword; }
            set { rrsnetPassword = value; }
        }
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public string Username
        {
            get { return username; }
            set { username = value; }
        }

        public IdMwUser IdMw
        {
            get { return idMw; }
            set { idMw = value; }
        }

        public string Cognome
        {
            get { return cognome; }
            set { cognome = value; }
        }

        public string Nome
        {
            get { return nome; }
            set { nome = value; }
        }

        public TipoUtente Tipo
        {
            get { return tipo; }
            set { tipo = value; }
        }

        public TipoContratto Contratto
        {
            get { return contratto; }
            set { contratto = value; }
        }

        public bool SonoOspite
        {
            get { return sonoOspite; }
            set { sonoOspite = value; }
        }

        public string CodiceStrutturaSanitaria
        {
            get { return codiceStrutturaSanitaria; }
            set { codiceStrutturaSanitaria = value; }
        }

        public string CodiceRegionale
        {
            get { return codiceRegionale; }
            set { codiceRegionale = value; }
        }

        public string CodiceRegione
        {
            get { return codiceRegione; }
            set { codiceRegione = value; }
        }

        public string CodiceFiscale
        {
            get { return codiceFiscale; }
            set { codiceFiscale = value; }
        }
        public string PartitaIva
        {
            get { return partitaIva; }
            set { partitaIva = value; }
        }

        public string CodiceAsl
        {
            get { return codiceAsl; }
            set { codiceAsl = value; }
        }

        public string CodiceDistretto
        {
            get { return codiceDistretto; }
            set { codiceDistretto = value; }
        }

        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        public Timbro TimbroRicetta
        {
            get { return timbro; }
            set { timbro = value; }
        }

        public IList<string> TitolariAssociati
        {
            get { return titolariAssociati; }
            set { titolariAssociati = value; }
        }

        /// <summary>
        /// Holds the substitute's identifier separately from the flag below; nothing here keeps the
        /// two in step.
        /// </summary>
        public IdMwUser SostitutoAttualeIdMw
        {
            get { return _sostitutoAttualeIdMw; }
            set { _sostitutoAttualeIdMw = value; }
        }

        public int StampaDiretta
        {
            set { _stampaDiretta = value; }
            get { return _stampaDiretta; }
        }

        public string DefaultPrinter
        {
            set { _defaultPrinter = value; }
            get { return _defaultPrinter; }
        }
        public string DefaultPrinterNoSSN
        {
            set { _defaultPrinterNoSSN = value; }
            get { return _defaultPrinterNoSSN; }
        }
        public string DefaultPrinterDemat
        {
            set { _defaultPrinterDemat = value; }
            get { return _defaultPrinterDemat; }
        }
        public string DefaultPrinterDematColl
        {
            set { _defaultPrinterDematColl = value; }
            get { return _defaultPrinterDematColl; }
        }
        public bool IsSostitutoCensitoAsl
        {
            get { return _isSostitutoCensitoAsl; }
            set { _isSostitutoCensitoAsl = value; }
        }

        public Indirizzo Domicilio
        {
            get { return domicilio; }
            set { domicilio = value; }
        }
        public string Telefono
        {
            get { return telefono; }
            set { telefono = value; }
        }
        public string Cellulare
        {
            get { return cellulare; }
            set { cellulare = value; }
        }
        public string Qualifica
        {
            get { return qualifica; }
            set { qualifica = value; }
        }
        public string CodiceEsterno
        {
            get { return codiceEsterno; }
            set { codiceEsterno = value; }
        }

        /// <summary>
        /// Gives the surname, a space, then the name. A Cognome of "X" and a Nome of "Y" give "X
        /// Y". A null part counts as empty, so a missing Nome leaves "X " with a trailing space.
        /// </summary>
        public override string ToString()
        {
            return this.Cognome + " " + this.Nome;
        }
    }
}
