// Stand-in of the Dratavo web services, which can't be had here: not the real services, only a plain
// HTTP server on 127.0.0.1 for trying the service clients. It prints each request it receives and
// answers from the JSON files of a responses folder.
// Usage: dotnet run --project stubs/DratavoServices -- <port> <responses folder>
using System;
using System.IO;
using System.Net;

namespace Dratavo.Stubs
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var prefix = "http://127.0.0.1:" + args[0] + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Dratavo services stand-in listening on " + prefix);

            while (true)
            {
                var context = listener.GetContext();
                var request = context.Request;
                string body;
                using (var reader = new StreamReader(request.InputStream))
                    body = reader.ReadToEnd();
                Console.WriteLine("{0} {1} AuthenticationToken={2} {3}",
                    request.HttpMethod, request.Url.PathAndQuery, request.Headers["AuthenticationToken"], body);

                // <responses folder>/<METHOD>/<path>.json answers; else 200 with no body, or 404 for GET.
                var file = Path.Combine(args[1], request.HttpMethod, request.Url.AbsolutePath.Trim('/') + ".json");
                if (File.Exists(file))
                {
                    var bytes = File.ReadAllBytes(file);
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else if (request.HttpMethod == "GET")
                {
                    context.Response.StatusCode = 404;
                }

                context.Response.Close();
            }
        }
    }
}
