/*
 * Problem record that extends ProblemaBase, which supplies Icd9 and Descrizione, with dates,
 * codes, flags and ids, and implements IProblemaPrescritto. The patient id is held once in
 * IdPazienteMw, and the obsolete IdPaziente is a string view over it.
 */
using System;
using System.Collections.Generic;
using Beans.Interface;

namespace Beans
{
    public class Problema : ProblemaBase, IProblemaPrescritto
    {
        public string Id { get; set; }
        public string Icd9_sub { get; set; }
        public string Livello { get; set; }
        public DateTime? DataInizio { get; set; }
        public string Certezza { get; set; }
        public DateTime? DataAggiornamento { get; set; }
        public IIdUser IdMedico { get; set; }
        public string IdProblemaMw { get; set; }
        public string DescrizioneAggiuntiva { get; set; }
        public bool? UsaDescrizioneAggiuntiva { get; set; }
        public string Codifica { get; set; }
        public string Classe { get; set; }
        public string Stato { get; set; }
        public string Modalita { get; set; }
        public bool Evidenza { get; set; }
        public DateTime? DataRegistrazione { get; set; }
        public DateTime? DataFine { get; set; }
        public string CodiceEsenzione { get; set; }
        public string CodiceEsterno { get; set; }
        public bool Pubblicabile { get; set; }
        public string Cluster { get; set; }
        /// <summary>
        /// Starts null and nothing here creates the list, so callers must assign one before adding
        /// to it.
        /// </summary>
        public List<StoriaClinica> ProblemiAggregati { get; set; }
        public IIdUser IdPazienteMw { get; set; }

        [Obsolete("Usare IdPazienteMw")]
        public string IdPaziente
        {
            // Returns an empty string, not null, when no id is stored.
            get { return IdPazienteMw == null ? string.Empty : IdPazienteMw.IdStr; }
            // Null or empty clears IdPazienteMw; any other text is wrapped in a new IdMwPatient,
            // replacing the earlier id.
            set { IdPazienteMw = string.IsNullOrEmpty(value) ? null : new IdMwPatient(value); }
        }
    }
}
