/*
 * Enumerates the eight data categories a sync method can address.
 */
namespace SyncMLContract {
  public enum MethodClass
  {
    PATIENT,
    USER,
    TOKENS,
    DELSTORY,
    DELSTORYPATIENT,
    PRESCRIPTIONS,
    AGENDAE,
    DELSTORYTABLE,
  }
}
