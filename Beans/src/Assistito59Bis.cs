/*
 * Extends Paziente with birth and domicile municipality codes, a domicile address, lists of
 * Ricovero, PPIP and Visita, a PDTA and an error state. The Paziente constructor assigns the
 * listed inherited members from an existing patient and leaves the added members at their initial
 * values, so callers fill those afterwards. No method here reads or combines the extra data;
 * everything goes through the properties.
 */
using System;
using System.Collections.Generic;

namespace Beans
{
	/// <summary>
	/// Descrizione di riepilogo per Assistito59Bis.
	/// </summary>
	public class Assistito59Bis : Paziente
	{
        #region proprietà

        /// <summary>
        /// These codes are stored apart from the inherited CodiceCatastaleComuneNascita and
        /// CodiceComuneNascita; the Paziente constructor fills those but leaves these null.
        /// </summary>
        private string comunenascitacodicecatastale;
        private string comunenascitacodiceistat;
        private string comunedomiciliocodicecatastale;
        private string comunedomiciliocodiceistat;
        /// <summary>
        /// Kept separately from the inherited Domicilio, which the Paziente constructor assigns;
        /// this stays null until set.
        /// </summary>
        private string indirizzodomicilio;
        
        // inoltre
        List<Ricovero> ricoveri = new List<Ricovero>();
        /// <summary>
        /// The collections and the PDTA start as empty instances, so readers get non-null values
        /// until a setter replaces them, possibly with null.
        /// </summary>
        List<PPIP> ppips = new List<PPIP>();
        List<Visita> visite = new List<Visita>();
        PDTA pdta = new PDTA();

        /// <summary>
        /// Errore, tipoErrore and descErrore are set independently; nothing here keeps the flag in
        /// step with the type or description.
        /// </summary>
        private bool errore;
        private tipoErrore tipoErrore;

        private String descErrore;
        #endregion

        #region costruttori
        /// <summary>
        /// Leaves every member declared here at its initialiser: empty lists, a new PDTA, null
        /// strings and Errore false.
        /// </summary>
        public Assistito59Bis()
        {
        }

        /// <summary>
        /// Costruttore con assegnamento istanza paziente
        /// per bonifica CP
        /// </summary>
        public Assistito59Bis(Paziente p)
        {
            // p must not be null; each line assigns one inherited member, so a Paziente property
            // with no line here keeps its default on the new instance.
            this.IdMw = p.IdMw;
            this.Cognome = p.Cognome;
            this.Nome = p.Nome;
            this.DataNascita = p.DataNascita;
            this.CodiceFiscale = p.CodiceFiscale;
            this.ComuneNascita = p.ComuneNascita;
            this.ProvinciaNascita = p.ProvinciaNascita;
            this.CodiceComuneNascita = p.CodiceComuneNascita;
            this.CodiceCatastaleComuneNascita = p.CodiceCatastaleComuneNascita;
            this.Residenza = p.Residenza;
            this.Domicilio = p.Domicilio;
            this.Sesso = p.Sesso;
            this.Appartenenza = p.Appartenenza;
            this.Assistenza = p.Assistenza;
            this.CodiceSanitario = p.CodiceSanitario;
            this.Email = p.Email;
            this.Cellulare = p.Cellulare;
            this.Telefono = p.Telefono;
            this.Lingua = p.Lingua;
            // ErrorMessage is the inherited message and is unrelated to the Errore and DescErrore
            // members declared here.
            this.ErrorMessage = p.ErrorMessage;
            this.IsSSN = p.IsSSN;
            this.TipoConvenzione = p.TipoConvenzione;
            this.DettaglioConvenzione = p.DettaglioConvenzione;
            this.MmgDataScelta = p.MmgDataScelta;
            this.MmgDataRevoca = p.MmgDataRevoca;
            this.Titolo = p.Titolo;
            this.Istruzione = p.Istruzione;
            this.StatoCivile = p.StatoCivile;
            this.StatoRevoca = p.StatoRevoca;
            this.Decesso = p.Decesso;
            this.IDTitolare = p.IDTitolare;
            this.CFTitolare = p.CFTitolare;
            this.CodiceRegionaleTitolare = p.CodiceRegionaleTitolare;
            this.CodiceTesseraSanitaria = p.CodiceTesseraSanitaria;
            this.GruppoSanguigno = p.GruppoSanguigno;
            this.Rh = p.Rh;
            this.NoteEmergenza = p.NoteEmergenza;
            this.Flash = p.Flash;
            this.StoriaClinica = p.StoriaClinica;
            this.IsDonatore = p.IsDonatore;
            this.IsDonatoreOrgani = p.IsDonatoreOrgani;
            this.NotaPrivacy = p.NotaPrivacy;
            this.Etnicita = p.Etnicita;
            this.ServizioMilitare = p.ServizioMilitare;
            this.ScadenzaTesseraSantiaria = p.ScadenzaTesseraSantiaria;
            this.IdentificativoIstituzioneTessera = p.IdentificativoIstituzioneTessera;
            this.IdentificativoPersonaleTessera = p.IdentificativoPersonaleTessera;
            this.CodiceNazioneTessera = p.CodiceNazioneTessera;
            this.LivelloPrivacy = p.LivelloPrivacy;
            this.IdentificativoEsterno = p.IdentificativoEsterno;
        }

        #endregion

        #region properties

        /// <summary>
        /// Setters replace the whole list object rather than adding to the current one.
        /// </summary>
        public List<Ricovero> Ricoveri
        {
            get { return ricoveri; }
            set { ricoveri = value; }
        }

        public List<PPIP> Ppips
        {
            get { return ppips; }
            set { ppips = value; }
        }

        public List<Visita> Visite
        {
            get { return visite; }
            set { visite = value; }
        }

        public string ComuneNascitaCodiceCatastale
        {
            get { return comunenascitacodicecatastale; }
            set { comunenascitacodicecatastale = value; }
        }
        public string ComuneNascitaCodiceIstat
        {
            get { return comunenascitacodiceistat; }
            set { comunenascitacodiceistat = value; }
        }
        public string ComuneDomicilioCodiceCatastale
        {
            get { return comunedomiciliocodicecatastale; }
            set { comunedomiciliocodicecatastale = value; }
        }
        public string ComuneDomicilioCodiceIstat
        {
            get { return comunedomiciliocodiceistat; }
            set { comunedomiciliocodiceistat = value; }
        }

        public bool Errore
        {
            get { return errore; }
            set { errore = value; }
        }


        public tipoErrore TipoErrore
        {
            get { return this.tipoErrore; }
            set { this.tipoErrore = value; }
        }


        public String DescErrore
        {
            get { return descErrore; }
            set { descErrore = value; }
        }

        public string IndirizzoDomicilio
        {
            get { return indirizzodomicilio; }
            set { indirizzodomicilio = value; }
        }

        public PDTA PDTA
        {
            get { return pdta; }
            set { pdta = value; }
        }
        #endregion
	}
}
