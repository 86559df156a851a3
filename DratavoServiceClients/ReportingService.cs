/*
 * Posts usage profiles, batches of event reports and partner-upsell tracking to reporting routes.
 * Every call returns only the status.
 */
using Dratavo.ServiceClients.Contracts;

namespace Dratavo.ServiceClients
{
    public
    class ReportingService
        : BaseWebServiceClient
    {
        public
        ReportingService
        ( string url )
        : base( url ) { }


       public
       ServiceResponse
       Usage
       ( UsageProfile usageProfile )
       {
            return Post( $"reporting/usage", usageProfile);
       }

        public
        ServiceResponse
        ReportEvent
        ( EventReportContract[] data )
        {
            // The whole array goes in one request as a JSON array.
            return Post( $"reporting/events", data );
        }
        
        public
        ServiceResponse
        TrackPartnerUpsell
        ( UserTrackingType trackingType)
        {
            // The enum member name becomes the route segment, and no body is sent.
            return Post( $"reporting/tracking/{trackingType}" );
        }
    }
}
