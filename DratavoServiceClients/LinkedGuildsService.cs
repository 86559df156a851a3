/*
 * Links, unlinks and lists game guilds for a group. A guild is addressed by account type, numeric
 * region, server and guild name, and the link by the group's Guid. Linking and unlinking share one
 * route, posting to create the link and deleting to remove it.
 */
using Dratavo.ServiceClients.Contracts;

namespace Dratavo.ServiceClients
{
    public
    class LinkedGuildsService
        : BaseWebServiceClient
    {
        public
        LinkedGuildsService
        ( string url )
            : base( url ) { }

        public
        ServiceResponse
        LinkGuild
        ( AccountType type, int region, string server, string guildName, System.Guid groupID, LinkGuildRequest request )
        {
            // The server and guild name go into the path unescaped, so they must not contain a
            // slash or question mark; the region is written as a decimal number.
            return Post( $"linked-guilds/{type}/{region}/{server}/{guildName}/links/{groupID}", request );
        }

        public
        ServiceResponse
        UnlinkGuild
        ( AccountType type, int region, string server, string guildName, System.Guid groupID )
        {
            return Delete( $"linked-guilds/{type}/{region}/{server}/{guildName}/links/{groupID}" );
        }

        public
        ServiceResponse<GuildDetailsContract[]>
        GetMyGuilds
        ( AccountType type )
        {
            return Get<GuildDetailsContract[]>( $"linked-guilds/{type}" );
        }
    }
}
