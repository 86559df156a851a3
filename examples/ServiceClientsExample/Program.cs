/*
 * Calls four service clients against one base URL and prints each status code with a few response
 * fields. ConsoleLog and ExampleToken are plugged into ServicesConfiguration first, so logging and
 * the token provider are in place before any request.
 */
using System;
using Dratavo.ServiceClients.Contracts;

namespace Dratavo.ServiceClients.Example
{
    public class ConsoleLog : IServicesLogProvider
    {
        public void Info(string message) { Console.WriteLine("  info: " + message); }
        public void Error(Exception ex, string message = null) { Console.WriteLine("  error: " + message + " " + ex.Message); }
        public void Warn(string message = null) { Console.WriteLine("  warning: " + message); }
        public void Warn(Exception ex, string message = null) { Console.WriteLine("  warning: " + message + " " + ex.Message); }
    }

    public class ExampleToken : IServicesTokenProvider
    {
        public string GetToken() { return "example-token"; }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            // The base URL is the first argument, or a local address on port 5080 when no argument
            // is given.
            var url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080";
            ServicesConfiguration.SetLogProvider(new ConsoleLog());
            ServicesConfiguration.TokenProvider = new ExampleToken();
            // RefreshToken is called after both providers are set and before any client is
            // created.
            ServicesConfiguration.RefreshToken();

            var limits = new FileService(url).ServerLimits();
            // The ?. operator prints an empty field when Response is null instead of throwing.
            Console.WriteLine("ServerLimits: {0}, MaxFileSize={1}", limits.StatusCode, limits.Response?.MaxFileSize);

            var feedback = new FeedbackService(url).Report(new Feedback { Type = FeedbackType.Positive, Message = "Clear voice" });
            Console.WriteLine("Feedback: {0}", feedback.StatusCode);

            var call = new CallsService(url).AdHoc(new AdHocCallRequest { Title = "Raid night", Mode = CallMode.Audio });
            Console.WriteLine("AdHoc: {0}, CallID={1}, InviteCode={2}", call.StatusCode, call.Response?.CallID, call.Response?.InviteCode);

            var search = new GroupsApiService(url).SearchGroups(new SearchServersRequest { Query = "raid", PageSize = 10 });
            Console.WriteLine("SearchGroups: {0}", search.StatusCode);
            // A null Response is replaced by an empty array, so the loop runs zero times.
            foreach (var group in search.Response ?? new ApiGroupSearchContract[0])
                Console.WriteLine("  {0} {1} ({2} members)", group.GroupID, group.GroupTitle, group.MemberCount);
        }
    }
}
