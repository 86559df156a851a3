/*
 * Files a report about a user by posting it as JSON to user-reporting and returns the HTTP status.
 */
using Dratavo.ServiceClients.Contracts;

namespace Dratavo.ServiceClients
{
    public
    class UserReportingService
        : BaseWebServiceClient
    {
        public
        UserReportingService
        ( string url )
        : base( url ) { }

        public
        ServiceResponse
        Report
        ( UserReport report )
        {
            return Post( "user-reporting", report );
        }
    }
}
