/*
 * Holds a postal code with its comune and provincia, fixed by the constructor since no member has
 * a setter.
 */
namespace Beans
{
    public class Cap
    {
        private string _cap = string.Empty;
        private string _comune = string.Empty;
        private string _provincia = string.Empty;

        /// <summary>
        /// Id returns the postal code itself.
        /// </summary>
        public string Id
        { get { return _cap; } }

        public string Comune
        { get { return _comune; } }

        public string Provincia
        {
            get { return _provincia; }
        }

        public Cap(string Cap, string Comune, string Provincia)
        {
            _cap = Cap;
            _comune = Comune;
            _provincia = Provincia;
        }
    }
}
