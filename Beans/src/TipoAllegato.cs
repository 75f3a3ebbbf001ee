/*
 * Attachment kinds Dato, Immagine and Blob, numbered 0 to 2.
 */
namespace Beans
{
    public enum TipoAllegato
    {
        Dato,
        Immagine,
        Blob
    }
}
