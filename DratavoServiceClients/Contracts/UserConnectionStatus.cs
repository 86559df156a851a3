using Newtonsoft.Json;

namespace Dratavo.ServiceClients.Contracts
{
	/// <summary>
	/// Model of the possible user connection statuses
	/// 
	/// </summary>
	public enum UserConnectionStatus
	{
		Offline = 0,
		Online = 1,
		Away = 2,
		Invisible = 3,
		Idle = 4,
		DoNotDisturb = 5
	}
}
