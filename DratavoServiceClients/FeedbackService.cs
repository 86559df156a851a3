/*
 * Sends user feedback by posting it as JSON to the feedback route and returns only the status.
 */
using Dratavo.ServiceClients.Contracts;

namespace Dratavo.ServiceClients
{
    public
    class FeedbackService
        : BaseWebServiceClient
    {
        public
        FeedbackService
        ( string url )
            : base( url ) { }

        public
        ServiceResponse
        Report
        ( Feedback feedback )
        {
            return Post( "feedback", feedback );
        }
    }
}
