/*
 * Holds an integer site ID and a string session ID.
 */
namespace Dratavo.ServiceClients.Contracts {
	public class LoginWithNetworkSessionRequest {
		public int SiteID {
			get;
			set;
		}

		public string SessionID {
			get;
			set;
		}
	}
}
