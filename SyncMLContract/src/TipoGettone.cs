/*
 * The seven values SyncMLTokensRequestGet uses in its Tipo field.
 */
namespace SyncMLContract {
  public enum TipoGettone
  {
    PazienteCancellato,
    Titolare,
    Paziente,
    Tabella,
    Agenda,
    Rubrica,
    Opzioni,
  }
}
