/*
 * Class with no fields, properties or behaviour declared.
 */
namespace Beans
{
    public class TaoNAOPdta
    {
    }
}
