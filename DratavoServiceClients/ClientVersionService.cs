/*
 * Registers the client's version by posting the request as JSON to client-version and returns the
 * HTTP status.
 */
using Dratavo.ServiceClients.Contracts;

namespace Dratavo.ServiceClients
{
    public
    class ClientVersionService
        : BaseWebServiceClient
    {
        public
        ClientVersionService
        ( string url )
        : base( url ) { }

        public
        ServiceResponse
        RegisterClientVersion
        ( RegisterVersionRequest request )
        {
            return Post( "client-version", request );
        }
    }
}
