// Stand-in for the GameSparks SDK's messages (GameSparks.Api.Messages): typed views over the JSON of a
// message the in-memory GSServer pushes to the signed-in player; GS hands each one to the static
// Listener of its "@class" on the engine's main loop, as the SDK does.
using System;
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
	/// <summary>
	/// The SDK's messages also carry typed fields shared by all, such as a message id and
	/// notification text; here only BaseData and JSONString are offered.
	/// </summary>
	public class GSMessage
	{
		readonly GSData _data;

		public GSMessage(GSData data) { _data = data ?? new GSData(); }

		public GSData BaseData { get { return _data; } }

		public string JSONString { get { return _data.JSON; } }

		internal _LeaderboardData Board(string key) { return new _LeaderboardData(_data.GetGSData(key)); }

		internal _ChallengeData ChallengeOf() { return new _ChallengeData(_data.GetGSData("challenge")); }

		static readonly Dictionary<string, Action<GSData>> Listeners = new Dictionary<string, Action<GSData>>
		{
			{ ".AchievementEarnedMessage", d => AchievementEarnedMessage.Listener?.Invoke(new AchievementEarnedMessage(d)) },
			{ ".ChallengeAcceptedMessage", d => ChallengeAcceptedMessage.Listener?.Invoke(new ChallengeAcceptedMessage(d)) },
			{ ".ChallengeChangedMessage", d => ChallengeChangedMessage.Listener?.Invoke(new ChallengeChangedMessage(d)) },
			{ ".ChallengeDeclinedMessage", d => ChallengeDeclinedMessage.Listener?.Invoke(new ChallengeDeclinedMessage(d)) },
			{ ".ChallengeDrawnMessage", d => ChallengeDrawnMessage.Listener?.Invoke(new ChallengeDrawnMessage(d)) },
			{ ".ChallengeExpiredMessage", d => ChallengeExpiredMessage.Listener?.Invoke(new ChallengeExpiredMessage(d)) },
			{ ".ChallengeIssuedMessage", d => ChallengeIssuedMessage.Listener?.Invoke(new ChallengeIssuedMessage(d)) },
			{ ".ChallengeLostMessage", d => ChallengeLostMessage.Listener?.Invoke(new ChallengeLostMessage(d)) },
			{ ".ChallengeStartedMessage", d => ChallengeStartedMessage.Listener?.Invoke(new ChallengeStartedMessage(d)) },
			{ ".ChallengeWithdrawnMessage", d => ChallengeWithdrawnMessage.Listener?.Invoke(new ChallengeWithdrawnMessage(d)) },
			{ ".ChallengeWonMessage", d => ChallengeWonMessage.Listener?.Invoke(new ChallengeWonMessage(d)) },
			{ ".FriendMessage", d => FriendMessage.Listener?.Invoke(new FriendMessage(d)) },
			{ ".GlobalRankChangedMessage", d => GlobalRankChangedMessage.Listener?.Invoke(new GlobalRankChangedMessage(d)) },
			{ ".MatchFoundMessage", d => MatchFoundMessage.Listener?.Invoke(new MatchFoundMessage(d)) },
			{ ".MatchNotFoundMessage", d => MatchNotFoundMessage.Listener?.Invoke(new MatchNotFoundMessage(d)) },
			{ ".MatchUpdatedMessage", d => MatchUpdatedMessage.Listener?.Invoke(new MatchUpdatedMessage(d)) },
			{ ".NewHighScoreMessage", d => NewHighScoreMessage.Listener?.Invoke(new NewHighScoreMessage(d)) },
			{ ".NewTeamScoreMessage", d => NewTeamScoreMessage.Listener?.Invoke(new NewTeamScoreMessage(d)) },
			{ ".ScriptMessage", d => ScriptMessage.Listener?.Invoke(new ScriptMessage(d)) },
			{ ".SocialRankChangedMessage", d => SocialRankChangedMessage.Listener?.Invoke(new SocialRankChangedMessage(d)) },
			{ ".TeamRankChangedMessage", d => TeamRankChangedMessage.Listener?.Invoke(new TeamRankChangedMessage(d)) },
		};

		/// <summary>Raises the Listener of the message's "@class" (if set); unknown classes go unheard.</summary>
		internal static void Dispatch(GSData data)
		{
			if (Listeners.TryGetValue(data.GetString("@class") ?? string.Empty, out Action<GSData> raise)) raise(data);
		}
	}

	/// <summary>
	/// Only BaseData is offered here, while the SDK's challenge data has typed fields such as the
	/// challenge id.
	/// </summary>
	public class _ChallengeData
	{
		public _ChallengeData(GSData data) { BaseData = data ?? new GSData(); }
		public GSData BaseData { get; }
	}

	/// <summary>
	/// Reads only the user id, name, rank and numeric values, while the SDK's leaderboard entries
	/// have further typed fields.
	/// </summary>
	public class _LeaderboardData
	{
		readonly GSData _data;
		public _LeaderboardData(GSData data) { _data = data ?? new GSData(); }
		public string UserId { get { return _data.GetString("userId"); } }
		public string UserName { get { return _data.GetString("userName"); } }
		public long? Rank { get { return _data.GetLong("rank"); } }
		public long? GetNumberValue(string name) { return _data.GetLong(name); }
	}

	/// <summary>
	/// Only SocialTo is offered here, while the SDK's rank details also give global and other
	/// social counts and bounds.
	/// </summary>
	public class _LeaderboardRankDetails
	{
		readonly GSData _data;
		public _LeaderboardRankDetails(GSData data) { _data = data ?? new GSData(); }
		public long? SocialTo { get { return _data.GetLong("socialTo"); } }
	}

	/// <summary>
	/// No typed fields here, unlike the SDK's message, which names the achievement earned.
	/// </summary>
	public class AchievementEarnedMessage : GSMessage
	{
		public static Action<AchievementEarnedMessage> Listener;
		public AchievementEarnedMessage(GSData data) : base(data) { }
	}

	/// <summary>
	/// Has no Challenge property here, unlike the SDK's message and the other challenge messages
	/// below.
	/// </summary>
	public class ChallengeAcceptedMessage : GSMessage
	{
		public static Action<ChallengeAcceptedMessage> Listener;
		public ChallengeAcceptedMessage(GSData data) : base(data) { }
	}

	public class ChallengeChangedMessage : GSMessage
	{
		public static Action<ChallengeChangedMessage> Listener;
		public ChallengeChangedMessage(GSData data) : base(data) { }
		public _ChallengeData Challenge { get { return ChallengeOf(); } }
	}

	public class ChallengeDeclinedMessage : GSMessage
	{
		public static Action<ChallengeDeclinedMessage> Listener;
		public ChallengeDeclinedMessage(GSData data) : base(data) { }
		public _ChallengeData Challenge { get { return ChallengeOf(); } }
	}

	public class ChallengeDrawnMessage : GSMessage
	{
		public static Action<ChallengeDrawnMessage> Listener;
		public ChallengeDrawnMessage(GSData data) : base(data) { }
		public _ChallengeData Challenge { get { return ChallengeOf(); } }
	}

	public class ChallengeExpiredMessage : GSMessage
	{
		public static Action<ChallengeExpiredMessage> Listener;
		public ChallengeExpiredMessage(GSData data) : base(data) { }
		public _ChallengeData Challenge { get { return ChallengeOf(); } }
	}

	public class ChallengeIssuedMessage : GSMessage
	{
		public static Action<ChallengeIssuedMessage> Listener;
		public ChallengeIssuedMessage(GSData data) : base(data) { }
		public _ChallengeData Challenge { get { return ChallengeOf(); } }
	}

	public class ChallengeLostMessage : GSMessage
	{
		public static Action<ChallengeLostMessage> Listener;
		public ChallengeLostMessage(GSData data) : base(data) { }
		public _ChallengeData Challenge { get { return ChallengeOf(); } }
	}

	public class ChallengeStartedMessage : GSMessage
	{
		public static Action<ChallengeStartedMessage> Listener;
		public ChallengeStartedMessage(GSData data) : base(data) { }
		public _ChallengeData Challenge { get { return ChallengeOf(); } }
	}

	public class ChallengeWithdrawnMessage : GSMessage
	{
		public static Action<ChallengeWithdrawnMessage> Listener;
		public ChallengeWithdrawnMessage(GSData data) : base(data) { }
		public _ChallengeData Challenge { get { return ChallengeOf(); } }
	}

	public class ChallengeWonMessage : GSMessage
	{
		public static Action<ChallengeWonMessage> Listener;
		public ChallengeWonMessage(GSData data) : base(data) { }
		public _ChallengeData Challenge { get { return ChallengeOf(); } }
	}

	public class FriendMessage : GSMessage
	{
		public static Action<FriendMessage> Listener;
		public FriendMessage(GSData data) : base(data) { }
		public string FromId { get { return BaseData.GetString("fromId"); } }
		public string Message { get { return BaseData.GetString("message"); } }
		public string Who { get { return BaseData.GetString("who"); } }
	}

	public class GlobalRankChangedMessage : GSMessage
	{
		public static Action<GlobalRankChangedMessage> Listener;
		public GlobalRankChangedMessage(GSData data) : base(data) { }
		public string LeaderboardName { get { return BaseData.GetString("leaderboardName"); } }
		public string LeaderboardShortCode { get { return BaseData.GetString("leaderboardShortCode"); } }
		public _LeaderboardData Them { get { return Board("them"); } }
		public _LeaderboardData You { get { return Board("you"); } }
	}

	public class SocialRankChangedMessage : GSMessage
	{
		public static Action<SocialRankChangedMessage> Listener;
		public SocialRankChangedMessage(GSData data) : base(data) { }
		public string LeaderboardName { get { return BaseData.GetString("leaderboardName"); } }
		public string LeaderboardShortCode { get { return BaseData.GetString("leaderboardShortCode"); } }
		public _LeaderboardData Them { get { return Board("them"); } }
		public _LeaderboardData You { get { return Board("you"); } }
	}

	public class TeamRankChangedMessage : GSMessage
	{
		public static Action<TeamRankChangedMessage> Listener;
		public TeamRankChangedMessage(GSData data) : base(data) { }
		public string LeaderboardName { get { return BaseData.GetString("leaderboardName"); } }
		public string LeaderboardShortCode { get { return BaseData.GetString("leaderboardShortCode"); } }
		public _LeaderboardData Them { get { return Board("them"); } }
		public _LeaderboardData You { get { return Board("you"); } }
	}

	public class NewHighScoreMessage : GSMessage
	{
		public static Action<NewHighScoreMessage> Listener;
		public NewHighScoreMessage(GSData data) : base(data) { }
		public string LeaderboardName { get { return BaseData.GetString("leaderboardName"); } }
		public string LeaderboardShortCode { get { return BaseData.GetString("leaderboardShortCode"); } }
		public _LeaderboardData LeaderboardData { get { return Board("leaderboardData"); } }
		public _LeaderboardRankDetails RankDetails { get { return new _LeaderboardRankDetails(BaseData.GetGSData("rankDetails")); } }
	}

	public class NewTeamScoreMessage : GSMessage
	{
		public static Action<NewTeamScoreMessage> Listener;
		public NewTeamScoreMessage(GSData data) : base(data) { }
		public string LeaderboardName { get { return BaseData.GetString("leaderboardName"); } }
		public string LeaderboardShortCode { get { return BaseData.GetString("leaderboardShortCode"); } }
		public _LeaderboardData LeaderboardData { get { return Board("leaderboardData"); } }
	}

	public class MatchFoundMessage : GSMessage
	{
		public static Action<MatchFoundMessage> Listener;
		public MatchFoundMessage(GSData data) : base(data) { }
		public string MatchShortCode { get { return BaseData.GetString("matchShortCode"); } }
	}

	public class MatchNotFoundMessage : GSMessage
	{
		public static Action<MatchNotFoundMessage> Listener;
		public MatchNotFoundMessage(GSData data) : base(data) { }
		public string MatchShortCode { get { return BaseData.GetString("matchShortCode"); } }
	}

	public class MatchUpdatedMessage : GSMessage
	{
		public static Action<MatchUpdatedMessage> Listener;
		public MatchUpdatedMessage(GSData data) : base(data) { }
		public string MatchShortCode { get { return BaseData.GetString("matchShortCode"); } }
	}

	/// <summary>
	/// Has no Data property here, unlike the SDK's, so a script's payload can be read only through
	/// BaseData.
	/// </summary>
	public class ScriptMessage : GSMessage
	{
		public static Action<ScriptMessage> Listener;
		public ScriptMessage(GSData data) : base(data) { }
		public string ExtCode { get { return BaseData.GetString("extCode"); } }
	}
}
