/*
 * Abstract game-server API behind a shared instance created as a Service_GameSparks on first read.
 * The challenge, friend and message dictionaries are protected for implementations to fill,
 * alongside list callbacks that start as empty lambdas; readers get live views of the values.
 * Prefs coming back from the server flow through the two prefs handlers into ShadowPrefs, and only
 * the send path clears the matching pending changes. Real-time session state sits in RTSession and
 * _sessionInfo, and the four session handlers only log.
 */
using System;
using System.Collections.Generic;
using GameSparks.RT;

namespace LorvoTix.Shadow
{
	/// <summary>
	/// The game server: the player's account and linked sign-ins, the cloud copy of the prefs,
	/// leaderboards, friends, challenges, messages, gifts and matchmaking. It keeps the friends,
	/// challenges and messages the server sent, keyed by their server ids.
	/// </summary>
	public abstract class IService_GameSparks
	{
		/// <summary>
		/// Chosen through battleType, which any caller can set.
		/// </summary>
		public enum MultiplayerBattleType
		{
			OneVsOne,
			OneVsTwo,
			OneVsThree
		}

		private static IService_GameSparks _instance;

		public static IService_GameSparks instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Service_GameSparks();
				}
				return _instance;
			}
		}

		#region State -/
		public bool isInitialized { get; protected set; }
		public bool isInitializationProcess { get; protected set; }
		public bool isAuthenticated { get; protected set; }
		public bool isAuthenticationProcess { get; protected set; }

		/// <summary>
		/// Empty lambdas by default, so each callback can be raised without a null check; assigning
		/// with = replaces the default.
		/// </summary>
		public Action<bool, bool> onInitialized = (result, hasLogged) => { };
		public Action<bool> onAuthenticated = result => { };

		public MultiplayerBattleType battleType { get; set; }

		public int promoStateBattleTime1 { get; protected set; }
		public int promoStateBattleTime2 { get; protected set; }
		public int promoStateBattleTime3 { get; protected set; }
		#endregion

		#region Lists -/
		protected Dictionary<string, ModelItem_Challenge> _challenges = new Dictionary<string, ModelItem_Challenge>();
		protected Dictionary<string, ModelItem_GameSparksFriend> _friends = new Dictionary<string, ModelItem_GameSparksFriend>();
		protected Dictionary<string, ModelItem_Message> _messages = new Dictionary<string, ModelItem_Message>();

		/// <summary>
		/// These Values views are live: they show later adds and removes, and enumerating one while
		/// its dictionary changes throws InvalidOperationException, so copy it first if a callback
		/// may change the list.
		/// </summary>
		public Dictionary<string, ModelItem_Challenge>.ValueCollection challengeList { get { return _challenges.Values; } }
		public int challengeListCount { get { return _challenges.Count; } }
		public Dictionary<string, ModelItem_GameSparksFriend>.ValueCollection friendList { get { return _friends.Values; } }
		public int friendListCount { get { return _friends.Count; } }
		public Dictionary<string, ModelItem_Message>.ValueCollection messageList { get { return _messages.Values; } }
		public int messageListCount { get { return _messages.Count; } }

		public Action onChangedChallengeList = () => { };
		public Action onChangedFriendList = () => { };
		public Action onChangedMessageList = () => { };
		public Action onReceivedChallengeList = () => { };
		public Action onReceivedFriendList = () => { };
		public Action onReceivedMessageList = () => { };
		public Action<ModelItem_Challenge> onReceivedChallenge = challenge => { };
		public Action<ModelItem_GameSparksFriend> onReceivedFriend = friend => { };
		public Action<ModelItem_Message> onReceivedMessage = message => { };
		#endregion

		#region Prefs -/
		/// <summary>
		/// The prefs the server sent back after PlayerPrefsSend, applied to the matching fields. They
		/// replace the changes still waiting for the next sync, which would otherwise bring back
		/// what they replaced (e.g. a reset's defaults).
		/// </summary>
		protected void onRecvedPlayerPrefs(Dictionary<string, object> values)
		{
			// Example: after a reset the server returns coins = 0 while maxValueList still holds
			// coins = 500; removing that pending entry keeps the next sync from raising coins back
			// to 500. Only keys present in values are dropped, so pending changes to other keys
			// stay queued.
			ShadowPrefs.Apply(values);
			foreach (string key in values.Keys)
			{
				ShadowPrefs.maxValueList.Remove(key);
				ShadowPrefs.minValueList.Remove(key);
				ShadowPrefs.setValueList.Remove(key);
			}
		}

		/// <summary>
		/// The prefs the server merged after PlayerPrefsSync, applied to the matching fields.
		/// </summary>
		protected void onSyncedPlayerPrefs(Dictionary<string, object> values)
		{
			// Pending max, min and set entries are not cleared here, unlike onRecvedPlayerPrefs.
			ShadowPrefs.Apply(values);
		}
		#endregion

		#region Real-time session -/
		/// <summary>
		/// The live real-time connection; only subclasses can set it.
		/// </summary>
		protected GameSparksRTUnity RTSession { get; set; }
		protected RTSessionInfo _sessionInfo;
		protected long playerSkill = 0;

		/// <summary>
		/// Read-only view of _sessionInfo; null until an implementation stores one.
		/// </summary>
		public RTSessionInfo SessionInfo { get { return _sessionInfo; } }

		/// <summary>
		/// This and the next three real-time handlers only write a log line and change no state.
		/// </summary>
		protected void onPlayerConnectedToGame(int peerId)
		{
			ShadowDebug.Log("IService_GameSparks::onPlayerConnectedToGame " + peerId);
		}

		protected void onPlayerDisconnected(int peerId)
		{
			ShadowDebug.Log("IService_GameSparks::onPlayerDisconnected " + peerId);
		}

		protected void onRTReady(bool isReady)
		{
			ShadowDebug.Log("IService_GameSparks::onRTReady " + isReady);
		}

		protected void onRecievedPacket(RTPacket packet)
		{
			ShadowDebug.Log("IService_GameSparks::onRecievedPacket");
		}
		#endregion

		#region Account -/
		/// <summary>
		/// Each linked id below pairs with an isConnected flag of the same two-letter suffix.
		/// </summary>
		public abstract string userID { get; }
		public abstract string userName { get; }
		public abstract string FBID { get; }
		public abstract string GCID { get; }
		public abstract string GYID { get; }
		public abstract string KOID { get; }
		public abstract string STID { get; }
		public abstract string AMID { get; }
		public abstract bool isConnectedFB { get; }
		public abstract bool isConnectedGC { get; }
		public abstract bool isConnectedGY { get; }
		public abstract bool isConnectedKO { get; }
		public abstract bool isConnectedST { get; }
		public abstract bool isConnectedAM { get; }

		public abstract void Initialize();
		public abstract void Authenticate(string login, string password);
		public abstract void AuthenticateByDeviceID();
		public abstract void Registrate(string login, string password, string displayName);
		public abstract void ConnectKongregate(bool switchIfPossible);
		public abstract void ConnectAmazon(bool switchIfPossible);
		public abstract void ConnectFacebook(bool switchIfPossible);
		public abstract void ConnectGameCenter(bool switchIfPossible);
		public abstract void ConnectGooglePlayGames(bool switchIfPossible);
		#endregion

		#region Requests -/
		public abstract void AchievementsReportProgress(string achievementID, double progress);
		public abstract void PlayerPrefsSend(IDictionary<string, object> setValues);
		/// <summary>
		/// Takes the pending changes in three groups named like ShadowPrefs' max, min and set
		/// lists; clear defaults to false when omitted.
		/// </summary>
		public abstract void PlayerPrefsSync(IDictionary<string, object> maxValues, IDictionary<string, object> minValues, IDictionary<string, object> setValues, bool clear = false);
		public abstract void PlayerCheckReward(Action<int, int> onSuccessed, Action onFailed);
		public abstract void LeaderboardsUpdateByName(string key, int ratingValue);
		public abstract void LeaderboardsUpdateByName(string key, int ratingValue, string partitionValue);
		/// <summary>
		/// Both leaderboard reads hand a List&lt;ModelItem_Leader&gt; to onSuccessed or call
		/// onFailed.
		/// </summary>
		public abstract void LeaderboardsSocialData(string key, string partitionValue, Action<List<ModelItem_Leader>> onSuccessed, Action onFailed);
		public abstract void LeaderboardsAroundMe(string key, string partitionValue, Action<List<ModelItem_Leader>> onSuccessed, Action onFailed);
		public abstract void ChallengesAcceptByID(string challengeID, Action onSuccessed, Action onFailed);
		public abstract void ChallengesDeclineByID(string challengeID, Action onSuccessed, Action onFailed);
		/// <summary>
		/// These four list requests take no callbacks; the onReceived and onChanged list callbacks
		/// above are the public ones for friends, messages and challenges.
		/// </summary>
		public abstract void PropertiesGetList();
		public abstract void FriendsGetList();
		public abstract void MessagesGetList();
		public abstract void ChallengesGetList();
		public abstract void MessagesDismissAndRemove(ModelItem_Message message);
		public abstract void FriendsSyncByFacebookIDs(Dictionary<string, ModelItem_FacebookFriend> friends, Action onSuccessed, Action onFailed);
		public abstract void FriendsFindByFacebookID(ModelItem_FacebookFriend model, Action onSuccessed, Action onFailed);
		public abstract void FriendsInviteByFacebookID(ModelItem_FacebookFriend friend, Action onSuccessed, Action onFailed);
		public abstract void FriendsRemoveByFacebookID(ModelItem_FacebookFriend friend, Action onSuccessed, Action onFailed);
		public abstract void FriendsConfirmInvite(ModelItem_Challenge challenge, Action onSuccessed, Action onFailed);
		public abstract void FriendsDeclineInvite(ModelItem_Challenge challenge, Action onSuccessed, Action onFailed);
		public abstract void FindPlayers();
		public abstract void CancelFindPlayers();
		/// <summary>
		/// Takes the host, port, token and players in one RTSessionInfo.
		/// </summary>
		public abstract void StartNewRTSession(RTSessionInfo info);
		public abstract int GetPlayerIndex();
		public abstract RTSessionInfo.RTPlayer GetCurrentPlayer();
		public abstract bool IsAllPlayersReady();
		#endregion
	}

	/// <summary>
	/// Where a real-time session runs and who plays in it.
	/// </summary>
	public class RTSessionInfo
	{
		public class RTPlayer
		{
			public string Id { get; set; }
			public int PeerID { get; set; }
			public bool IsOnline { get; set; }
		}

		public string HostURL { get; set; }
		public string AccessToken { get; set; }
		public int PortID { get; set; }
		/// <summary>
		/// Getter-only and created with each RTSessionInfo, so the list starts empty and can be
		/// filled but never replaced.
		/// </summary>
		public List<RTPlayer> PlayerList { get; } = new List<RTPlayer>();
	}
}
