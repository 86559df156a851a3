/*
 * Lists four voice host callback types: call started and ended, then users joined and left.
 */
namespace Dratavo.ServiceClients.Contracts
{
	public enum VoiceHostCallbackType
	{
		CallStarted = 0,
		CallEnded = 1,
		UsersJoined = 2,
		UsersLeft = 3
	}
}
