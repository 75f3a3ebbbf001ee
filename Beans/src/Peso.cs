/*
 * Plain record of a weight entry: an id, an optional execution date and the value kept as text,
 * each behind a private field.
 */
using System;

namespace Beans
{
    public class Peso
    {
        string id;
        /// <summary>
        /// Starts null until set; the explicit initializer matches the default.
        /// </summary>
        System.Nullable<DateTime> data_esecuzione = null;
        string valore;

        public string Id
        {
            get { return this.id; }
            set { this.id = value; }
        }
        public System.Nullable<DateTime> DataEsecuzione
        {
            get { return this.data_esecuzione; }
            set { this.data_esecuzione = value; }
        }
        public string Valore
        {
            get { return this.valore; }
            set { this.valore = value; }
        }
    }
}
