namespace Beans
{
    /// <summary>
    /// Visualizza la tipologia della domanda per indicare al medico curante la scelta delle condizione e conseguentemente quali codici di esenzione usare 
    /// </summary>
    public enum TipoDomanda
    { 
        Invalidita,
        Cecita,
        Sordita,
        Handicap,
        Disabilita,
        Sordocecita
    }
}
