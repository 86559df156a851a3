/*
 * Holds only a username string.
 */
namespace Dratavo.ServiceClients.Contracts {
	public class RegisterTempRequest {
		public string Username {
			get;
			set;
		}
	}
}
