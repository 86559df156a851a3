/*
 * Provides the in-process HTTP server that the client tests call. The constructor picks a free
 * loopback port, starts an HttpListener on it and runs an accept loop in the background. Each
 * request is handled on its own task, which records it, waits DelayMilliseconds, then answers from
 * the route table filled by Answer. Tests read back what was sent through Requests or Lines, and
 * Dispose closes the listener, which also ends the accept loop. The assembly attribute turns off
 * parallel test runs because the tests share the library's static configuration.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Dratavo.ServiceClients.Tests
{
    /// <summary>One request as the test server received it.</summary>
    public class Received
    {
        /// <summary>
        /// Token holds the AuthenticationToken header and is null when the request has none.
        /// </summary>
        public string Method, Path, Body, Token, UserAgent, Accept, ContentType;

        /// <summary>The method, the path with its query and the body, as one line.</summary>
        public string Line { get { return (Method + " " + Path + " " + Body).Trim(); } }
    }

    /// <summary>
    /// A small HTTP server on 127.0.0.1 at a free port: it records each request and answers with the
    /// status and JSON set for its "METHOD /path?query", else with 200 and no body.
    /// </summary>
    public sealed class TestServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Keyed by method, a space and the path with its query, e.g. "GET
        /// /stats/host-stats?startTimestamp=100"; the value pairs the status code with the JSON
        /// body.
        /// </summary>
        private readonly ConcurrentDictionary<string, Tuple<int, string>> _answers = new ConcurrentDictionary<string, Tuple<int, string>>();
        /// <summary>
        /// Handler tasks add to this list concurrently, so every access takes a lock on it.
        /// </summary>
        private readonly List<Received> _requests = new List<Received>();

        public string Url { get; private set; }
        public int DelayMilliseconds { get; set; }

        public TestServer()
        {
            Url = "http://127.0.0.1:" + FreePort();
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            Task.Run(Serve);
        }

        /// <summary>
        /// Binding to port 0 lets the operating system choose a free port; the probe is stopped
        /// before returning, so nothing is listening on that port afterwards.
        /// </summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Answer(string route, string json, int status = 200)
        {
            // A later call for the same route replaces the earlier answer.
            _answers[route] = Tuple.Create(status, json);
        }

        public Received[] Requests
        {
            // Returns a copy taken under the lock, so callers can enumerate it while handlers are
            // still adding.
            get { lock (_requests) return _requests.ToArray(); }
        }

        public string[] Lines
        {
            get { return Requests.Select(r => r.Line).ToArray(); }
        }

        private async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // Closing the listener makes GetContextAsync throw, which ends the loop.
                    return;
                }

                // The handler task is not awaited, so a slow handler does not hold up accepting
                // the next request.
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var received = new Received
            {
                Method = request.HttpMethod,
                Path = request.Url.PathAndQuery,
                Token = request.Headers["AuthenticationToken"],
                UserAgent = request.UserAgent,
                Accept = request.Headers["Accept"],
                ContentType = request.ContentType,
            };
            using (var reader = new StreamReader(request.InputStream))
                received.Body = reader.ReadToEnd();
            lock (_requests)
                _requests.Add(received);

            // The delay comes after the request is recorded, so a client that times out still
            // leaves its request in Requests.
            Thread.Sleep(DelayMilliseconds);
            Tuple<int, string> answer;
            // A route with no answer keeps the listener's default status of 200 and gets an empty
            // body.
            if (_answers.TryGetValue(received.Method + " " + received.Path, out answer))
            {
                context.Response.StatusCode = answer.Item1;
                var bytes = System.Text.Encoding.UTF8.GetBytes(answer.Item2);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }

            // Close sends the response and ends it; without it the client would wait until its own
            // timeout.
            context.Response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
