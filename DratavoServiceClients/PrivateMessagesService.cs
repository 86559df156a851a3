/*
 * Manages private conversations within a group. It lists all of them for the group, and blocks,
 * unblocks, hides or unhides the one with a given user. The four state changes are body-less POSTs
 * that differ only in the last route segment, so only their status code reports the outcome.
 */
using Dratavo.ServiceClients.Contracts;

namespace Dratavo.ServiceClients
{
    public
    class PrivateMessagesService
        : BaseWebServiceClient
    {
        public
        PrivateMessagesService
        ( string url )
        : base( url ) { }

        public
        ServiceResponse<GroupPrivateConversationContract[]>
        GetAll
        ( System.Guid groupID )
        {
            return Get<GroupPrivateConversationContract[]>( $"groups/{groupID}/private-messages" );
        }

        public
        ServiceResponse
        Block
        ( System.Guid groupID, int userID )
        {
            return Post( $"groups/{groupID}/private-messages/{userID}/block" );
        }

        public
        ServiceResponse
        Unblock
        ( System.Guid groupID, int userID )
        {
            return Post( $"groups/{groupID}/private-messages/{userID}/unblock" );
        }

        public
        ServiceResponse
        Hide
        ( System.Guid groupID, int userID )
        {
            return Post( $"groups/{groupID}/private-messages/{userID}/hide" );
        }

        public
        ServiceResponse
        Unhide
        ( System.Guid groupID, int userID )
        {
            return Post( $"groups/{groupID}/private-messages/{userID}/unhide" );
        }
    }
}
