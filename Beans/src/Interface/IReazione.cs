/*
 * Declares the shape of a patient reaction record, with identifiers, optional dates, codes, text
 * and a relevance flag, all exposed as properties.
 */
namespace Beans.Interface
{
    public interface IReazione
    {
        string Id { get; set; }
        /// <summary>
        /// Both date properties are nullable, so a record may carry neither.
        /// </summary>
        System.DateTime? DataInizio { get; set; }
        System.DateTime? DataAggiornamento { get; set; }
        string IdPaziente { get; set; }
        IIdUser IdMedico { get; set; }
        string Codice { get; set; }
        string Descrizione { get; set; }
        string CodiceAtc { get; set; }
        string CodicePa { get; set; }
        string Reazione { get; set; }
        bool Rilevante { get; set; }

        /// <summary>
        /// This is the only member without a setter, so callers using this interface cannot assign
        /// it and the implementing class supplies its value.
        /// </summary>
        TipoCodice CodiceTipo { get; }
    }
}
