namespace Beans
{
    /// <summary>
    /// Specifica se l'allergia deriva da un ipersensibilità o da un allergia 
    /// </summary>
    public enum TipoAllergia { 
        INTOLLERANZA,ALLERGIA
    }
    public enum TipoDiagnosi { 
        IpotesiDiagnostica, DiagnosiAccertata, Problema
    }

    public enum TipoCodice { 
        AIC,ICD9
    }
}
