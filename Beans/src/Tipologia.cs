/*
 * Visit and care types numbered in declaration order; ADI and ADP are aliases equal to Adi and
 * Adp, so turning those values into strings may return either name.
 */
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
        Rsa,
        ADP_SOLSAN, PIP_DI_PALLIATIVE, Ambulatoriale, Telefonica, NeuropsichiatriaInfantile, AssistenzaDiabetologica, AssistenzaDomiciliare, Palliative,
        ACCERTAMENTO, PPIP_INSFARMA, PPIP_INSMEDGEN, PRESCRIZIONE, VISITA_DIURNA, VISITA_DENTISTICA, VISITA_AMBULATORIALE,
        ADI = Adi, ADP = Adp
    }
}
