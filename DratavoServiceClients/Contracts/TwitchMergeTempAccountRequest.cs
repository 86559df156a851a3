/*
 * Holds a temp-account token together with a merge token, both strings.
 */
namespace Dratavo.ServiceClients.Contracts {
	public class TwitchMergeTempAccountRequest {
		public string TempAccountToken {
			get;
			set;
		}

		public string MergeToken {
			get;
			set;
		}
	}
}
