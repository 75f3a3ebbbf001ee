/*
 * Holds a patient's details under lowercase property names, the user and physician fields, a
 * privacy value, a convention type and nullable revocation and death dates. ToString is its only
 * behaviour.
 */
using System;


namespace Beans
{
    public class PazienteNet
    {
        private string _codice;
        private string _cognome;
        private string _nome;
        private string _codice_fiscale;
        /// <summary>
        /// The birth, revocation and death dates are nullable, so null means the date was not
        /// recorded.
        /// </summary>
        private DateTime? _nascita;
        private string _userid;
        private string _nomeuser;
        private string _cognomeuser;
        private string _cfMedico;
        /// <summary>
        /// A plain int, so an unset privacy value reads as 0 and looks the same as an explicit 0.
        /// </summary>
        private int _privacy;
        private String _idMedicoRichiedente;
        private String _convenzione;
        private DateTime? _dataRevoca;
        private DateTime? _dataDecesso;

        public string codice
        {
            get { return _codice; }
            set { _codice = value; }
        }

        public string cognome
        {
            get { return _cognome; }
            set { _cognome = value; }
        }

        public string nome
        {
            get { return _nome; }
            set { _nome = value; }
        }

        public string codice_fiscale
        {
            get { return _codice_fiscale; }
            set { _codice_fiscale = value; }
        }

        public DateTime? nascita
        {
            get { return _nascita; }
            set { _nascita = value; }
        }

        public string userid
        {
            get { return _userid; }
            set { _userid = value; }
        }

        public string nomeuser
        {
            get { return _nomeuser; }
            set { _nomeuser = value; }
        }

        public string cognomeuser
        {
            get { return _cognomeuser; }
            set { _cognomeuser = value; }
        }

        public string cfMedico
        {
            get { return _cfMedico; }
            set { _cfMedico = value; }
        }

        public int privacy
        {
            get { return _privacy; }
            set { _privacy = value; }
        }
        public String IdMedicoRichiedente {
            get { return _idMedicoRichiedente; }
            set { _idMedicoRichiedente = value; }
        }
        
        public String TipoConvenzione {
            get { return _convenzione; }
            set { _convenzione = value; }
        }
        
        public DateTime? DataRevoca {
            get { return _dataRevoca; }
            set { _dataRevoca = value; }
        }
        
        public DateTime? DataDecesso {
            get { return _dataDecesso; }
            set { _dataDecesso = value; }
        }

        /// <summary>
        /// Joins cognome and nome with a space, and null parts become empty. A new instance prints
        /// a single space, and one with only cognome "X" prints "X " with a trailing space.
        /// </summary>
        public override string ToString()
        {
            return this._cognome + " " + this._nome;
        }

    }
}
