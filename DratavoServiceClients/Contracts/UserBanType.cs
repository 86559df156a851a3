using Newtonsoft.Json;

namespace Dratavo.ServiceClients.Contracts
{
	/// <summary>
	/// Model of the possible user ban types
	/// 
	/// </summary>
	public enum UserBanType
	{
		Global = -1,
		None = 0,
		Social = 1,
		Whisper = 2
	}
}
