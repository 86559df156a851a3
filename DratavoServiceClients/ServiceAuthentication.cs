/*
 * Holds one static token string that any code can read or replace.
 */
namespace Dratavo.ServiceClients
{
    public static
    class ServiceAuthentication
    {
        public static string Token
        {
            get;
            set;
        }
    }
}
