/*
 * Admin client that looks up or purges a stored image, addressed by a FileRegion enum name and an
 * image key. A lookup returns the image metadata; a purge returns only a status.
 */
using Dratavo.ServiceClients.Contracts;

namespace Dratavo.ServiceClients
{
    public
    class ImagesAdminService
        : BaseWebServiceClient
    {
        public
        ImagesAdminService
        ( string url )
            : base( url ) { }

        public
        ServiceResponse<ImageMetadataResponse>
        FindImage
        ( FileRegion region, string imageKey )
        {
            return Get<ImageMetadataResponse>( $"images/api/{region}/{imageKey}" );
        }

        public
        ServiceResponse
        PurgeImage
        ( FileRegion region, string imageKey )
        {
            return Delete( $"images/api/{region}/{imageKey}" );
        }
    }
}
