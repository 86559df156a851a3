/*
 * Sends host statistics and reads them back. Realtime, periodic and regional payloads share one
 * type and differ only by route, and the host status is posted separately. Host and aggregate
 * stats are fetched with a start timestamp in the query string.
 */
using Dratavo.ServiceClients.Contracts;

namespace Dratavo.ServiceClients
{
    public
    class StatsService
        : BaseWebServiceClient
    {
        public
        StatsService
        ( string url )
        : base( url ) { }
        
        public
        ServiceResponse
        Realtime
        ( StatsPayload payload )
        {
            return Post( "stats/realtime", payload );
        }

        public
        ServiceResponse
        Periodic
        ( StatsPayload payload )
        {
            return Post( "stats/periodic", payload );
        }

        public
        ServiceResponse<HostStats[]>
        GetHostStats
        ( long startTimestamp )
        {
            // The timestamp is written in decimal with no escaping needed.
            return Get<HostStats[]>( $"stats/host-stats?startTimestamp={startTimestamp}" );
        }

        public
        ServiceResponse<AggregateStats[]>
        GetAggretateStats
        ( long startTimestamp )
        {
            return Get<AggregateStats[]>( $"stats/aggregate-stats?startTimestamp={startTimestamp}" );
        }
        
        public
        ServiceResponse
        Regional
        ( StatsPayload payload )
        {
            return Post( "stats/regional", payload );
        }
        
        public
        ServiceResponse
        Status
        ( HostStatusContract request )
        {
            // A status post returns only the HTTP code.
            return Post( "stats/status", request );
        }
    }
}
