/*
 * Orders release stages from 1 to 4, so the default value zero matches no member.
 */
namespace Dratavo.ServiceClients.Contracts
{
	public enum ReleaseType
	{
		Debug = 1,
		Alpha = 2,
		Beta = 3,
		Release = 4
	}
}
