/*
 * Client for starting and managing calls: conversation, ad hoc and auto-match calls, invite-code
 * lookups, per-call actions and moderation inside a conversation. Each method maps to one route
 * under calls and goes through the base client, so failures come back as status codes. String IDs
 * and invite codes are inserted into the path as-is, so they must not contain a slash or question
 * mark.
 */
using System;
using Dratavo.ServiceClients.Contracts;

namespace Dratavo.ServiceClients
{
    public
    class CallsService
        : BaseWebServiceClient
    {
        public
        CallsService
        (string url)
        : base( url ) { }
        
        public
        ServiceResponse<CallNotification>
        Conversation
        ( string conversationID, ConversationCallRequest request )
        {
            return Post<CallNotification>( $"calls/conversations/{conversationID}", request );
        }

        public
        ServiceResponse<CallNotification>
        AdHoc
        ( AdHocCallRequest request )
        {
            return Post<CallNotification>( $"calls/adhoc", request );
        }

        public
        ServiceResponse
        DeclineAutoMatch
        ( long autoMatchKey )
        {
            // Declining and answering a handshake share one route: DELETE declines and POST
            // answers. The long key is written in decimal.
            return Delete( $"calls/automatch/handshake/{autoMatchKey}" );
        }

        public
        ServiceResponse<HandshakeAutoMatchResponse>
        AutoMatchHandshake
        ( long autoMatchKey, HandshakeAutoMatchRequest request )
        {
            return Post<HandshakeAutoMatchResponse>( $"calls/automatch/handshake/{autoMatchKey}", request );
        }

        public
        ServiceResponse<CallNotification>
        AutoMatch
        ( AutoMatchCallRequest request )
        {
            return Post<CallNotification>( $"calls/automatch", request );
        }

        public
        ServiceResponse<CallNotification>
        AdHocDetails
        ( string inviteCode )
        {
            // The same invite code also serves the display-details route, which appends /display.
            return Get<CallNotification>( $"calls/adhoc/{inviteCode}" );
        }

        public
        ServiceResponse<AdHocCallDisplayDetailsResponse>
        AdHocDisplayDetails
        ( string inviteCode )
        {
            return Get<AdHocCallDisplayDetailsResponse>( $"calls/adhoc/{inviteCode}/display" );
        }

        public
        ServiceResponse
        AddFriendToCall
        ( string callID, int friendID )
        {
            // The friend ID is posted as a bare JSON number, so 42 sends the body 42.
            return Post( $"calls/{callID}/invite", friendID );
        }

        public
        ServiceResponse
        Decline
        ( string callID )
        {
            // Decline, Accept, Unlock and EnableVideo are body-less POSTs that differ only in the
            // last route segment.
            return Post( $"calls/{callID}/decline" );
        }

        public
        ServiceResponse
        Accept
        ( string callID )
        {
            return Post( $"calls/{callID}/accept" );
        }

        public
        ServiceResponse
        Unlock
        ( string callID )
        {
            return Post( $"calls/{callID}/unlock" );
        }

        public
        ServiceResponse
        EnableVideo
        ( string callID )
        {
            return Post( $"calls/{callID}/enable-video" );
        }

        public
        ServiceResponse
        MuteUser
        ( string conversationID, int userID )
        {
            // Muting posts the user ID as a bare number to the muted-users collection, and
            // unmuting deletes that user's entry from the same collection.
            return Post( $"calls/{conversationID}/moderation/muted-users", userID );
        }

        public
        ServiceResponse
        UnmuteUser
        ( string conversationID, int userID )
        {
            return Delete( $"calls/{conversationID}/moderation/muted-users/{userID}" );
        }

        public
        ServiceResponse
        DeafenUser
        ( string conversationID, DeafenUserRequest request )
        {
            return Post( $"calls/{conversationID}/moderation/deafened-users", request );
        }

        public
        ServiceResponse
        UndeafenUser
        ( string conversationID, int userID, bool unmute )
        {
            // A bool interpolates as True or False, so unmute set to true produces the query
            // ?unmute=True.
            return Delete( $"calls/{conversationID}/moderation/deafened-users/{userID}?unmute={unmute}" );
        }

        public
        ServiceResponse
        KickUser
        ( string conversationID, int userID )
        {
            // Unlike muting and deafening, kicking deletes directly under moderation/{userID},
            // with no collection segment.
            return Delete( $"calls/{conversationID}/moderation/{userID}" );
        }

        public
        ServiceResponse
        MoveUser
        ( Guid groupID, int userID, MoveUserRequest request )
        {
            // This route is keyed by the group Guid rather than by a conversation ID string.
            return Post( $"calls/{groupID}/moderation/{userID}/move", request );
        }

        public
        ServiceResponse
        ReportGameSessions
        ( ReportGameSessionsRequest request )
        {
            return Post( $"calls/games/metrics", request );
        }

        public
        ServiceResponse
        SetSessionGameState
        ( string sessionGuid, int gameID )
        {
            // Both the session and the game ID go into the route, and no body is sent.
            return Post( $"calls/sessions/{sessionGuid}/games/{gameID}" );
        }
    }
}
