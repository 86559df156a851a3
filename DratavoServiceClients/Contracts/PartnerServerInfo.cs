/*
 * Summarizes a group by its Guid, title and member count.
 */
namespace Dratavo.ServiceClients.Contracts {
	public class PartnerServerInfo {
		public System.Guid GroupID {
			get;
			set;
		}

		public string GroupTitle {
			get;
			set;
		}

		public int MemberCount {
			get;
			set;
		}
	}
}
