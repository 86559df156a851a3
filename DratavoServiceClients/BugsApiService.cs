/*
 * Admin client that lists a bug report's attachments with a GET keyed by the numeric report ID and
 * returns them as an array.
 */
using Dratavo.ServiceClients.Contracts;

namespace Dratavo.ServiceClients
{
    public
    class BugsApiService
        : BaseWebServiceClient
    {
        public
        BugsApiService
        ( string url )
            : base( url ) { }

        public
        ServiceResponse<ClientBugReportAttachmentContract[]>
        GetReportAttachments
        ( int bugReportID )
        {
            return Get<ClientBugReportAttachmentContract[]>( $"bugs/api/reports/{bugReportID}/attachments" );
        }
    }
}
