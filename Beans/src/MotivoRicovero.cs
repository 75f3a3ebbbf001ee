/*
 * Text pair of an ICD9 code and a hypothesis, held by Ricovero as its Motivo.
 */
namespace Beans
{
    public class MotivoRicovero
    {
        public string CodiceICD9 { get; set; }
        public string Ipotesi { get; set; }
    }
}
