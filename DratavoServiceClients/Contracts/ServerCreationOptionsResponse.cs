/*
 * Reports server creation options: sync and public visibility each as an available and a
 * by-default flag, plus avatar URL, title and server URL strings.
 */
namespace Dratavo.ServiceClients.Contracts {
	public class ServerCreationOptionsResponse {
		public bool SyncAvailable {
			get;
			set;
		}

		public bool SyncByDefault {
			get;
			set;
		}

		public string AvatarUrl {
			get;
			set;
		}

		public string ServerTitle {
			get;
			set;
		}

		public string ServerUrl {
			get;
			set;
		}

		public bool PublicAvailable {
			get;
			set;
		}

		public bool PublicByDefault {
			get;
			set;
		}
	}
}
