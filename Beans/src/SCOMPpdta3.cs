/*
 * Empty class with no members; SCOMPpdta derives from it.
 */
namespace Beans
{
    public class SCOMPpdta3
    {
    }
}
