/*
 * Empty class; Problema keeps a list of these in ProblemiAggregati.
 */
namespace Beans
{
    public class StoriaClinica
    {
    }
}
