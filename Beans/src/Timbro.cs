/*
 * Holds the six text lines of a doctor's prescription stamp, one property per line, in print
 * order.
 */
using System;

namespace Beans
{
    public class Timbro
    {
        /// <summary>
        /// Every line starts as an empty string rather than null, so an unset line can be printed
        /// or concatenated directly.
        /// </summary>
        private string _riga1 = String.Empty;
        private string _riga2 = String.Empty;
        private string _riga3 = String.Empty;
        private string _riga4 = String.Empty;
        private string _riga5 = String.Empty;
        private string _riga6 = String.Empty;

        public string Riga1
        {
            get { return _riga1; }
            set { _riga1 = value; }
        }

        public string Riga2
        {
            get { return _riga2; }
            set { _riga2 = value; }
        }

        public string Riga3
        {
            get { return _riga3; }
            set { _riga3 = value; }
        }

        public string Riga4
        {
            get { return _riga4; }
            set { _riga4 = value; }
        }

        public string Riga5
        {
            get { return _riga5; }
            set { _riga5 = value; }
        }

        public string Riga6
        {
            get { return _riga6; }
            set { _riga6 = value; }
        }
    }
}
