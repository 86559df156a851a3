/*
 * Holds a group notification together with an array of stream sync results.
 */
namespace Dratavo.ServiceClients.Contracts {
	public class CreateStreamerCommunityGroupResponse {
		public GroupNotification Group {
			get;
			set;
		}

		public SyncResults[] SyncedStreams {
			get;
			set;
		}
	}
}
