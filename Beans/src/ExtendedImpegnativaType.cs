/*
 * Extended impegnativa types, nine members numbered 0 to 8 in order.
 */
namespace Beans
{
    public enum ExtendedImpegnativaType
    { 
        TIPO,
        NRE,
        XDIMP,
        PROTOCOLLO,
        PROGETTO,
        BAR1BAR2,
        FIRMATARIO,
        DATA,
        OTTO_PER_REGIONE
    }
}
