namespace Beans
{
    /// <summary>
    /// Questa enumerazione contiene tutte le tipologie di problemi cliniche che è possibile rappresentare con il registro nativo.
    /// </summary>
    public enum SOVPType
    { 
        Soggettivita, Oggettivita, Valutazione, Piano, SeguitoDa 
    }
}
