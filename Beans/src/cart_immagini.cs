/*
 * Plain property bag whose members map one to one onto private backing fields with no validation;
 * nothing here links the fields to each other.
 */
using System;

namespace Beans
{
    public class cart_immagini
    {
        private string _codice = string.Empty;
        /// <summary>
        /// data_upd and time_last are non-nullable, so an unset value reads as DateTime.MinValue
        /// and can't be told apart from that date.
        /// </summary>
        private DateTime _data_upd;
        /// <summary>
        /// Ora holds text separately from the DateTime members; nothing here parses it or keeps it
        /// in step with them.
        /// </summary>
        private string _ora = string.Empty;
        private DateTime _time_last;
        private string _rowid = string.Empty;
        /// <summary>
        /// Unlike the string fields, which start empty, this starts null until assigned.
        /// </summary>
        private IdMwUser _userIdMw;
        private string _tabella = string.Empty;
        private string _indirizzo = string.Empty;
        /// <summary>
        /// Defaults to 0 when never set.
        /// </summary>
        private int _numero;
        private string _note = string.Empty;
        private string _tipo = string.Empty;
        private string _dati = string.Empty;

        public string codice
        {
            // Setters accept null, so the empty-string initial values only hold until a caller
            // assigns otherwise.
            set
            {
                _codice = value;
            }
            get
            {
                return _codice;
            }
        }
        public DateTime data_upd
        {
            set
            {
                _data_upd = value;
            }
            get
            {
                return _data_upd;
            }
        }
        public DateTime time_last
        {
            set
            {
                _time_last = value;
            }
            get
            {
                return _time_last;
            }
        }
        public string Ora
        {
            set
            {
                _ora = value;
            }
            get
            {
                return _ora;
            }
        }
        public string rowid
        {
            set { _rowid = value; }
            get { return _rowid; }
        }
        public IdMwUser userIdMw
        {
            set { _userIdMw = value; }
            get { return _userIdMw; }
        }
        public string tabella
        {
            set { _tabella = value; }
            get { return _tabella; }
        }
        public string indirizzo
        {
            set { _indirizzo = value; }
            get { return _indirizzo; }
        }
        public int numero
        {
            set { _numero = value; }
            get { return _numero; }
        }
        public string note
        {
            set { _note = value; }
            get { return _note; }
        }
        public string tipo
        {
            set { _tipo = value; }
            get { return _tipo; }
        }
        public string dati
        {
            set { _dati = value; }
            get { return _dati; }
        }
    }
}
