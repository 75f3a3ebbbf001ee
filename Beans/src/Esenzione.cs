/*
 * Holds one patient exemption: its dates, ids, an external code and a deactivation flag, on top of
 * the Codice and Nome it inherits from EsenzioneBase. The patient id is kept in one IIdUser field,
 * and both IdPazienteMw and the string IdPaziente read and write it. Load sends key/value pairs
 * through SetValuey, which fills four fields by key name. ValueFromKey reads the same four keys
 * back as text, so the two methods share one key vocabulary and must be changed together.
 */
using System;
using Beans.Interface;

namespace Beans
{
    public class Esenzione : EsenzioneBase
    {
        /// <summary>
        /// Starts as an empty string, so CodiceEsterno reads "" rather than null until a caller
        /// sets it.
        /// </summary>
        private string _codiceEsterno = string.Empty;

        private bool disattivata = false;

        public string CodiceEsterno { get { return _codiceEsterno; } set { _codiceEsterno = value; } }

        /// <summary>
        /// Single store for the patient id; IdPaziente and IdPazienteMw are two views of this
        /// field, so writing through one changes what the other returns.
        /// </summary>
        private IIdUser _idPazienteMw;

        /// <summary>
        /// Obsolete Usare IdPazienteMw
        /// </summary>
        [Obsolete("Usare IdPazienteMw")]
        public string IdPaziente { 
            get { 
                // With no id stored the getter yields an empty string, never null.
                if (_idPazienteMw != null)
                    return _idPazienteMw .IdStr; 
                else
                    return string .Empty ; }
            set { 
                // Null or empty text clears the id; any other text is wrapped in a new
                // IdMwPatient, replacing the earlier one.
                if (string.IsNullOrEmpty(value))
                    _idPazienteMw = null ; 
                else
                    _idPazienteMw = new IdMwPatient (value); } }

        public IIdUser  IdPazienteMw { get { return _idPazienteMw; } set { _idPazienteMw = value; } }

        private string id;
        public string Id { get { return id; } set { id = value; } }

        private DateTime? datarilascio;
        public DateTime? DataRilascio { get { return datarilascio; } set { datarilascio = value; } }

        private DateTime? datascadenza;
        public DateTime? DataScadenza { get { return datascadenza; } set { datascadenza = value; } }

        private DateTime? dataApertura;
        /// <summary>
        /// Data di apertura dell'esenzione
        /// </summary>
        public DateTime? DataApertura { get { return dataApertura; } set { dataApertura = value; } }

        private IIdUser  idMedico;
        /// <summary>
        /// Medico di base a cui è collegata l'esenzione del paziente
        /// </summary>
        public IIdUser IdMedico { get { return idMedico; } set { idMedico = value; } }

        private DateTime? dataAggiornamentoCertificato;
        /// <summary>
        /// Data in cui il certificato buono per esenzione è stato aggiornato
        /// </summary>
        public DateTime? DataAggiornamentoCertificato { get { return dataAggiornamentoCertificato; } set { dataAggiornamentoCertificato = value; } }

        private string idProblema;
        /// <summary>
        /// Id univoco del problema
        /// </summary>
        public string IdProblema { get { return idProblema; } set { idProblema = value; } }

        /// <summary>
        /// disattiva esenzione
        /// </summary>
        public bool Disattivata
        {
            get { return disattivata; }
            set { disattivata = value; }
        }
        
        /// <summary>
        /// Caricamento dati da Key Value
        /// </summary>
        /// <param name="keys"></param>
        /// <param name="values"></param>
        public void Load(string[] keys, string[] values)
        {
            // Keys and values are paired by index: values must be at least as long as keys, or
            // values[i] throws IndexOutOfRangeException, and extra values are ignored. A later
            // duplicate key overwrites an earlier one.
            for (int i = 0; i < keys.Length; i++)
            {
                SetValuey(keys[i], values[i]);
            }
        }

        /// <summary>
        /// Imposta il campo in base al nome del campo chiave
        /// </summary>
        /// <param name="key_name"></param>
        /// <param name="value"></param>
        public void SetValuey(string key_name, string value)
        {
            // Matching is exact and case-sensitive; an unknown or null key falls through every
            // case and changes nothing.
            switch (key_name)
            {
                case "codice_nazionale_esenzione":
                    Codice = value;
                    break;
                case "nome_esenzione":
                    Nome = value;
                    break;
                case "data_scadenza":
                    DateTime scadenza;
                    // A value TryParse rejects, such as null or "[N/A]", sets the date to null
                    // instead of keeping the old one; parsing follows the current culture.
                    datascadenza = DateTime.TryParse(value, out scadenza) ? scadenza : (DateTime?)null;
                    break;
                case "data_rilascio":
                    DateTime rilascio;
                    datarilascio = DateTime.TryParse(value, out rilascio) ? rilascio : (DateTime?)null;
                    break;
            }

        }

        /// <summary>
        /// Valore in base al nome del campo chiave
        /// </summary>
        /// <param name="key_name"></param>
        /// <returns></returns>
        public string ValueFromKey(string key_name)
        {
            // Unknown keys return this empty string, but the two text keys can still return null
            // when Codice or Nome is unset.
            string valore = string.Empty;

            switch (key_name)
            {
                case "codice_nazionale_esenzione":
                    valore = Codice;
                    break;
                case "nome_esenzione":
                    valore = Nome;
                    break;
                case "data_rilascio":
                    // A missing date becomes "[N/A]"; fed back through SetValuey, that text fails
                    // TryParse and restores null, so missing dates stay missing on a round trip.
                    valore = DataRilascio == null ? "[N/A]" : DataRilascio.Value.ToString("yyyy-MM-dd");
                    break;
                case "data_scadenza":
                    valore = DataScadenza == null ? "[N/A]" : DataScadenza.Value.ToString("yyyy-MM-dd");
                    break;
            }

            return valore;
        }
    }


}
