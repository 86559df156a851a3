using Newtonsoft.Json;

namespace Dratavo.ServiceClients.Contracts
{
	/// <summary>
	/// Model of the possible share presence activity privacy types
	/// 
	/// </summary>
	public enum ShareActivityPrivacy
	{
		/// <summary>
		/// The user wants to share his game activity to her friends
		/// 
		/// </summary>
		Share = 0,
		/// <summary>
		/// The user doesn't want to share her game activity to her friends
		/// 
		/// </summary>
		Hide = 1
	}
}
