using System;
using System.Collections.Generic;

namespace Beans.Interface
{
    /// <summary>
    /// Contiene la struttura base di un accertamento generica per tutte le datasource.
    /// </summary>
    public interface IAccertamento
    {
        /// <summary>
        /// Identificativo del singolo accertamento all'interno del database per essere utilizzato con i successivi inserimenti
        /// </summary>
        string Id { get; set; }
        /// <summary>
        /// rowid Dell'row corrente
        /// </summary>
        string RigaId { get; set; }
        /// <summary>
        /// Identificativo del singolo accertamento all'interno del database per essere utilizzato con le successive stampe
        /// </summary>
        string Nome { get; set; }
        /// <summary>
        /// Codice per l'eventuale esenzione da ticket
        /// </summary>
        string CodiceEsenzione { get; set; }
        /// <summary>
        /// Sigla di 2 lettere per l'eventuale esenzione da ticket
        /// </summary>
        string SiglaEsenzione { get; set; }
        /// <summary>
        /// Codice dell'accertamento la sua presenza evita per i successivi inserimenti l'analisi della nomenclatura
        /// </summary>
        string CodiceAccertamento { get; set; }
        /// <summary>
        /// Codice dell'accertamento sul nomenclatore
        /// </summary>
        string CodiceAccertamentoNomenclatore { get; set; }
        /// <summary>
        /// Branca iniziale dell'accertamento
        /// </summary>
        string BrancaIniziale { get; set; }
        /// <summary>
        /// Branca di vidimazione dell'accertamento
        /// </summary>
        string BrancaFinale { get; set; }
        /// <summary>
        /// Definisce se l'accertamento necessita o deve essere abbinato ad un altro
        /// </summary>
        string Associabilita { get; set; }
        /// <summary>
        /// L'eventuale id del problema diagnostico
        /// </summary>
        string IdProblema { get; set; }
        /// <summary>
        /// Codice ICD9 per questo accertamento
        /// </summary>
        string CodiceIcd9 { get; set; }
        /// <summary>
        /// Codice ICD9sub 
        /// </summary>
        string CodiceIcd9sub { get; set; }
        /// <summary>
        /// Indica la quantità 1..99 di quantità richieste
        /// </summary>
        int Quantita { get; set; }
        /// <summary>
        /// Numero massimo di cicli che si possono effettuare di questo accertamento.
        /// </summary>
        int MaxCiclo { get; set; }
        /// <summary>
        /// Codice di gestione del pngla per l'accertamento. il Pngla è il nuovo nomenclatore dell'assistenza specialistica della regione toscana.
        /// </summary>
        bool IsPngla { get; set; }
        /// <summary>
        /// Codice di accertamento organizzativo.
        /// </summary>
        string CodiceAggiuntivo { get; set; }
        /// <summary>
        /// Definisce l'accertamento come appartenente ad un singolo gruppo in caso di ripetizioni anomale
        /// </summary>
        string CicloGruppo { get; set; }
        /// <summary>
        /// Memorizza le eventuali note di stampa
        /// </summary>
        string Nota { get; set; }
        /// <summary>
        /// Numero di prestazioni di accertamento
        /// </summary>
        int NumPrestazioni { get; set; }
        /// <summary>
        /// Lista delle possibili branche dell'accertamento corrente.
        /// </summary>
        List<string> ListaBranche { get; set; }
        /// <summary>
        /// prestazioni di accertmento richieste
        /// </summary>
        string Prezzo { get; set; }
        /// <summary>
        /// Memorizza le unita' di misura del prezzo
        /// </summary>
        string AcUm { get; set; }
        string OrigineSpesa { get; set; }
        DateTime? DataRichiesta { get; set; }
        DateTime? DataEsecuzione { get; set; }
        DateTime? DataEsecuzionePresunta { get; set; }
        string Risultato { get; set; }
        string ValoreBreve { get; set; }
        string CodiceMwRisultatoFuoriNorma { get; set; }
        string CodiceEsterno { get; set; }
        string CodiceProblemaEsterno { get; set; }
        bool? Codificato { get; set; }
        DateTime? DataRegistrazione { get; set; }
        DateTime? DataAggiornamento { get; set; }
        EsenzioneBase EsenzioneApplicata { get; set; }
        string IdAccertamentoPadre { get; set; }
        IIdUser IdMedico { get; set; }
        [Obsolete("Usare IdPazienteMw")]
        string IdPaziente { get; set; }
        IIdUser IdPazienteMw { get; set; }
        bool? InEvidenza { get; set; }
        bool? Stampato { get; set; }
        bool? Pagato { get; set; }
        /// <summary>
        /// EVENTUALE CHIAVE DEL PROBLEMA ORIGINALE IN CASO E' STATO RIASSOCIATO AD UN PROBLEMA NUOVO.
        /// SERVE PER EFFETTUARE RICERCHE IN MAIL
        /// </summary>
        string RowidProblemaOriginale { get; set; }

        #region Campi riagguntati aggregati dai problemi
        /// <summary>
        /// contiene dal risultato aggregato probleminrifacs quello con data piu recente
        /// </summary>
        string ValoreNormale { get; set; }
        /// <summary>
        /// contiene dal listino  lista_giustificativi_con_descrizione SEPARATOR ','
        /// </summary>
        string CodiceGiustificativo { get; set; }
        /// <summary>
        /// contiene' dal listino  tipo sa con l'esclusione dei D
        /// </summary>
        string FonteNomenclatore { get; set; }
        #endregion
    }
}
