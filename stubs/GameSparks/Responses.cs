// Stand-in for the GameSparks SDK's responses (GameSparks.Api.Responses): typed views over the JSON
// that the in-memory GSServer answered (or the {"error":"timeout"} answer of a request sent offline).
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
	public class GSTypedResponse
	{
		protected readonly GSData response;

		public GSTypedResponse(GSData data) { response = data ?? new GSData(); }

		public bool HasErrors { get { return response.GetGSData("error") != null; } }

		public GSData Errors { get { return response.GetGSData("error"); } }

		public string JSONString { get { return response.JSON; } }

		public GSData ScriptData { get { return response.GetGSData("scriptData"); } }

		protected GSEnumerable<T> ListOf<T>(string key, System.Func<GSData, T> make)
		{
			return new GSEnumerable<T>(response.GetGSDataList(key), make);
		}
	}

	public class AcceptChallengeResponse : GSTypedResponse { public AcceptChallengeResponse(GSData data) : base(data) { } }

	public class DeclineChallengeResponse : GSTypedResponse { public DeclineChallengeResponse(GSData data) : base(data) { } }

	public class DismissMessageResponse : GSTypedResponse { public DismissMessageResponse(GSData data) : base(data) { } }

	/// <summary>
	/// Unlike the SDK's AuthenticationResponse, this one has no typed UserId, DisplayName or
	/// NewPlayer property, so those answer fields show only in JSONString.
	/// </summary>
	public class AuthenticationResponse : GSTypedResponse { public AuthenticationResponse(GSData data) : base(data) { } }

	public class RegistrationResponse : GSTypedResponse { public RegistrationResponse(GSData data) : base(data) { } }

	public class LogEventResponse : GSTypedResponse { public LogEventResponse(GSData data) : base(data) { } }

	public class MatchmakingResponse : GSTypedResponse { public MatchmakingResponse(GSData data) : base(data) { } }

	public class LeaderboardDataResponse : GSTypedResponse { public LeaderboardDataResponse(GSData data) : base(data) { } }

	/// <summary>Carries a real-time server's address ("host", "port", "accessToken").</summary>
	public class FindMatchResponse : GSTypedResponse { public FindMatchResponse(GSData data) : base(data) { } }

	public class AccountDetailsResponse : GSTypedResponse
	{
		public AccountDetailsResponse(GSData data) : base(data) { }
		public string UserId { get { return response.GetString("userId"); } }
		public string DisplayName { get { return response.GetString("displayName"); } }
		public GSData ExternalIds { get { return response.GetGSData("externalIds"); } }
	}

	public class GetPropertyResponse : GSTypedResponse
	{
		public GetPropertyResponse(GSData data) : base(data) { }
		public GSData Property { get { return response.GetGSData("property"); } }
	}

	public class AroundMeLeaderboardResponse : GSTypedResponse
	{
		public AroundMeLeaderboardResponse(GSData data) : base(data) { }

		public GSEnumerable<_LeaderboardData> Data { get { return ListOf("data", d => new _LeaderboardData(d)); } }

		public class _LeaderboardData
		{
			readonly GSData _data;
			public _LeaderboardData(GSData data) { _data = data ?? new GSData(); }
			public string UserId { get { return _data.GetString("userId"); } }
			public string UserName { get { return _data.GetString("userName"); } }
			public long? Rank { get { return _data.GetLong("rank"); } }
			public GSData ExternalIds { get { return _data.GetGSData("externalIds"); } }
			public long? GetNumberValue(string name) { return _data.GetLong(name); }
		}
	}

	public class ListChallengeResponse : GSTypedResponse
	{
		public ListChallengeResponse(GSData data) : base(data) { }

		public GSEnumerable<_Challenge> ChallengeInstances { get { return ListOf("challengeInstances", d => new _Challenge(d)); } }

		/// <summary>
		/// Unlike the SDK's challenge entry, which has typed members such as ChallengeId, ShortCode
		/// and State, this one gives the challenge only as BaseData.
		/// </summary>
		public class _Challenge
		{
			public _Challenge(GSData data) { BaseData = data; }
			public GSData BaseData { get; }
		}
	}

	public class ListGameFriendsResponse : GSTypedResponse
	{
		public ListGameFriendsResponse(GSData data) : base(data) { }

		public GSEnumerable<_Player> Friends { get { return ListOf("friends", d => new _Player(d)); } }

		public class _Player
		{
			public _Player(GSData data) { BaseData = data; }
			public GSData BaseData { get; }
		}
	}

	public class ListMessageResponse : GSTypedResponse
	{
		public ListMessageResponse(GSData data) : base(data) { }

		public GSEnumerable<GSData> MessageList { get { return ListOf("messageList", d => d); } }
	}
}
