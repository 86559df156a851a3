/*
 * Holds a single merge token string.
 */
namespace Dratavo.ServiceClients.Contracts {
	public class TwitchMergeNewRequest {
		public string MergeToken {
			get;
			set;
		}
	}
}
