/*
 * Declares the data contracts shared by the service clients: property-bag request, response and
 * notification classes, the enums their fields use, and two interfaces through which callers
 * supply logging and a token string. No type here holds logic or shared state. Each class is only
 * a set of settable properties, so whatever fills or reads them decides every value. Contracts
 * nest one another, as when CreateSessionResponse carries a UserContract and a DevicePlatform
 * array, or ActivePollContract wraps a GroupPollNotification. The namespace block is opened three
 * times, and every type in those blocks lands in the same namespace.
 */
using System;
using System.IO;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Dratavo.ServiceClients.Contracts {
	/// <summary>
	/// DateExpires is a bare Int64 with no unit or epoch fixed here, so producer and consumer must
	/// agree on how it is encoded. It is not a DateTime like JoinResponse.ServerTime.
	/// </summary>
	public class TemporaryAccessTokenContract {
		public Guid AccessToken { get; set; }
		public Int64 DateExpires { get; set; }
	}
	public class UserBanStatusNotification {
		public Int32 UserID { get; set; }
		public UserBanType Bans { get; set; }
	}
	public class FriendshipRemovedNotification {
		public Int32 FriendID { get; set; }
	}
	public class HealthCheckRequest {
		public String ApiKey { get; set; }
		public String MachineName { get; set; }
	}
	public class UserChangeNotification {
		public UserContract User { get; set; }
	}
	public class UserPrivacySettingsContract {
		public PrivateMessagePrivacy PrivateMessagePrivacy { get; set; }
		public FriendRequestPrivacy FriendRequestPrivacy { get; set; }
		public ShareActivityPrivacy ShareActivityPrivacy { get; set; }
	}
	public class JoinResponse {
		/// <summary>
		/// JoinStatus starts at Successful = 1, so a fresh JoinResponse, or one whose status was
		/// never set, holds the unnamed value 0 rather than any listed outcome.
		/// </summary>
		public JoinStatus Status { get; set; }
		public DateTime ServerTime { get; set; }
		public Byte[] EncryptedSessionKey { get; set; }
		public UserConnectionStatus ConnectionStatus { get; set; }
	}
	public class ActivePollContract {
		public GroupPollNotification Poll { get; set; }
		public Int32[] MyVotes { get; set; }
	}
	/// <summary>
	/// Both paging fields are nullable, so null (not supplied) stays distinct from an explicit 0.
	/// The same holds for the nullable fields of SearchServersRequest and
	/// LinkExternalAccountRequest.
	/// </summary>
	public class SearchPollHistoryRequest {
		public Int32? PageSize { get; set; }
		public Int32? PageNumber { get; set; }
	}
	public class CreateSessionResponse {
		public String SessionID { get; set; }
		public String MachineKey { get; set; }
		public UserContract User { get; set; }
		public DevicePlatform[] Platforms { get; set; }
		public String NotificationServiceUrl { get; set; }
	}
	public class UpdateDeviceTokensRequest {
		public String DeviceID { get; set; }
		public String PushKitID { get; set; }
	}
	public class UpdateCurrentGroupRequest {
		public Guid GroupID { get; set; }
	}
	public class SyncedCommunityMembershipResponse {
		public SyncedServerMembership[] TwitchSuggestions { get; set; }
		public SyncedServerMembership[] YouTubeSuggestions { get; set; }
	}
	public class FollowTwitchChannelResponse {
		public String[] SuccessfulAccounts { get; set; }
		public String[] UnsuccessfulAccounts { get; set; }
	}
	public class LinkExternalAccountRequest {
		public String SuccessRedirectUrl { get; set; }
		public String FailureRedirectUrl { get; set; }
		public Boolean? ForceVerify { get; set; }
		/// <summary>
		/// GameRegion is a plain nullable Int32, not BattleNetRegion, so the type enforces no range
		/// and values such as 0 or 6 pass through unchanged.
		/// </summary>
		public Int32? GameRegion { get; set; }
	}

	/// <summary>
	/// Error is the zero value, so an AccountResyncStatus left at its default reads as Error, not
	/// Success.
	/// </summary>
	public enum AccountResyncStatus {
		Error = 0,
		Success = 1,
		Throttled = 2
	}
	public enum AccountType {
		Dratavo = 0,
		Twitch = 1,
		YouTube = 2,
		WorldOfWarcraft = 3
	}
	public enum BanUserMessageDeleteMode {
		None = 0,
		LastDay = 1,
		LastWeek = 2,
		All = 3
	}
	/// <summary>
	/// Members start at 1, so default(BattleNetRegion) is the unnamed value 0.
	/// </summary>
	public enum BattleNetRegion {
		US = 1,
		EU = 2,
		KR = 3,
		TW = 4,
		CN = 5
	}
	public enum BugReportProcessType {
		Executable = 1,
		Library = 2
	}
	/// <summary>
	/// With no member at 0, the Mode of a new CallNotification, AdHocCallRequest or
	/// AutoMatchCallRequest is unnamed until it is set to Audio or Video.
	/// </summary>
	public enum CallMode {
		Audio = 1,
		Video = 2
	}
	public enum CallResponseReason {
		Accepted = 0,
		Declined = 1
	}
	public enum CallType {
		AdHoc = 1,
		AutoMatch = 2,
		Friend = 3,
		Group = 4,
		MultiFriend = 5
	}
	/// <summary>
	/// Here the zero value is Successful, so an unset ChangeEmailStatus reports success.
	/// ChangePasswordStatus below differs: its 0 is InvalidOldPassword and success is 3.
	/// </summary>
	public enum ChangeEmailStatus {
		Successful = 0,
		EmailInUse = 1,
		InvalidEmail = 2,
		Error = 3,
		InvalidPassword = 4
	}
	/// <summary>
	/// The default 0 means InvalidOldPassword, so code that checks for success must compare against
	/// Success (3), not against zero.
	/// </summary>
	public enum ChangePasswordStatus {
		InvalidOldPassword = 0,
		InvalidNewPassword = 1,
		PasswordMismatch = 2,
		Success = 3,
		Error = 4
	}
	public enum ChangeUsernameAvailability {
		NotAvailable = 0,
		Available = 1
	}
	public enum ChangeUsernameStatus {
		Error = 0,
		Success = 1,
		InvalidPassword = 2,
		InvalidUsername = 3,
		UsernameInUse = 4,
		TooManyAttempts = 5
	}
	public enum ContactUrlType {
		Group = 0,
		Server = 1,
		Friend = 2
	}
	public enum ContentTag {
		Image = 1,
		Video = 2,
		Hyperlink = 3,
		File = 4
	}
	public enum ConversationEntryType {
		Message = 0,
		Notification = 1
	}
	public enum ConversationNotificationType {
		Normal = 0,
		Edited = 1,
		Liked = 2,
		Deleted = 3
	}
	public enum ConversationType {
		Friendship = 0,
		Group = 1,
		AdHoc = 2,
		GroupPrivateConversation = 3
	}
	/// <summary>
	/// The zero value is UnknownUser, so a DeliveryStatus that was never assigned reads as that
	/// failure rather than Successful (4).
	/// </summary>
	public enum DeliveryStatus {
		UnknownUser = 0,
		Error = 1,
		Forbidden = 2,
		FriendOffline = 3,
		Successful = 4,
		Throttled = 5
	}
	public enum DiscoverSortType {
		Default = 0,
		Title = 1,
		MemberCount = 2,
		DateLive = 3,
		DateFeatured = 4
	}
	public enum EmoticonSource {
		Dratavo = 0,
		Twitch = 1
	}
	public enum ExternalAccountChangeType {
		NeedsRelink = 0,
		Partnered = 1,
		Linked = 2,
		Unlinked = 3
	}
	public enum ExternalCommunityLinkChangeType {
		Linked = 0,
		Unlinked = 1,
		LiveStatus = 2,
		InfoChanged = 3
	}
	public enum ExternalCommunitySearchSortType {
		Default = 0,
		Title = 1,
		DateLive = 2
	}
	public enum FeedbackType {
		Positive = 0,
		Negative = 1
	}
	public enum FileRegion {
		NA = 1,
		EU = 3,
		AP = 5
	}
	public enum FriendHintStatus {
		Normal = 0,
		Deleted = 1
	}
	/// <summary>
	/// Values rise in steps of 100 above ManualEntry: 0, 1, 100, 200, 300. The members are declared
	/// in ascending numeric order.
	/// </summary>
	public enum FriendHintVerification {
		Unknown = 0,
		ManualEntry = 1,
		ClientSubmitted = 100,
		ClientObserved = 200,
		Verified = 300
	}
	public enum FriendHintVisibility {
		VisibleToFriends = 0,
		VisibleToEveryone = 1,
		Hidden = 2
	}
	public enum FriendPlatform {
		Unknown = 0,
		BattleNet = 1,
		Steam = 2,
		Facebook = 3,
		Skype = 4
	}
	public enum FriendRequestPrivacy {
		Anyone = 0,
		FriendsOfFriends = 1,
		NoOne = 2
	}
	public enum FriendSearchStatus {
		Unknown = 0,
		Successful = 1,
		Error = 2,
		Invalid = 3
	}
	public enum FriendSuggestionStatus {
		Pending = 0,
		Declined = 1,
		Accepted = 2
	}
	public enum FriendSuggestionType {
		MutualFriend = 0,
		GameFriend = 1,
		PlatformFriend = 2
	}
	public enum FriendshipRequestAvailability {
		Allowed = 0,
		NotAllowed = 1,
		NoMutualFriends = 2
	}
	public enum GetTwitchTokenStatus {
		Success = 0,
		NoAccount = 1
	}
	public enum GroupBannedUserSortType {
		Username = 0,
		Date = 1,
		Reason = 2,
		Requestor = 3
	}
	/// <summary>
	/// Members are distinct powers of two, so changes combine by bitwise OR. For example, Title |
	/// Permissions = 1 | 4 = 5. The enum has no Flags attribute, so ToString on such a combined
	/// value yields "5" instead of member names.
	/// </summary>
	public enum GroupEventChannelChangeFlags {
		None = 0,
		Title = 1,
		Motd = 2,
		Permissions = 4,
		Access = 8
	}
	/// <summary>
	/// Same bitwise scheme: SyncEmotes | GracePeriod = 3, and None (0) means no change.
	/// </summary>
	public enum GroupEventCommunityChangeFlags {
		None = 0,
		SyncEmotes = 1,
		GracePeriod = 2
	}
	/// <summary>
	/// Powers of two up to Badge = 16, so any mix fits in five bits. For example, Name | Color = 1
	/// | 8 = 9, and all five together give 31.
	/// </summary>
	public enum GroupEventRoleChangeFlags {
		None = 0,
		Name = 1,
		Rank = 2,
		Permissions = 4,
		Color = 8,
		Badge = 16
	}
	public enum GroupEventSearchSortType {
		Timestamp = 0,
		InitiatingUsername = 1,
		Category = 2,
		EventType = 3
	}
	public enum GroupGiveawayRollStatus {
		Pending = 0,
		Invalid = 1,
		Claimed = 2,
		ClaimExpired = 3,
		Fake = 4
	}
	public enum GroupGiveawayStatus {
		Active = 0,
		Rolling = 1,
		WaitingForClaim = 2,
		Claimed = 3,
		Ended = 4,
		Inactive = 5
	}
	public enum GroupGiveawayWinnerValidStatus {
		Unknown = 0,
		Valid = 1,
		MissingRole = 2,
		Offline = 3,
		FakeRoll = 4,
		NoMembership = 5
	}
	public enum GroupInvitationReadableWordCategory {
		None = 0,
		WorldOfWarcraft = 1
	}
	public enum GroupInvitationStatus {
		Active = 0,
		Invalid = 1,
		Defunct = 2
	}
	public enum GroupMemberNicknameStatus {
		Invalid = 0,
		ModeratorName = 1,
		Throttled = 2,
		Success = 3
	}
	public enum GroupMemberRemovedReason {
		Left = 0,
		Kicked = 1,
		Banned = 2
	}
	public enum GroupMemberSearchSortType {
		Default = 0,
		Role = 1,
		Username = 2,
		DateJoined = 3,
		DateLastActive = 4
	}
	public enum GroupMembershipStatus {
		Subscribed = 0,
		Unsubscribed = 1
	}
	public enum GroupMode {
		TextAndVoice = 0,
		TextOnly = 1
	}
	/// <summary>
	/// The four values follow a bit pattern. Bit 1 (value 2) marks NotAllowed and bit 0 (value 1)
	/// marks the inherited form. So 3 = NotAllowedInherited, and masking with 2 separates allowed
	/// from not allowed whether or not the state is inherited.
	/// </summary>
	public enum GroupPermissionState {
		Allowed = 0,
		AllowedInherited = 1,
		NotAllowed = 2,
		NotAllowedInherited = 3
	}
	public enum GroupPollChangeType {
		Started = 0,
		Ended = 1,
		VotesUpdated = 2,
		Deactivated = 3
	}
	public enum GroupPollDisplayType {
		BarGraph = 0,
		PieChart = 1
	}
	/// <summary>
	/// Legacy is the zero value, so a poll whose mode was never set falls under Legacy.
	/// </summary>
	public enum GroupPollDuplicateMode {
		Legacy = 0,
		PreventByUserID = 1,
		PreventByIP = 2,
		PreventByCookie = 3,
		AllowDuplicates = 4
	}
	public enum GroupPollStatus {
		Starting = 0,
		Running = 1,
		Ended = 2,
		Inactive = 3
	}
	public enum GroupRoleSource {
		Dratavo = 0,
		Twitch = 1,
		YouTube = 2
	}
	public enum GroupSearchSortType {
		Default = 0,
		Title = 1,
		MemberCount = 2,
		DateStreaming = 3,
		DateFeatured = 4
	}
	public enum GroupStatus {
		Normal = 0,
		Deleted = 1
	}
	public enum GroupSubType {
		Custom = 0,
		Guild = 1,
		Stream = 2,
		WowNeutral = 3,
		WowAlliance = 4,
		WowHorde = 5
	}
	public enum GroupSuggestionStatus {
		Pending = 0,
		Declined = 1,
		Accepted = 2,
		Invalid = 3
	}
	public enum GroupSuggestionType {
		ExternalAccountSync = 0
	}
	public enum GroupType {
		Normal = 0,
		Large = 1,
		Temporary = 2
	}
	/// <summary>
	/// Unknown is 0, so an unset environment has a named meaning, while HostStatus below has no
	/// member at 0.
	/// </summary>
	public enum HostEnvironment {
		Unknown = 0,
		Debug = 1,
		Staging = 2,
		Beta = 3,
		Release = 4
	}
	/// <summary>
	/// Starts at Offline = 1, so default(HostStatus) is unnamed. A new HostStatusContract therefore
	/// pairs an unnamed Status with Environment Unknown.
	/// </summary>
	public enum HostStatus {
		Offline = 1,
		Starting = 2,
		Started = 3,
		ShuttingDown = 4,
		Decomissioned = 5
	}
	public enum IdentityMergeStatus {
		Unmerged = 0,
		AutoProvisioned = 1,
		Merged = 2,
		Failed = 3
	}
	public enum JoinStatus {
		Successful = 1,
		FailedUnhandledException = 2,
		InvalidClientVersion = 3,
		InvalidSessionID = 4,
		Timeout = 5,
		Throttled = 6
	}
	public enum KickReason {
		UserRemoved = 0,
		UserLeft = 1
	}
}
namespace Dratavo.ServiceClients.Contracts {
	/// <summary>
	/// The delay field is Int64. An Int32 count of milliseconds would stop at 2,147,483,647, about
	/// 24.8 days.
	/// </summary>
	public class AccountResyncResponse {
		public AccountResyncStatus Status { get; set; }
		public Int64 RetryAfterMilliseconds { get; set; }
	}
	/// <summary>
	/// Roles reuse SyncedGuildRoleName. GuildRankDetailsContract inherits it and adds nothing, so a
	/// rank from GuildDetailsContract.Ranks has the same Tag and Name shape as an entry here.
	/// </summary>
	public class LinkGuildRequest {
		public SyncedGuildRoleName[] Roles { get; set; }
	}
	public class SyncedGuildRoleName {
		/// <summary>
		/// GroupRoleTag declares no members, so Tag can hold any integer but none of them has a
		/// name. Its default is 0.
		/// </summary>
		public GroupRoleTag Tag { get; set; }
		public String Name { get; set; }
	}
	public class GuildDetailsContract {
		public ExternalGuildContract GuildInfo { get; set; }
		public GuildRankDetailsContract[] Ranks { get; set; }
	}
	public class GuildMemberDetailsContract {
		public String GameServer { get; set; }
		public String Name { get; set; }
	}
}
namespace Dratavo.ServiceClients.Contracts {
	public class AccountRenameRequest {
		public String Username { get; set; }
	}
	public class FindUserAvatarSearchRequest {
		public String Username { get; set; }
	}
	public class FindUserAvatarSearchResult {
		public Int32 UserID { get; set; }
		public String Username { get; set; }
		public String AvatarUrl { get; set; }
	}
	public class MarkAvatarInappropriateRequest {
		public Int32 UserID { get; set; }
	}
	public class GetAvatarResult {
		public AvatarType Type { get; set; }
		public String EntityID { get; set; }
		public String Url { get; set; }
	}
	public class ImageMetadata {
		public String Url { get; set; }
		public Int32 Width { get; set; }
		public Int32 Height { get; set; }
	}
	public class UploadLimitsContract {
		public Int64 MaxFileSize { get; set; }
	}
	public class BugReport {
		public String Title { get; set; }
		public String Description { get; set; }
		public BugReportProcessType ProcessType { get; set; }
	}
	public class ClientBugReportAttachmentContract {
		public String FileName { get; set; }
		public String Url { get; set; }
	}
	public class VoiceHostCallbackRequest {
		public VoiceHostCallbackType Type { get; set; }
		public String CallID { get; set; }
		public Int32[] UserIDs { get; set; }
	}
	/// <summary>
	/// UserIDs is an array, so a single request can name several users of one call, all with the
	/// same KickReason. KickReason's default, UserRemoved, is its zero value.
	/// </summary>
	public class KickUsersFromCallRequest {
		public String CallID { get; set; }
		public Int32[] UserIDs { get; set; }
		public KickReason Reason { get; set; }
	}
	public class CheckVoicePermissionsRequest {
		public Guid GroupID { get; set; }
		public Int32 RequestorUserID { get; set; }
		/// <summary>
		/// Requestor and affected user are separate fields. Nothing in this type stops them from
		/// holding the same ID.
		/// </summary>
		public Int32 AffectedUserID { get; set; }
	}
	public class GetModerationStatusResponse {
		public Boolean IsMuted { get; set; }
		public Boolean IsDeafened { get; set; }
	}
	public class CallNotification {
		public String CallID { get; set; }
		public CallType Type { get; set; }
		public CallMode Mode { get; set; }
		public String InviteCode { get; set; }
	}
	public class ConversationCallRequest {
		public CallMode Mode { get; set; }
	}
	public class AdHocCallRequest {
		public String Title { get; set; }
		public CallMode Mode { get; set; }
	}
	public class AdHocCallDisplayDetailsResponse {
		public String Title { get; set; }
		public String CreatorUsername { get; set; }
	}
	public class AutoMatchCallRequest {
		public Int32 GameID { get; set; }
		public CallMode Mode { get; set; }
	}
	public class HandshakeAutoMatchRequest {
		public Int32 GameID { get; set; }
	}
	public class HandshakeAutoMatchResponse {
		public CallNotification Call { get; set; }
	}
	public class DeafenUserRequest {
		public Int32 UserID { get; set; }
		public Boolean Mute { get; set; }
	}
	public class MoveUserRequest {
		public Guid ChannelID { get; set; }
	}
	public class ReportGameSessionsRequest {
		public Int32 GameID { get; set; }
		public Int32 SessionCount { get; set; }
	}
	public class RegisterVersionRequest {
		public String Version { get; set; }
		public ReleaseType ReleaseType { get; set; }
	}
	public class Feedback {
		public FeedbackType Type { get; set; }
		public String Message { get; set; }
	}
	public class SearchServersRequest {
		public String Query { get; set; }
		public GroupSearchSortType? SortType { get; set; }
		public Int32? PageNumber { get; set; }
		public Int32? PageSize { get; set; }
	}
	/// <summary>
	/// Adds no members of its own, so its shape is exactly that of PartnerServerInfo.
	/// </summary>
	public class ApiGroupSearchContract : PartnerServerInfo {
	}
	public class MarkInappropriateRequest {
		public Guid ServerID { get; set; }
		public String Reason { get; set; }
	}
	public class ImageMetadataResponse {
		/// <summary>
		/// FileRegion names only 1, 3 and 5, so a Region of 0, 2 or 4 is representable but unnamed.
		/// </summary>
		public FileRegion Region { get; set; }
		public String ImageKey { get; set; }
		public String Url { get; set; }
	}
	public class ExternalGuildContract {
		public AccountType Type { get; set; }
		/// <summary>
		/// Like LinkExternalAccountRequest.GameRegion, this is a plain Int32 rather than
		/// BattleNetRegion, and the type checks no range.
		/// </summary>
		public Int32 GameRegion { get; set; }
		public String GameServer { get; set; }
		public String GuildName { get; set; }
	}
	public class GuildRankDetailsContract : SyncedGuildRoleName {
	}
	public class IdentityMergeStateContract {
		public IdentityMergeStatus Status { get; set; }
		public Int32 UserID { get; set; }
	}
	public class GroupPrivateConversationContract {
		public Int32 UserID { get; set; }
		public String Username { get; set; }
		public Boolean IsBlocked { get; set; }
		public Boolean IsHidden { get; set; }
	}
	public class UsageProfile {
		public String ClientVersion { get; set; }
		public String OperatingSystem { get; set; }
	}
	public class EventReportContract {
		public String Name { get; set; }
		public Int64 Timestamp { get; set; }
	}
	public class StatsPayload {
		public String MachineName { get; set; }
		public Int64 Timestamp { get; set; }
		public Int32 UserCount { get; set; }
	}
	/// <summary>
	/// Same three fields as StatsPayload, so values move between the two by plain assignment with
	/// nothing lost.
	/// </summary>
	public class HostStats {
		public String MachineName { get; set; }
		public Int64 Timestamp { get; set; }
		public Int32 UserCount { get; set; }
	}
	/// <summary>
	/// Keeps Timestamp and UserCount but drops MachineName, so once figures are gathered here they
	/// can no longer be told apart by host.
	/// </summary>
	public class AggregateStats {
		public Int64 Timestamp { get; set; }
		public Int32 UserCount { get; set; }
	}
	public class HostStatusContract {
		public String MachineName { get; set; }
		public HostStatus Status { get; set; }
		public HostEnvironment Environment { get; set; }
	}
	public class UserReport {
		public UserReportType Type { get; set; }
		public Int32 UserID { get; set; }
		public String Reason { get; set; }
	}
	/// <summary>
	/// Declares no properties, so an instance carries no data of its own. It appears as the User
	/// field of UserChangeNotification and CreateSessionResponse.
	/// </summary>
	public class UserContract {
	}
	/// <summary>
	/// Has no properties, so ActivePollContract.Poll carries no poll fields of its own beyond
	/// MyVotes on the outer contract.
	/// </summary>
	public class GroupPollNotification {
	}
	/// <summary>
	/// Empty, so the Twitch and YouTube suggestion arrays carry only element count and nullness.
	/// </summary>
	public class SyncedServerMembership {
	}
	public class GroupNotification {
	}
	public class SyncResults {
	}
	public class GroupInvitationNotification {
	}
	public class GroupSearchTag {
	}
	public class GroupSearchModelContract {
	}
	public class ExternalCommunitySearchModelContract {
	}
	public class ExternalAccountContract {
	}
	public class GroupRoleNotification {
	}
	public class LoginSession {
	}

	public enum AvatarType {
		User = 0,
		Group = 1
	}
	public enum GroupRoleTag {
	}
	/// <summary>
	/// Has no named members, so each entry of CreateSessionResponse.Platforms is an unnamed
	/// integer, and a new array defaults every entry to 0.
	/// </summary>
	public enum DevicePlatform {
	}
	public enum GroupPermissions {
	}
	public enum TwitchMergeStatus {
	}
}
namespace Dratavo.ServiceClients {
	/// <summary>
	/// Both Warn overloads have a single-argument form, taking a String or an Exception. A bare
	/// Warn(null) therefore matches both and will not compile without a cast, while Warn() with no
	/// arguments resolves to the String overload.
	/// </summary>
	public interface IServicesLogProvider {
		void Info (String message);
		void Error (Exception ex, String message = null);
		void Warn (String message = null);
		void Warn (Exception ex, String message = null);
	}
	/// <summary>
	/// Returns the token as a plain string. The interface says nothing about caching, expiry or
	/// null results, so each implementation decides those.
	/// </summary>
	public interface IServicesTokenProvider {
		String GetToken ();
	}
}
