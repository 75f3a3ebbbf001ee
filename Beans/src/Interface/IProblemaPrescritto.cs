/*
 * Describes a diagnostic problem coded by ICD9 for a patient: identifiers, descriptive texts,
 * dates, the prescribing doctor, exemption and external codes, and a list of aggregated
 * clinical-history entries. It declares only properties, so each implementer decides how values
 * are stored and checked.
 */
using System;
using System.Collections.Generic;

namespace Beans.Interface
{
    /// <summary>
    /// Indentifica una problematica burocratica in grado di identificare la problematica secondo l'ICD9 detto anche per il ticket problema diagnostico
    /// </summary>
    public interface IProblemaPrescritto
    {
        string Id { get; set; }
        string Icd9 { get; set; }
        string Icd9_sub { get; set; }
        string Descrizione { get; set; }
        string Livello { get; set; }
        string IdPaziente { get; set; }
        DateTime? DataInizio { get; set; }
        string Certezza { get; set; }
        DateTime? DataAggiornamento { get; set; }
        IIdUser IdMedico { get; set; }
        string IdProblemaMw { get; set; }
        string DescrizioneAggiuntiva { get; set; }
        /// <summary>
        /// Because it is nullable, implementers see three states here (unset, true or false), not
        /// two.
        /// </summary>
        bool? UsaDescrizioneAggiuntiva { get; set; }
        string Codifica{ get; set; }
        string Classe { get; set; }
        string Stato { get; set; }
        string Modalita { get; set; }
        bool Evidenza { get; set; }
        DateTime? DataRegistrazione { get; set; }
        DateTime? DataFine { get; set; }
        string CodiceEsenzione { get; set; }
        string CodiceEsterno { get; set; }
        bool Pubblicabile { get; set; }
        string Cluster { get; set; }
        List<StoriaClinica> ProblemiAggregati { get; set; }
    }
}
