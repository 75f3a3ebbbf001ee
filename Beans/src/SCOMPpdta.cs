/*
 * Declares no members of its own and derives from SCOMPpdta3, which is also empty.
 */
namespace Beans
{
    public class SCOMPpdta : SCOMPpdta3
    {
    }
}
