namespace Beans
{
    public enum LivelloPrivacy
    {
        Nessuno,
        SoloMedico,
        MedicoECollaboratori,
        Tutti,
        // valori = codice privacy_autorizzazione del paziente ("1", "2", "3"; altro = Normale)
        Normale = 0, InformazioniMittiMinori = 1, VietataLetturaMMG = 2, VietataLetturaMMGMilleuno = 3
    }
}
