/*
 * Shared base holding an Icd9 code and a description, extended by Problema.
 */
namespace Beans
{
    public class ProblemaBase
    {
        public string Icd9 { get; set; }
        public string Descrizione { get; set; }
    }
}
