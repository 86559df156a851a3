/*
 * Reads Twitch-related configuration, chat properties and host info as untyped JSON. Each call
 * deserializes into object, which Json.NET returns as a JToken such as a JObject or JArray, so
 * callers must inspect the shape themselves. The external ID is inserted into the path unescaped.
 */
namespace Dratavo.ServiceClients
{
    public
    class TwitchInteropService
        : BaseWebServiceClient
    {
        public
        TwitchInteropService
        ( string url )
        : base( url ) { }

        public
        ServiceResponse<object>
        GetCheerEmoteConfig
        ()
        {
            return Get<object>( "twitch/bits/config" );
        }

        public
        ServiceResponse<object>
        GetChatProperties
        ( string externalID )
        {
            return Get<object>( $"twitch/chat/{externalID}/properties" );
        }
        
        public
        ServiceResponse<object>
        GetHostInfo
        ( string externalID )
        {
            return Get<object>( $"twitch/hosts/{externalID}" );
        }
    }
}
