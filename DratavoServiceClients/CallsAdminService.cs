/*
 * Admin client for voice calls. It forwards host callbacks, kicks users, checks mute, deafen and
 * kick permissions, and reads a user's moderation status in a group. The three permission checks
 * share one request type and differ only in the last route segment, and their answer is carried
 * only in the status code.
 */
using Dratavo.ServiceClients.Contracts;

namespace Dratavo.ServiceClients
{
    public
    class CallsAdminService
        : BaseWebServiceClient
    {
        public
        CallsAdminService
        ( string url )
        : base( url ) { }

        public
        ServiceResponse
        VoiceHostCallback
        ( VoiceHostCallbackRequest request )
        {
            return Post( "calls/api/host-callback", request );
        }

        public
        ServiceResponse
        KickUsersFromCall
        ( KickUsersFromCallRequest request )
        {
            return Post( "calls/api/kick", request );
        }

        public
        ServiceResponse
        CheckMuteUserPermission
        ( CheckVoicePermissionsRequest request )
        {
            return Post( "calls/api/check-permissions/mute", request );
        }

        public
        ServiceResponse
        CheckDeafenUserPermission
        ( CheckVoicePermissionsRequest request )
        {
            return Post( "calls/api/check-permissions/deafen", request );
        }

        public
        ServiceResponse
        CheckKickUserPermission
        ( CheckVoicePermissionsRequest request )
        {
            return Post( "calls/api/check-permissions/kick", request );
        }

        public
        ServiceResponse<GetModerationStatusResponse>
        GetModerationStatus
        ( System.Guid groupID, int userID)
        {
            // The Guid appears in the route in its default hyphenated form, followed by the
            // decimal user ID.
            return Get<GetModerationStatusResponse>( $"calls/api/moderation-status/{groupID}/{userID}" );
        }
    }
}
