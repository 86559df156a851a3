/*
 * Process-wide singleton of the service registry. It is created on first access to Instance
 * through the nested holder class's static initializer.
 */
namespace Dratavo.ServiceClients
{
    public
    class Services
        : BaseServices
    {
        public static Services Instance { get { return Nested.instance; } }

        private
        Services
        ()
        { }

        private
        class Nested
        {
            internal static readonly Services instance = new Services();
        }
    }
}
