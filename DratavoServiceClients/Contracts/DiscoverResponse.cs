/*
 * Returns search results as two arrays: groups and external communities.
 */
namespace Dratavo.ServiceClients.Contracts {
	public class DiscoverResponse {
		public GroupSearchModelContract[] Groups {
			get;
			set;
		}

		public ExternalCommunitySearchModelContract[] ExternalCommunities {
			get;
			set;
		}
	}
}
