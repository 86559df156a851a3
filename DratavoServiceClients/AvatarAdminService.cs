/*
 * Admin client for avatars. It searches users' avatars, adds them to a quarantine list or removes
 * them from it, and fetches, purges or replaces an avatar by type and entity ID. Each call builds
 * a route under avatars/api and goes through the base client's Post, Get or Delete. Failures
 * therefore come back as status codes, not exceptions.
 */
using Dratavo.ServiceClients.Contracts;

namespace Dratavo.ServiceClients
{
    public
    class AvatarAdminService
        : BaseWebServiceClient
    {
        public
        AvatarAdminService
        ( string url )
        : base( url ) { }

        public
        ServiceResponse<FindUserAvatarSearchResult[]>
        FindUserAvatar
        ( FindUserAvatarSearchRequest search )
        {
            return Post<FindUserAvatarSearchResult[]>( "avatars/api/quarantine/users/search", search );
        }

        public
        ServiceResponse
        MarkAvatarAsInappropriate
        ( MarkAvatarInappropriateRequest request )
        {
            return Post( $"avatars/api/quarantine/users", request );
        }

        public
        ServiceResponse
        UnmarkAvatarAsInappropriate
        ( int userID )
        {
            return Delete( $"avatars/api/quarantine/users/{userID}" );
        }

        public
        ServiceResponse<GetAvatarResult[]>
        GetAvatar
        ( string entityID )
        {
            return Get<GetAvatarResult[]>( $"avatars/api/{entityID}" );
        }

        public
        ServiceResponse
        PurgeAvatar
        ( AvatarType type, string entityID )
        {
            // AvatarType is interpolated by its enum member name, so the route segment is that
            // name as declared, not a number.
            return Delete( $"avatars/api/{type}/{entityID}" );
        }

        public
        ServiceResponse<ImageMetadata>
        ChangeAvatarBase64
        ( AvatarType type, string entityID, string value )
        {
            // The base64 text is serialized as a JSON string literal, so the body is the quoted
            // string, not raw image bytes; the reply is deserialized into ImageMetadata.
            return Post<ImageMetadata>( $"avatars/api/{type}/{entityID}/base64", value );
        }

        public
        ServiceResponse
        ChangeAvatarUrl
        ( AvatarType type, string entityID, string url )
        {
            // The URL travels the same way, as a quoted JSON string, but only the status comes
            // back.
            return Post( $"avatars/api/{type}/{entityID}/url", url );
        }
    }
}
