namespace Beans
{
    /// <summary>
    /// Specifica se l'allergia deriva da un ipersensibilità o da un allergia 
    /// </summary>
    public enum TipoAllergia { 
        INTOLLERANZA,ALLERGIA,Problema,
        Intolleranza = INTOLLERANZA
    }
    public enum TipoDiagnosi { 
        IpotesiDiagnostica, DiagnosiAccertata, Problema, Principale, Secondaria
    }

    public enum TipoCodice { 
        AIC,ICD9,
        Minsan = AIC
    }
}
