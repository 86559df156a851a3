using Newtonsoft.Json;

namespace Dratavo.ServiceClients.Contracts
{
	/// <summary>
	/// Model of the possible private message privacy types
	/// 
	/// </summary>
	public enum PrivateMessagePrivacy
	{
		/// <summary>
		/// Anyone can send messages to the authenticated user
		/// 
		/// </summary>
		Anyone = 0,
		/// <summary>
		/// Only friends can send messages to the authenticated user
		/// 
		/// </summary>
		FriendsOnly = 1,
		/// <summary>
		/// Only users that the authenticated user initiates a conversation can send messages to the authenticated user
		/// 
		/// </summary>
		OnlyContactedUsers = 2
	}
}
