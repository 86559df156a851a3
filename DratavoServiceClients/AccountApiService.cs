/*
 * Client for the account rename endpoint: it posts the rename request as JSON under the user's ID
 * and returns only the HTTP status.
 */
using Dratavo.ServiceClients.Contracts;
using Newtonsoft.Json.Linq;

namespace Dratavo.ServiceClients
{
    public
    class AccountApiService
    : BaseWebServiceClient
    {
        public
        AccountApiService
        ( string url )
        : base( url )
        { }

        public
        ServiceResponse
        AccountRename
        ( int userID, AccountRenameRequest renameRequest )
        {
            return Post( $"account/api/{userID}/rename", renameRequest );
        }
    }
}
