/*
 * Extends Visita with a TipoRicovero kind and a MotivoRicovero reason.
 */
namespace Beans
{
    public class Ricovero : Visita
    {
        public TipoRicovero Tipo { get; set; }
        public MotivoRicovero Motivo { get; set; }
    }
}
