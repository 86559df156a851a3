/*
 * Abstract bases for a service registry; the static Urls slot is shared process-wide and is filled
 * by ServicesConfiguration.SetDefaultUrls.
 */
namespace Dratavo.ServiceClients
{
    public
    abstract
    class ServiceUrls
    {
        protected
        ServiceUrls
        ()
        { }
    }

    public
    abstract
    class BaseServices
    {
        public static ServiceUrls Urls;

        protected
        BaseServices
        ()
        { }
    }
}
