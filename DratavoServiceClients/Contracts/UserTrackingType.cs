using Newtonsoft.Json;

namespace Dratavo.ServiceClients.Contracts
{
	/// <summary>
	/// Model of the possible user tracking types
	/// 
	/// </summary>
	public enum UserTrackingType
	{
		Unknown = 0,
		PartnerServerUpsell = 1
	}
}
