/*
 * Submits a bug report by posting it as JSON to the bugs route; only the HTTP status comes back.
 */
using Dratavo.ServiceClients.Contracts;

namespace Dratavo.ServiceClients
{
    public
    class BugsService : BaseWebServiceClient
    {
        public
        BugsService
        (string url)
        : base( url ) { }

        public
        ServiceResponse
        Report
        ( BugReport report )
        {
            return Post( "bugs", report );
        }
    }
}
