/*
 * Holds one vaccination record as a serializable bean of get/set properties, plus a small string
 * key/value bridge over seven of its fields. Load walks parallel key and value arrays and hands
 * each pair to SetValuey, which writes the matching field. ValueFromKey reads the same seven keys
 * back as strings, writing dates as yyyy-MM-dd text. Keys outside the switch are dropped on write
 * and give an empty string on read. The patient id lives in one field that two properties share:
 * IdPazienteMw exposes the IIdUser object and the obsolete IdPaziente exposes its string form.
 */
using System;
using Beans.Interface;

namespace Beans
{
    [Serializable]
    public class Vaccino
    {
        #region campi

        /// <summary>
        /// Starts null, unlike most string fields here, which start empty.
        /// </summary>
        private string id;
        /// <summary>
        /// Backs both the Nome property and the nome_vaccino key.
        /// </summary>
        private string tipo = string.Empty;
        private string note = string.Empty;
        /// <summary>
        /// Null means never set, while a failed parse in SetValuey stores default(DateTime) here
        /// instead of null.
        /// </summary>
        private DateTime? data_esecuzione;
        private DateTime? data_scad;
        private string _codiceEsterno = string.Empty;
        private string codice_vaccino = string.Empty;
        private string codice_codifa = string.Empty;
        private string descrizione = string.Empty;
        private string dose = string.Empty;
        private string lotto = string.Empty;
        private string flag_reazioni_avverse = string.Empty;
        /// <summary>
        /// These four fields start null rather than empty, so ValueFromKey can return null for
        /// nome_farmaco and codice_mw_categoria_rischio_vaccino when they were never set.
        /// </summary>
        private string codice_cat_rischio;
        private string descrizione_cat_rischio;
        private string nome_farmaco;
        private string _codiceProblema;
        private IIdUser _idMedico;
        /// <summary>
        /// Shared by IdPaziente and IdPazienteMw, so setting either one changes what the other
        /// returns.
        /// </summary>
        private IIdUser _idPazienteMw;
        private DateTime? dataRegistrazione;
        private DateTime? dataAggiornamento;
        private string richiesta;
        private bool? fornitoDaAsl;
        private LuogoEsecuzioneVaccino? luogoEsecuzione;
        private IIdUser _idMedicoResponsabile;

        #endregion campi

        #region proprietà

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Nome
        {
            get { return tipo; }
            set { tipo = value; }
        }

        public string Note
        {
            get { return note; }
            set { note = value; }
        }

        public DateTime? DataScadenza
        {
            get { return data_scad; }
            set { data_scad = value; }
        }

        public DateTime? DataEsecuzione
        {
            get { return data_esecuzione; }
            set { data_esecuzione = value; }
        }

        public string CodiceVaccino
        {
            get { return codice_vaccino; }
            set { codice_vaccino = value; }
        }

        public string CodiceCodifa
        {
            get { return codice_codifa; }
            set { codice_codifa = value; }
        }

        public string Descrizione
        {
            get { return descrizione; }
            set { descrizione = value; }
        }

        public string Dose
        {
            get { return dose; }
            set { dose = value; }
        }

        public string Lotto
        {
            get { return lotto; }
            set { lotto = value; }
        }

        public string FlagReazioniAvverse
        {
            get { return flag_reazioni_avverse; }
            set { flag_reazioni_avverse = value; }
        }

        public string CodiceCatRischio
        {
            get { return codice_cat_rischio; }
            set { codice_cat_rischio = value; }
        }

        public string DescrizioneCatRischio
        {
            get { return descrizione_cat_rischio; }
            set { descrizione_cat_rischio = value; }
        }

        public string NomeFarmaco
        {
            get { return nome_farmaco; }
            set { nome_farmaco = value; }
        }

        public string CodiceEsterno
        {
            get { return _codiceEsterno; }
            set { _codiceEsterno = value; }
        }

        public string CodiceProblema
        {
            get { return _codiceProblema; }
            set { _codiceProblema = value; }
        }

        public IIdUser IdMedico
        {
            get { return _idMedico; }
            set { _idMedico = value; }
        }

        /// <summary>
        /// String view over _idPazienteMw. Reading gives an empty string when no id is held.
        /// Writing null or empty clears the id, and any other text is wrapped in a new IdMwPatient.
        /// </summary>
        [Obsolete("Usare IdPazienteMW")]
        public string IdPaziente
        {
            get
            {
                if (_idPazienteMw == null)
                    return string.Empty;
                return _idPazienteMw.IdStr;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                   _idPazienteMw = null;
                else
                 _idPazienteMw = new IdMwPatient(value);

            }
        }

        public IIdUser IdPazienteMw
        {
            get
            {
                return _idPazienteMw;
            }
            set
            {
                _idPazienteMw = value;
            }
        }

        public DateTime? DataAggiornamento
        {
            get { return dataAggiornamento; }
            set { dataAggiornamento = value; }
        }

        public DateTime? DataRegistrazione
        {
            get { return dataRegistrazione; }
            set { dataRegistrazione = value; }
        }

        public string Richiesta
        {
            get { return richiesta; }
            set { richiesta = value; }
        }

        public bool? FornitoDaAsl
        {
            get { return fornitoDaAsl; }
            set { fornitoDaAsl = value; }
        }

        public LuogoEsecuzioneVaccino? Luogo
        {
            get { return luogoEsecuzione; }
            set { luogoEsecuzione = value; }
        }

        public IIdUser IdMedicoResponsabile
        {
            get { return _idMedicoResponsabile; }
            set { _idMedicoResponsabile = value; }
        }

        #endregion proprietà

        #region metodi

        /// <summary>
        /// Applies each keys[i]/values[i] pair in order through SetValuey, so a repeated key keeps
        /// its last value. The arrays must be parallel: a values array shorter than keys throws
        /// IndexOutOfRangeException, while extra values are ignored.
        /// </summary>
        public void Load(string[] keys, string[] values)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                SetValuey(keys[i], values[i]);
            }
        }

        /// <summary>
        /// Writes one known key into its field. Unknown keys, including null, match no case and
        /// change nothing.
        /// </summary>
        public void SetValuey(string key_name, string value)
        {
            switch (key_name)
            {
                case ("nome_vaccino"):
                    tipo = value;
                    break;

                case ("breve_nota_vaccino"):
                    note = value;
                    break;

                // TryParse uses the current culture. When it fails, tmpDate stays
                // default(DateTime) and is still stored. So unparseable or empty text gives a
                // non-null date, which ValueFromKey later reports as an empty string.
                case ("data_scadenza"):
                    DateTime tmpDate;
                    DateTime.TryParse(value, out tmpDate);
                    data_scad = tmpDate;
                    break;

                case ("data_esecuzione"):
                    DateTime esemdate;
                    DateTime.TryParse(value, out esemdate);
                    data_esecuzione = esemdate;
                    break;

                // Goes through the property, which only assigns the field, so the effect matches
                // the direct assignments in the other cases.
                case "nome_farmaco":
                    NomeFarmaco = value;
                    break;

                case "codice_mw_categoria_rischio_vaccino":
                    CodiceCatRischio = value;
                    break;

                case "lotto":
                    lotto = value;
                    break;
            }
        }

        /// <summary>
        /// Reverse of SetValuey for the same seven keys; any other key returns the initial empty
        /// string.
        /// </summary>
        public string ValueFromKey(string key_name)
        {
            string strtmp = string.Empty;
            switch (key_name)
            {
                case ("nome_vaccino"):
                    strtmp = tipo;
                    break;

                case ("data_esecuzione"):
                    if (data_esecuzione != null)
                    {
                        // default(DateTime) marks a failed or empty parse from SetValuey, so it
                        // prints as empty. Any other value is written as yyyy-MM-dd, which drops
                        // the time of day, so a round trip through SetValuey loses any time part.
                        strtmp = (DateTime.Equals(new DateTime(), data_esecuzione.Value)) ? string.Empty : data_esecuzione.Value.ToString("yyyy-MM-dd");
                    }

                    break;

                case ("data_scadenza"):
                    if (data_scad != null)
                    {
                        strtmp = (DateTime.Equals(new DateTime(), data_scad.Value)) ? string.Empty : data_scad.Value.ToString("yyyy-MM-dd");
                    }

                    break;

                case ("breve_nota_vaccino"):
                    strtmp = note;
                    break;

                case "nome_farmaco":
                    strtmp = NomeFarmaco;
                    break;
                // Can return null when the category code was never set, since codice_cat_rischio
                // starts null.
                case "codice_mw_categoria_rischio_vaccino":
                    strtmp = CodiceCatRischio;
                    break;
                case "lotto":
                    strtmp = lotto;
                    break;
            }

            return strtmp;
        }

        #endregion metodi
    }
}
