/*
 * Reads the server's upload limits with a GET on upload-limits and returns the deserialized
 * limits, or just a status on failure.
 */
using Dratavo.ServiceClients.Contracts;

namespace Dratavo.ServiceClients
{
    public
    class AvatarService
        : BaseWebServiceClient
    {
        public
        AvatarService
        ( string url )
        : base( url ) { }

        public
        ServiceResponse<UploadLimitsContract>
        ServerLimits
        ()
        {
            return Get<UploadLimitsContract>( "upload-limits" );
        }
    }
}
