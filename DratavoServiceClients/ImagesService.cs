/*
 * Reads the server's upload limits with a GET on upload-limits and returns them deserialized, or
 * just a status on failure.
 */
using Dratavo.ServiceClients.Contracts;

namespace Dratavo.ServiceClients
{
    public
    class ImagesService
        : BaseWebServiceClient
    {
        public
        ImagesService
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
