/*
 * Lists three user report types, numbered zero to two: whisper, public group and private group.
 */
namespace Dratavo.ServiceClients.Contracts
{
	public enum UserReportType
	{
		Whisper = 0,
		PublicGroup = 1,
		PrivateGroup = 2
	}
}
