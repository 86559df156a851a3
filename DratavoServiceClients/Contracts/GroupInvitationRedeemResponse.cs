/*
 * Holds a group notification together with a channel Guid.
 */
namespace Dratavo.ServiceClients.Contracts {
	public class GroupInvitationRedeemResponse {
		public GroupNotification Group {
			get;
			set;
		}

		public System.Guid ChannelID {
			get;
			set;
		}
	}
}
