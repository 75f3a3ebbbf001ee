using System.Collections.Generic;

namespace Beans
{
    /// <summary>
    /// Implementa le caratteristiche specifiche di un utente di Sylenor
    /// </summary>
    public interface IUser:IPdsUser
    {
        /// <summary>
        /// Assegna la partita Iva dell'utente
        /// </summary>
        string PartitaIva { get; set; }
        /// <summary>
        /// Assegna la tipologia di contratto di esa
        /// </summary>
        TipoContratto Contratto { get; set; }
        /// <summary>
        /// Il tipo dell'utente utilizzato all'interno di sylenor 
        /// </summary>
        TipoUtente Tipo { get; set; }
        /// <summary>
        /// Contiene l'identificativo di Sylenor
        /// </summary>
        IdMwUser IdMw { get; set; }
        /// <summary>
        /// Lista dei titolari associati
        /// </summary>
        IList<string> TitolariAssociati { get; set; }
        /// <summary>
        /// Sostituto attuale in caso di titolare altrimenti null
        /// </summary>
        IdMwUser SostitutoAttualeIdMw { get; set; }
        /// <summary>
        /// Configurazione di stampa diretta dell'utente
        /// </summary>
        int StampaDiretta { get; set; }
        /// <summary>
        /// Stampante di sistema associata all'utente
        /// </summary>
        string DefaultPrinter { get; set; }
        /// <summary>
        /// Stampante di sistema associata all'utente
        /// </summary>
        string DefaultPrinterNoSSN { get; set; }
        /// <summary>
        /// Stampante di sistema dematerializzata 
        /// </summary>
        string DefaultPrinterDemat { get; set; }
        /// <summary>
        /// Stampante di sistema dematerializzata 
        /// </summary>
        string DefaultPrinterDematColl { get; set; }
        /// <summary>
        /// Indirizzo di domicilio dell'operatore
        /// </summary>

        Indirizzo Domicilio { get; set; }

        /// <summary>
        /// Numero di telefono ordiario 
        /// </summary>

        string Telefono { get; set; }

        /// <summary>
        /// Numero di telefono cellulare
        /// </summary>

        string Cellulare { get; set; }

        string RrsnetUsername { get; set; }

        string RrsnetPassword { get; set; }
        string CodiceEsterno { get; set; }
    }
}
