/*
 * Admin client for login identities: it provisions an account from a Twitch ID and undoes a Twitch
 * merge.
 */
using Dratavo.ServiceClients.Contracts;

namespace Dratavo.ServiceClients
{
    public
    class LoginApiService
        : BaseWebServiceClient
    {
        public
        LoginApiService
        ( string url )
        : base( url ) { }

        public
        ServiceResponse<IdentityMergeStateContract>
        AutoProvisionTwitchAccount
        ( string twitchID )
        {
            // A body-less POST that still reads a merge-state object from the reply.
            return Post<IdentityMergeStateContract>( $"logins/api/provisioned/twitch/{twitchID}" );
        }

        public
        ServiceResponse
        TwitchUnmerge
        ( int twitchID )
        {
            // Unlike the provisioning call, this one takes the Twitch ID as an int.
            return Post( $"logins/api/twitch-unmerge/{twitchID}" );
        }
    }
}
