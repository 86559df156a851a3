using Newtonsoft.Json;

namespace Dratavo.ServiceClients.Contracts
{
	/// <summary>
	/// Model of the possible push notification preferences types
	/// 
	/// </summary>
	public enum PushNotificationPreference
	{
		/// <summary>
		/// All notifications are sent
		/// 
		/// </summary>
		All = 0,
		/// <summary>
		/// Notifications are only sent for Favorite games
		/// 
		/// </summary>
		Favorites = 1,
		/// <summary>
		/// No notifications are sent
		/// 
		/// </summary>
		None = 2
	}
}
