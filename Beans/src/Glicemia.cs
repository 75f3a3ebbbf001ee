/*
 * Exposes the ValoreBreve inherited from Accertamento under the name Valore.
 */
namespace Beans
{
    public class Glicemia:Accertamento
    {
        public string Valore
        {
            get { return ValoreBreve; }
            set { ValoreBreve = value; }
        }
    }
}
