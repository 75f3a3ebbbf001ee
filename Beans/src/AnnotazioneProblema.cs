/*
 * Represents a note attached to a problem, and fills or reads its fields by text key. Load hands
 * each key/value pair to SetValuey, and ValueFromKey returns the same four keys as strings.
 * IdPaziente, Id and Ora have no key, so they are set only through their properties.
 */
using System;

namespace Beans
{
    public class AnnotazioneProblema
    {
        private String idpaziente=String.Empty;
        private String id = String.Empty;
        private String idproblema=String.Empty;
        private DateTime? dataregistrazione;
        private String ora=String.Empty;
        private String testo=String.Empty;
        private String tipo = String.Empty;

        public String IdPaziente
        {
            get { return idpaziente; }
            set { idpaziente = value; }
        }
        public String Id
        {
            get { return id; }
            set { id = value; }
        }
        public String IdProblema
        {
            get { return idproblema; }
            set { idproblema = value; }
        }
        public DateTime? DataRegistrazione
        {
            get { return dataregistrazione; }
            set { dataregistrazione = value; }
        }
        public String Ora
        {
            get { return ora; }
            set { ora = value; }
        }
        public String Testo
        {
            get { return testo; }
            set { testo = value; }
        }
        public String Tipo
        {
            get { return tipo; }
            set { tipo = value; }
        }

        /// <summary>
        /// Pairs keys[i] with values[i] by position. If values is shorter than keys, an
        /// IndexOutOfRangeException is thrown; extra values are ignored, and a repeated key keeps
        /// its last value.
        /// </summary>
        public void Load(String[] keys, String[] values)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                this.SetValuey(keys[i], values[i]);
            }
        }

        /// <summary>
        /// A key the switch does not list falls through and changes nothing.
        /// </summary>
        public void SetValuey(String key_name, String value)
        {
            switch (key_name)
            {

                case "testo_annotazione":
                    testo = value;
                    break;

                case "tipo_annotazione":
                    tipo = value;
                    break;

                // Text that does not parse, including the "[N/A]" that ValueFromKey writes for a
                // missing date, stores null instead of throwing, so a missing date survives a
                // round trip.
                case "data_registrazione":
                    DateTime tmp;
                    dataregistrazione = DateTime.TryParse(value, out tmp) ? tmp : (DateTime?)null;
                    break;

                case "id_problema_mw":
                    idproblema = value;
                    break;

            }
        }

        /// <summary>
        /// An unknown key gives an empty string. The date is written as yyyy-MM-dd with no time, so
        /// any time of day is lost when the text goes back through SetValuey.
        /// </summary>
        public String ValueFromKey(String key_name)
        {
            String valore = String.Empty;
            switch (key_name)
            {

                case "testo_annotazione":
                    valore = testo;
                    break;

                case "tipo_annotazione":
                    valore = tipo;
                    break;

                case "data_registrazione":
                    valore = dataregistrazione.HasValue ? dataregistrazione.Value.ToString("yyyy-MM-dd") : "[N/A]";
                    break;

                case "id_problema_mw":
                    valore = idproblema;
                    break;

            }
            return valore;
        }

    }
}
