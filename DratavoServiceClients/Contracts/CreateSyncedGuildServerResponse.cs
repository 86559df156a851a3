/*
 * Holds a group notification, a group invitation and an array of per-guild results, each recording
 * success, account type, region, game server and guild name.
 */
using System;

namespace Dratavo.ServiceClients.Contracts {
	public class CreateSyncedGuildServerResponse {
		public SyncedGuildResult[] Results {
			get;
			set;
		}

		public GroupNotification Group {
			get;
			set;
		}

		public GroupInvitationNotification Invitation {
			get;
			set;
		}
	}

	public class SyncedGuildResult {
		public bool Success {
			get;
			set;
		}

		public AccountType Type {
			get;
			set;
		}

		/// <summary>
		/// Region is a plain int here, not an enum.
		/// </summary>
		public int GameRegion {
			get;
			set;
		}

		public string GameServer {
			get;
			set;
		}

		public string GuildName {
			get;
			set;
		}
	}
}
