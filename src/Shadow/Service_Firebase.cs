/*
 * Connects the game to Firebase. Initialize checks the SDK's dependencies asynchronously; when
 * they are available, it hooks dynamic-link and push-message handlers, subscribes to a topic and
 * asks for notification permission before reporting through onInitialized. Incoming messages,
 * dynamic links and registration tokens are passed on through the onReceivedMessage,
 * onReceivedDynamicLink and onReceivedToken callbacks, and the latest token is cached for the
 * Token property. The LogEvent overloads forward straight to Firebase Analytics. Link building
 * assembles a long dynamic-link URL from fixed values, and the short-link methods send that URL to
 * Firebase for shortening and log the outcome.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Firebase;
using Firebase.Analytics;
using Firebase.Messaging;
using Firebase.DynamicLinks;

namespace LorvoTix.Shadow
{
    public class Service_Firebase : IService_Firebase
    {
        /// <summary>
        /// PlayerPrefs key under which Initialize stores the generated device ID.
        /// </summary>
        private static string PLAYER_PREF_DEVICEID_KEY = "firebase.deviceid";

        /// <summary>
        /// Starts as unavailable and is overwritten by the result of the dependency check.
        /// </summary>
        private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
        /// <summary>
        /// Empty until the first OnReceivedToken; Token returns this cached value.
        /// </summary>
        private string _token = string.Empty;

        public Service_Firebase()
        {
        }

        public override string UserName
        {
            get
            {
                return "undefine";
            }
        }

        public override string UserID
        {
            get
            {
                return "undefine";
            }
        }

        public override Texture2D UserImage
        {
            get
            {
                return null;
            }
        }

        public override string Token
        {
            get
            {
                return _token;
            }
        }

        public override void Initialize()
        {
            // Ignores calls made while the check runs or after success. After a failed check both
            // flags are false again, so Initialize may be retried.
            if (IsInitialized || IsInitializationProcess)
            {
                ShadowDebug.LogWarning("Service_Firebase::Initialize IsInitialized:" + IsInitialized.ToString() + " IsInitializationProcess:" + IsInitializationProcess.ToString());
                return;
            }

            ShadowDebug.Log("Service_Firebase::Initialize");
            IsInitializationProcess = true;

            // GetString returns an empty string for a missing key, so the first launch creates a
            // GUID and saves it immediately, and later launches read that same value.
            string deviceID = PlayerPrefs.GetString(PLAYER_PREF_DEVICEID_KEY);
            if (deviceID.Equals(string.Empty))
            {
                deviceID = Guid.NewGuid().ToString();
                PlayerPrefs.SetString(PLAYER_PREF_DEVICEID_KEY, deviceID);
                PlayerPrefs.Save();
            }

            // The continuation runs when the dependency check finishes, after Initialize has
            // already returned. The handlers, flags and onInitialized are all set from inside it,
            // and reading Result rethrows if the check task itself faulted.
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(taskCheckAndFixDependenciesAsync =>
            {
                dependencyStatus = taskCheckAndFixDependenciesAsync.Result;
                if (dependencyStatus == DependencyStatus.Available)
                {
                    // Assigns method to run when dynamic link is received.
                    DynamicLinks.DynamicLinkReceived += OnReceivedDynamicLink;


                    // Automatic token registration is turned off before the token handler is
                    // attached, and on again once it listens.
                    FirebaseMessaging.TokenRegistrationOnInitEnabled = false;
                    // Handler that will be called when a message is received.
                    FirebaseMessaging.MessageReceived += OnReceivedMessage;
                    // Handler that will be called whenever a new token is generated.
                    FirebaseMessaging.TokenReceived += OnReceivedToken;
                    FirebaseMessaging.TokenRegistrationOnInitEnabled = true;

                    // The topic subscription and permission request are started without waiting
                    // and their results are not checked, so IsInitialized is set before either
                    // completes.
                    FirebaseMessaging.SubscribeAsync("Common").ContinueWith(taskSubscribeAsync =>
                    {
                    });

                    FirebaseMessaging.RequestPermissionAsync().ContinueWith(taskRequestPermissionAsync =>
                    {
                    });

                    IsInitialized = true;
                    IsInitializationProcess = false;
                    // The second argument is always false here because no sign-in takes place.
                    onInitialized(true, false);
                }
                else
                {
                    IsInitializationProcess = false;
                    onInitialized(false, false);
                    ShadowDebug.LogWarning(System.String.Format("Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                }
            });
        }

        /// <summary>
        /// Does nothing and raises no callback, so onAuthenticated never fires from this class.
        /// </summary>
        public override void Authenticate()
        {

        }

        private void OnReceivedMessage(object sender, MessageReceivedEventArgs e)
        {
            // Notification fields are logged only when the message carried a notification part.
            if (e.Message.Notification != null)
            {
                ShadowDebug.Log("title: " + e.Message.Notification.Title);
                ShadowDebug.Log("body: " + e.Message.Notification.Body);
                ShadowDebug.Log("titleKey: " + e.Message.Notification.TitleLocalizationKey);
                ShadowDebug.Log("bodyKey: " + e.Message.Notification.BodyLocalizationKey);
            }
            if (e.Message.From.Length > 0)
            {
                ShadowDebug.Log("from: " + e.Message.From);
            }
            if (e.Message.Link != null)
            {
                ShadowDebug.Log("link: " + e.Message.Link.ToString());
            }
            // onReceivedMessage runs only for messages with a non-empty data payload;
            // notification-only messages are just logged.
            if (e.Message.Data.Count > 0)
            {
                ShadowDebug.Log("data:");
                foreach (KeyValuePair<string, string> iter in e.Message.Data)
                {
                    ShadowDebug.Log("  " + iter.Key + ": " + iter.Value);
                }
                onReceivedMessage(e.Message.Data);
            }

            ShadowDebug.Log("Received a new message " + e.Message.RawData);
            // The message is disposed after handling, so it must not be used once this method
            // returns.
            e.Message.Dispose();
        }

        private void OnReceivedDynamicLink(object sender, EventArgs args)
        {
            // The cast uses as, so args of any other type give null and the next line throws.
            var dynamicLinkEventArgs = args as ReceivedDynamicLinkEventArgs;
            onReceivedDynamicLink(dynamicLinkEventArgs.ReceivedDynamicLink.Url.OriginalString);

            ShadowDebug.Log("Received dynamic link " + dynamicLinkEventArgs.ReceivedDynamicLink.Url.OriginalString);
        }

        private void OnReceivedToken(object sender, TokenReceivedEventArgs token)
        {
            // The newest token replaces the cached one before the callback is raised.
            _token = token.Token;
            onReceivedToken(_token);

            ShadowDebug.Log("Received Registration Token");
        }

        public override void LogEvent(string nameEvent)
        {
            // Each overload passes its event name, and its single parameter where there is one, to
            // the FirebaseAnalytics.LogEvent overload for that value type.
            FirebaseAnalytics.LogEvent(nameEvent);
        }

        public override void LogEvent(string nameEvent, string parameterName, int parameterValue)
        {
            FirebaseAnalytics.LogEvent(nameEvent, parameterName, parameterValue);
        }

        public override void LogEvent(string nameEvent, string parameterName, long parameterValue)
        {
            FirebaseAnalytics.LogEvent(nameEvent, parameterName, parameterValue);
        }

        public override void LogEvent(string nameEvent, string parameterName, double parameterValue)
        {
            FirebaseAnalytics.LogEvent(nameEvent, parameterName, parameterValue);
        }

        public override void LogEvent(string nameEvent, string parameterName, string parameterValue)
        {
            FirebaseAnalytics.LogEvent(nameEvent, parameterName, parameterValue);
        }

        public override Uri CreateAndDisplayLongLink()
        {
            string bundleID = "com.example.battletime1";
            string appStoreURL = "https://studio.example/games/battletime1";
            string appLinkURL = "https://studio.example/";
            string downloadLinkURL = appLinkURL;
            string urlDomain = "battletime1.links.example";
            string urlPrefix = "https";

            // The builder starts from the https scheme and the link domain; all link settings
            // travel in the query string built below.
            var uri = new System.UriBuilder(urlPrefix, urlDomain);
            // Values that are URLs or contain spaces go through EscapeDataString, so ':' '/' and
            // spaces become percent codes (a space turns into %20). The bundle ID and fixed
            // version values are appended as they are.
            var query = "link=" + Uri.EscapeDataString(downloadLinkURL);
            query += "&ofl=" + Uri.EscapeDataString(appStoreURL);
            query += "&apn=" + bundleID;
            query += "&amv=1";
            query += "&ibi=" + bundleID;
            query += "&ius=battletime1";
            query += "&ipbi=" + bundleID;
            query += "&imv=1.0.0";
            query += "&st=" + Uri.EscapeDataString("BattleTime1!");
            query += "&sd=" + Uri.EscapeDataString("BattleTime1 is awesome remake!");
            query += "&si=" + Uri.EscapeDataString("https://studio.example/images/games/battletime1/battletime1_icon_big.jpg");
            // Appending to Query adds this text after any existing query; a new builder has none,
            // so the final URL carries exactly this query.
            uri.Query += query;

            return uri.Uri;
        }

        /// <summary>
        /// Describes a link as structured DynamicLinkComponents, with Android and iOS app
        /// parameters, campaign-tracking values and social-preview metadata, and returns it to the
        /// caller.
        /// </summary>
        private DynamicLinkComponents CreateDynamicLinkComponents()
        {
            string bundleID = "com.example.battletime1";
            string urlDomain = "battletime.links.example";
            System.Uri link = new System.Uri("https://battletime1.example/?coins%3D1%26stars%3D2");

            DynamicLinkComponents components = new DynamicLinkComponents(link, urlDomain);

            components.AndroidParameters = new AndroidParameters(bundleID)
            {
                FallbackUrl = new System.Uri("https://studio.example/games/battletime1"),
                MinimumVersion = 0
            };
            components.IOSParameters = new IOSParameters(bundleID)
            {
                IPadBundleId = bundleID,
                FallbackUrl = new System.Uri("https://studio.example/games/battletime1"),
                IPadFallbackUrl = new System.Uri("https://studio.example/games/battletime1"),
                CustomScheme = "battletime1",
                AppStoreId = "YOUR_APP_STORE_ID",
                MinimumVersion = "1.0.0"
            };
            components.GoogleAnalyticsParameters = new GoogleAnalyticsParameters
            {
                Source = "BattleTime_App",
                Medium = "BattleTime_Banner",
                Campaign = "BattleTime1_Invite",
                Term = "studio+battletime",
                Content = "BattleTime1_BannerLink"
            };
            components.SocialMetaTagParameters = new SocialMetaTagParameters
            {
                Title = "BattleTime1!",
                Description = "BattleTime1 is awesome remake!",
                ImageUrl = new System.Uri("https://studio.example/images/games/battletime1/battletime1_icon_big.jpg")
            };

            return components;
        }

        public override void CreateAndDisplayShortLinkAsync()
        {
            // Uses default options. The returned task is discarded, so callers get no link back
            // and only the log shows the result.
            CreateAndDisplayShortLinkAsync(new DynamicLinkOptions());
        }

        public override void CreateAndDisplayUnguessableShortLinkAsync()
        {
            DynamicLinkOptions options = new DynamicLinkOptions();
            // Requests an unguessable path for the short link instead of the default path length.
            options.PathLength = DynamicLinkPathLength.Unguessable;
            CreateAndDisplayShortLinkAsync(options);
        }

        private Task<ShortDynamicLink> CreateAndDisplayShortLinkAsync(DynamicLinkOptions options)
        {
            Uri link = CreateAndDisplayLongLink();
            // The continuation logs cancellation, failure or the generated URL with any warnings.
            // It then returns task.Result, which rethrows for a cancelled or faulted task, so the
            // returned task fails in those cases as well.
            return DynamicLinks.GetShortLinkAsync(link, options).ContinueWith(task =>
            {
                if (task.IsCanceled)
                {
                    ShadowDebug.LogError("Short link creation canceled");
                }
                else if (task.IsFaulted)
                {
                    ShadowDebug.LogError(string.Format("Short link creation failed {0}", task.Exception.ToString()));
                }
                else
                {
                    var result = task.Result;
                    ShadowDebug.LogError(string.Format("Generated short link {0}", result.Url));
                    // Warnings are copied into a list so they can be counted before being logged.
                    List<string> warnings = new List<string>(result.Warnings);
                    if (warnings.Count > 0)
                    {
                        ShadowDebug.LogError("Warnings:");
                        foreach (string warning in warnings)
                        {
                            ShadowDebug.LogError("  " + warning);
                        }
                    }
                }
                return task.Result;
            });
        }
    }
}
