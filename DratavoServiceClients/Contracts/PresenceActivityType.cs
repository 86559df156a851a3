/*
 * Lists three presence activity kinds, numbered zero to two in declaration order.
 */
namespace Dratavo.ServiceClients.Contracts
{
	public enum PresenceActivityType
	{
		Playing = 0,
		Watching = 1,
		Broadcasting = 2
	}
}
