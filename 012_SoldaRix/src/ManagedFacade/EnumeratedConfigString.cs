/*
 * Empty public class in this namespace, declaring no members.
 */
namespace ManagedFacade
{
	public class EnumeratedConfigString
	{
	}
}
