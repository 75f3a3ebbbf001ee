/*
 * Impegnativa kinds ACC, TER and RIA, numbered 0, 1 and 2.
 */
namespace Beans
{
    public enum TipoImpegnativa
    {
        ACC, TER, RIA
    }
}
