using System;
using System.Collections.Generic;
using Beans.Interface;

namespace Beans
{
    /// <summary>
    /// Contiene la definizione di base di un paziente.
    /// In Sylenor serve la definizione di questa interfaccia e non quella di base.
    /// </summary>
    public interface IPaziente:IPazienteBase
    {
        LivelloPrivacy LivelloPrivacy { get; set; }
        string GruppoSanguigno { get; set; }
        string Rh { get; set; }
        string CodiceTesseraSanitaria { get; set; }
        string CFTitolare { get; set; }
        IdMwUser IDTitolare { get; set; }
        /// <summary>
        /// Codice Regionale del titolare
        /// </summary>
        string CodiceRegionaleTitolare { get; set; }
        /// <summary>
        /// Contiene i campi del coobligato
        /// </summary>
        IPazienteBase Referente { get; set; }
        string NoteEmergenza { get; set; }
        string Flash { get; set; }
        string StoriaClinica { get; set; }
        bool IsDonatore { get; set; }
        bool IsDonatoreOrgani { get; set; }
        string NotaPrivacy { get; set; }
        string Etnicita { get; set; }
        string ServizioMilitare { get; set; }
        DateTime? ScadenzaTesseraSantiaria { get; set; }
        /// <summary>
        /// Identificativo dell'istituzione sanitaria stampato nella tessera sanitaria
        /// </summary>
        string IdentificativoIstituzioneTessera { get; set; }
        /// <summary>
        /// Identificativo univoco personale sulla tessera sanitaria
        /// </summary>
        string IdentificativoPersonaleTessera { get; set; }
        string CodiceNazioneTessera { get; set; }

        Dictionary<string, string> IdentificativoEsterno { get; set; }
    }
}
