/*
 * Adapts a GameSparks backend to the IService_GameSparks contract. It starts the SDK, signs
 * players in by password, device or third-party tokens, and turns server pushes, challenges,
 * friends and leaderboards into model objects. Initialize only creates a GameObject carrying
 * Util_GameSparks; OnInitialized, hooked up in the constructor, ends that phase, and
 * OnAuthenticated loads account details, sets isAuthenticated and then fetches properties,
 * friends, challenges and messages. Most request methods return early until isInitialized or
 * isAuthenticated is true, and the methods that set isAuthenticationProcess refuse to start while
 * it is already set. Push listeners and list reloads share the _messages, _challenges and _friends
 * dictionaries through NewMessage, NewChallenge, SetChallenge, DelChallenge and NewFriend, which
 * ignore IDs already present.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using System.Collections.Generic;
using AOT;
using GameSparks.Core;
using UnityEngine;
using System;

namespace LorvoTix.Shadow
{
    /// <summary>
    /// Every public member overrides a member of IService_GameSparks, so despite its prefix that
    /// base is a class with abstract or virtual members rather than an interface. The flags
    /// isInitialized, isInitializationProcess, isAuthenticated and isAuthenticationProcess, the
    /// three dictionaries, the on* events and the session fields all come from that base and are
    /// only read or written here.
    /// </summary>
    public class Service_GameSparks : IService_GameSparks
    {
        /// <summary>
        /// The attribute and the static modifier let this method be passed to
        /// IService_GameCenter.GenerateIVS as an OnSucceededIVS delegate and be called back from
        /// native code under AOT compilation. Being static, it can't reach this instance's fields,
        /// so it reads everything it needs from its arguments and from the
        /// IService_GameCenter.instance singleton.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(IService_GameCenter.OnSucceededIVS))]
        private static void OnSucceededIVS(string publicKeyUrl, ulong timestamp, string signature, string salt, string playerID, string bundleID)
        {
            ShadowDebug.Log("Service_GameSparks::ConnectGameCenter::Request ExternalPlayerId : " + playerID + " PublicKeyUrl : " + publicKeyUrl + " Salt : " + salt + " Signature : " + signature + " Timestamp : " + timestamp);

            // Forwards the identity-verification values unchanged into a GameCenterConnectRequest,
            // with the display name taken from the Game Center service rather than from the
            // callback arguments. The ulong timestamp is cast to long, so it keeps its value up to
            // long.MaxValue (9223372036854775807) and would wrap to a negative number above that.
            new GameCenterConnectRequest()
                .SetDisplayName(IService_GameCenter.instance.userName)
                .SetExternalPlayerId(playerID)
                .SetPublicKeyUrl(publicKeyUrl)
                .SetSalt(salt)
                .SetSignature(signature)
                .SetTimestamp((long)timestamp)
                .SetSwitchIfPossible(false)
                .SetSyncDisplayName(true)
                .Send((AuthenticationResponse response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::ConnectGameCenter::Response JSONString:" + response.JSONString);
                    if (response.HasErrors)
                    {

                    }
                });
        }

        /// <summary>
        /// Has the same native-callback requirements as OnSucceededIVS. It only writes a fixed log
        /// line, and no GameSparks request is sent on this path.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(IService_GameCenter.OnFailedIVS))]
        private static void OnFailedIVS(string reason)
        {
            ShadowDebug.Log("Service_GameSparks::ConnectGameCenter::Response failed");
        }

        /// <summary>
        /// Account data cached from the last successful AccountDetailsRequest in OnAuthenticated.
        /// These fields stay null until that reply arrives. They are read only through the
        /// properties below, which turn null into string.Empty.
        /// </summary>
        private string           _userID;
        private string           _userName;
        /// <summary>
        /// External IDs are read from the account's ExternalIds under the keys "FB", "GC", "GY",
        /// "KO", "ST" and "AM", in that order of fields. A non-empty value is exactly what the
        /// matching isConnected property reports as connected.
        /// </summary>
        private string           _FBID;
        private string           _GCID;
        private string           _GYID;
        private string           _KOID;
        private string           _STID;
        private string           _AMID;
        private string           _email;

        /// <summary>
        /// Attaches every GameSparks callback this service handles to instance methods: first
        /// availability and authentication, then the push listeners, each of which ends in
        /// NewMessage and, for challenge events, in the challenge dictionary. Nothing here contacts
        /// the server; the first network-related step is Initialize.
        /// </summary>
        public Service_GameSparks()
        {
            // OnInitialized and OnAuthenticated are attached here. They are the only methods in
            // this class that set isInitialized and isAuthenticated, so without these two lines
            // every guarded request below would keep returning early.
            GS.GameSparksAvailable    = new System.Action <bool>(OnInitialized);
            GS.GameSparksAuthenticated = new System.Action<string>(OnAuthenticated);

            // Script and friend pushes go straight into NewMessage and never touch the challenge
            // or friend dictionaries.
            ScriptMessage.Listener   = new System.Action <ScriptMessage>(ScriptMessageListener);
            FriendMessage.Listener   = new System.Action <FriendMessage>(FriendMessageListener);

            // The challenge listeners fall into three kinds. Issued and started add a challenge,
            // and changed updates one. Withdrawn, expired, declined, won, lost and drawn remove
            // one. Accepted only records a message.
            AchievementEarnedMessage.Listener  = new System.Action <AchievementEarnedMessage>(AchievementEarnedMessageListener);
            ChallengeIssuedMessage.Listener    = new System.Action <ChallengeIssuedMessage>(ChallengeIssuedMessageListener);
            ChallengeStartedMessage.Listener   = new System.Action <ChallengeStartedMessage>(ChallengeStartedMessageListener);
            ChallengeChangedMessage.Listener   = new System.Action <ChallengeChangedMessage>(ChallengeChangedMessageListener);
            ChallengeWithdrawnMessage.Listener = new System.Action <ChallengeWithdrawnMessage>(ChallengeWithdrawnMessageListener);
            ChallengeExpiredMessage.Listener   = new System.Action <ChallengeExpiredMessage>(ChallengeExpiredMessageListener);
            ChallengeWonMessage.Listener       = new System.Action <ChallengeWonMessage>(ChallengeWonMessageListener);
            ChallengeLostMessage.Listener      = new System.Action <ChallengeLostMessage>(ChallengeLostMessageListener);
            ChallengeDrawnMessage.Listener     = new System.Action <ChallengeDrawnMessage>(ChallengeDrawnMessageListener);
            ChallengeAcceptedMessage.Listener  = new System.Action <ChallengeAcceptedMessage>(ChallengeAcceptedMessageListener);
            ChallengeDeclinedMessage.Listener  = new System.Action <ChallengeDeclinedMessage>(ChallengeDeclinedMessageListener);

            // Score and rank notifications only become message entries, with the leaderboard
            // fields pulled out by NewMessage.
            NewHighScoreMessage.Listener  = new System.Action <NewHighScoreMessage>(NewHighScoreMessageListener);
            NewTeamScoreMessage.Listener  = new System.Action <NewTeamScoreMessage>(NewTeamScoreMessageListener);
            GlobalRankChangedMessage.Listener  = new System.Action <GlobalRankChangedMessage>(GlobalRankChangedMessageListener);
            SocialRankChangedMessage.Listener  = new System.Action <SocialRankChangedMessage>(SocialRankChangedMessageListener);
            TeamRankChangedMessage.Listener  = new System.Action <TeamRankChangedMessage>(TeamRankChangedMessageListener);

            // Matchmaking notifications are stored as messages like any other push. FindPlayers
            // and CancelFindPlayers themselves only log request errors.
            MatchFoundMessage.Listener = new System.Action <MatchFoundMessage>(MatchFoundMessageListener);
            MatchNotFoundMessage.Listener = new System.Action <MatchNotFoundMessage>(MatchNotFoundMessageListener);
            MatchUpdatedMessage.Listener = new System.Action <MatchUpdatedMessage>(MatchUpdatedMessageListener);

            ShadowDebug.Log("Service_GameSparks::Instantiate");
        }

        /// <summary>
        /// userID and userName hold the values from AccountDetailsRequest. Both read as
        /// string.Empty, never null, before authentication completes or when the reply left them
        /// out.
        /// </summary>
        public override string userID
        {
            get
            {
                if (!string.IsNullOrEmpty(_userID))
                {
                    return _userID;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public override string userName
        {
            get
            {
                if (!string.IsNullOrEmpty(_userName))
                {
                    return _userName;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Each external-ID getter follows the same rule: null or empty becomes string.Empty, so
        /// callers can compare or concatenate without null checks.
        /// </summary>
        public override string FBID
        {
            get
            {
                if (!string.IsNullOrEmpty(_FBID))
                {
                    return _FBID;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public override string GCID
        {
            get
            {
                if (!string.IsNullOrEmpty(_GCID))
                {
                    return _GCID;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public override string GYID
        {
            get
            {
                if (!string.IsNullOrEmpty(_GYID))
                {
                    return _GYID;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public override string KOID
        {
            get
            {
                if (!string.IsNullOrEmpty(_KOID))
                {
                    return _KOID;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public override string STID
        {
            get
            {
                if (!string.IsNullOrEmpty(_STID))
                {
                    return _STID;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public override string AMID
        {
            get
            {
                if (!string.IsNullOrEmpty(_AMID))
                {
                    return _AMID;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// The isConnected flags depend only on the cached IDs. They change only when
        /// OnAuthenticated stores a new account-details reply, not when a Connect method's response
        /// arrives, because those handlers never write the ID fields.
        /// </summary>
        public override bool isConnectedFB
        {
            get
            {
                return !string.IsNullOrEmpty(_FBID);
            }
        }

        public override bool isConnectedGC
        {
            get
            {
                return !string.IsNullOrEmpty(_GCID);
            }
        }

        public override bool isConnectedGY
        {
            get
            {
                return !string.IsNullOrEmpty(_GYID);
            }
        }

        public override bool isConnectedKO
        {
            get
            {
                return !string.IsNullOrEmpty(_KOID);
            }
        }

        public override bool isConnectedST
        {
            get
            {
                return !string.IsNullOrEmpty(_STID);
            }
        }

        public override bool isConnectedAM
        {
            get
            {
                return !string.IsNullOrEmpty(_AMID);
            }
        }

        // Settup methods

        public override void Initialize()
        {
            // Refuses a call while initialization is pending or already done. Through this path,
            // only one GameSparksEvents object is created per instance; both flags are logged to
            // show which case applied.
            if (isInitialized || isInitializationProcess)
            {
                ShadowDebug.LogWarning("Service_GameSparks::Initialize isInitialized:" + isInitialized.ToString() + " isInitializationProcess:"
                                + isInitializationProcess.ToString());
                return;
            }

            ShadowDebug.Log("Service_GameSparks::Initialize");
            // This flag is cleared only in OnInitialized. Until that callback runs, any further
            // Initialize call returns at the guard above.
            isInitializationProcess = true;

            // Util_GameSparks is attached to a new GameObject named GameSparksEvents. This method
            // does nothing else, and the outcome arrives later through OnInitialized.
            GameObject gs = new GameObject("GameSparksEvents");
            gs.AddComponent<Util_GameSparks>();
        }

        // Authentication

        public override void Authenticate(string login, string password)
        {
            // Needs a finished initialization and no authentication-type request already pending.
            // Otherwise it logs both flags and returns without raising onAuthenticated, so the
            // caller hears nothing.
            if (!isInitialized || isAuthenticationProcess)
            {
                ShadowDebug.LogWarning("Service_GameSparks::Authenticate isInitialized:" + isInitialized.ToString() + " isAuthenticationProcess:"
                                + isAuthenticationProcess.ToString());
                return;
            }

            // Only the login goes into the log line; the password is passed only to the request.
            ShadowDebug.Log("Service_GameSparks::Authenticate login:" + login);
            isAuthenticationProcess = true;

            // The response handler clears isAuthenticationProcess on every outcome and reports
            // only failure itself. onAuthenticated(true) is raised solely from OnAuthenticated,
            // after the account details have loaded.
            new AuthenticationRequest()
                .SetUserName(login)
                .SetPassword(password)
                .Send((response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::Authenticate::Response JSONString:" + response.JSONString);
                    isAuthenticationProcess = false;
                    if (response.HasErrors)
                    {
                        onAuthenticated(false);
                    }
                });
        }

        /// <summary>
        /// Uses the same guard and pending-flag handling as Authenticate, but the request carries
        /// no credentials. The handler only logs the reply and clears isAuthenticationProcess.
        /// </summary>
        public override void AuthenticateByDeviceID()
        {
            if (!isInitialized || isAuthenticationProcess)
            {
                ShadowDebug.LogWarning("Service_GameSparks::AuthenticateByDeviceID isInitialized:" + isInitialized.ToString() + " isAuthenticationProcess:"
                                + isAuthenticationProcess.ToString());
                return;
            }

            ShadowDebug.Log("Service_GameSparks::AuthenticateByDeviceID");
            isAuthenticationProcess = true;

            new DeviceAuthenticationRequest()
                .Send((response) =>
            {
                ShadowDebug.Log("Service_GameSparks::AuthenticateByDeviceID::Response JSONString:" + response.JSONString);
                isAuthenticationProcess = false;
                if (response.HasErrors)
                {

                }
            });
        }

        /// <summary>
        /// Creates an account from login, password and display name under the same guard. As with
        /// AuthenticateByDeviceID, the handler only logs the reply and clears the pending flag.
        /// </summary>
        public override void Registrate(string login, string password, string displayName)
        {
            if (!isInitialized || isAuthenticationProcess)
            {
                ShadowDebug.LogWarning("Service_GameSparks::Registrate isInitialized:" + isInitialized.ToString() + " isAuthenticationProcess:"
                                + isAuthenticationProcess.ToString());
                return;
            }

            ShadowDebug.Log("Service_GameSparks::Registrate login:" + login + " displayName:" + displayName);
            isAuthenticationProcess = true;

            new RegistrationRequest()
                .SetUserName(login)
                .SetPassword(password)
                .SetDisplayName(displayName)
                .Send((response) => {
                    ShadowDebug.Log("Service_GameSparks::Registrate::Response JSONString:" + response.JSONString);
                    isAuthenticationProcess = false;
                    if (response.HasErrors)
                    {

                    }
                });
        }

        // Connect

        public override void ConnectKongregate(bool switchIfPossible)
        {
            // Every Connect method shares this guard: initialization must be finished and no
            // authentication-type request may be pending.
            if (!isInitialized || isAuthenticationProcess)
            {
                ShadowDebug.LogWarning("Service_GameSparks::ConnectKongregate isInitialized:" + isInitialized.ToString() + " isAuthenticationProcess:"
                                + isAuthenticationProcess.ToString());
                return;
            }

            ShadowDebug.Log("Service_GameSparks::ConnectKongregate");
            // The flag is set before sending and cleared in the response handler. A second
            // Connect, Authenticate or Registrate call made before the reply therefore stops at
            // the guard.
            isAuthenticationProcess = true;

            // Kongregate user ID and auth token are read from IService_Kongregate.instance at call
            // time. switchIfPossible is passed through unchanged, and display-name syncing is
            // always requested.
            new KongregateConnectRequest()
                .SetUserId(IService_Kongregate.instance.userID)
                .SetGameAuthToken(IService_Kongregate.instance.authToken)
                .SetSwitchIfPossible(switchIfPossible)
                .SetSyncDisplayName(true)
                .Send((response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::ConnectKongregate::Response JSONString:" + response.JSONString);
                    isAuthenticationProcess = false;
                    if (response.HasErrors)
                    {

                    }
                });
        }

        /// <summary>
        /// Builds the request from IService_AmazonGameCircle.instance.accessToken. Otherwise it
        /// follows the same flow as ConnectKongregate: guard, pending flag, send, then clear the
        /// flag in the handler.
        /// </summary>
        public override void ConnectAmazon(bool switchIfPossible)
        {
            if (!isInitialized || isAuthenticationProcess)
            {
                ShadowDebug.LogWarning("Service_GameSparks::ConnectAmazon isInitialized:" + isInitialized.ToString() + " isAuthenticationProcess:"
                                + isAuthenticationProcess.ToString());
                return;
            }

            ShadowDebug.Log("Service_GameSparks::ConnectAmazon");
            isAuthenticationProcess = true;

            new AmazonConnectRequest()
                .SetAccessToken(IService_AmazonGameCircle.instance.accessToken)
                .SetSwitchIfPossible(switchIfPossible)
                .SetSyncDisplayName(true)
                .Send((response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::ConnectAmazon::Response JSONString:" + response.JSONString);
                    isAuthenticationProcess = false;
                    if (response.HasErrors)
                    {

                    }
                });
        }

        /// <summary>
        /// Uses IService_Facebook.instance.token as the access token. The guard, pending flag and
        /// response handling match ConnectAmazon.
        /// </summary>
        public override void ConnectFacebook(bool switchIfPossible)
        {
            if (!isInitialized || isAuthenticationProcess)
            {
                ShadowDebug.LogWarning("Service_GameSparks::ConnectAmazon isInitialized:" + isInitialized.ToString() + " isAuthenticationProcess:"
                                + isAuthenticationProcess.ToString());
                return;
            }

            ShadowDebug.Log("Service_GameSparks::ConnectFacebook");
            isAuthenticationProcess = true;

            new FacebookConnectRequest()
                .SetAccessToken(IService_Facebook.instance.token)
                .SetSwitchIfPossible(switchIfPossible)
                .SetSyncDisplayName(true)
                .Send((response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::ConnectFacebook::Response JSONString:" + response.JSONString);
                    isAuthenticationProcess = false;
                    if (response.HasErrors)
                    {

                    }
                });
        }

        /// <summary>
        /// Unlike the other Connect methods, this one only asks IService_GameCenter for an
        /// identity-verification signature and leaves isAuthenticationProcess as it was. The
        /// GameSparks request is built later in the static OnSucceededIVS; if OnFailedIVS runs
        /// instead, nothing is sent.
        /// </summary>
        public override void ConnectGameCenter(bool switchIfPossible)
        {
            if (!isInitialized || isAuthenticationProcess)
            {
                ShadowDebug.LogWarning("Service_GameSparks::ConnectAmazon isInitialized:" + isInitialized.ToString() + " isAuthenticationProcess:"
                                + isAuthenticationProcess.ToString());
                return;
            }

            ShadowDebug.LogWarning("Service_GameSparks::ConnectGameCenter");

            // Request identity verify
            IService_GameCenter.instance.GenerateIVS(OnSucceededIVS, OnFailedIVS);
        }

        /// <summary>
        /// Reads a server auth code and the display name from PlayGamesPlatform.Instance
        /// synchronously before building the request, then sends both. The pending flag is set here
        /// and cleared in the response handler, as in ConnectKongregate.
        /// </summary>
        public override void ConnectGooglePlayGames(bool switchIfPossible)
        {
            if (!isInitialized || isAuthenticationProcess)
            {
                ShadowDebug.LogWarning("Service_GameSparks::ConnectAmazon isInitialized:" + isInitialized.ToString() + " isAuthenticationProcess:"
                                + isAuthenticationProcess.ToString());
                return;
            }

            ShadowDebug.LogWarning("Service_GameSparks::ConnectGooglePlayGames");
            isAuthenticationProcess = true;

            string code = GooglePlayGames.PlayGamesPlatform.Instance.GetServerAuthCode();
            string displayName = GooglePlayGames.PlayGamesPlatform.Instance.GetUserDisplayName();

            new GooglePlayConnectRequest()
           .SetCode(code)
           .SetRedirectUri("http://www.gamesparks.com/oauth2callback")
           .SetSwitchIfPossible(switchIfPossible)
           .SetDisplayName(displayName)
           .SetSyncDisplayName(true)
           .Send((response) =>
           {
               ShadowDebug.Log("Service_GameSparks::GooglePlayConnect::Response JSONString:" + response.JSONString);
               isAuthenticationProcess = false;
               if (response.HasErrors)
               {

               }
           });
        }

        // Messages

        public override void AchievementsReportProgress(string achievementID, double progress)
        {
            // Requires isAuthenticated. A call made before OnAuthenticated finishes is dropped
            // with a warning, not queued for later.
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GameSparks::AchievementsReportProgress isAuthenticated:false");
                return;
            }

            ShadowDebug.Log("Service_GameSparks::AchievementsReportProgress::Request");

            // Sent as the Achievements_ReportProgress event with the achievement ID and a progress
            // attribute. The double progress is truncated to int before sending, so 42.9 goes out
            // as 42 and 0.75 as 0. Callers reporting fractions between 0 and 1 need to scale them
            // first.
            new LogEventRequest()
                .SetEventKey("Achievements_ReportProgress")
                .SetEventAttribute("AchievementID", achievementID)
                .SetEventAttribute("Progress", (int)progress)
                .SetDurable(true)
                .Send((response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::AchievementsReportProgress::Response JSONString:" + response.JSONString);
                    if (response.HasErrors)
                    {

                    }
                });
        }

        /// <summary>
        /// Returns without any log when the player is not authenticated or when setValues is empty,
        /// so an empty dictionary never produces a request. setValues must not be null, because its
        /// Count is read before anything else.
        /// </summary>
        public override void PlayerPrefsSend(IDictionary<string, object> setValues)
        {
            if (!isAuthenticated)
            {
                return;
            }

            if (setValues.Count == 0)
            {
                return;
            }


            ShadowDebug.Log("Service_GameSparks::PlayerPrefsSend::Request");

            // The whole dictionary is wrapped in GSRequestData and sent as the SetValues attribute
            // of the PlayerPrefs_Send event.
            new LogEventRequest()
                .SetEventKey("PlayerPrefs_Send")
                .SetEventAttribute("SetValues", new GSRequestData(setValues))
                .SetDurable(true)
                .Send((response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::PlayerPrefsSend::Response JSONString:" + response.JSONString);
                    if (response.HasErrors)
                    {

                    }
                    else
                    {
                        // The server's ResultPrefs is a two-level object, flattened here into
                        // dotted keys. For {"Coins": {"Gold": 5, "Gems": 2}} the callback receives
                        // "Coins.Gold" = 5 and "Coins.Gems" = 2. Top-level entries whose value is
                        // not a GSData object are skipped. A missing ResultPrefs skips both the
                        // callback and RestoreProducts.
                        GSData data = response.ScriptData.GetGSData("ResultPrefs");
                        if (data != null)
                        {
                            Dictionary<string, object> values = new Dictionary<string, object>();

                            foreach (KeyValuePair<string, object> outerPair in data.BaseData)
                            {
                                string outerKey = outerPair.Key;

                                GSData innerData = outerPair.Value as GSData;
                                if (innerData != null)
                                {
                                    foreach (KeyValuePair<string, object> innerPair in innerData.BaseData)
                                    {
                                        string innerKey = innerPair.Key;

                                        string key = outerKey + "." + innerKey;
                                        // Dictionary.Add throws ArgumentException on a repeated
                                        // key. Two paths can flatten to the same key: outer "a.b"
                                        // with inner "c", and outer "a" with inner "b.c", both
                                        // give "a.b.c".
                                        values.Add(key, innerPair.Value);
                                    }
                                }
                            }

                            // RestoreProducts runs only after onRecvedPlayerPrefs has handed the
                            // flattened values on, and only on this path, never after a sync.
                            onRecvedPlayerPrefs(values);

                            // Load products from user prefs
                            IService_Unity.instance.RestoreProducts();
                        }

                    }
                });
        }

        /// <summary>
        /// Sends three groups in one PlayerPrefs_Sync event: MaxValues, MinValues and SetValues.
        /// The request is skipped only when all three are empty; one entry in minValues alone is
        /// enough to send. All three dictionaries must be non-null, because each Count is read.
        /// </summary>
        public override void PlayerPrefsSync(IDictionary<string, object> maxValues, IDictionary<string, object> minValues, IDictionary<string, object> setValues, bool clear = false)
        {
            if (!isAuthenticated)
            {
                return;
            }

            if (maxValues.Count == 0 && minValues.Count == 0 && setValues.Count == 0)
            {
                return;
            }


            ShadowDebug.Log("Service_GameSparks::PlayerPrefsSync::Request");

            new LogEventRequest()
                .SetEventKey("PlayerPrefs_Sync")
                .SetEventAttribute("MaxValues", new GSRequestData(maxValues))
                .SetEventAttribute("MinValues", new GSRequestData(minValues))
                .SetEventAttribute("SetValues", new GSRequestData(setValues))
                .SetDurable(true)
                .Send((response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::PlayerPrefsSync::Response JSONString:" + response.JSONString);
                    if (response.HasErrors)
                    {

                    }
                    else
                    {
                        // Flattened into dotted keys exactly as in PlayerPrefsSend, with the same
                        // handling of non-GSData entries and repeated keys. The result goes to
                        // onSyncedPlayerPrefs, and RestoreProducts is not called.
                        GSData data = response.ScriptData.GetGSData("ResultPrefs");
                        if (data != null)
                        {
                            Dictionary<string, object> values = new Dictionary<string, object>();

                            foreach (KeyValuePair<string, object> outerPair in data.BaseData)
                            {
                                string outerKey = outerPair.Key;

                                GSData innerData = outerPair.Value as GSData;
                                if (innerData != null)
                                {
                                    foreach (KeyValuePair<string, object> innerPair in innerData.BaseData)
                                    {
                                        string innerKey = innerPair.Key;

                                        string key = outerKey + "." + innerKey;
                                        values.Add(key, innerPair.Value);
                                    }
                                }
                            }

                            onSyncedPlayerPrefs(values);
                        }

                    }
                });

            // The clear runs as soon as Send returns, not inside the response handler. With clear
            // set to true, the caller's three dictionaries are emptied while the request may still
            // be waiting for its reply.
            if (clear)
            {
                maxValues.Clear();
                minValues.Clear();
                setValues.Clear();
            }

        }

        /// <summary>
        /// Asks the Player_CheckReward event for pending rewards; this request is not marked
        /// durable. When the player is not authenticated, neither callback runs. Both callbacks may
        /// be null.
        /// </summary>
        public override void PlayerCheckReward(Action<int, int> onSuccessed, Action onFailed)
        {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GameSparks::PlayerCheckReward isAuthenticated:false");
                return;
            }
            ShadowDebug.Log("Service_GameSparks::PlayerCheckReward::Request");

            new LogEventRequest()
                .SetEventKey("Player_CheckReward")
                .Send((response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::PlayerCheckReward::Response JSONString:" + response.JSONString);
                    if (response.HasErrors)
                    {
                        if (onFailed != null)
                        {
                            onFailed();
                        }
                    }
                    else
                    {
                        // A missing RewardCoins or RewardStars reads as 0, so a reply carrying
                        // only RewardCoins = 50 calls onSuccessed(50, 0).
                        int rewardCoins = response.ScriptData.GetInt("RewardCoins") ?? 0;
                        int rewardStars = response.ScriptData.GetInt("RewardStars") ?? 0;

                        if (onSuccessed != null)
                        {
                            onSuccessed(rewardCoins, rewardStars);
                        }
                    }
                });
        }

        // Leaderboards

        public override void LeaderboardsUpdateByName(string key, int ratingValue)
        {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GameSparks::LeaderboardsUpdateByName isAuthenticated:false");
                return;
            }

            ShadowDebug.Log("Service_GameSparks::LeaderboardsUpdateByName::Request Value : " + ratingValue);

            // The leaderboard key itself is used as the event key, and the score travels in the
            // Value attribute. The reply is only logged, so callers get no confirmation of the
            // post.
            new LogEventRequest()
                .SetEventKey(key)
                .SetEventAttribute("Value", ratingValue)
                .SetDurable(true)
                .Send((response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::LeaderboardsUpdateByName::Response JSONString:" + response.JSONString);
                    if (response.HasErrors)
                    {

                    }
                });
        }

        /// <summary>
        /// Adds the partition as a Partition attribute to the same event. LeaderboardsAroundMe and
        /// LeaderboardsSocialData read partitioned boards through a short code built as
        /// key.Partition.value.
        /// </summary>
        public override void LeaderboardsUpdateByName(string key, int ratingValue, string partitionValue)
        {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GameSparks::LeaderboardsUpdateByName isAuthenticated:false");
                return;
            }

            ShadowDebug.Log("Service_GameSparks::LeaderboardsUpdateByName::Request Value : " + ratingValue + " Partition : " + partitionValue);

            new LogEventRequest()
                .SetEventKey(key)
                .SetEventAttribute("Value", ratingValue)
                .SetEventAttribute("Partition", partitionValue)
                .SetDurable(true)
                .Send((response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::LeaderboardsUpdateByName::Response JSONString:" + response.JSONString);
                    if (response.HasErrors)
                    {

                    }
                });
        }

        public override void LeaderboardsSocialData(string key, string partitionValue, Action<List<ModelItem_Leader>> onSuccessed, Action onFailed)
        {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GameSparks::LeaderboardsSocialData isAuthenticated:false");
                return;
            }

            ShadowDebug.Log("Service_GameSparks::GetLeaders::Request");

            // A partition turns the short code into "{key}.Partition.{partition}", so key "Score"
            // with partition "EU" gives "Score.Partition.EU". A null or empty partition uses the
            // key alone.
            string leaderboard = string.IsNullOrEmpty(partitionValue) ? key : string.Format("{0}.Partition.{1}", key, partitionValue);

            new SocialLeaderboardDataRequest()
                .SetLeaderboardShortCode(leaderboard)
                .Send((response) =>
                {
                    
                });
        }

        public override void LeaderboardsAroundMe(string key, string partitionValue, Action<List<ModelItem_Leader>> onSuccessed, Action onFailed)
        {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GameSparks::LeaderboardsAroundMe isAuthenticated:false");
                return;
            }

            ShadowDebug.Log("Service_GameSparks::GetLeaders::Request");

            string leaderboard = string.IsNullOrEmpty(partitionValue) ? key : string.Format("{0}.Partition.{1}", key, partitionValue);

            // Requests the social view with an entry count of 5 around the current player. It uses
            // the same short-code rule as LeaderboardsSocialData, so the partition has to match
            // the one used when posting.
            new AroundMeLeaderboardRequest()
                .SetLeaderboardShortCode(leaderboard)
                .SetEntryCount(5)
                .SetSocial(true)
                .Send((response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::GetLeaders::Response JSONString:" + response.JSONString);
                    if (response.HasErrors)
                    {
                        if (onFailed != null)
                        {
                            onFailed();
                        }
                    }
                    else
                    {
                        // The list is built only when onSuccessed is set. Each entry copies user
                        // ID, name, rank and the Value number, both cast to int, plus the "FB"
                        // external ID into a ModelItem_Leader. Entries keep the order in which the
                        // response lists them.
                        if (onSuccessed != null)
                        {
                            List<ModelItem_Leader> leaders = new List<ModelItem_Leader>();
                            foreach (AroundMeLeaderboardResponse._LeaderboardData leaderboardData in response.Data)
                            {
                                ModelItem_Leader model = new ModelItem_Leader();
                                model.userID = leaderboardData.UserId;
                                model.userName = leaderboardData.UserName;
                                model.rank = (int)leaderboardData.Rank;
                                model.score = (int)leaderboardData.GetNumberValue("Value");
                                model.FBID = leaderboardData.ExternalIds.GetString("FB");
                                leaders.Add(model);
                            }
                            onSuccessed(leaders);
                        }
                    }
                });
        }

        // Challenges

        public override void ChallengesAcceptByID(string challengeID, Action onSuccessed, Action onFailed) {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GameSparks::ChallengesAcceptByID isAuthenticated:false");
                return;
            }
            ShadowDebug.Log("Service_GameSparks::ChallengesAcceptByID::Request");

			// Accepts by challenge instance ID and reports only through the callbacks. This call
			// leaves the local _challenges dictionary unchanged; entries there change through the
			// push listeners or a ChallengesGetList reload.
			new AcceptChallengeRequest()
                .SetChallengeInstanceId(challengeID)
				.SetDurable(true)
				.Send((response) =>
				{
                    ShadowDebug.Log("Service_GameSparks::ChallengesAcceptByID JSONString:" + response.JSONString);
                    if (response.HasErrors)
                    {
                        if (onFailed != null)
                        {
                            onFailed();
                        }
                    }
                    else
                    {
                        if (onSuccessed != null)
                        {
                            onSuccessed();
                        }
                    }
				});
        }

        /// <summary>
        /// Mirrors ChallengesAcceptByID with a DeclineChallengeRequest. The local dictionary is
        /// likewise left as it is, and either callback may be null.
        /// </summary>
        public override void ChallengesDeclineByID(string challengeID, Action onSuccessed, Action onFailed) {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GameSparks::ChallengesDeclineByID isAuthenticated:false");
                return;
            }
            ShadowDebug.Log("Service_GameSparks::ChallengesDeclineByID::Request");

			new DeclineChallengeRequest()
                .SetChallengeInstanceId(challengeID)
				.SetDurable(true)
                .Send((response) =>
				{
                    ShadowDebug.Log("Service_GameSparks::ChallengesDeclineByID JSONString:" + response.JSONString);
                    if (response.HasErrors)
                    {
                        if (onFailed != null)
                        {
                            onFailed();
                        }
                    }
                    else
                    {
                        if (onSuccessed != null)
                        {
                            onSuccessed();
                        }

                    }
				});
        }

        // List

        public override void PropertiesGetList()
        {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GameSparks::PropertiesGetList isAuthenticated:false");
                return;
            }

            ShadowDebug.Log("Service_GameSparks::PropertiesGetList::Request");

            // Reads the Settings property and copies three promo battle times into the inherited
            // fields, with 0 for any missing value. An error reply keeps whatever values were
            // there before.
            new GetPropertyRequest()
                .SetPropertyShortCode("Settings")
                .Send((response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::PropertiesGetList::Response JSONString:" + response.JSONString);
                    if (!response.HasErrors)
                    {
                        promoStateBattleTime1 = response.Property.GetInt("PromoBattleTime1") ?? 0;
                        promoStateBattleTime2 = response.Property.GetInt("PromoBattleTime2") ?? 0;
                        promoStateBattleTime3 = response.Property.GetInt("PromoBattleTime3") ?? 0;
                    }
                });
        }

        /// <summary>
        /// Replaces the friend dictionary with the server list. It clears only after a good reply,
        /// so a failed refresh keeps the old entries. Each friend is added silently so no
        /// per-friend events fire, and then onReceivedFriendList and onChangedFriendList run once
        /// each.
        /// </summary>
        public override void FriendsGetList()
        {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GameSparks::FriendsGetList isAuthenticated:false");
                return;
            }

            ShadowDebug.Log("Service_GameSparks::FriendsGetList::Request");

            new ListGameFriendsRequest()
              .Send((response) =>
              {
                  ShadowDebug.Log("Service_GameSparks::FriendsGetList JSONString:" + response.JSONString);
                  if (!response.HasErrors)
                  {
                      _friends.Clear();
                      foreach (ListGameFriendsResponse._Player friend in response.Friends)
                      {
                          NewFriend(friend.BaseData, true);
                      }

                      if (this.onReceivedFriendList != null)
                      {
                          this.onReceivedFriendList();
                      }

                      if (this.onChangedFriendList != null)
                      {
                          this.onChangedFriendList();
                      }
                  }
              });
        }

        public override void MessagesGetList()
        {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GameSparks::MessagesGetList isAuthenticated:false");
                return;
            }

            ShadowDebug.Log("Service_GameSparks::MessagesGetList::Request");

            new ListMessageRequest()
                .Send((response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::MessagesGetList::Response JSONString:" + response.JSONString);
                    if (!response.HasErrors)
                    {
                        _messages.Clear();
                        foreach (GSData messsage in response.MessageList)
                        {
                            NewMessage(messsage, true);
                        }

                        if (this.onReceivedMessageList != null)
                        {
                            this.onReceivedMessageList();
                        }

                        if (this.onChangedMessageList != null)
                        {
                            this.onChangedMessageList();
                        }
                    }
                });
        }

        /// <summary>
        /// Asks only for challenges in the RUNNING state, so after a reload _challenges holds
        /// running ones only. NewChallenge then keeps just the Player_CampaignScore and
        /// Player_MissionScore types.
        /// </summary>
        public override void ChallengesGetList()
        {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GameSparks::ChallengesGetList isAuthenticated:false");
                return;
            }

            ShadowDebug.Log("Service_GameSparks::ChallengesGetList::Request");

            new ListChallengeRequest()
                .SetState("RUNNING")
                .Send((response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::Response::ChallengesGetList JSONString:" + response.JSONString);
                    if (!response.HasErrors)
                    {
                        _challenges.Clear();
                        foreach (ListChallengeResponse._Challenge challenge in response.ChallengeInstances)
                        {
                            NewChallenge(challenge.BaseData, true);
                        }

                        if (this.onReceivedChallengeList != null)
                        {
                            this.onReceivedChallengeList();
                        }

                        if (this.onChangedChallengeList != null)
                        {
                            this.onChangedChallengeList();
                        }
                    }
                });
        }

        // Messages

        public override void MessagesDismissAndRemove(ModelItem_Message message)
        {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GameSparks::MessagesDismissAndRemove isAuthenticated:false");
                return;
            }

            ShadowDebug.Log("Service_GameSparks::MessagesDismissAndRemove::Request MessageID : " + message.ID);

            // Dismisses the message on the server by messageID. Only a successful reply removes it
            // locally, with its onRemove callback run before the removal. onChangedMessageList
            // fires on every successful reply, even when the ID was not in the dictionary.
            new DismissMessageRequest()
                .SetMessageId(message.messageID)
                .SetDurable(true)
                .Send((response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::MessagesDismissAndRemove::Response JSONString:" + response.JSONString);
                    if (!response.HasErrors)
                    {

                        if (_messages.ContainsKey(message.messageID))
                        {
                            if (message.onRemove != null)
                            {
                                message.onRemove();
                            }
                            _messages.Remove(message.messageID);
                        }

                        if (this.onChangedMessageList != null)
                        {
                            this.onChangedMessageList();
                        }
                    }

                });
        }

        // Friends

        public override void FriendsSyncByFacebookIDs(Dictionary<string, ModelItem_FacebookFriend> friends, Action onSuccessed, Action onFailed)
        {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GameSparks::FriendsSyncByFacebookIDs isAuthenticated:false");
                return;
            }

            ShadowDebug.Log("Service_GameSparks::FriendsSyncByFacebookIDs::Request");

            // Only the dictionary keys are sent, as a list under the FacebookID attribute; the
            // ModelItem_FacebookFriend values are never read.
            List<string> facebookIDs = new List<string>(friends.Keys);
            Debug.LogWarning(facebookIDs.ToString());

            // The reply only decides which callback runs. Nothing is stored locally, and the
            // friend list is not reloaded afterwards.
            new LogEventRequest()
                .SetEventKey("Friends_SyncByFacebookIDs")
                .SetEventAttribute("FacebookID", facebookIDs)
                .Send((response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::FriendsInviteByFacebookID::Response JSONString:" + response.JSONString);
                    if (response.HasErrors)
                    {
                        if (onFailed != null)
                        {
                            onFailed();
                        }
                    }
                    else
                    {
                        if (onSuccessed != null)
                        {
                            onSuccessed();
                        }
                    }
                });
        }

        public override void FriendsFindByFacebookID(ModelItem_FacebookFriend model, Action onSuccessed, Action onFailed)
        {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GameSparks::FriendsFindByFacebookID isAuthenticated:false");
                return;
            }

            ShadowDebug.Log("Service_GameSparks::FriendsFindByFacebookID::Request FacebookID : " + model.socialID);

            // Sends model.socialID as the FacebookID attribute. As with the other Friends_*
            // events, the result comes back only through the callbacks.
            new LogEventRequest()
                .SetEventKey("Friends_FindByFacebookID")
                .SetEventAttribute("FacebookID", model.socialID)
                .Send((response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::FriendsFindByFacebookID::Response JSONString:" + response.JSONString);
                    if (response.HasErrors)
                    {
                        if (onFailed != null)
                        {
                            onFailed();
                        }
                    }
                    else
                    {
                        if (onSuccessed != null)
                        {
                            onSuccessed();
                        }
                    }
                });
        }

        public override void FriendsInviteByFacebookID(ModelItem_FacebookFriend friend, Action onSuccessed, Action onFailed)
        {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GameSparks::FriendsInviteByFacebookID isAuthenticated:false");
                return;
            }

            ShadowDebug.Log("Service_GameSparks::FriendsInviteByFacebookID::Request FacebookID : " + friend.socialID);

            // Sends friend.socialID in a Friends_InviteByFacebookID event. This event is not
            // marked durable, and local friend data is left untouched.
            new LogEventRequest()
                .SetEventKey("Friends_InviteByFacebookID")
                .SetEventAttribute("FacebookID", friend.socialID)
                .Send((response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::FriendsInviteByFacebookID::Response JSONString:" + response.JSONString);
                    if (response.HasErrors)
                    {
                        if (onFailed != null) {
                            onFailed();
                        }
                    }
                    else
                    {
                        if (onSuccessed != null) {
                            onSuccessed();
                        }
                    }
                });
        }

        public override void FriendsRemoveByFacebookID(ModelItem_FacebookFriend friend, Action onSuccessed, Action onFailed)
        {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GameSparks::FriendsRemoveByFacebookID isAuthenticated:false");
                return;
            }

            ShadowDebug.Log("Service_GameSparks::FriendsRemoveByFacebookID::Request FacebookID : " + friend.socialID);

            // Sends friend.socialID in a Friends_RemoveByFacebookID event. The friend stays in
            // _friends until the next FriendsGetList reload.
            new LogEventRequest()
                .SetEventKey("Friends_RemoveByFacebookID")
                .SetEventAttribute("FacebookID", friend.socialID)
                .Send((response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::FriendsRemoveByFacebookID::Response JSONString:" + response.JSONString);
                    if (response.HasErrors)
                    {
                        if (onFailed != null) {
                            onFailed();
                        }
                    }
                    else
                    {
                        if (onSuccessed != null) {
                            onSuccessed();
                        }
                    }
                });
        }

        public override void FriendsConfirmInvite(ModelItem_Challenge challenge, Action onSuccessed, Action onFailed)
        {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GameSparks::FriendsConfirmInvite isAuthenticated:false");
                return;
            }

            ShadowDebug.Log("Service_GameSparks::FriendsConfirmInvite::Request ChallengeID : " + challenge.challengeID);

            // The challenge is removed locally, with onRemove, before the request is sent, so it
            // leaves _challenges whatever the server replies. Unlike DelChallenge, this path does
            // not raise onChangedChallengeList.
            if (_challenges.ContainsKey(challenge.challengeID))
            {
                if (challenge.onRemove != null)
                {
                    challenge.onRemove();
                }
                _challenges.Remove(challenge.challengeID);
            }

            // The server event receives only the challenge ID, not any other field of the model.
            new LogEventRequest()
                .SetEventKey("Friends_ConfirmInvite")
                .SetEventAttribute("ChallengeID", challenge.challengeID)
                .Send((response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::FriendsConfirmInvite::Response JSONString:" + response.JSONString);
                    if (response.HasErrors)
                    {
                        if (onFailed != null)
                        {
                            onFailed();
                        }
                    }
                    else
                    {
                        if (onSuccessed != null)
                        {
                            onSuccessed();
                        }
                    }
                });
        }

        public override void FriendsDeclineInvite(ModelItem_Challenge challenge, Action onSuccessed, Action onFailed)
        {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GameSparks::FriendsDeclineInvite isAuthenticated:false");
                return;
            }

            ShadowDebug.Log("Service_GameSparks::FriendsDeclineInvite::Request ChallengeID : " + challenge.challengeID);

            // Same local removal order as FriendsConfirmInvite, which runs before the
            // Friends_DeclineInvite event is sent; onFailed does not put the challenge back.
            if (_challenges.ContainsKey(challenge.challengeID))
            {
                if (challenge.onRemove != null)
                {
                    challenge.onRemove();
                }
                _challenges.Remove(challenge.challengeID);
            }

            new LogEventRequest()
                .SetEventKey("Friends_DeclineInvite")
                .SetEventAttribute("ChallengeID", challenge.challengeID)
                .Send((response) =>
                {
                    ShadowDebug.Log("Service_GameSparks::FriendsDeclineInvite::Response JSONString:" + response.JSONString);
                    if (response.HasErrors)
                    {
                        if (onFailed != null)
                        {
                            onFailed();
                        }
                    }
                    else
                    {
                        if (onSuccessed != null)
                        {
                            onSuccessed();
                        }
                    }
                });
        }

        // Setup listeners

        protected virtual void OnInitialized(bool result)
        {
            ShadowDebug.Log("Service_GameSparks::OnInitialized result:" + result);
            
            // Ends the phase started in Initialize. A false result leaves isInitialized false and
            // also clears isInitializationProcess, so Initialize can be called again.
            isInitializationProcess = false;
            isInitialized = result;

            // The second argument is true when GS.GSPlatform.UserId is already non-empty at the
            // moment availability is reported.
            onInitialized(result, !string.IsNullOrEmpty(GameSparks.Core.GS.GSPlatform.UserId));
        }

        // Authentication

        protected virtual void OnAuthenticated(string name)
        {
            // An empty name returns without raising onAuthenticated at all, so listeners see
            // neither true nor false for that call.
            if (string.IsNullOrEmpty(name))
            {
                ShadowDebug.LogWarning("Service_GameSparks::OnAuthenticated isAuthenticated:false userID:empty");
                return;
            }

            ShadowDebug.Log("Service_GameSparks::OnAuthenticated userID:" + name);

            ShadowDebug.Log("Service_GameSparks::AccountDetailsRequest");

            // Authentication is not reported until account details arrive. The cached ID, name and
            // external IDs are filled first, so onAuthenticated listeners can read them at once.
            // An error reply reports false and leaves the cached fields as they were.
            new AccountDetailsRequest()
            .Send((response) =>
            {
                ShadowDebug.Log("Service_GameSparks::AccountDetailsRequest::Response JSONString:" + response.JSONString);
                if (!response.HasErrors)
                {
                    _userID = response.UserId;
                    _userName = response.DisplayName;
                    _FBID = response.ExternalIds.GetString("FB");
                    _GCID = response.ExternalIds.GetString("GC");
                    _GYID = response.ExternalIds.GetString("GY");
                    _KOID = response.ExternalIds.GetString("KO");
                    _STID = response.ExternalIds.GetString("ST");
                    _AMID = response.ExternalIds.GetString("AM");

                    // isAuthenticated has to be set before the four requests below. Each of them
                    // returns early unless it is true, so reordering would turn them into
                    // warnings.
                    isAuthenticated = true;
                    onAuthenticated(isAuthenticated);

                    // The four requests are sent one after another without waiting for replies.
                    // Each handler replaces only its own data.
                    PropertiesGetList();
                    FriendsGetList();
                    ChallengesGetList();
                    MessagesGetList();
                }
                else
                {
                    onAuthenticated(false);
                }
            });
        }

        // Listen Friend Messages

        protected virtual void FriendMessageListener (FriendMessage message)
        {
            // Friend and script pushes become messages only. One whose messageId is already in
            // _messages is ignored by NewMessage.
            ShadowDebug.Log("Service_GameSparks::FriendMessageListener JSONString:" + message.JSONString);
            NewMessage(message.BaseData);
        }

        protected virtual void ScriptMessageListener (ScriptMessage message)
        {
            ShadowDebug.Log("Service_GameSparks::ScriptMessageListener JSONString:" + message.JSONString);
            NewMessage(message.BaseData);
        }

        /// <summary>
        /// Leaderboard and team notifications are stored as messages. NewMessage pulls the
        /// leaderboard, value and rank fields out for each kind.
        /// </summary>
        protected virtual void NewHighScoreMessageListener(NewHighScoreMessage message)
        {
            ShadowDebug.Log("Service_GameSparks::NewHighScoreMessageListener JSONString:" + message.JSONString);
            NewMessage(message.BaseData);
        }

        protected virtual void GlobalRankChangedMessageListener(GlobalRankChangedMessage message)
        {
            ShadowDebug.Log("Service_GameSparks::GlobalRankChangedMessageListener JSONString:" + message.JSONString);
            NewMessage(message.BaseData);
        }

        protected virtual void SocialRankChangedMessageListener(SocialRankChangedMessage message)
        {
            ShadowDebug.Log("Service_GameSparks::SocialRankChangedMessageListener JSONString:" + message.JSONString);
            NewMessage(message.BaseData);
        }

        protected virtual void NewTeamScoreMessageListener(NewTeamScoreMessage message)
        {
            ShadowDebug.Log("Service_GameSparks::NewTeamScoreMessageListener JSONString:" + message.JSONString);
            NewMessage(message.BaseData);
        }

        protected virtual void TeamRankChangedMessageListener(TeamRankChangedMessage message)
        {
            ShadowDebug.Log("Service_GameSparks::TeamRankChangedMessageListener JSONString:" + message.JSONString);
            NewMessage(message.BaseData);
        }

        protected virtual void MatchFoundMessageListener(MatchFoundMessage message)
        {
            // Matchmaking pushes keep only the match short code beyond the parsed JSON.
            ShadowDebug.Log("Service_GameSparks::MatchFoundMessageListener JSONString:" + message.JSONString);
            NewMessage(message.BaseData);
        }

        protected virtual void MatchNotFoundMessageListener(MatchNotFoundMessage message)
        {
            ShadowDebug.Log("Service_GameSparks::MatchNotFoundMessageListener JSONString:" + message.JSONString);
            NewMessage(message.BaseData);
        }

        protected virtual void MatchUpdatedMessageListener(MatchUpdatedMessage message)
        {
            ShadowDebug.Log("Service_GameSparks::MatchUpdatedMessageListener JSONString:" + message.JSONString);
            NewMessage(message.BaseData);
        }

        // Listen Challenge Messages

        protected virtual void AchievementEarnedMessageListener(AchievementEarnedMessage message)
        {
            // Achievement pushes become messages parsed from raw JSON; no challenge state changes.
            ShadowDebug.Log("Service_GameSparks::AchievementEarnedMessageListener JSONString:" + message.JSONString);
            NewMessage(message.BaseData);
        }

        protected virtual void ChallengeIssuedMessageListener(ChallengeIssuedMessage message)
        {
            ShadowDebug.Log("Service_GameSparks::ChallengeIssuedMessageListener JSONString:" + message.JSONString);
            // The message is recorded before the challenge is added, so onReceivedMessage runs
            // before onReceivedChallenge for the same push.
            NewMessage(message.BaseData);
            NewChallenge(message.Challenge.BaseData);
        }

        protected virtual void ChallengeStartedMessageListener(ChallengeStartedMessage message)
        {
            ShadowDebug.Log("Service_GameSparks::ChallengeStartedMessageListener JSONString:" + message.JSONString);
            NewMessage(message.BaseData);
            NewChallenge(message.Challenge.BaseData);
        }

        protected virtual void ChallengeChangedMessageListener(ChallengeChangedMessage message)
        {
            ShadowDebug.Log("Service_GameSparks::ChallengeChangedMessageListener JSONString:" + message.JSONString);
            NewMessage(message.BaseData);
            // A changed challenge is updated in place. One not yet in _challenges is ignored
            // rather than added.
            SetChallenge(message.Challenge.BaseData);
        }

        protected virtual void ChallengeWithdrawnMessageListener(ChallengeWithdrawnMessage message)
        {
            ShadowDebug.Log("Service_GameSparks::ChallengeWithdrawnMessageListener JSONString:" + message.JSONString);
            NewMessage(message.BaseData);
            // Records the push and then removes the challenge. If the challenge was unknown, only
            // the message is kept.
            DelChallenge(message.Challenge.BaseData);
        }

        protected virtual void ChallengeExpiredMessageListener(ChallengeExpiredMessage message)
        {
            ShadowDebug.Log("Service_GameSparks::ChallengeExpiredMessageListener JSONString:" + message.JSONString);
            // Expiry only removes the challenge; no message entry is created for it.
            DelChallenge(message.Challenge.BaseData);
        }

        protected virtual void ChallengeAcceptedMessageListener(ChallengeAcceptedMessage message)
        {
            ShadowDebug.Log("Service_GameSparks::ChallengeAcceptedMessageListener JSONString:" + message.JSONString);
            // The challenge stays in _challenges here; only a message is recorded.
            NewMessage(message.BaseData);
        }

        protected virtual void ChallengeDeclinedMessageListener(ChallengeDeclinedMessage message)
        {
            ShadowDebug.Log("Service_GameSparks::ChallengeDeclinedMessageListener JSONString:" + message.JSONString);
            NewMessage(message.BaseData);
            // Declined, won, lost and drawn all follow the same pattern: record the message first,
            // then remove the challenge, so onRemove runs after onReceivedMessage.
            DelChallenge(message.Challenge.BaseData);
        }

        protected virtual void ChallengeWonMessageListener(ChallengeWonMessage message)
        {
            ShadowDebug.Log("Service_GameSparks::ChallengeWonMessageListener JSONString:" + message.JSONString);
            NewMessage(message.BaseData);
            DelChallenge(message.Challenge.BaseData);
        }

        protected virtual void ChallengeLostMessageListener(ChallengeLostMessage message)
        {
            ShadowDebug.Log("Service_GameSparks::ChallengeLostMessageListener JSONString:" + message.JSONString);
            NewMessage(message.BaseData);
            DelChallenge(message.Challenge.BaseData);
        }

        protected virtual void ChallengeDrawnMessageListener(ChallengeDrawnMessage message)
        {
            ShadowDebug.Log("Service_GameSparks::ChallengeDrawnMessageListener JSONString:" + message.JSONString);
            NewMessage(message.BaseData);
            DelChallenge(message.Challenge.BaseData);
        }

        // Friends

        public class LeaderboardData
        {
            public string userID;
            public string userName;
            public string when;
            public string city;
            public string country;
            public string FBID;
        }

        public enum Prefs
        {
            AuthDone = 0,
        }

        protected void SetFriend(GSData data)
        {
            // Looks a friend up by the "id" field and only raises its onChange. No field of the
            // friend is taken from data, and an unknown ID does nothing.
            ModelItem_GameSparksFriend friend = null;
            _friends.TryGetValue(data.GetString("id"), out friend);

            if (friend == null)
            {
                return;
            }

            if (friend.onChange != null)
            {
                friend.onChange();
            }
        }

        protected void NewFriend(GSData data, bool silent = false)
        {
            // Adds a friend from raw GSData unless its "id" is already present. The silent flag
            // suppresses onReceivedFriend and onChangedFriendList, so FriendsGetList can add many
            // friends and raise the list events once.
            ModelItem_GameSparksFriend friend = null;
            _friends.TryGetValue(data.GetString("id"), out friend);

            if (friend != null)
            {
                return;
            }

            friend = new ModelItem_GameSparksFriend();
            friend.playerID = data.GetString("id");
            friend.playerName = data.GetString("displayName");

            // The externalIds object is fetched once per key, and only the "FB", "GC", "GY" and
            // "KO" entries are copied onto the friend.
            friend.FBID = (data.GetGSData("externalIds").GetString("FB"));
            friend.GCID = (data.GetGSData("externalIds").GetString("GC"));
            friend.GYID = (data.GetGSData("externalIds").GetString("GY"));
            friend.KOID = (data.GetGSData("externalIds").GetString("KO"));

            if (friend == null)
            {
                return;
            }

            // The dictionary key is playerID, which is the same "id" value used for the duplicate
            // check above.
            _friends.Add(friend.playerID, friend);

            if (!silent && this.onReceivedFriend != null)
            {
                this.onReceivedFriend(friend);
            }

            if (!silent && this.onChangedFriendList != null)
            {
                this.onChangedFriendList();
            }
        }

        // Challenges

        protected void DelChallenge(GSData data)
        {
            // An unknown challengeId returns before any callback. Otherwise the order is onRemove,
            // then removal from the dictionary, then onChangedChallengeList.
            ModelItem_Challenge challenge = null;
            _challenges.TryGetValue(data.GetString("challengeId"), out challenge);

            if (challenge == null)
            {
                return;
            }

            if (challenge.onRemove != null)
            {
                challenge.onRemove();
            }

            _challenges.Remove(challenge.challengeID);

            if (this.onChangedChallengeList != null)
            {
                this.onChangedChallengeList();
            }
        }

        protected void SetChallenge(GSData data)
        {
            ModelItem_Challenge challenge = null;
            _challenges.TryGetValue(data.GetString("challengeId"), out challenge);

            if (challenge == null)
            {
                return;
            }

            // For the two supported short codes, challengerValue and challengedValue are refreshed
            // from scriptData, with -1 for an absent value. For example, scriptData
            // {ChallengerValue: 120} gives 120 and -1. Any other short code keeps the old values
            // but still raises onChange.
            if (data.GetString("shortCode") == "Player_CampaignScore")
            {
                challenge.challengerValue = data.GetGSData("scriptData").GetInt("ChallengerValue") ?? -1;
                challenge.challengedValue = data.GetGSData("scriptData").GetInt("ChallengedValue") ?? -1;

            } else if (data.GetString("shortCode") == "Player_MissionScore") {
           
                challenge.challengerValue = data.GetGSData("scriptData").GetInt("ChallengerValue") ?? -1;
                challenge.challengedValue = data.GetGSData("scriptData").GetInt("ChallengedValue") ?? -1;

            }

            if (challenge.onChange != null)
            {
                challenge.onChange();
            }
        }

        protected void NewChallenge(GSData data, bool silent = false)
        {
            ModelItem_Challenge challenge = null;
            // Deduplicates by the raw challengeId field, but the entry is later stored under the
            // challengeID that ModelItem_Challenge parses from the JSON.
            _challenges.TryGetValue(data.GetString("challengeId"), out challenge);

            if (challenge != null)
            {
                return;
            }

            // Builds a model from the full JSON only for Player_CampaignScore and
            // Player_MissionScore. Any other short code leaves challenge null, so the method
            // returns below without storing or announcing anything.
            if (data.GetString("shortCode") == "Player_CampaignScore")
            {
                ModelItem_Challenge model = new ModelItem_Challenge();
                model.FromJSON(data.JSON);
                challenge = model;

            } else if (data.GetString("shortCode") == "Player_MissionScore") {
                ModelItem_Challenge model = new ModelItem_Challenge();
                model.FromJSON(data.JSON);
                challenge = model;

            }

            if (challenge == null)
            {
                return;
            }

            _challenges.Add(challenge.challengeID, challenge);

            // silent suppresses both per-challenge events, so ChallengesGetList can raise the list
            // events once after a bulk load.
            if (!silent && this.onReceivedChallenge != null)
            {
                this.onReceivedChallenge(challenge);
            }

            if (!silent && this.onChangedChallengeList != null)
            {
                this.onChangedChallengeList();
            }
        }

        // Messages

        protected void NewMessage(GSData data, bool silent = false)
        {
            ModelItem_Message message = null;
            // Deduplicates by the raw messageId, then picks a model class from the "@class" field.
            // The first ten kinds are rebuilt as SDK message objects so typed properties can fill
            // extra fields. The eleven achievement and challenge kinds rely on FromJSON alone.
            _messages.TryGetValue(data.GetString("messageId"), out message);

            if (message != null)
            {
                return;
            }

            if (data.GetString("@class") == ".FriendMessage")
            {
                // For each typed branch, FromJSON fills the shared fields from the rebuilt
                // message's JSON first, and the typed properties are copied on top.
                FriendMessage friendMsg = new FriendMessage(data);

                ModelItem_Message_Friend model = new ModelItem_Message_Friend();
                model.FromJSON(friendMsg.JSONString);
                model.senderID = friendMsg.FromId;
                model.senderName = friendMsg.Who;
                model.message = friendMsg.Message;

                message = model;
            }
            else
            if (data.GetString("@class") == ".ScriptMessage")
            {
                ScriptMessage scriptMsg = new ScriptMessage(data);

                ModelItem_Message_Script model = new ModelItem_Message_Script();
                model.FromJSON(scriptMsg.JSONString);
                model.extCode = scriptMsg.ExtCode;

                message = model;
            }
            else
            if (data.GetString("@class") == ".NewHighScoreMessage")
            {
                NewHighScoreMessage newHighScoreMsg = new NewHighScoreMessage(data);

                ModelItem_Message_NewHighScore model = new ModelItem_Message_NewHighScore();
                model.FromJSON(newHighScoreMsg.JSONString);
                model.leaderboardName = newHighScoreMsg.LeaderboardName;
                model.leaderboardShortCode = newHighScoreMsg.LeaderboardShortCode;
                model.youUserID = newHighScoreMsg.LeaderboardData.UserId;
                model.youUserName = newHighScoreMsg.LeaderboardData.UserName;
                // Missing numeric values become -1 throughout these branches. Here youRank comes
                // from RankDetails.SocialTo rather than from LeaderboardData.Rank.
                model.youValue = newHighScoreMsg.LeaderboardData.GetNumberValue("Value") ?? -1;
                model.youRank = newHighScoreMsg.RankDetails.SocialTo ?? -1;
                // The short name is derived by ShadowTools.PlayerFullNameToShortName from the user
                // name just copied, so this line has to stay after youUserName is set.
                model.youUserShortName = ShadowTools.PlayerFullNameToShortName(model.youUserName);

                message = model;
            }
            else
            if (data.GetString("@class") == ".SocialRankChangedMessage")
            {
                SocialRankChangedMessage socialRankChangedMsg = new SocialRankChangedMessage(data);

                ModelItem_Message_SocialRankChanged model = new ModelItem_Message_SocialRankChanged();
                model.FromJSON(socialRankChangedMsg.JSONString);
                model.leaderboardName = socialRankChangedMsg.LeaderboardName;
                model.leaderboardShortCode = socialRankChangedMsg.LeaderboardShortCode;
                // Both the current player (You) and the other entry (Them) are copied, each with
                // value and rank falling back to -1.
                model.youValue = socialRankChangedMsg.You.GetNumberValue("Value") ?? -1;
                model.youRank = socialRankChangedMsg.You.Rank ?? -1;
                model.themValue = socialRankChangedMsg.Them.GetNumberValue("Value") ?? -1;
                model.themRank = socialRankChangedMsg.Them.Rank ?? -1;

                model.youUserID = socialRankChangedMsg.You.UserId;
                model.youUserName = socialRankChangedMsg.You.UserName;
                model.themUserID = socialRankChangedMsg.Them.UserId;
                model.themUserName = socialRankChangedMsg.Them.UserName;

                model.youUserShortName = ShadowTools.PlayerFullNameToShortName(model.youUserName);
                model.themUserShortName = ShadowTools.PlayerFullNameToShortName(model.themUserName);

                message = model;
            }
            else
            if (data.GetString("@class") == ".GlobalRankChangedMessage")
            {
                GlobalRankChangedMessage globalRankChangedMsg = new GlobalRankChangedMessage(data);

                ModelItem_Message_GlobalRankChanged model = new ModelItem_Message_GlobalRankChanged();
                model.FromJSON(globalRankChangedMsg.JSONString);
                model.leaderboardName = globalRankChangedMsg.LeaderboardName;
                model.leaderboardShortCode = globalRankChangedMsg.LeaderboardShortCode;
                model.youUserID = globalRankChangedMsg.You.UserId;
                model.youUserName = globalRankChangedMsg.You.UserName;
                model.youValue = globalRankChangedMsg.You.GetNumberValue("Value") ?? -1;
                model.youRank = globalRankChangedMsg.You.Rank ?? -1;
                model.themUserID = globalRankChangedMsg.Them.UserId;
                model.themUserName = globalRankChangedMsg.Them.UserName;
                model.themValue = globalRankChangedMsg.Them.GetNumberValue("Value") ?? -1;
                model.themRank = globalRankChangedMsg.Them.Rank ?? -1;

                model.youUserShortName = ShadowTools.PlayerFullNameToShortName(model.youUserName);
                model.themUserShortName = ShadowTools.PlayerFullNameToShortName(model.themUserName);

                message = model;
            }
            else
            if (data.GetString("@class") == ".NewTeamScoreMessage")
            {
                NewTeamScoreMessage newTeamScoreMsg = new NewTeamScoreMessage(data);

                ModelItem_Message_NewTeamScore model = new ModelItem_Message_NewTeamScore();
                model.FromJSON(newTeamScoreMsg.JSONString);
                model.leaderboardName = newTeamScoreMsg.LeaderboardName;
                model.leaderboardShortCode = newTeamScoreMsg.LeaderboardShortCode;
                // For team messages, the LeaderboardData user ID and user name are stored as the
                // team ID and team name.
                model.youTeamID = newTeamScoreMsg.LeaderboardData.UserId;
                model.youTeamName = newTeamScoreMsg.LeaderboardData.UserName;
                model.youValue = newTeamScoreMsg.LeaderboardData.GetNumberValue("Value") ?? -1;
                model.youRank = newTeamScoreMsg.LeaderboardData.Rank ?? -1;

                message = model;
            }
            else
            if (data.GetString("@class") == ".TeamRankChangedMessage")
            {
                TeamRankChangedMessage teamRankChangedMsg = new TeamRankChangedMessage(data);

                ModelItem_Message_TeamRankChanged model = new ModelItem_Message_TeamRankChanged();
                model.FromJSON(teamRankChangedMsg.JSONString);
                model.leaderboardName = teamRankChangedMsg.LeaderboardName;
                model.leaderboardShortCode = teamRankChangedMsg.LeaderboardShortCode;
                model.youTeamID = teamRankChangedMsg.You.UserId;
                model.youTeamName = teamRankChangedMsg.You.UserName;
                model.youValue = teamRankChangedMsg.You.GetNumberValue("Value") ?? -1;
                model.youRank = teamRankChangedMsg.You.Rank ?? -1;
                model.themTeamID = teamRankChangedMsg.Them.UserId;
                model.themTeamName = teamRankChangedMsg.Them.UserName;
                model.themValue = teamRankChangedMsg.Them.GetNumberValue("Value") ?? -1;
                model.themRank = teamRankChangedMsg.Them.Rank ?? -1;

                message = model;
            }
            else
            if (data.GetString("@class") == ".MatchFoundMessage")
            {
                MatchFoundMessage msg = new MatchFoundMessage(data);

                ModelItem_Message_MatchFound model = new ModelItem_Message_MatchFound();
                model.FromJSON(msg.JSONString);
                model.matchShortCode = msg.MatchShortCode;

                message = model;
            }
            else
            if (data.GetString("@class") == ".MatchNotFoundMessage")
            {
                MatchNotFoundMessage msg = new MatchNotFoundMessage(data);

                ModelItem_Message_MatchNotFound model = new ModelItem_Message_MatchNotFound();
                model.FromJSON(msg.JSONString);
                model.matchShortCode = msg.MatchShortCode;

                message = model;
            }
            else
            if (data.GetString("@class") == ".MatchUpdatedMessage")
            {
                MatchUpdatedMessage msg = new MatchUpdatedMessage(data);

                ModelItem_Message_MatchUpdated model = new ModelItem_Message_MatchUpdated();
                model.FromJSON(msg.JSONString);
                model.matchShortCode = msg.MatchShortCode;

                message = model;
            }
            else
            if (data.GetString("@class") == ".AchievementEarnedMessage")
            {
                // Achievement and challenge messages have no typed conversion; the model parses
                // what it needs from the raw JSON.
                ModelItem_Message_AchievementEarned model = new ModelItem_Message_AchievementEarned();
                model.FromJSON(data.JSON);

                message = model;
            }
            else
            if (data.GetString("@class") == ".ChallengeIssuedMessage")
            {
                ModelItem_Message_ChallengeIssued model = new ModelItem_Message_ChallengeIssued();
                model.FromJSON(data.JSON);

                message = model;

            }
            else
            if (data.GetString("@class") == ".ChallengeStartedMessage")
            {
                ModelItem_Message_ChallengeStarted model = new ModelItem_Message_ChallengeStarted();
                model.FromJSON(data.JSON);

                message = model;

            }
            else
            if (data.GetString("@class") == ".ChallengeChangedMessage")
            {
                ModelItem_Message_ChallengeChanged model = new ModelItem_Message_ChallengeChanged();
                model.FromJSON(data.JSON);

                message = model;

            }
            else
            if (data.GetString("@class") == ".ChallengeExpiredMessage")
            {
                ModelItem_Message_ChallengeExpired model = new ModelItem_Message_ChallengeExpired();
                model.FromJSON(data.JSON);

                message = model;

            }
            else
            if (data.GetString("@class") == ".ChallengeAcceptedMessage")
            {
                ModelItem_Message_ChallengeAccepted model = new ModelItem_Message_ChallengeAccepted();
                model.FromJSON(data.JSON);

                message = model;

            }
            else
            if (data.GetString("@class") == ".ChallengeDeclinedMessage")
            {
                ModelItem_Message_ChallengeDeclined model = new ModelItem_Message_ChallengeDeclined();
                model.FromJSON(data.JSON);

                message = model;

            }
            else
            if (data.GetString("@class") == ".ChallengeWonMessage")
            {
                ModelItem_Message_ChallengeWon model = new ModelItem_Message_ChallengeWon();
                model.FromJSON(data.JSON);

                message = model;

            }
            else
            if (data.GetString("@class") == ".ChallengeLostMessage")
            {
                ModelItem_Message_ChallengeLost model = new ModelItem_Message_ChallengeLost();
                model.FromJSON(data.JSON);

                message = model;

            }
            else
            if (data.GetString("@class") == ".ChallengeDrawnMessage")
            {
                ModelItem_Message_ChallengeDrawn model = new ModelItem_Message_ChallengeDrawn();
                model.FromJSON(data.JSON);

                message = model;

            }
            else
            if (data.GetString("@class") == ".ChallengeWithdrawnMessage")
            {
                ModelItem_Message_ChallengeWithdrawn model = new ModelItem_Message_ChallengeWithdrawn();
                model.FromJSON(data.JSON);

                message = model;

            }

            // Any @class not matched above ends here without storing anything or raising events.
            if (message == null)
            {
                return;
            }

            // Stored under the model's messageID, the same key MessagesDismissAndRemove uses to
            // find and remove it.
            _messages.Add(message.messageID, message);

            // silent suppresses both per-message events during list reloads; the push listeners
            // call with silent false.
            if (!silent && this.onReceivedMessage != null)
            {
                this.onReceivedMessage(message);
            }

            if (!silent && this.onChangedMessageList != null)
            {
                this.onChangedMessageList();
            }

        }

        // Multiplayer

        public override void FindPlayers()
        {
            // The match short code follows battleType through GetMatchName, and playerSkill is
            // sent as the skill. Only error replies are handled, by logging the error JSON.
            string match = GetMatchName(this.battleType);

            ShadowDebug.Log(string.Format("GSM| Attempting {0} Matchmaking...", match));

            MatchmakingRequest request = new MatchmakingRequest()
                .SetMatchShortCode(match)
                .SetSkill(playerSkill);

            request.Send((MatchmakingResponse response) =>
            {
                if (response.HasErrors == true)
                {
                    ShadowDebug.LogError("GSM| MatchMaking Error \n" + response.Errors.JSON);
                }
            });
        }

        public override void CancelFindPlayers()
        {
            // Sends the same short code with the action "cancel". battleType must still hold the
            // value used by FindPlayers, or the cancel names a different match.
            string match = GetMatchName(this.battleType);

            ShadowDebug.Log(string.Format("GSM| Cancel {0} Matchmaking...", match));

            MatchmakingRequest request = new MatchmakingRequest()
                .SetAction("cancel")
                .SetMatchShortCode(match);

            request.Send((MatchmakingResponse response) =>
            {
                if (response.HasErrors == true)
                {
                    ShadowDebug.LogError("GSM| MatchMaking Error \n" + response.Errors.JSON);
                }
            });
        }

        // Real time session

        public override void StartNewRTSession(RTSessionInfo info)
        {
            ShadowDebug.Log("GSM| Creating New RT Session Instance...");

            // The session info is stored before Configure and Connect run, and the RTSession
            // reference is taken from the GameSparksRTUnity.Instance singleton.
            this._sessionInfo = info;
            this.RTSession = GameSparksRTUnity.Instance;

            // Port, host and access token are packed into a FindMatchResponse because Configure
            // takes that response type. The four callbacks passed with it handle player connect,
            // player disconnect, readiness and incoming packets.
            GSRequestData responseData = new GSRequestData().AddNumber("port", info.PortID)
                .AddString("host", info.HostURL)
                .AddString("accessToken", info.AccessToken);

            FindMatchResponse response = new FindMatchResponse(responseData);
            this.RTSession.Configure(response, onPlayerConnectedToGame, onPlayerDisconnected, onRTReady, onRecievedPacket);
            // Connect is called only after Configure has received the endpoint and the callbacks.
            this.RTSession.Connect();   
        }

        public override int GetPlayerIndex()
        {
            // Returns the current user's 1-based position in the session player list. With players
            // [A, B, C] and the user as B, the loop breaks with uIndex 2. If the user is absent,
            // uIndex ends at Count + 1, which is 4 for that list. uPeer is only written to the log
            // line.
            int uIndex = 1;
            int uPeer = -1;

            foreach (RTSessionInfo.RTPlayer profile in this.SessionInfo.PlayerList)
            {
                if (GS.GSPlatform.UserId == profile.Id)
                {
                    uPeer = profile.PeerID;
                    break;
                }
                uIndex++;
            }

            ShadowDebug.Log("for player " + GS.GSPlatform.UserId + " index -> " + uIndex + " peer -> " + uPeer);
            return uIndex;
        }

        public override RTSessionInfo.RTPlayer GetCurrentPlayer()
        {
            // Linear search that compares GS.GSPlatform.UserId with each player's Id. Returns null
            // when no entry matches.
            for (int i = 0; i < this.SessionInfo.PlayerList.Count; i++)
            {
                RTSessionInfo.RTPlayer player = this.SessionInfo.PlayerList[i];
                if (GS.GSPlatform.UserId == player.Id)
                {
                    return player;
                }
            }

            return null;
        }

        public override bool IsAllPlayersReady()
        {
            // True only when no player is offline, so an empty player list counts as all ready.
            for (int i = 0; i < this.SessionInfo.PlayerList.Count; i++)
            {
                var player = this.SessionInfo.PlayerList[i];
                if (!player.IsOnline)
                {
                    return false;
                }
            }

            return true;
        }

        private string GetMatchName(MultiplayerBattleType type)
        {
            // OneVsOne maps to "BattleTwoPlayers" and OneVsTwo to "BattleThreePlayers". Every
            // other battle type, including any added later, falls to "BattleFourPlayers".
            switch (type)
            {
                case MultiplayerBattleType.OneVsOne: return "BattleTwoPlayers";
                case MultiplayerBattleType.OneVsTwo: return "BattleThreePlayers";
                default: return "BattleFourPlayers";
            }
        }

    }
}
