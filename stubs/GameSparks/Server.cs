// Stand-in for the GameSparks SDK's server side (the game's backend and its cloud-code events, not
// rebuilt): GSServer keeps in memory, for the life of the process, what the game sends (players and
// their linked accounts, leaderboards, player prefs, friends, challenges, inboxes, achievements) and
// what a test or the setting below puts there (players, scores, gifts, challenges, messages), and
// answers every request from that alone. Real-time matches are not rebuilt: matchmaking finds nobody.
// It keeps no display names for its leaderboards, so its score messages carry the board's short code
// only. Properties come from the file below alone; GetPropertyRequest answers an unknown one empty.
// The setting GAMESPARKS_SERVER_FILE names a JSON file of things to put on the server, read when the
// server handles a request and read again whenever the file's write time changes; each entry is put
// there once, after a player has signed in ("me" is that player; an edited entry counts as new):
//   {"players":    [{"id": "rival", "name": "Rival", "friend": true, "scores": {"Player_MissionScore.Partition.1": 900, "Player_CampaignScore": 900}}],
//    "gifts":      [{"to": "me", "coins": 100, "stars": 2}],
//    "challenges": [{"shortCode": "Player_MissionScore", "challenger": "rival", "challenged": "me", "partition": "1"}],
//    "messages":   [{"to": "me", "@class": ".FriendMessage", "fromId": "rival", "who": "Rival", "message": "Hi"}],
//    "properties": {"Settings": {"PromoBattleTime1": 1}}}
// ("friend": the player is a friend of "me"; a challenge's "state" is RUNNING unless given; a property,
// by its short code, is answered as it is written, for as long as the file holds it.)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GameSparks.Core
{
	public static class GSServer
	{
		public sealed class Player
		{
			internal Player(string userId) { UserId = userId; }
			public string UserId { get; }
			public string DisplayName { get; internal set; } = string.Empty;
			public string DeviceId { get; internal set; }
			public string UserName { get; internal set; }
			internal string Password;
			/// <summary>Linked accounts by the keys the game reads: FB, GC, GY, KO, ST, AM.</summary>
			public Dictionary<string, string> ExternalIds { get; } = new Dictionary<string, string>();
			/// <summary>Two levels, outer key then inner key, as PlayerPrefs_Send/Sync merge them.</summary>
			public GSData Prefs { get; } = new GSData();
			public HashSet<string> Friends { get; } = new HashSet<string>();
			public List<GSData> Inbox { get; } = new List<GSData>();
			public long GiftCoins { get; internal set; }
			public long GiftStars { get; internal set; }
			/// <summary>Best progress (percent) reported per achievement.</summary>
			public Dictionary<string, long> Achievements { get; } = new Dictionary<string, long>();
		}

		sealed class Score { public long Value, Seq; }

		sealed class Row
		{
			public string UserId; public long Value, Rank;
		}

		static readonly Dictionary<string, Player> _players = new Dictionary<string, Player>();
		static readonly Dictionary<string, Dictionary<string, Score>> _boards = new Dictionary<string, Dictionary<string, Score>>();
		static readonly Dictionary<string, GSData> _challenges = new Dictionary<string, GSData>();
		static readonly List<(string UserId, GSData Request)> _requests = new List<(string, GSData)>();
		static long _nextId, _seq;

		// ---- read access for tests ----

		/// <summary>The player signed in on this device's session, or null.</summary>
		public static string CurrentUserId { get; private set; }
		public static IReadOnlyDictionary<string, Player> Players { get { return _players; } }
		/// <summary>Every request the game's session sent while online, with the user signed in at the time.</summary>
		public static IReadOnlyList<(string UserId, GSData Request)> Requests { get { return _requests; } }

		/// <summary>The LogEventRequests received, optionally only those with this event key.</summary>
		public static List<GSData> Events(string eventKey = null)
		{
			return _requests.Select(r => r.Request)
				.Where(r => r.GetString("@class") == ".LogEventRequest" && (eventKey == null || r.GetString("eventKey") == eventKey)).ToList();
		}

		public static long? GetScore(string userId, string leaderboardShortCode)
		{
			return _boards.TryGetValue(leaderboardShortCode, out var board) && board.TryGetValue(userId, out Score s) ? s.Value : (long?)null;
		}

		// ---- what a test or the setting's file puts there ----

		/// <summary>Creates the player (a new id when userId is null) or renames it; returns the id.</summary>
		public static string AddPlayer(string userId, string displayName)
		{
			Player p = Find(userId) ?? NewPlayer(userId);
			p.DisplayName = displayName ?? string.Empty;
			return p.UserId;
		}

		/// <summary>Posts a score as the game's Leaderboards_Update events do (best score kept; a new best
		/// puts a NewHighScoreMessage in the player's inbox).</summary>
		public static void PostScore(string userId, string leaderboardShortCode, string partition, long score)
		{
			Post(Require(userId), leaderboardShortCode, partition, score);
		}

		/// <summary>A gift that Player_CheckReward hands out once (userId null: the signed-in player).</summary>
		public static void AddGift(string userId, long coins, long stars)
		{
			Player p = Require(userId ?? CurrentUserId);
			p.GiftCoins += coins;
			p.GiftStars += stars;
		}

		public static void AddFriend(string userId, string friendUserId)
		{
			MakeFriends(Require(userId), Require(friendUserId));
		}

		/// <summary>A challenge in the shape the game reads (e.g. shortCode "Player_MissionScore" with the
		/// mission number as partition); an ISSUED one sends a ChallengeIssuedMessage to the challenged player.</summary>
		public static string AddChallenge(string shortCode, string challengerId, string challengedId, string state, string partition)
		{
			string id = NewId();
			GSData script = new GSData();
			if (!string.IsNullOrEmpty(partition)) script.BaseData["Partition"] = partition;
			GSData c = Obj("challengeId", id, "shortCode", shortCode, "state", state,
				"challenger", Obj("id", challengerId, "name", Find(challengerId)?.DisplayName ?? string.Empty),
				"challenged", new List<object> { Obj("id", challengedId, "name", Find(challengedId)?.DisplayName ?? string.Empty) },
				"scriptData", script);
			_challenges[id] = c;
			if (state == "ISSUED") Deliver(Find(challengedId), ChallengeMessage(".ChallengeIssuedMessage", c, Find(challengerId)?.DisplayName ?? string.Empty));
			return id;
		}

		/// <summary>Puts a message (any "@class" the SDK knows) in the player's inbox, with a messageId if it
		/// has none, and pushes it to its Listener when that player is signed in.</summary>
		public static void AddMessage(string userId, GSData message)
		{
			GSData copy = GSJson.Copy(message);
			if (string.IsNullOrEmpty(copy.GetString("messageId"))) copy.BaseData["messageId"] = NewId();
			Deliver(Require(userId), copy);
		}

		// ---- the service ----

		internal static string ResponseClass(string requestClass)
		{
			requestClass = requestClass ?? string.Empty;
			if (requestClass == ".DeviceAuthenticationRequest" || requestClass.EndsWith("ConnectRequest")) return ".AuthenticationResponse";
			if (requestClass == ".SocialLeaderboardDataRequest") return ".LeaderboardDataResponse";
			return requestClass.EndsWith("Request") ? requestClass.Substring(0, requestClass.Length - 7) + "Response" : ".GSResponse";
		}

		/// <summary>A session the device kept from an earlier run: the player is known again.</summary>
		internal static void Resume(string userId, string deviceId)
		{
			if (Find(userId) == null) NewPlayer(userId).DeviceId = deviceId;
			CurrentUserId = userId;
		}

		internal static GSData Handle(GSData req)
		{
			string cls = req.GetString("@class") ?? string.Empty;
			ReadFile();
			_requests.Add((CurrentUserId, req));
			GSData res = Obj("@class", ResponseClass(cls));
			switch (cls)
			{
				case ".DeviceAuthenticationRequest":
				{
					string deviceId = req.GetString("deviceId");
					if (string.IsNullOrEmpty(deviceId)) return Fail(res, "deviceId", "REQUIRED");
					Player p = _players.Values.FirstOrDefault(x => x.DeviceId == deviceId);
					bool created = p == null;
					if (created) (p = NewPlayer(null)).DeviceId = deviceId;
					return SignIn(res, p, created);
				}
				case ".AuthenticationRequest":
				{
					Player p = _players.Values.FirstOrDefault(x => x.UserName != null && x.UserName == req.GetString("userName"));
					if (p == null || p.Password != req.GetString("password")) return Fail(res, "DETAILS", "UNRECOGNISED");
					return SignIn(res, p, false);
				}
				case ".RegistrationRequest":
				{
					string userName = req.GetString("userName");
					if (string.IsNullOrEmpty(userName)) return Fail(res, "USERNAME", "REQUIRED");
					if (_players.Values.Any(x => x.UserName == userName)) return Fail(res, "USERNAME", "TAKEN");
					Player p = NewPlayer(null);
					p.UserName = userName;
					p.Password = req.GetString("password");
					p.DisplayName = req.GetString("displayName") ?? string.Empty;
					return SignIn(res, p, true);
				}
				case ".FacebookConnectRequest": return Connect(req, res, "FB", "accessToken");
				case ".GooglePlayConnectRequest": return Connect(req, res, "GY", "code");
				case ".GameCenterConnectRequest": return Connect(req, res, "GC", "externalPlayerId");
				case ".KongregateConnectRequest": return Connect(req, res, "KO", "userId");
				case ".AmazonConnectRequest": return Connect(req, res, "AM", "accessToken");
			}

			Player me = Find(CurrentUserId);
			if (me == null) return Fail(res, "authentication", "NOTAUTHORIZED");
			switch (cls)
			{
				case ".AccountDetailsRequest":
					res.BaseData["userId"] = me.UserId;
					res.BaseData["displayName"] = me.DisplayName;
					res.BaseData["externalIds"] = ExternalIds(me);
					res.BaseData["achievements"] = me.Achievements.Where(a => a.Value >= 100).Select(a => (object)a.Key).ToList();
					return res;
				case ".LogEventRequest":
					return LogEvent(me, req, res);
				case ".AroundMeLeaderboardRequest":
				{
					string board = req.GetString("leaderboardShortCode");
					if (string.IsNullOrEmpty(board)) return Fail(res, "leaderboardShortCode", "REQUIRED");
					int count = (int)Math.Max(1, req.GetLong("entryCount") ?? 50);
					bool social = IsTrue(req, "social");
					List<Row> rows = Ranked(board, social ? Social(me) : null);
					int at = rows.FindIndex(r => r.UserId == me.UserId);
					int start = at < 0 ? 0 : Math.Max(0, Math.Min(at - count / 2, rows.Count - count));
					res.BaseData["leaderboardShortCode"] = board;
					res.BaseData["social"] = social;
					res.BaseData["data"] = rows.Skip(start).Take(count).Select(r => (object)Entry(r)).ToList();
					return res;
				}
				case ".SocialLeaderboardDataRequest":
				{
					string board = req.GetString("leaderboardShortCode");
					if (string.IsNullOrEmpty(board)) return Fail(res, "leaderboardShortCode", "REQUIRED");
					res.BaseData["leaderboardShortCode"] = board;
					res.BaseData["data"] = Ranked(board, Social(me)).Select(r => (object)Entry(r)).ToList();
					return res;
				}
				case ".ListChallengeRequest":
				{
					string state = req.GetString("state");
					res.BaseData["challengeInstances"] = _challenges.Values
						.Where(c => Takes(c, me.UserId) && (state == null || c.GetString("state") == state)).Select(c => (object)c).ToList();
					return res;
				}
				case ".AcceptChallengeRequest":
				case ".DeclineChallengeRequest":
				{
					string id = req.GetString("challengeInstanceId");
					GSData c = id != null && _challenges.TryGetValue(id, out GSData found) ? found : null;
					if (c == null || !ChallengedIds(c).Contains(me.UserId) || c.GetString("state") != "ISSUED")
						return Fail(res, "challengeInstanceId", "INVALID");
					res.BaseData["challengeInstanceId"] = id;
					string challenger = c.GetGSData("challenger")?.GetString("id");
					if (cls == ".DeclineChallengeRequest")
					{
						c.BaseData["state"] = "DECLINED";
						Deliver(Find(challenger), ChallengeMessage(".ChallengeDeclinedMessage", c, me.DisplayName));
						return res;
					}
					c.BaseData["state"] = "RUNNING";
					Deliver(Find(challenger), ChallengeMessage(".ChallengeAcceptedMessage", c, me.DisplayName));
					foreach (string userId in Participants(c)) Deliver(Find(userId), ChallengeMessage(".ChallengeStartedMessage", c, me.DisplayName));
					return res;
				}
				case ".ListGameFriendsRequest":
					res.BaseData["friends"] = me.Friends.Select(Find).Where(f => f != null).Select(f => (object)Obj(
						"id", f.UserId, "displayName", f.DisplayName, "externalIds", ExternalIds(f), "online", f.UserId == CurrentUserId)).ToList();
					return res;
				case ".ListMessageRequest":
					res.BaseData["messageList"] = me.Inbox.Select(m => (object)m).ToList();
					return res;
				case ".DismissMessageRequest":
				{
					string id = req.GetString("messageId");
					int index = me.Inbox.FindIndex(m => m.GetString("messageId") == id);
					if (id == null || index < 0) return Fail(res, "messageId", "INVALID");
					me.Inbox.RemoveAt(index);
					return res;
				}
				case ".GetPropertyRequest":
					res.BaseData["property"] = GSJson.Copy(_fileProperties.GetGSData(req.GetString("propertyShortCode") ?? string.Empty) ?? new GSData());
					return res;
				case ".MatchmakingRequest":
				{
					string code = req.GetString("matchShortCode");
					if (string.IsNullOrEmpty(code)) return Fail(res, "matchShortCode", "REQUIRED");
					if (req.GetString("action") != "cancel")
						Deliver(me, Obj("@class", ".MatchNotFoundMessage", "messageId", NewId(), "notification", true,
							"summary", "No players found for " + code, "matchShortCode", code));
					return res;
				}
			}
			return Fail(res, "@class", "UNRECOGNISED");
		}

		/// <summary>The game's cloud-code events, by the attributes Service_GameSparks sends.</summary>
		static GSData LogEvent(Player me, GSData req, GSData res)
		{
			const string update = "Leaderboards_Update";
			string key = req.GetString("eventKey") ?? string.Empty;
			GSData script = new GSData();
			res.BaseData["scriptData"] = script;
			if (key.StartsWith(update) && key.Length > update.Length)
			{
				// Leaderboards_UpdateCampaignScore -> Player_CampaignScore, ..MissionScore + Partition -> Player_MissionScore.Partition.N
				long? value = req.GetLong("Value");
				if (value == null) return Fail(res, "Value", "REQUIRED");
				Post(me, "Player_" + key.Substring(update.Length), req.GetString("Partition"), value.Value);
				return res;
			}
			switch (key)
			{
				case "Player_CheckReward":
					script.BaseData["RewardCoins"] = me.GiftCoins;
					script.BaseData["RewardStars"] = me.GiftStars;
					me.GiftCoins = 0;
					me.GiftStars = 0;
					return res;
				case "PlayerPrefs_Send":
					Merge(me.Prefs, req.GetGSData("SetValues"), 0);
					script.BaseData["ResultPrefs"] = me.Prefs;
					return res;
				case "PlayerPrefs_Sync":
					Merge(me.Prefs, req.GetGSData("MaxValues"), 1);
					Merge(me.Prefs, req.GetGSData("MinValues"), -1);
					Merge(me.Prefs, req.GetGSData("SetValues"), 0);
					script.BaseData["ResultPrefs"] = me.Prefs;
					return res;
				case "Achievements_ReportProgress":
				{
					string id = req.GetString("AchievementID");
					if (string.IsNullOrEmpty(id)) return Fail(res, "AchievementID", "REQUIRED");
					long progress = req.GetLong("Progress") ?? 0;
					me.Achievements.TryGetValue(id, out long old);
					if (progress <= old) return res;
					me.Achievements[id] = progress;
					if (old < 100 && progress >= 100)
						Deliver(me, Obj("@class", ".AchievementEarnedMessage", "messageId", NewId(), "notification", true,
							"summary", "Achievement earned: " + id, "achievementName", id, "achievementShortCode", id));
					return res;
				}
				case "Friends_SyncByFacebookIDs":
				{
					List<string> ids = req.GetStringList("FacebookID") ?? new List<string>();
					foreach (Player p in _players.Values.ToList())
						if (p != me && p.ExternalIds.TryGetValue("FB", out string fb) && ids.Contains(fb)) MakeFriends(me, p);
					return res;
				}
				case "Friends_FindByFacebookID":
				case "Friends_InviteByFacebookID":
				case "Friends_RemoveByFacebookID":
				{
					string fb = req.GetString("FacebookID");
					Player p = _players.Values.FirstOrDefault(x => x != me && fb != null && x.ExternalIds.TryGetValue("FB", out string id) && id == fb);
					if (p == null) return Fail(res, "FacebookID", "NOT_FOUND");
					script.BaseData["PlayerID"] = p.UserId;
					script.BaseData["DisplayName"] = p.DisplayName;
					if (key == "Friends_InviteByFacebookID")
						script.BaseData["ChallengeID"] = AddChallenge("Friends_Invite", me.UserId, p.UserId, "ISSUED", null);
					if (key == "Friends_RemoveByFacebookID")
					{
						me.Friends.Remove(p.UserId);
						p.Friends.Remove(me.UserId);
					}
					return res;
				}
				case "Friends_ConfirmInvite":
				case "Friends_DeclineInvite":
				{
					string id = req.GetString("ChallengeID");
					GSData c = id != null && _challenges.TryGetValue(id, out GSData found) ? found : null;
					if (c == null || !ChallengedIds(c).Contains(me.UserId)) return Fail(res, "ChallengeID", "INVALID");
					bool confirm = key == "Friends_ConfirmInvite";
					c.BaseData["state"] = confirm ? "COMPLETE" : "DECLINED";
					Player challenger = Find(c.GetGSData("challenger")?.GetString("id"));
					if (confirm && challenger != null) MakeFriends(me, challenger);
					return res;
				}
			}
			return Fail(res, "eventKey", "UNRECOGNISED");
		}

		// ---- the setting's file ----

		static DateTime _fileTime;
		static readonly List<(string Section, GSData Entry)> _fileEntries = new List<(string, GSData)>();
		static readonly HashSet<string> _fileApplied = new HashSet<string>();
		static GSData _fileProperties = new GSData();

		/// <summary>Reads the file again when its write time changed, then puts its new entries on the
		/// server once a player is signed in.</summary>
		static void ReadFile()
		{
			string path = Environment.GetEnvironmentVariable("GAMESPARKS_SERVER_FILE");
			if (string.IsNullOrEmpty(path) || !File.Exists(path)) return;
			DateTime time = File.GetLastWriteTimeUtc(path);
			if (time != _fileTime)
			{
				_fileTime = time;
				_fileEntries.Clear();
				try
				{
					GSData file = (GSData)GSJson.From(File.ReadAllText(path));
					_fileProperties = file.GetGSData("properties") ?? new GSData();
					foreach (string section in new[] { "players", "gifts", "challenges", "messages" })
						foreach (GSData entry in file.GetGSDataList(section) ?? new List<GSData>())
							if (entry != null) _fileEntries.Add((section, entry));
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogWarning("GSServer: " + path + " not read: " + e.Message);
				}
			}
			if (CurrentUserId == null) return;
			foreach ((string section, GSData entry) in _fileEntries)
				if (_fileApplied.Add(section + entry.JSON)) Put(section, entry);
		}

		static void Put(string section, GSData e)
		{
			Func<string, string> who = key => e.GetString(key) == "me" ? CurrentUserId : e.GetString(key);
			try
			{
				switch (section)
				{
					case "players":
						string id = AddPlayer(who("id"), e.GetString("name"));
						if (IsTrue(e, "friend")) AddFriend(CurrentUserId, id);
						foreach (KeyValuePair<string, object> score in e.GetGSData("scores")?.BaseData ?? new Dictionary<string, object>())
						{
							string[] board = score.Key.Split(new[] { ".Partition." }, 2, StringSplitOptions.None);
							PostScore(id, board[0], board.Length > 1 ? board[1] : null, Convert.ToInt64(score.Value, CultureInfo.InvariantCulture));
						}
						break;
					case "gifts":
						AddGift(who("to"), e.GetLong("coins") ?? 0, e.GetLong("stars") ?? 0);
						break;
					case "challenges":
						AddChallenge(e.GetString("shortCode"), who("challenger"), who("challenged"), e.GetString("state") ?? "RUNNING", e.GetString("partition"));
						break;
					case "messages":
						GSData message = GSJson.Copy(e);
						message.BaseData.Remove("to");
						AddMessage(who("to"), message);
						break;
				}
			}
			catch (Exception x)
			{
				UnityEngine.Debug.LogWarning("GSServer: " + section + " entry " + e.JSON + " not put: " + x.Message);
			}
		}

		/// <summary>The account a sign-in stand-in issued this credential to, as the real service asks
		/// Facebook or Google about it; null for any other credential.</summary>
		static (string Id, string Name)? Issuer(string provider, string credential)
		{
			Facebook.Unity.AccessToken token = Facebook.Unity.AccessToken.CurrentAccessToken;
			if (provider == "FB" && token != null && token.TokenString == credential) return (token.UserId, token.UserName);
			GooglePlayGames.PlayGamesPlatform games = GooglePlayGames.PlayGamesPlatform.Instance;
			if (provider == "GY" && games.GetServerAuthCode() == credential) return (games.GetUserId(), games.GetUserDisplayName());
			return null;
		}

		static GSData SignIn(GSData res, Player p, bool created)
		{
			CurrentUserId = p.UserId;
			res.BaseData["displayName"] = p.DisplayName;
			res.BaseData["newPlayer"] = created;
			res.BaseData["userId"] = p.UserId;
			return res;
		}

		/// <summary>Links the provider's account to the signed-in player, or signs in the player holding it
		/// (when switchIfPossible, or when nobody is signed in; a new player when nobody holds it).</summary>
		static GSData Connect(GSData req, GSData res, string provider, string credentialKey)
		{
			string credential = req.GetString(credentialKey);
			if (string.IsNullOrEmpty(credential)) return Fail(res, credentialKey, "REQUIRED");
			string externalId = Issuer(provider, credential)?.Id ?? credential;
			Player me = Find(CurrentUserId);
			Player holder = _players.Values.FirstOrDefault(x => x.ExternalIds.TryGetValue(provider, out string id) && id == externalId);
			bool created = false;
			if (holder == null)
			{
				holder = me;
				if (holder == null) { holder = NewPlayer(null); created = true; }
				holder.ExternalIds[provider] = externalId;
			}
			else if (me != null && holder != me && !IsTrue(req, "switchIfPossible"))
			{
				return Fail(res, credentialKey, "ACCOUNT_ALREADY_LINKED");
			}
			string displayName = req.GetString("displayName") ?? Issuer(provider, credential)?.Name;
			if (IsTrue(req, "syncDisplayName") && !string.IsNullOrEmpty(displayName)) holder.DisplayName = displayName;
			return SignIn(res, holder, created);
		}

		/// <summary>Keeps the player's best score; a new best goes to the inbox as a NewHighScoreMessage.
		/// Running challenges on the same board take the posted value too.</summary>
		static void Post(Player p, string code, string partition, long value)
		{
			string board = string.IsNullOrEmpty(partition) ? code : code + ".Partition." + partition;
			UpdateChallenges(p, code, partition ?? string.Empty, value);
			if (!_boards.TryGetValue(board, out var scores)) _boards[board] = scores = new Dictionary<string, Score>();
			scores.TryGetValue(p.UserId, out Score old);
			if (old != null && value <= old.Value) return;
			scores[p.UserId] = new Score { Value = value, Seq = ++_seq };
			Deliver(p, Obj("@class", ".NewHighScoreMessage", "messageId", NewId(), "notification", true,
				"summary", "New high score " + value + " on " + board,
				"leaderboardShortCode", board, "leaderboardData", Entry(Ranked(board, null).First(r => r.UserId == p.UserId)),
				"rankDetails", Obj("socialTo", Ranked(board, Social(p)).First(r => r.UserId == p.UserId).Rank)));
		}

		static void UpdateChallenges(Player p, string code, string partition, long value)
		{
			foreach (GSData c in _challenges.Values.ToList())
			{
				GSData script = c.GetGSData("scriptData");
				if (c.GetString("state") != "RUNNING" || c.GetString("shortCode") != code || !Takes(c, p.UserId)) continue;
				if ((script?.GetString("Partition") ?? string.Empty) != partition) continue;
				string field = c.GetGSData("challenger")?.GetString("id") == p.UserId ? "ChallengerValue" : "ChallengedValue";
				if (script == null) c.BaseData["scriptData"] = script = new GSData();
				long? current = script.GetLong(field);
				if (current.HasValue && value <= current.Value) continue;
				script.BaseData[field] = value;
				foreach (string userId in Participants(c)) Deliver(Find(userId), ChallengeMessage(".ChallengeChangedMessage", c, p.DisplayName));
			}
		}

		/// <summary>Board rows best first (ties: earlier post first); rank counts better scores, among the
		/// given players only when a set is given (a social board).</summary>
		static List<Row> Ranked(string board, HashSet<string> among)
		{
			if (!_boards.TryGetValue(board, out var scores)) return new List<Row>();
			List<Row> rows = scores.Where(s => among == null || among.Contains(s.Key))
				.OrderByDescending(s => s.Value.Value).ThenBy(s => s.Value.Seq)
				.Select(s => new Row { UserId = s.Key, Value = s.Value.Value }).ToList();
			foreach (Row r in rows) r.Rank = 1 + rows.Count(x => x.Value > r.Value);
			return rows;
		}

		static GSData Entry(Row r)
		{
			Player p = _players[r.UserId];
			return Obj("userId", r.UserId, "userName", p.DisplayName, "rank", r.Rank, "Value", r.Value, "externalIds", ExternalIds(p));
		}

		static HashSet<string> Social(Player p) { return new HashSet<string>(p.Friends) { p.UserId }; }

		static GSData ChallengeMessage(string cls, GSData challenge, string who)
		{
			return Obj("@class", cls, "messageId", NewId(), "notification", true,
				"summary", cls.Substring(1) + " " + challenge.GetString("shortCode") + " (" + who + ")", "who", who, "challenge", GSJson.Copy(challenge));
		}

		static List<string> ChallengedIds(GSData c)
		{
			return (c.GetGSDataList("challenged") ?? new List<GSData>()).Where(x => x != null).Select(x => x.GetString("id")).ToList();
		}

		static List<string> Participants(GSData c)
		{
			List<string> ids = ChallengedIds(c);
			ids.Insert(0, c.GetGSData("challenger")?.GetString("id"));
			return ids;
		}

		static bool Takes(GSData c, string userId) { return Participants(c).Contains(userId); }

		static void Merge(GSData prefs, GSData values, int mode)
		{
			if (values == null) return;
			foreach (KeyValuePair<string, object> pair in values.BaseData)
			{
				if (pair.Value is GSData inner)
				{
					foreach (KeyValuePair<string, object> x in inner.BaseData) Apply(Group(prefs, pair.Key), x.Key, x.Value, mode);
					continue;
				}
				int dot = pair.Key.IndexOf('.');
				if (dot < 0) Apply(prefs, pair.Key, pair.Value, mode);
				else Apply(Group(prefs, pair.Key.Substring(0, dot)), pair.Key.Substring(dot + 1), pair.Value, mode);
			}
		}

		static GSData Group(GSData prefs, string key)
		{
			GSData group = prefs.GetGSData(key);
			if (group == null) prefs.BaseData[key] = group = new GSData();
			return group;
		}

		/// <summary>mode 0 sets (null removes), 1 keeps the larger number, -1 the smaller.</summary>
		static void Apply(GSData target, string key, object value, int mode)
		{
			if (value == null)
			{
				if (mode == 0) target.BaseData.Remove(key);
				return;
			}
			if (mode != 0 && target.BaseData.TryGetValue(key, out object old) && IsNumber(old) && IsNumber(value))
			{
				double a = Convert.ToDouble(old, CultureInfo.InvariantCulture), b = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				if (mode > 0 ? b <= a : b >= a) return;
			}
			target.BaseData[key] = value;
		}

		static bool IsNumber(object o) { return o is long || o is double || o is int || o is float; }

		static void MakeFriends(Player a, Player b)
		{
			if (a == b) return;
			a.Friends.Add(b.UserId);
			b.Friends.Add(a.UserId);
		}

		/// <summary>Into the inbox; pushed to the Listener too when it is this session's player.</summary>
		static void Deliver(Player p, GSData message)
		{
			if (p == null) return;
			p.Inbox.Add(message);
			if (p.UserId == CurrentUserId) GS.Push(message);
		}

		static GSData ExternalIds(Player p)
		{
			GSData d = new GSData();
			foreach (KeyValuePair<string, string> pair in p.ExternalIds) d.BaseData[pair.Key] = pair.Value;
			return d;
		}

		static bool IsTrue(GSData d, string key) { return d.BaseData.TryGetValue(key, out object v) && v is bool b && b; }

		static Player Find(string userId) { return userId != null && _players.TryGetValue(userId, out Player p) ? p : null; }

		static Player Require(string userId)
		{
			return Find(userId) ?? throw new ArgumentException("GSServer: no player '" + userId + "'");
		}

		static Player NewPlayer(string userId)
		{
			Player p = new Player(userId ?? NewId());
			_players[p.UserId] = p;
			return p;
		}

		static string NewId()
		{
			string id;
			do id = (++_nextId).ToString("x24", CultureInfo.InvariantCulture);
			while (_players.ContainsKey(id) || _challenges.ContainsKey(id));
			return id;
		}

		static GSData Obj(params object[] pairs)
		{
			GSData d = new GSData();
			for (int i = 0; i + 1 < pairs.Length; i += 2) d.BaseData[(string)pairs[i]] = pairs[i + 1];
			return d;
		}

		static GSData Fail(GSData res, string key, string value)
		{
			res.BaseData.Remove("scriptData");
			res.BaseData["error"] = Obj(key, value);
			return res;
		}
	}
}
