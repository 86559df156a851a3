/*
 * Places a group, by Guid, under a parent and a category at an integer display order.
 */
namespace Dratavo.ServiceClients.Contracts {
	public class GroupDisplayOrder {
		public System.Guid GroupID {
			get;
			set;
		}

		public System.Guid ParentID {
			get;
			set;
		}

		public int DisplayOrder {
			get;
			set;
		}

		public System.Guid CategoryID {
			get;
			set;
		}
	}
}
