/*
 * Ranks spam confidence levels, with Unknown at zero and Low, Medium and High rising from one to
 * three.
 */
namespace Dratavo.ServiceClients.Contracts
{
	public enum SpamConfidence
	{
		Unknown = 0,
		Low = 1,
		Medium = 2,
		High = 3
	}
}
