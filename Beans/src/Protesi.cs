/*
 * Inherits everything from Problema and adds no members of its own.
 */
namespace Beans
{
	public class Protesi:Problema
    {
    }
}
