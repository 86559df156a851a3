using System.Linq;
using Newtonsoft.Json;

namespace Dratavo.ServiceClients.Contracts
{
	/// <summary>
	/// Model of what to do when a synced member's grace period expires.
	/// 
	/// </summary>
	public enum SyncedMemberGracePeriodAction
	{
		/// <summary>
		/// Nothing. Grace periods must be directly tied to an action.
		/// 
		/// </summary>
		None = 0,
		/// <summary>
		/// Remove roles from the member. This puts them into a limited access state that may prompt a re-subscribe flow.
		/// 
		/// </summary>
		RemoveRoles = 1,
		/// <summary>
		/// Remove the member from the group completely.
		/// 
		/// </summary>
		RemoveMember = 2
	}
}
