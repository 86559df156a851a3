/*
 * Success is zero, and each failure or merge outcome has a distinct nonzero value.
 */
namespace Dratavo.ServiceClients.Contracts
{
	public enum TwitchOAuthStatus
	{
		Success = 0,
		FailedValidation = 1,
		FailedInvalidOAuthCode = 2,
		FailedOAuthError = 3,
		RequiresMerge = 4
	}
}
