namespace Beans
{
    public enum LivelloPrivacy
    {
        Nessuno,
        SoloMedico,
        MedicoECollaboratori,
        Tutti
    }
}
