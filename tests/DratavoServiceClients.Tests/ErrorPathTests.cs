/*
 * Checks how the service clients report failures against the per-test server from ServerTests.
 * Non-success statuses, a refused port and a timeout all come back as response objects with a
 * status code, while an empty or null base URL throws when the client is constructed. Warnings are
 * counted through a RecordingLog installed as the log provider. ServerTests.Dispose resets that
 * provider, the timeout configuration and the token after each test.
 */
using System;
using System.Net;
using Dratavo.ServiceClients.Contracts;
using Xunit;

namespace Dratavo.ServiceClients.Tests
{
    /// <summary>The failures that the service calls rest on.</summary>
    public class ErrorPathTests : ServerTests
    {
        [Fact]
        public void NonSuccessAnswersGiveTheirStatusAndNoBody()
        {
            // The 404 answer still carries JSON, so the null Response checked below shows that the
            // body is not deserialized on a non-success status.
            Server.Answer("GET /calls/adhoc/gone", "{\"CallID\":\"k\"}", 404);
            Server.Answer("POST /feedback", "{}", 500);

            var missing = new CallsService(Server.Url).AdHocDetails("gone");
            var failed = new FeedbackService(Server.Url).Report(new Feedback());

            Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
            Assert.False(missing.Success);
            Assert.Null(missing.Response);
            Assert.Equal(HttpStatusCode.InternalServerError, failed.StatusCode);
            Assert.False(failed.Success);
        }

        [Fact]
        public void UnreachableOrLateServerGivesInternalServerErrorAndAWarning()
        {
            var log = new RecordingLog();
            ServicesConfiguration.SetLogProvider(log);
            // FreePort stops its probe before returning, so nothing listens on this port and the
            // connection is refused; each of the two calls below is expected to log a warning
            // named WebException.
            var unreachable = "http://127.0.0.1:" + TestServer.FreePort();

            Assert.Equal(HttpStatusCode.InternalServerError, new FileService(unreachable).ServerLimits().StatusCode);
            Assert.Equal(HttpStatusCode.InternalServerError, new FeedbackService(unreachable).Report(new Feedback()).StatusCode);
            Assert.Equal(2, log.Entries.FindAll(e => e.StartsWith("warn WebException")).Count);

            // With a 1 second timeout against a 3 second server delay, the request times out; the
            // count goes from 2 to 3 because the log keeps the earlier entries.
            BaseWebServiceClient.Configuration = new ServicesConfiguration(timeoutSeconds: 1);
            Server.DelayMilliseconds = 3000;
            Assert.Equal(HttpStatusCode.InternalServerError, new FileService(Server.Url).ServerLimits().StatusCode);
            Assert.Equal(3, log.Entries.FindAll(e => e.StartsWith("warn WebException")).Count);
        }

        [Fact]
        public void EmptyUrlIsRefused()
        {
            var error = Assert.Throws<ArgumentNullException>(() => new FileService(""));
            Assert.Contains("FileService", error.Message);
            Assert.Throws<ArgumentNullException>(() => new CallsService(null));
        }

        [Fact]
        public void NoTokenSendsNoHeaderAndAggregateWarningsLogEachInner()
        {
            var log = new RecordingLog();
            ServicesConfiguration.SetLogProvider(log);
            ServicesConfiguration.RefreshToken();

            new FeedbackService(Server.Url).Report(new Feedback());
            // An AggregateException is expected to be logged as one warning per inner exception,
            // in order, each with the same message.
            ServicesConfiguration.LogWarning(new AggregateException(new ArgumentException(), new TimeoutException()), "many");

            // No token provider is installed here, so after RefreshToken the request carries no
            // AuthenticationToken header.
            Assert.Null(Server.Requests[0].Token);
            Assert.Equal(new[] { "warn ArgumentException many", "warn TimeoutException many" }, log.Entries.FindAll(e => e.StartsWith("warn")));
        }
    }
}
