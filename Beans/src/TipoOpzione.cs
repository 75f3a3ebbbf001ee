/*
 * Option sources; USER and OPT_MACCHINA are aliases that share the values of Utente and Macchina.
 */
namespace Beans
{
    public enum TipoOpzione
    {
        Utente,
        Macchina,
        Database,
        Sistema,
        Titolare,
        OPT, REGISTRY, USER_NO_FILE_FARMACI_CARDIO, Ini, Opzioni, Associato,
        USER = Utente, OPT_MACCHINA = Macchina
    }
}
