using Newtonsoft.Json;

namespace Dratavo.ServiceClients.Contracts
{
	/// <summary>
	/// Model of the possible user block statuses
	/// 
	/// </summary>
	public enum UserBlockStatus
	{
		/// <summary>
		/// The user is blocked
		/// 
		/// </summary>
		Active = 0,
		/// <summary>
		/// The user is not blocked
		/// 
		/// </summary>
		Inactive = 1
	}
}
