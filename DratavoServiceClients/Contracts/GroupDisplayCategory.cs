/*
 * Names a display category by Guid ID, with an integer rank.
 */
namespace Dratavo.ServiceClients.Contracts {
	public class GroupDisplayCategory {
		public System.Guid ID {
			get;
			set;
		}

		public string Name {
			get;
			set;
		}

		public int Rank {
			get;
			set;
		}
	}
}
