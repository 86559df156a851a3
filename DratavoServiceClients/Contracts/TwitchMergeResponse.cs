/*
 * Pairs a merge status with a login session.
 */
namespace Dratavo.ServiceClients.Contracts {
	public class TwitchMergeResponse {
		public TwitchMergeStatus Status {
			get;
			set;
		}

		public LoginSession Session {
			get;
			set;
		}
	}
}
