/*
 * Admin client for groups and servers. It toggles featured status, adds owners, blacklists,
 * reserves and assigns vanity URLs, and searches or quarantines servers in discovery. Several
 * calls post a single primitive or array as the whole JSON body rather than a request object.
 */
using Dratavo.ServiceClients.Contracts;

namespace Dratavo.ServiceClients
{
    public class GroupsApiService
        : BaseWebServiceClient
    {
        public
        GroupsApiService
        ( string url )
        : base( url ) { }

        public
        ServiceResponse
        SetServerFeatured
        ( System.Guid serverID, bool isFeatured )
        {
            // The flag is posted as a bare JSON true or false.
            return Post( $"groups/api/{serverID}/featured", isFeatured );
        }

        public
        ServiceResponse
        AddOwner
        ( System.Guid groupID, int userID )
        {
            // The user ID is posted as a bare JSON number.
            return Post( $"groups/api/{groupID}/members/owners", userID );
        }

        public
        ServiceResponse
        BlacklistVanityUrls
        ( string[] urlsToBlacklist )
        {
            // The array is sent as a JSON array of strings; reserving uses the same shape on the
            // reserves route.
            return Post( "groups/api/vanity-urls/blacklists", urlsToBlacklist );
        }

        public
        ServiceResponse
        ReserveVanityUrls
        ( string[] urlsToReserve )
        {
            return Post( "groups/api/vanity-urls/reserves", urlsToReserve );
        }

        public
        ServiceResponse
        AssignVanityUrl
        ( System.Guid groupID, string url )
        {
            // The URL is posted as a quoted JSON string.
            return Post( $"groups/api/vanity-urls/groups/{groupID}", url );
        }

        /// <summary>
        /// Performs a server search
        /// </summary>
        public
        ServiceResponse<ApiGroupSearchContract[]>
        SearchGroups
        ( SearchServersRequest request )
        {
            return Post<ApiGroupSearchContract[]>( $"groups/api/discover/search", request );
        }
        
        public
        ServiceResponse
        MarkInappropriate
        ( MarkInappropriateRequest request )
        {
            return Post( $"groups/api/discover/quarantine", request );
        }

        public
        ServiceResponse
        UnmarkInappropriate
        ( System.Guid serverID )
        {
            // Unmarking is a body-less POST to the server's quarantine route, not a DELETE.
            return Post( $"groups/api/discover/quarantine/{serverID}" );
        }
    }
}
