/*
 * Pairs an external account with the kind of change made to it.
 */
namespace Dratavo.ServiceClients.Contracts {
	public class ExternalAccountChangedNotification {
		public ExternalAccountChangeType ChangeType {
			get;
			set;
		}
		public ExternalAccountContract Account {
			get;
			set;
		}
	}
}
