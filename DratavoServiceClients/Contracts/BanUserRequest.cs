/*
 * Carries a ban request's data: target user ID, reason text, IP-ban flag and message-deletion
 * mode.
 */
namespace Dratavo.ServiceClients.Contracts {
	public class BanUserRequest {
		public int UserID {
			get;
			set;
		}

		public string Reason {
			get;
			set;
		}

		public bool BanIP {
			get;
			set;
		}

		public BanUserMessageDeleteMode MessageDeleteMode {
			get;
			set;
		}
	}
}
