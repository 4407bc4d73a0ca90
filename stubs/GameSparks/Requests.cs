// Stand-in for the GameSparks SDK's requests (GameSparks.Api.Requests): each request builds the JSON
// the SDK would send, and Send hands it through GS to the in-memory GSServer; the typed response
// reaches the callback on the engine's main loop a frame later.
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
	public class GSTypedRequest<TRequest, TResponse>
		where TRequest : GSTypedRequest<TRequest, TResponse>
		where TResponse : GSTypedResponse
	{
		protected readonly GSRequestData request = new GSRequestData();
		readonly Func<GSData, TResponse> _response;

		protected GSTypedRequest(string requestClass, Func<GSData, TResponse> response)
		{
			request.AddString("@class", requestClass);
			_response = response;
		}

		/// <summary>Accepted; this stand-in does not queue requests across a lost connection.</summary>
		public TRequest SetDurable(bool durable) { return (TRequest)this; }

		protected TRequest Set(string key, object value) { request.BaseData[key] = value; return (TRequest)this; }

		/// <summary>
		/// Every answer, errors included, reaches this one callback. The SDK's overload that takes
		/// a separate error callback is not offered here.
		/// </summary>
		public void Send(Action<TResponse> callback)
		{
			GS.Send(request, data => callback(_response(data)));
		}
	}

	public class AcceptChallengeRequest : GSTypedRequest<AcceptChallengeRequest, AcceptChallengeResponse>
	{
		public AcceptChallengeRequest() : base(".AcceptChallengeRequest", d => new AcceptChallengeResponse(d)) { }
		public AcceptChallengeRequest SetChallengeInstanceId(string id) { return Set("challengeInstanceId", id); }
	}

	public class DeclineChallengeRequest : GSTypedRequest<DeclineChallengeRequest, DeclineChallengeResponse>
	{
		public DeclineChallengeRequest() : base(".DeclineChallengeRequest", d => new DeclineChallengeResponse(d)) { }
		public DeclineChallengeRequest SetChallengeInstanceId(string id) { return Set("challengeInstanceId", id); }
	}

	public class ListChallengeRequest : GSTypedRequest<ListChallengeRequest, ListChallengeResponse>
	{
		public ListChallengeRequest() : base(".ListChallengeRequest", d => new ListChallengeResponse(d)) { }
		public ListChallengeRequest SetState(string state) { return Set("state", state); }
	}

	public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
	{
		public AccountDetailsRequest() : base(".AccountDetailsRequest", d => new AccountDetailsResponse(d)) { }
	}

	public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
	{
		public DeviceAuthenticationRequest() : base(".DeviceAuthenticationRequest", d => new AuthenticationResponse(d)) { }
	}

	public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
	{
		public AuthenticationRequest() : base(".AuthenticationRequest", d => new AuthenticationResponse(d)) { }
		public AuthenticationRequest SetUserName(string userName) { return Set("userName", userName); }
		public AuthenticationRequest SetPassword(string password) { return Set("password", password); }
	}

	public class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
	{
		public RegistrationRequest() : base(".RegistrationRequest", d => new RegistrationResponse(d)) { }
		public RegistrationRequest SetUserName(string userName) { return Set("userName", userName); }
		public RegistrationRequest SetPassword(string password) { return Set("password", password); }
		public RegistrationRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }
	}

	public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
	{
		public FacebookConnectRequest() : base(".FacebookConnectRequest", d => new AuthenticationResponse(d)) { }
		public FacebookConnectRequest SetAccessToken(string token) { return Set("accessToken", token); }
		public FacebookConnectRequest SetSwitchIfPossible(bool value) { return Set("switchIfPossible", value); }
		public FacebookConnectRequest SetSyncDisplayName(bool value) { return Set("syncDisplayName", value); }
	}

	public class AmazonConnectRequest : GSTypedRequest<AmazonConnectRequest, AuthenticationResponse>
	{
		public AmazonConnectRequest() : base(".AmazonConnectRequest", d => new AuthenticationResponse(d)) { }
		public AmazonConnectRequest SetAccessToken(string token) { return Set("accessToken", token); }
		public AmazonConnectRequest SetSwitchIfPossible(bool value) { return Set("switchIfPossible", value); }
		public AmazonConnectRequest SetSyncDisplayName(bool value) { return Set("syncDisplayName", value); }
	}

	public class GooglePlayConnectRequest : GSTypedRequest<GooglePlayConnectRequest, AuthenticationResponse>
	{
		public GooglePlayConnectRequest() : base(".GooglePlayConnectRequest", d => new AuthenticationResponse(d)) { }
		public GooglePlayConnectRequest SetCode(string code) { return Set("code", code); }
		public GooglePlayConnectRequest SetRedirectUri(string uri) { return Set("redirectUri", uri); }
		public GooglePlayConnectRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }
		public GooglePlayConnectRequest SetSwitchIfPossible(bool value) { return Set("switchIfPossible", value); }
		public GooglePlayConnectRequest SetSyncDisplayName(bool value) { return Set("syncDisplayName", value); }
	}

	public class GameCenterConnectRequest : GSTypedRequest<GameCenterConnectRequest, AuthenticationResponse>
	{
		public GameCenterConnectRequest() : base(".GameCenterConnectRequest", d => new AuthenticationResponse(d)) { }
		public GameCenterConnectRequest SetDisplayName(string displayName) { return Set("displayName", displayName); }
		public GameCenterConnectRequest SetExternalPlayerId(string id) { return Set("externalPlayerId", id); }
		public GameCenterConnectRequest SetPublicKeyUrl(string url) { return Set("publicKeyUrl", url); }
		public GameCenterConnectRequest SetSalt(string salt) { return Set("salt", salt); }
		public GameCenterConnectRequest SetSignature(string signature) { return Set("signature", signature); }
		public GameCenterConnectRequest SetTimestamp(long timestamp) { return Set("timestamp", timestamp); }
		public GameCenterConnectRequest SetSwitchIfPossible(bool value) { return Set("switchIfPossible", value); }
		public GameCenterConnectRequest SetSyncDisplayName(bool value) { return Set("syncDisplayName", value); }
	}

	public class KongregateConnectRequest : GSTypedRequest<KongregateConnectRequest, AuthenticationResponse>
	{
		public KongregateConnectRequest() : base(".KongregateConnectRequest", d => new AuthenticationResponse(d)) { }
		public KongregateConnectRequest SetUserId(string userId) { return Set("userId", userId); }
		public KongregateConnectRequest SetGameAuthToken(string token) { return Set("gameAuthToken", token); }
		public KongregateConnectRequest SetSwitchIfPossible(bool value) { return Set("switchIfPossible", value); }
		public KongregateConnectRequest SetSyncDisplayName(bool value) { return Set("syncDisplayName", value); }
	}

	public class AroundMeLeaderboardRequest : GSTypedRequest<AroundMeLeaderboardRequest, AroundMeLeaderboardResponse>
	{
		public AroundMeLeaderboardRequest() : base(".AroundMeLeaderboardRequest", d => new AroundMeLeaderboardResponse(d)) { }
		public AroundMeLeaderboardRequest SetLeaderboardShortCode(string shortCode) { return Set("leaderboardShortCode", shortCode); }
		public AroundMeLeaderboardRequest SetEntryCount(long count) { return Set("entryCount", count); }
		public AroundMeLeaderboardRequest SetSocial(bool social) { return Set("social", social); }
	}

	public class SocialLeaderboardDataRequest : GSTypedRequest<SocialLeaderboardDataRequest, LeaderboardDataResponse>
	{
		public SocialLeaderboardDataRequest() : base(".SocialLeaderboardDataRequest", d => new LeaderboardDataResponse(d)) { }
		public SocialLeaderboardDataRequest SetLeaderboardShortCode(string shortCode) { return Set("leaderboardShortCode", shortCode); }
	}

	public class DismissMessageRequest : GSTypedRequest<DismissMessageRequest, DismissMessageResponse>
	{
		public DismissMessageRequest() : base(".DismissMessageRequest", d => new DismissMessageResponse(d)) { }
		public DismissMessageRequest SetMessageId(string id) { return Set("messageId", id); }
	}

	public class ListMessageRequest : GSTypedRequest<ListMessageRequest, ListMessageResponse>
	{
		public ListMessageRequest() : base(".ListMessageRequest", d => new ListMessageResponse(d)) { }
	}

	public class ListGameFriendsRequest : GSTypedRequest<ListGameFriendsRequest, ListGameFriendsResponse>
	{
		public ListGameFriendsRequest() : base(".ListGameFriendsRequest", d => new ListGameFriendsResponse(d)) { }
	}

	public class GetPropertyRequest : GSTypedRequest<GetPropertyRequest, GetPropertyResponse>
	{
		public GetPropertyRequest() : base(".GetPropertyRequest", d => new GetPropertyResponse(d)) { }
		public GetPropertyRequest SetPropertyShortCode(string shortCode) { return Set("propertyShortCode", shortCode); }
	}

	/// <summary>Event attributes travel at the top level of the request, next to "eventKey".</summary>
	public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
	{
		public LogEventRequest() : base(".LogEventRequest", d => new LogEventResponse(d)) { }
		public LogEventRequest SetEventKey(string key) { return Set("eventKey", key); }
		public LogEventRequest SetEventAttribute(string name, string value) { return Set(name, value); }
		public LogEventRequest SetEventAttribute(string name, long value) { return Set(name, value); }
		public LogEventRequest SetEventAttribute(string name, GSData value) { return Set(name, value); }
		public LogEventRequest SetEventAttribute(string name, List<string> value) { return Set(name, value == null ? null : new List<object>(value)); }
	}

	public class MatchmakingRequest : GSTypedRequest<MatchmakingRequest, MatchmakingResponse>
	{
		public MatchmakingRequest() : base(".MatchmakingRequest", d => new MatchmakingResponse(d)) { }
		public MatchmakingRequest SetMatchShortCode(string shortCode) { return Set("matchShortCode", shortCode); }
		public MatchmakingRequest SetSkill(long skill) { return Set("skill", skill); }
		public MatchmakingRequest SetAction(string action) { return Set("action", action); }
	}
}
