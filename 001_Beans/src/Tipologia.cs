namespace Beans
{
    public enum Tipologia
    {
        AccessoConVisita,
        AccessoCounseling,
        AccessoSenzaVisita,
        Domiciliare,
        Adi,
        Adp,
        Adt,
        Aap,
        Rsa
    }
}
