/*
 * Exercises the service clients against the TestServer. Each test queues canned JSON answers with
 * Server.Answer, calls a client, and then checks both the deserialized Response and the exact
 * "METHOD path body" lines that the server recorded, in call order. The expected lines pin down
 * URL building and JSON serialization: enums appear as numbers in bodies and as names in paths,
 * and bare values are sent as JSON bodies. ServerTests gives each test a fresh server and resets
 * the static token, log provider and configuration afterwards. RecordingLog and FixedToken
 * implement the library's log and token provider interfaces for the tests.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Dratavo.ServiceClients.Contracts;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Dratavo.ServiceClients.Tests
{
    /// <summary>Records what the library logs through its log provider.</summary>
    public class RecordingLog : IServicesLogProvider
    {
        /// <summary>
        /// Each entry is a level prefix followed by the exception's type name or message and then
        /// the message, e.g. "warn InvalidOperationException bad" or "error one many".
        /// </summary>
        public readonly List<string> Entries = new List<string>();

        public void Info(string message) { Entries.Add("info " + message); }
        /// <summary>
        /// Error records the exception message rather than its type, so the inner exceptions of an
        /// AggregateException can be told apart, as in "error one many" and "error two many".
        /// </summary>
        public void Error(Exception ex, string message = null) { Entries.Add("error " + ex.Message + " " + message); }
        public void Warn(string message = null) { Entries.Add("warn " + message); }
        /// <summary>
        /// This overload records the exception type name rather than its message, so tests can
        /// count warnings by kind, such as those starting with "warn WebException".
        /// </summary>
        public void Warn(Exception ex, string message = null) { Entries.Add("warn " + ex.GetType().Name + " " + message); }
    }

    public class FixedToken : IServicesTokenProvider
    {
        /// <summary>
        /// Returns a constant token, so a test can check that it arrives unchanged as the
        /// AuthenticationToken header.
        /// </summary>
        public string GetToken() { return "token-1"; }
    }

    /// <summary>Starts a test server for each test and resets the library's static state after it.</summary>
    public abstract class ServerTests : IDisposable
    {
        /// <summary>
        /// GroupText is the text form of Group and is used to build expected paths and bodies. A
        /// Guid formats by default as lowercase hex with hyphens, which matches this text.
        /// </summary>
        protected const string GroupText = "11111111-2222-3333-4444-555555555555";
        protected static readonly Guid Group = new Guid(GroupText);
        /// <summary>
        /// xUnit creates a new test class instance for each test, so every test gets its own server
        /// on its own port.
        /// </summary>
        protected readonly TestServer Server = new TestServer();

        /// <summary>
        /// xUnit calls Dispose after each test. Resetting the statics here keeps a token, a log
        /// provider or a short timeout from carrying over into the next test.
        /// </summary>
        public void Dispose()
        {
            Server.Dispose();
            ServiceAuthentication.Token = null;
            ServicesConfiguration.LogProvider = null;
            ServicesConfiguration.TokenProvider = null;
            BaseWebServiceClient.Configuration = new ServicesConfiguration();
        }
    }

    /// <summary>One test a use of the service clients, against a local test server.</summary>
    public class UsageTests : ServerTests
    {

        /// <summary>
        /// Used for calls whose answer has no body to inspect, so only the status can be checked.
        /// </summary>
        private static void AllSucceeded(params ServiceResponse[] responses)
        {
            Assert.All(responses, r => Assert.Equal(HttpStatusCode.OK, r.StatusCode));
        }

        [Fact]
        public void AccountRename()
        {
            // No answer is queued, so the server's default 200 with an empty body is enough for
            // Success.
            var response = new AccountApiService(Server.Url).AccountRename(5, new AccountRenameRequest { Username = "neo" });

            Assert.True(response.Success);
            // The request object is serialized as JSON and recorded after the path.
            Assert.Equal(new[] { "POST /account/api/5/rename {\"Username\":\"neo\"}" }, Server.Lines);
        }

        [Fact]
        public void AvatarModeration()
        {
            Server.Answer("POST /avatars/api/quarantine/users/search", "[{\"UserID\":5,\"Username\":\"neo\",\"AvatarUrl\":\"a.png\"}]");
            Server.Answer("GET /avatars/api/5", "[{\"Type\":1,\"EntityID\":\"5\",\"Url\":\"b.png\"}]");
            Server.Answer("POST /avatars/api/User/5/base64", "{\"Url\":\"c.png\",\"Width\":64,\"Height\":32}");
            var service = new AvatarAdminService(Server.Url);

            var found = service.FindUserAvatar(new FindUserAvatarSearchRequest { Username = "neo" });
            var avatar = service.GetAvatar("5");
            // The base64 text is sent as a JSON string, which is why the recorded body is quoted.
            var changed = service.ChangeAvatarBase64(AvatarType.User, "5", "aGk=");
            AllSucceeded(
                service.MarkAvatarAsInappropriate(new MarkAvatarInappropriateRequest { UserID = 5 }),
                service.UnmarkAvatarAsInappropriate(5),
                service.PurgeAvatar(AvatarType.Group, "g1"),
                service.ChangeAvatarUrl(AvatarType.User, "5", "d.png"));

            Assert.Equal("a.png", found.Response[0].AvatarUrl);
            // The canned "Type":1 is expected to read back as AvatarType.Group.
            Assert.Equal(AvatarType.Group, avatar.Response[0].Type);
            Assert.Equal(32, changed.Response.Height);
            // The expected lines show AvatarType appearing by name in paths, as in User and Group,
            // while MarkAvatarAsInappropriate posts its request object.
            Assert.Equal(new[]
            {
                "POST /avatars/api/quarantine/users/search {\"Username\":\"neo\"}",
                "GET /avatars/api/5",
                "POST /avatars/api/User/5/base64 \"aGk=\"",
                "POST /avatars/api/quarantine/users {\"UserID\":5}",
                "DELETE /avatars/api/quarantine/users/5",
                "DELETE /avatars/api/Group/g1",
                "POST /avatars/api/User/5/url \"d.png\"",
            }, Server.Lines);
        }

        [Fact]
        public void UploadLimits()
        {
            Server.Answer("GET /upload-limits", "{\"MaxFileSize\":1048576}");

            // The three clients use the same upload-limits route, and each call reaches the
            // server, so three lines are recorded.
            Assert.Equal(1048576, new AvatarService(Server.Url).ServerLimits().Response.MaxFileSize);
            Assert.Equal(1048576, new FileService(Server.Url).ServerLimits().Response.MaxFileSize);
            Assert.Equal(1048576, new ImagesService(Server.Url).ServerLimits().Response.MaxFileSize);
            Assert.Equal(3, Server.Lines.Length);
        }

        [Fact]
        public void BugReports()
        {
            Server.Answer("GET /bugs/api/reports/9/attachments", "[{\"FileName\":\"log.txt\",\"Url\":\"l\"}]");

            var report = new BugsService(Server.Url).Report(new BugReport { Title = "t", Description = "d", ProcessType = BugReportProcessType.Library });
            var attachments = new BugsApiService(Server.Url).GetReportAttachments(9);

            Assert.True(report.Success);
            Assert.Equal("log.txt", attachments.Response[0].FileName);
            // ProcessType Library serializes as 2. Only the first line is checked; the second
            // request is the GET for the attachments.
            Assert.Equal("POST /bugs {\"Title\":\"t\",\"Description\":\"d\",\"ProcessType\":2}", Server.Lines[0]);
        }

        [Fact]
        public void Calls()
        {
            // Every route that returns a call answers with this same body, so the assertions below
            // check fields read from the answer and not from the request.
            const string call = "{\"CallID\":\"k\",\"Type\":1,\"Mode\":2,\"InviteCode\":\"inv\"}";
            Server.Answer("POST /calls/conversations/c1", call);
            Server.Answer("POST /calls/adhoc", call);
            Server.Answer("GET /calls/adhoc/inv", call);
            Server.Answer("GET /calls/adhoc/inv/display", "{\"Title\":\"Raid\",\"CreatorUsername\":\"neo\"}");
            Server.Answer("POST /calls/automatch", call);
            Server.Answer("POST /calls/automatch/handshake/7", "{\"Call\":" + call + "}");
            var service = new CallsService(Server.Url);

            Assert.Equal("k", service.Conversation("c1", new ConversationCallRequest { Mode = CallMode.Video }).Response.CallID);
            // The request asks for Audio, which serializes as 1, but the Response reads Mode 2
            // from the server JSON as Video. This shows that Response comes from the answer.
            Assert.Equal(CallMode.Video, service.AdHoc(new AdHocCallRequest { Title = "Raid", Mode = CallMode.Audio }).Response.Mode);
            Assert.Equal("inv", service.AdHocDetails("inv").Response.InviteCode);
            Assert.Equal("neo", service.AdHocDisplayDetails("inv").Response.CreatorUsername);
            // The canned "Type":1 is expected to read back as CallType.AdHoc.
            Assert.Equal(CallType.AdHoc, service.AutoMatch(new AutoMatchCallRequest { GameID = 3, Mode = CallMode.Audio }).Response.Type);
            Assert.Equal("k", service.AutoMatchHandshake(7, new HandshakeAutoMatchRequest { GameID = 3 }).Response.Call.CallID);
            // None of these routes has a queued answer, so each one gets 200 with no body.
            AllSucceeded(service.DeclineAutoMatch(7), service.AddFriendToCall("k", 4), service.Accept("k"),
                service.Decline("k"), service.Unlock("k"), service.EnableVideo("k"));

            // AddFriendToCall posts the user id as a bare JSON number, and the call actions post
            // with no body. DeclineAutoMatch is a DELETE on the handshake route.
            Assert.Equal(new[]
            {
                "POST /calls/conversations/c1 {\"Mode\":2}",
                "POST /calls/adhoc {\"Title\":\"Raid\",\"Mode\":1}",
                "GET /calls/adhoc/inv",
                "GET /calls/adhoc/inv/display",
                "POST /calls/automatch {\"GameID\":3,\"Mode\":1}",
                "POST /calls/automatch/handshake/7 {\"GameID\":3}",
                "DELETE /calls/automatch/handshake/7",
                "POST /calls/k/invite 4",
                "POST /calls/k/accept",
                "POST /calls/k/decline",
                "POST /calls/k/unlock",
                "POST /calls/k/enable-video",
            }, Server.Lines);
        }

        [Fact]
        public void CallModeration()
        {
            var service = new CallsService(Server.Url);

            AllSucceeded(
                service.MuteUser("c", 4),
                service.UnmuteUser("c", 4),
                service.DeafenUser("c", new DeafenUserRequest { UserID = 4, Mute = true }),
                service.UndeafenUser("c", 4, true),
                service.KickUser("c", 4),
                service.MoveUser(Group, 4, new MoveUserRequest { ChannelID = Group }));

            // MuteUser posts the user id as a bare number. The unmute flag goes into the query as
            // "True", the default casing of bool.ToString. MoveUser puts its Guid argument in the
            // path and the channel Guid in the body.
            Assert.Equal(new[]
            {
                "POST /calls/c/moderation/muted-users 4",
                "DELETE /calls/c/moderation/muted-users/4",
                "POST /calls/c/moderation/deafened-users {\"UserID\":4,\"Mute\":true}",
                "DELETE /calls/c/moderation/deafened-users/4?unmute=True",
                "DELETE /calls/c/moderation/4",
                "POST /calls/" + GroupText + "/moderation/4/move {\"ChannelID\":\"" + GroupText + "\"}",
            }, Server.Lines);
        }

        [Fact]
        public void GameSessions()
        {
            var service = new CallsService(Server.Url);

            AllSucceeded(
                service.ReportGameSessions(new ReportGameSessionsRequest { GameID = 3, SessionCount = 2 }),
                service.SetSessionGameState("s1", 3));

            Assert.Equal(new[]
            {
                "POST /calls/games/metrics {\"GameID\":3,\"SessionCount\":2}",
                "POST /calls/sessions/s1/games/3",
            }, Server.Lines);
        }

        [Fact]
        public void VoiceHostAdministration()
        {
            // The kick check alone is answered with 403 and an empty body, so it can be compared
            // with the other checks, which get 200.
            Server.Answer("POST /calls/api/check-permissions/kick", "", 403);
            Server.Answer("GET /calls/api/moderation-status/" + GroupText + "/4", "{\"IsMuted\":true,\"IsDeafened\":false}");
            var service = new CallsAdminService(Server.Url);
            var check = new CheckVoicePermissionsRequest { GroupID = Group, RequestorUserID = 1, AffectedUserID = 4 };

            AllSucceeded(
                service.VoiceHostCallback(new VoiceHostCallbackRequest { Type = VoiceHostCallbackType.UsersJoined, CallID = "k", UserIDs = new[] { 1, 2 } }),
                service.KickUsersFromCall(new KickUsersFromCallRequest { CallID = "k", UserIDs = new[] { 4 }, Reason = KickReason.UserLeft }),
                service.CheckMuteUserPermission(check),
                service.CheckDeafenUserPermission(check));
            var kick = service.CheckKickUserPermission(check);
            var status = service.GetModerationStatus(Group, 4);

            // A 403 gives a non-OK StatusCode and Success false, while the mute and deafen checks
            // above succeed.
            Assert.Equal(HttpStatusCode.Forbidden, kick.StatusCode);
            Assert.False(kick.Success);
            Assert.True(status.Response.IsMuted);
            // All three permission checks send the same serialized request and differ only in the
            // last path segment.
            var body = "{\"GroupID\":\"" + GroupText + "\",\"RequestorUserID\":1,\"AffectedUserID\":4}";
            Assert.Equal(new[]
            {
                "POST /calls/api/host-callback {\"Type\":2,\"CallID\":\"k\",\"UserIDs\":[1,2]}",
                "POST /calls/api/kick {\"CallID\":\"k\",\"UserIDs\":[4],\"Reason\":1}",
                "POST /calls/api/check-permissions/mute " + body,
                "POST /calls/api/check-permissions/deafen " + body,
                "POST /calls/api/check-permissions/kick " + body,
                "GET /calls/api/moderation-status/" + GroupText + "/4",
            }, Server.Lines);
        }

        [Fact]
        public void ClientVersion()
        {
            // ReleaseType.Beta serializes as 3.
            var response = new ClientVersionService(Server.Url).RegisterClientVersion(new RegisterVersionRequest { Version = "1.2", ReleaseType = ReleaseType.Beta });

            Assert.True(response.Success);
            Assert.Equal(new[] { "POST /client-version {\"Version\":\"1.2\",\"ReleaseType\":3}" }, Server.Lines);
        }

        [Fact]
        public void Feedback()
        {
            var response = new FeedbackService(Server.Url).Report(new Feedback { Type = FeedbackType.Negative, Message = "echo" });

            Assert.True(response.Success);
            Assert.Equal(new[] { "POST /feedback {\"Type\":1,\"Message\":\"echo\"}" }, Server.Lines);
        }

        [Fact]
        public void ServerAdministration()
        {
            Server.Answer("POST /groups/api/discover/search", "[{\"GroupID\":\"" + GroupText + "\",\"GroupTitle\":\"Guild\",\"MemberCount\":12}]");
            var service = new GroupsApiService(Server.Url);

            // PageNumber is left unset, and the expected body shows it serialized as null rather
            // than omitted.
            var found = service.SearchGroups(new SearchServersRequest { Query = "gu", SortType = GroupSearchSortType.MemberCount, PageSize = 10 });
            AllSucceeded(
                service.SetServerFeatured(Group, true),
                service.AddOwner(Group, 4),
                service.BlacklistVanityUrls(new[] { "bad" }),
                service.ReserveVanityUrls(new[] { "ours" }),
                service.AssignVanityUrl(Group, "guild"),
                service.MarkInappropriate(new MarkInappropriateRequest { ServerID = Group, Reason = "spam" }),
                service.UnmarkInappropriate(Group));

            Assert.Equal(Group, found.Response[0].GroupID);
            Assert.Equal(12, found.Response[0].MemberCount);
            // SetServerFeatured posts a bare true and AddOwner a bare number. The vanity URL lists
            // go as JSON arrays, and AssignVanityUrl sends a JSON string.
            Assert.Equal(new[]
            {
                "POST /groups/api/discover/search {\"Query\":\"gu\",\"SortType\":2,\"PageNumber\":null,\"PageSize\":10}",
                "POST /groups/api/" + GroupText + "/featured true",
                "POST /groups/api/" + GroupText + "/members/owners 4",
                "POST /groups/api/vanity-urls/blacklists [\"bad\"]",
                "POST /groups/api/vanity-urls/reserves [\"ours\"]",
                "POST /groups/api/vanity-urls/groups/" + GroupText + " \"guild\"",
                "POST /groups/api/discover/quarantine {\"ServerID\":\"" + GroupText + "\",\"Reason\":\"spam\"}",
                "POST /groups/api/discover/quarantine/" + GroupText,
            }, Server.Lines);
        }

        [Fact]
        public void ImageAdministration()
        {
            // The region appears by name in the path, and the test expects "Region":3 in the
            // answer to read back as FileRegion.EU.
            Server.Answer("GET /images/api/EU/key", "{\"Region\":3,\"ImageKey\":\"key\",\"Url\":\"i.png\"}");
            var service = new ImagesAdminService(Server.Url);

            Assert.Equal(FileRegion.EU, service.FindImage(FileRegion.EU, "key").Response.Region);
            Assert.True(service.PurgeImage(FileRegion.EU, "key").Success);
            Assert.Equal(new[] { "GET /images/api/EU/key", "DELETE /images/api/EU/key" }, Server.Lines);
        }

        [Fact]
        public void LinkedGuilds()
        {
            Server.Answer("GET /linked-guilds/WorldOfWarcraft",
                "[{\"GuildInfo\":{\"Type\":3,\"GameRegion\":1,\"GameServer\":\"Stormrage\",\"GuildName\":\"Owls\"},\"Ranks\":[{\"Tag\":0,\"Name\":\"Officer\"}]}]");
            var service = new LinkedGuildsService(Server.Url);
            // Tag is not set on the role, and the expected body shows it serialized as 0.
            var roles = new LinkGuildRequest { Roles = new[] { new SyncedGuildRoleName { Name = "Officer" } } };

            // The path is built from the account type name, the region number, the game server,
            // the guild name and the group id.
            AllSucceeded(
                service.LinkGuild(AccountType.WorldOfWarcraft, 1, "Stormrage", "Owls", Group, roles),
                service.UnlinkGuild(AccountType.WorldOfWarcraft, 1, "Stormrage", "Owls", Group));
            var guilds = service.GetMyGuilds(AccountType.WorldOfWarcraft).Response;

            Assert.Equal("Owls", guilds[0].GuildInfo.GuildName);
            Assert.Equal("Officer", guilds[0].Ranks[0].Name);
            Assert.Equal(new[]
            {
                "POST /linked-guilds/WorldOfWarcraft/1/Stormrage/Owls/links/" + GroupText + " {\"Roles\":[{\"Tag\":0,\"Name\":\"Officer\"}]}",
                "DELETE /linked-guilds/WorldOfWarcraft/1/Stormrage/Owls/links/" + GroupText,
                "GET /linked-guilds/WorldOfWarcraft",
            }, Server.Lines);
        }

        [Fact]
        public void TwitchIdentities()
        {
            // The test expects "Status":1 to read back as IdentityMergeStatus.AutoProvisioned.
            Server.Answer("POST /logins/api/provisioned/twitch/t1", "{\"Status\":1,\"UserID\":5}");
            var service = new LoginApiService(Server.Url);

            var state = service.AutoProvisionTwitchAccount("t1").Response;
            Assert.True(service.TwitchUnmerge(7).Success);

            Assert.Equal(IdentityMergeStatus.AutoProvisioned, state.Status);
            Assert.Equal(5, state.UserID);
            Assert.Equal(new[] { "POST /logins/api/provisioned/twitch/t1", "POST /logins/api/twitch-unmerge/7" }, Server.Lines);
        }

        [Fact]
        public void ServerPrivateMessages()
        {
            Server.Answer("GET /groups/" + GroupText + "/private-messages", "[{\"UserID\":4,\"Username\":\"neo\",\"IsBlocked\":true,\"IsHidden\":false}]");
            var service = new PrivateMessagesService(Server.Url);

            var all = service.GetAll(Group).Response;
            AllSucceeded(service.Block(Group, 4), service.Unblock(Group, 4), service.Hide(Group, 4), service.Unhide(Group, 4));

            Assert.True(all[0].IsBlocked);
            // The four actions share one path prefix and differ only in the last segment.
            var path = "POST /groups/" + GroupText + "/private-messages/4/";
            Assert.Equal(new[] { "GET /groups/" + GroupText + "/private-messages", path + "block", path + "unblock", path + "hide", path + "unhide" }, Server.Lines);
        }

        [Fact]
        public void Reporting()
        {
            var service = new ReportingService(Server.Url);

            AllSucceeded(
                service.Usage(new UsageProfile { ClientVersion = "1.2", OperatingSystem = "Linux" }),
                service.ReportEvent(new[] { new EventReportContract { Name = "start", Timestamp = 9 } }),
                service.TrackPartnerUpsell(UserTrackingType.PartnerServerUpsell));

            Assert.Equal(new[]
            {
                "POST /reporting/usage {\"ClientVersion\":\"1.2\",\"OperatingSystem\":\"Linux\"}",
                "POST /reporting/events [{\"Name\":\"start\",\"Timestamp\":9}]",
                "POST /reporting/tracking/PartnerServerUpsell",
            }, Server.Lines);
        }

        [Fact]
        public void HostStatistics()
        {
            // The route key includes the query string, so it must match the query exactly as the
            // client builds it.
            Server.Answer("GET /stats/host-stats?startTimestamp=100", "[{\"MachineName\":\"h1\",\"Timestamp\":100,\"UserCount\":7}]");
            Server.Answer("GET /stats/aggregate-stats?startTimestamp=100", "[{\"Timestamp\":100,\"UserCount\":9}]");
            var service = new StatsService(Server.Url);
            var payload = new StatsPayload { MachineName = "h1", Timestamp = 100, UserCount = 7 };

            AllSucceeded(service.Realtime(payload), service.Periodic(payload), service.Regional(payload),
                service.Status(new HostStatusContract { MachineName = "h1", Status = HostStatus.Started, Environment = HostEnvironment.Release }));

            Assert.Equal(7, service.GetHostStats(100).Response[0].UserCount);
            Assert.Equal(9, service.GetAggretateStats(100).Response[0].UserCount);
            var body = "{\"MachineName\":\"h1\",\"Timestamp\":100,\"UserCount\":7}";
            Assert.Equal(new[]
            {
                "POST /stats/realtime " + body,
                "POST /stats/periodic " + body,
                "POST /stats/regional " + body,
                "POST /stats/status {\"MachineName\":\"h1\",\"Status\":3,\"Environment\":4}",
                "GET /stats/host-stats?startTimestamp=100",
                "GET /stats/aggregate-stats?startTimestamp=100",
            }, Server.Lines);
        }

        [Fact]
        public void TwitchInterop()
        {
            Server.Answer("GET /twitch/bits/config", "{\"prefix\":\"cheer\"}");
            Server.Answer("GET /twitch/chat/c9/properties", "{\"slow\":30}");
            Server.Answer("GET /twitch/hosts/c9", "{\"host\":\"neo\"}");
            var service = new TwitchInteropService(Server.Url);

            // These responses have no typed contract, so Response is cast to JObject and read by
            // the JSON property names as the server sent them.
            Assert.Equal("cheer", (string)((JObject)service.GetCheerEmoteConfig().Response)["prefix"]);
            Assert.Equal(30, (int)((JObject)service.GetChatProperties("c9").Response)["slow"]);
            Assert.Equal("neo", (string)((JObject)service.GetHostInfo("c9").Response)["host"]);
        }

        [Fact]
        public void UserReports()
        {
            var response = new UserReportingService(Server.Url).Report(new UserReport { Type = UserReportType.PublicGroup, UserID = 4, Reason = "spam" });

            Assert.True(response.Success);
            Assert.Equal(new[] { "POST /user-reporting {\"Type\":1,\"UserID\":4,\"Reason\":\"spam\"}" }, Server.Lines);
        }

        [Fact]
        public void TokenFromTheProviderIsSentAsAHeader()
        {
            ServicesConfiguration.TokenProvider = new FixedToken();
            // After RefreshToken the provider's token is in ServiceAuthentication.Token, and the
            // next request sends it as the AuthenticationToken header.
            ServicesConfiguration.RefreshToken();

            new FeedbackService(Server.Url).Report(new Feedback());

            Assert.Equal("token-1", ServiceAuthentication.Token);
            Assert.Equal("token-1", Server.Requests[0].Token);
        }

        [Fact]
        public void LoggingThroughTheProvider()
        {
            var log = new RecordingLog();
            ServicesConfiguration.SetLogProvider(log);
            // The test expects this second call to leave the first provider in place, because
            // every entry checked below is read from log.
            ServicesConfiguration.SetLogProvider(new RecordingLog());
            Server.Answer("GET /upload-limits", "{\"MaxFileSize\":1}");

            new FileService(Server.Url).ServerLimits();
            ServicesConfiguration.LogInfo("hello");
            ServicesConfiguration.LogWarning("careful");
            ServicesConfiguration.LogWarning(new InvalidOperationException("x"), "bad");
            // LogError is expected to write one error entry per inner exception, each with the
            // same message.
            ServicesConfiguration.LogError(new AggregateException(new Exception("one"), new Exception("two")), "many");

            // The request logs two timing entries named after its route before the explicit log
            // calls run. The durations vary, so they are matched by pattern.
            Assert.Matches("^info upload-limits Request: \\d+ ms$", log.Entries[0]);
            Assert.Matches("^info upload-limits Deserialization: \\d+ ms$", log.Entries[1]);
            Assert.Equal(new[] { "info hello", "warn careful", "warn InvalidOperationException bad", "error one many", "error two many" },
                log.Entries.GetRange(2, 5));
        }

        [Fact]
        public void RequestSettings()
        {
            // The second and third arguments reach the server as the Accept and User-Agent
            // headers, as the assertions below check.
            BaseWebServiceClient.Configuration = new ServicesConfiguration(10, "application/x-dratavo", "DratavoTests/1.0", true);
            ServicesConfiguration.DisableCertificateValidation();
            ServicesConfiguration.SetDefaultUrls();

            Assert.True(new FeedbackService(Server.Url).Report(new Feedback()).Success);

            var received = Server.Requests[0];
            Assert.Equal("DratavoTests/1.0", received.UserAgent);
            Assert.Equal("application/x-dratavo", received.Accept);
            // The request's Content-Type stays application/json even though Accept is changed.
            Assert.Equal("application/json", received.ContentType);
            // DisableCertificateValidation sets the process-wide ServicePointManager validation
            // callback.
            Assert.NotNull(ServicePointManager.ServerCertificateValidationCallback);
            // SetDefaultUrls fills BaseServices.Urls.
            Assert.NotNull(BaseServices.Urls);
        }
    }
}
