/*
 * Holds the common data of an authorization record: patient and doctor identifiers, start, end and
 * update dates, a protocol number, a maximum quantity and a note. Each value sits in a protected
 * field behind a plain get/set property, so subclasses can use either the field or the property.
 */
using System;
using Beans.Interface;

namespace Beans.Abstract
{
    public abstract class AbstractAutorizzazione
    {
        /// <summary>
        /// Both key strings start as empty strings, while every other field starts null until it is
        /// assigned.
        /// </summary>
        protected string id = string.Empty;
        protected string idEsterno = string.Empty;
        protected IIdUser idPazienteMw;
        protected IIdUser idMedico;
        protected DateTime? data_inizio;
        protected DateTime? data_fine;
        protected DateTime? data_aggiornamento;
        protected string protocollo;
        protected int? numeroMassimo;
        protected string nota;

        /// <summary>
        /// Chiave esterna
        /// </summary>
        public string Id { get { return id; } set { id = value; } }
        /// <summary>
        /// Chiave del paziente
        /// </summary>
        public IIdUser IdPazienteMw { get { return idPazienteMw; } set { idPazienteMw = value; } }
        /// <summary>
        /// Utente amministrativo
        /// </summary>
        public IIdUser IdMedico { get { return idMedico; } set { idMedico = value; } }
        public DateTime? DataAggiornamento { get { return data_aggiornamento; } set { data_aggiornamento = value; } }
        /// <summary>
        /// Quantita reads and writes numeroMassimo; below, DataAutorizzazione,
        /// DataFineAutorizzazione and NumeroAutorizzazione likewise map to data_inizio, data_fine
        /// and protocollo, so the property names differ from the fields they back.
        /// </summary>
        public int? Quantita { get { return numeroMassimo; } set { numeroMassimo = value; } }
        /// <summary>
        /// Chiave interna
        /// </summary>
        public string IdEsterno { get { return idEsterno; } set { idEsterno = value; } }
        public DateTime? DataAutorizzazione { get { return data_inizio; } set { data_inizio = value; } }
        public DateTime? DataFineAutorizzazione { get { return data_fine; } set { data_fine = value; } }
        public string NumeroAutorizzazione { get { return protocollo; } set { protocollo = value; } }
        public string Note { get { return nota; } set { nota = value; } }
    }
}
