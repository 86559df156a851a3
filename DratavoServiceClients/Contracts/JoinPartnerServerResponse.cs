/*
 * Wraps a single group notification, exposed under the name Server.
 */
namespace Dratavo.ServiceClients.Contracts {
	public class JoinPartnerServerResponse {
		public GroupNotification Server {
			get;
			set;
		}
	}
}
