/*
 * Shared HTTP plumbing for every service client. Subclasses pass a base URL and call Post, Get or
 * Delete with a relative action, and each of these funnels into one of two MakeRequest methods.
 * MakeRequest builds an HttpWebRequest from the static Configuration and the current
 * authentication token. SendRequest then writes an optional JSON body and returns the response
 * even for error statuses, and the result is wrapped in a ServiceResponse; the generic path also
 * deserializes a 2xx JSON body into TResponse. Exceptions are logged as warnings and turned into
 * status 500, so callers check Success rather than catch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace Dratavo.ServiceClients
{
    public abstract class BaseWebServiceClient
    {
        private
        readonly string _url;

        /// <summary>
        /// Built once when this type is initialized and shared by all clients. It reads
        /// ServicesConfiguration's Default* statics at that moment, so later changes to those
        /// defaults apply only if this field is replaced.
        /// </summary>
        public static ServicesConfiguration Configuration = new ServicesConfiguration();

        public string Url => _url;

        protected
        BaseWebServiceClient
        ( string url )
        {
            // A null or empty base URL is rejected at construction, and the message names the
            // concrete subclass through GetType.
            if ( string.IsNullOrEmpty( url ) )
            {
                throw new ArgumentNullException( "url", $"Url must be supplied for service: {GetType().Name}" );
            }

            _url = url;
        }

        private
        IDictionary<string, string>
        GetHeaders()
        {
            // The token is read on every request, so a token stored by
            // ServicesConfiguration.RefreshToken applies to the next call without rebuilding
            // clients; with no token, no extra header is added.
            if ( ServiceAuthentication.Token != null )
            {
                return new Dictionary<string, string>
                {
                    { "AuthenticationToken", ServiceAuthentication.Token }
                };
            }

            return null;
        }

        protected virtual
        HttpWebRequest
        GetWebRequest
        ( string method, string uri )
        {
            var request = (HttpWebRequest)WebRequest.Create( uri );
            request.Method = method;
            request.UserAgent = Configuration.UserAgent;
            request.Accept = Configuration.ContentType;
            // The setting is in seconds but HttpWebRequest wants milliseconds, so the default 30
            // becomes 30000.
            request.Timeout = Configuration.TimeoutSeconds * 1000;

            if ( Configuration.DisableProxyDetection )
            {
                // With no proxy set, the request connects directly instead of using the system
                // proxy settings; DisableProxyDetection defaults to true.
                request.Proxy = null;
            }

            var customHeaders = GetHeaders();
            if ( customHeaders != null )
            {
                foreach ( var header in customHeaders )
                {
                    request.Headers[ header.Key ] = header.Value;
                }
            }

            return request;
        }

        private
        string
        GetUrl
        ( string action )
        {
            // Joins with exactly one slash, so actions are written without a leading slash; a base
            // URL ending in a slash yields a doubled slash. Query strings inside actions pass
            // through unchanged.
            return _url + "/" + action;
        }

        protected virtual
        ServiceResponse<TResponse>
        Post<TResponse>
        ( string action )
        {
            return MakeRequest<TResponse>( "POST", action );
        }

        protected virtual
        ServiceResponse<TResponse>
        Post<TResponse>
        ( string action, object body )
        {
            return MakeRequest<TResponse>( "POST", action, body );
        }

        protected virtual
        ServiceResponse
        Post
        ( string action )
        {
            return MakeRequest( "POST", action );
        }

        protected virtual
        ServiceResponse
        Post
        ( string action, object body )
        {
            return MakeRequest( "POST", action, body );
        }

        protected virtual
        ServiceResponse
        Delete
        ( string action )
        {
            return MakeRequest( "DELETE", action );
        }

        protected virtual
        ServiceResponse<TResponse>
        Delete<TResponse>
        ( string action )
        {
            return MakeRequest<TResponse>( "DELETE", action, null );
        }

        protected virtual
        ServiceResponse<TResponse>
        Get<TResponse>
        ( string action )
        {
            return MakeRequest<TResponse>( "GET", action );
        }

        protected virtual
        System.Collections.Specialized.NameValueCollection
        GetCustomHeaders()
        {
            return null;
        }

        protected virtual
        string
        SerializeObject
        ( object body )
        {
            return JsonConvert.SerializeObject( body );
        }

        /// <summary>
        /// Status-only variant: it never reads the response body, only its status code.
        /// </summary>
        protected
        ServiceResponse
        MakeRequest
        ( string method, string action, object body = null )
        {
            var targetUrl = GetUrl( action );

            try
            {
                var request = GetWebRequest( method, targetUrl );
                HttpWebResponse response;

                using ( new SimpleTimer( action, "Request" ) )
                {
                    response = SendRequest( request, body );
                }

                // A null response means SendRequest got no HTTP reply at all and has already
                // logged it; it is reported as 500 so callers see a failure.
                if ( response == null )
                    return new ServiceResponse( HttpStatusCode.InternalServerError );

                // Disposing the response releases the connection. Error statuses such as 404
                // arrive here through SendRequest and are returned unchanged.
                using ( response )
                    return new ServiceResponse( response.StatusCode );
            }
            catch ( Exception e )
            {
                // Any exception, including one thrown while building the request, becomes a 500,
                // so the real cause shows only in the log.
                ServicesConfiguration.LogWarning( e, $"Service call failed to: {method} {targetUrl}" );
                return new ServiceResponse( HttpStatusCode.InternalServerError );
            }
        }

        protected
        ServiceResponse<TResponse>
        MakeRequest<TResponse>
        ( string method, string action, object body = null )
        {
            var targetUrl = GetUrl( action );

            try
            {
                var request = GetWebRequest( method, targetUrl );
                string responseJson = null;
                HttpWebResponse response;

                using ( new SimpleTimer( action, "Request" ) )
                    response = SendRequest( request, body );

                if ( response == null )
                    return new ServiceResponse<TResponse>( HttpStatusCode.InternalServerError );

                try
                {
                    // Non-2xx statuses return with Response left at its default. The range matches
                    // ServiceResponse.Success: 204 is read, 404 and 302 are not.
                    if ( response.StatusCode < HttpStatusCode.OK || response.StatusCode >= HttpStatusCode.MultipleChoices )
                        return new ServiceResponse<TResponse>( response.StatusCode );

                    using ( var responseStream = response.GetResponseStream() )
                    {
                        if ( responseStream != null )
                        {
                            using ( var streamReader = new StreamReader( responseStream ) )
                            {
                                responseJson = streamReader.ReadToEnd();
                            }
                        }
                    }

                    TResponse responseObject;

                    using ( new SimpleTimer( action, "Deserialization" ) )
                        responseObject = JsonConvert.DeserializeObject<TResponse>( responseJson );

                    return new ServiceResponse<TResponse>( response.StatusCode, responseObject );
                }
                finally
                {
                    // Closes the response on every exit from the inner block, including the early
                    // non-2xx return.
                    response.Close();
                }
            }
            catch ( Exception e )
            {
                ServicesConfiguration.LogWarning( e, $"Service call failed to: {method} {targetUrl}" );
                return new ServiceResponse<TResponse>( HttpStatusCode.InternalServerError );
            }
        }

        protected
        HttpWebResponse
        SendRequest
        ( HttpWebRequest request, object body = null )
        {
            try
            {
                // The body is always labelled JSON, even when none is sent.
                request.ContentType = "application/json";

                if ( body == null )
                {
                    // Requests without a body, such as every Get and Delete and the
                    // single-argument Post, send an explicit zero length.
                    request.ContentLength = 0;
                }
                else
                {
                    // SerializeObject is virtual so a subclass can change the encoding. Primitives
                    // become bare JSON: an int 42 is sent as 42, a bool as true or false, and a
                    // string as a quoted JSON string.
                    var serializedBody = SerializeObject( body );
                    var bytes = Encoding.UTF8.GetBytes( serializedBody );
                    // The length is the UTF-8 byte count, not the character count; a two-character
                    // string with one non-ASCII letter takes three or more bytes.
                    request.ContentLength = bytes.Length;

                    // The body has to be fully written and the stream closed before GetResponse
                    // runs.
                    using ( var stream = request.GetRequestStream() )
                    {
                        stream.Write( bytes, 0, bytes.Length );
                    }
                }

                return (HttpWebResponse)request.GetResponse();
            }
            catch ( WebException webException ) when ( webException.Response != null )
            {
                // HttpWebRequest throws for 4xx and 5xx replies, so returning the attached
                // response keeps the real status code. The as-cast gives null for a non-HTTP
                // response, which callers turn into 500.
                return (webException.Response as HttpWebResponse);
            }
            catch ( Exception e )
            {
                // Failures with no response at all are logged and signalled to the caller with
                // null.
                ServicesConfiguration.LogWarning( e, "Service call failed to" );
                return null;
            }
        }
    }
}
