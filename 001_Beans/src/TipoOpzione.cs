namespace Beans
{
    public enum TipoOpzione
    {
        Utente,
        Macchina,
        Database,
        Sistema,
        Titolare
    }
}
