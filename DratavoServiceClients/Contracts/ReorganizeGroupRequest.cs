/*
 * Bundles category definitions with display-order entries for the groups that changed.
 */
namespace Dratavo.ServiceClients.Contracts {
	public class ReorganizeGroupRequest {
		public GroupDisplayCategory[] DisplayCategories {
			get;
			set;
		}

		public GroupDisplayOrder[] ChangedGroups {
			get;
			set;
		}
	}
}
