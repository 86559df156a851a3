/*
 * Holds the HTTP settings that every client's requests use, plus process-wide hooks for logging
 * and authentication tokens. Instance settings come from constructor arguments or the static
 * Default* values. The static log helpers do nothing until a log provider is set, and RefreshToken
 * copies a token from the token provider into ServiceAuthentication, where each request's headers
 * read it.
 */
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace Dratavo.ServiceClients
{
    public
    class ServicesConfiguration
    {
        // Default configuration options
        public static bool   DefaultDisableProxyDetection = true;
        public static string DefaultUserAgent        = null;
        public static string DefaultContentType      = "application/json";
        public static int    DefaultTimeoutSeconds   = 30;

        /// <summary>
        /// While this is null, every Log method returns without doing anything.
        /// </summary>
        public static IServicesLogProvider   LogProvider = null;
        /// <summary>
        /// RefreshToken does nothing while this is null.
        /// </summary>
        public static IServicesTokenProvider TokenProvider = null;

        public  bool DisableProxyDetection;
        public  readonly string UserAgent;
        public  readonly string ContentType;
        public  readonly int TimeoutSeconds;

        public Type CustomHttpHandler;

        private
        class ReleaseUrls : ServiceUrls
        {
            public ReleaseUrls() { }
        }

        public
        ServicesConfiguration
        ( int? timeoutSeconds = null, string contentType = null, string userAgent = null, bool? disableProxyDetection = null )
        {
            // Each argument falls back to the matching Default* value read now; for example,
            // passing only timeoutSeconds 10 keeps the default content type and user agent but
            // times out after 10 seconds.
            TimeoutSeconds       = timeoutSeconds ?? DefaultTimeoutSeconds;
            ContentType          = contentType ?? DefaultContentType;
            UserAgent            = userAgent ?? DefaultUserAgent;
            DisableProxyDetection = disableProxyDetection ?? DefaultDisableProxyDetection;
        }

        public static
        void
        DisableCertificateValidation
        ()
        {
            ServicePointManager.ServerCertificateValidationCallback =
                new RemoteCertificateValidationCallback
                (
                    (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None
                );
        }

        public static
        void
        RefreshToken
        ()
        {
            if ( TokenProvider == null )
                return;

            // Requests made after this line send the new token; a null token means no
            // authentication header is sent.
            ServiceAuthentication.Token = TokenProvider.GetToken();
        }

        public static
        void
        LogInfo
        ( string message )
        {
            if ( LogProvider == null )
                return;

            LogProvider.Info( message );
        }

        public static
        void
        LogError
        ( Exception ex, string message = null )
        {
            if ( LogProvider == null )
                return;

            // An AggregateException is unwrapped one level, and each inner exception is logged on
            // its own with the same message.
            var aggregate = ex as AggregateException;
            if ( aggregate != null )
            {
                foreach ( var innerEx in aggregate.InnerExceptions )
                {
                    LogProvider.Error( innerEx, message );
                }
            }
            else
            {
                LogProvider.Error( ex, message );
            }
        }

        public static
        void
        LogWarning
        ( Exception ex, string message = null )
        {
            if ( LogProvider == null )
                return;

            var aggregate = ex as AggregateException;
            if ( aggregate != null )
            {
                foreach ( var innerEx in aggregate.InnerExceptions )
                {
                    LogProvider.Warn( innerEx, message );
                }
            }
            else
            {
                LogProvider.Warn( ex, message );
            }
        }

        public static
        void
        LogWarning
        ( string message )
        {
            if ( LogProvider == null )
                return;

            LogProvider.Warn( message );
        }

        public static
        void
        SetLogProvider
        ( IServicesLogProvider provider )
        {
            // The first provider wins and later calls are ignored; assigning LogProvider directly
            // bypasses this rule.
            if (LogProvider != null)
                return;
            LogProvider = provider;
        }

        public static
        void
        SetDefaultUrls
        ()
        {
            // Puts a ReleaseUrls instance into the static BaseServices.Urls slot shared by the
            // whole process.
            BaseServices.Urls = new ReleaseUrls();
        }
    }
}
