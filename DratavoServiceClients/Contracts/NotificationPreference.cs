/*
 * Lists three notification preference states, stored as the integers zero through two.
 */
using Newtonsoft.Json;

namespace Dratavo.ServiceClients.Contracts
{
	public enum NotificationPreference
	{
		Enabled = 0,
		Disabled = 1,
		Filtered = 2
	}
}
