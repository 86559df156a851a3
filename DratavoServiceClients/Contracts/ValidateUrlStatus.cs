using Newtonsoft.Json;

namespace Dratavo.ServiceClients.Contracts
{
	/// <summary>
	/// Model of the possible url validation statuses
	/// 
	/// </summary>
	public enum ValidateUrlStatus
	{
		/// <summary>
		/// Url is invalid
		/// 
		/// </summary>
		Invalid = 0,
		/// <summary>
		/// Url is taken
		/// 
		/// </summary>
		Taken = 1,
		/// <summary>
		/// Url is available
		/// 
		/// </summary>
		Available = 2
	}
}
