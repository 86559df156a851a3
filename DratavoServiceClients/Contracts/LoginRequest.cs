/*
 * Carries a username and a password as plain strings.
 */
namespace Dratavo.ServiceClients.Contracts {
	public class LoginRequest {
		public string Username {
			get;
			set;
		}
		public string Password {
			get;
			set;
		}
	}
}
