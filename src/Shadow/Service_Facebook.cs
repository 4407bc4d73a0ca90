/*
 * Wraps the Facebook Unity SDK for sign-in, profile data, the friend list and link sharing,
 * tracking progress in the isInitialized, isInitializationProcess, isAuthenticated and
 * isAuthenticationProcess flags. Outcomes are reported through the onInitialized and
 * onAuthenticated callbacks. Initialize must come first: it either reuses an SDK that is already
 * set up or calls FB.Init, and both paths end in OnInitialized. If the SDK already holds a
 * logged-in user, OnInitialized completes sign-in without a dialog; otherwise Authenticate opens
 * the login flow, whose result lands in OnAuthenticated. Each successful sign-in sends three Graph
 * requests that fill the private profile fields once their responses arrive.
 */
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorvoTix.Shadow
{
    public class Service_Facebook : IService_Facebook
    {
        /// <summary>
        /// Filled by GetUserInfo's response. _name backs userName, while userID reads the SDK's
        /// access token instead of _id.
        /// </summary>
        private string _id;
        private string _firstName;
        private string _lastName;
        private string _name;
        private string _email;

        /// <summary>
        /// Set from the third_party_id Graph field by GetTPI; tpi reports "unknown" until that
        /// response arrives.
        /// </summary>
        private string _tpi;
        /// <summary>
        /// Owned here: GetUserPicture destroys the previous texture before storing a new one, so
        /// any reference obtained earlier becomes a destroyed object after the next fetch.
        /// </summary>
        private Texture2D _userImage;

        public Service_Facebook()
        {
        }

        public override string userName
        {
            get
            {
                // Empty until GetUserInfo's response arrives, so this still reads "unknown" right
                // after onAuthenticated(true) fires.
                return string.IsNullOrEmpty(_name) ? "unknown" : _name;
            }
        }

        public override string userID
        {
            get
            {
                // Read from the SDK's current access token rather than the stored profile, so it
                // is available as soon as login succeeds and reads "unknown" whenever the SDK
                // holds no token.
                return AccessToken.CurrentAccessToken != null ? AccessToken.CurrentAccessToken.UserId : "unknown";
            }
        }

        public override Texture2D userImage
        {
            get
            {
                return _userImage;
            }
        }

        public override string tpi
        {
            get
            {
                return string.IsNullOrEmpty(_tpi) ? "unknown" : _tpi;
            }
        }

        public override string token
        {
            get
            {
                return AccessToken.CurrentAccessToken != null ? AccessToken.CurrentAccessToken.TokenString : "unknown";
            }
        }

        public override void Initialize()
        {
            ShadowDebug.Log("Service_Facebook::Initialize " + FB.IsInitialized.ToString() + " " + FB.IsLoggedIn.ToString() + " " + (AccessToken.CurrentAccessToken != null).ToString());

            // Ignores a second call while FB.Init is pending or after success. After a failed
            // start both flags are false, so calling again retries.
            if (isInitialized || isInitializationProcess)
            {
                ShadowDebug.LogWarning("Service_Facebook::Initialize isInitialized:" + isInitialized.ToString() + " isInitializationProcess:" + isInitializationProcess.ToString());
                return;
            }

            isInitializationProcess = true;

            // When the SDK was already set up, OnInitialized runs synchronously inside this call
            // rather than later from FB.Init's callback.
            if (FB.IsInitialized)
            {
                ShadowDebug.LogWarning("Service_Facebook::Initialize IsInitialized:true");
                OnInitialized();
            }
            else
            {
                ShadowDebug.Log("Service_Facebook::Initialize");
                // OnHideUnity is registered as the SDK's callback for when its own UI hides or
                // reveals the game.
                FB.Init(OnInitialized, OnHideUnity);
            }
        }

        public override void Authenticate()
        {
            // Login needs a finished Initialize. A repeat while a login is pending, or after
            // success, is dropped without calling onAuthenticated.
            if(!isInitialized || isAuthenticated || isAuthenticationProcess)
            {
                ShadowDebug.LogWarning("Service_Facebook::Authenticate isInitialized:" + isInitialized.ToString() + " isAuthenticated:" +
                    isAuthenticated.ToString() + " isAuthenticationProcess:" + isAuthenticationProcess.ToString());
                return;
            }

            isAuthenticationProcess = true;

            var permissions = new List<string>() { "public_profile", "email", "user_friends" };
            // All three read permissions are requested in one login dialog, and the outcome
            // arrives in OnAuthenticated.
            FB.LogInWithReadPermissions(permissions, OnAuthenticated);

            ShadowDebug.Log("Service_Facebook::Authenticate");
        }

        public void LogOut()
        {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_Facebook::LogOut isAuthenticated:false");
                return;
            }

            // Clearing both authentication flags lets Authenticate run again; the cached profile
            // fields and picture are left unchanged.
            FB.LogOut();
            isAuthenticated = false;
            isAuthenticationProcess = false;

            ShadowDebug.Log("Service_GooglePlayGames::SignOut");
        }

        public override void FriendsGetList(Action<Dictionary<string, ModelItem_FacebookFriend>> onSuccessed, Action onFailed)
        {
            // Returns without calling onSuccessed or onFailed, so a caller waiting on either gets
            // no answer when not signed in.
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_Facebook::FriendsGetList isAuthenticated:false");
                return;
            }

            FB.API("/me?fields=friends", HttpMethod.GET, delegate (IGraphResult result)
            {
                // Any texture the SDK attached to this JSON response is destroyed, since only
                // RawResult is used.
                if (result.Texture != null)
                {
                    UnityEngine.Object.Destroy(result.Texture);
                }

                if (!string.IsNullOrEmpty(result.Error))
                {
                    onFailed?.Invoke();
                    ShadowDebug.LogWarning("Service_Facebook::FriendsGetList result.Error:" + result.Error);
                }
                else if (result.Cancelled)
                {
                    onFailed?.Invoke();
                    ShadowDebug.LogWarning("Service_Facebook::FriendsGetList result.Cancelled:true");
                }
                else if (string.IsNullOrEmpty(result.RawResult))
                {
                    onFailed?.Invoke();
                    ShadowDebug.LogWarning("Service_Facebook::FriendsGetList result.RawResult:null");
                }
                else
                {
                    // With no onSuccessed, the response is neither parsed nor reported to
                    // onFailed; it is only logged.
                    if (onSuccessed != null)
                    {
                        // MiniJSON yields dictionaries and lists. The non-generic IDictionary
                        // indexer returns null for a missing key, which is how the check below
                        // detects an absent "friends" object.
                        IDictionary jsonRoot = Facebook.MiniJSON.Json.Deserialize(result.RawResult) as IDictionary;
                        IDictionary jsonFriends = jsonRoot["friends"] as IDictionary;
                        // A response without a "friends" object (user_friends declined) calls
                        // onFailed.
                        if (jsonFriends != null)
                        {
                            // A fresh dictionary keyed by friend ID replaces the previous list.
                            // Data entries {id "1", name "A"} and {id "2", name "B"} give two
                            // entries keyed "1" and "2". A repeated ID makes Add throw, and a
                            // missing "data" list or "id"/"name" entry throws before onSuccessed
                            // runs.
                            _friends = new Dictionary<string, ModelItem_FacebookFriend>();
                            List<object> jsonList = (jsonFriends["data"] as List<object>);

                            for (int i = 0; i < jsonList.Count; i++)
                            {
                                IDictionary jsonItem = jsonList[i] as IDictionary;

                                ModelItem_FacebookFriend facebookFriend = new ModelItem_FacebookFriend();
                                facebookFriend.socialID = jsonItem["id"].ToString();
                                facebookFriend.socialName = jsonItem["name"].ToString();

                                _friends.Add(facebookFriend.socialID, facebookFriend);
                            }

                            onSuccessed(_friends);
                        }
                        else
                        {
                            onFailed?.Invoke();
                        }
                    }

                    ShadowDebug.Log("Service_Facebook::FriendsGetList result.RawResult:" + result.RawResult);
                }
            });
        }

        public override void FriendsInvite()
        {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_Facebook::FriendsInvite isAuthenticated:false");
                return;
            }

            // Header and text come from localization keys and go to FB.ShareLink with the app link
            // and image. No callback is passed, so the share result is not observed.
            string message_header = IServiceLocalization_Local.instance.Get("Message_Header_InviteToGame");
            string message_text = IServiceLocalization_Local.instance.Get("Message_Description_InviteToGame");
            Uri appLinkURI = new Uri("https://battletime.links.example/Tn65");
            Uri imageURI = new Uri("https://studio.example/images/games/battletime1/battletime1_icon_big.jpg");
            FB.ShareLink(appLinkURI, message_header, message_text, imageURI, null);
        }

        private void OnInitialized()
        {
            // Cleared first so that a later Initialize after a failed start is not blocked.
            isInitializationProcess = false;
            bool logged = FB.IsLoggedIn;

            ShadowDebug.Log("Service_Facebook::OnInitialized IsInitialized:" + isInitialized.ToString() + " logged:" + logged.ToString());

            // Follows the SDK's own state, so a failed FB.Init leaves isInitialized false and
            // onInitialized receives false.
            isInitialized = FB.IsInitialized;
            onInitialized(isInitialized, logged);

            if (isInitialized)
            {
                // Records an app activation with the SDK's app events, and only once the SDK
                // reports itself initialized.
                FB.ActivateApp();
                ShadowDebug.Log("Service_Facebook::OnInitialized isInitialized");
            }

            // Without a saved login the caller must call Authenticate; with one, sign-in completes
            // here without a dialog.
            if (!logged)
            {
                return;
            }

            // These three requests answer asynchronously, so onAuthenticated(true) below fires
            // before the profile fields and picture are filled.
            GetUserInfo();
            GetUserPicture();
            GetTPI();

            ShadowDebug.Log("Service_Facebook::OnAuthenticated isAuthenticated:true");

            isAuthenticationProcess = false;
            isAuthenticated = true;
            onAuthenticated(true);
        }

        private void OnAuthenticated(ILoginResult result)
        {
            // Cleared on every outcome so a failed or cancelled login can be retried.
            isAuthenticationProcess = false;

            if (!string.IsNullOrEmpty(result.Error))
            {
                isAuthenticated = false;
                onAuthenticated(false);
                ShadowDebug.LogWarning("Service_Facebook::LogInWithReadPermissions result.Error" + result.Error);
            }
            else if (result.Cancelled)
            {
                isAuthenticated = false;
                onAuthenticated(false);
                ShadowDebug.LogWarning("Service_Facebook::LogInWithReadPermissions result.Cancelled:true");
            }
            else if (string.IsNullOrEmpty(result.RawResult))
            {
                // An empty raw result counts as a failed login, and no warning is logged for it.
                isAuthenticated = false;
                onAuthenticated(false);
            }
            else
            {
                // Same follow-up requests as the silent sign-in path in OnInitialized.
                GetUserInfo();
                GetUserPicture();
                GetTPI();

                isAuthenticated = true;
                onAuthenticated(true);
            }

            ShadowDebug.Log("Service_Facebook::LogInWithReadPermissions result.RawResult:" + result.RawResult);
        }

        private void OnHideUnity(bool isGameShown)
        {
            // In the editor the time scale is left untouched.
            if (Application.isEditor)
            {
                return;
            }

            // Pauses game time while the SDK's UI hides the game and sets it to 1 when the game
            // returns, so any other time scale in use before is not restored.
            if (!isGameShown)
            {
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = 1;
            }

            ShadowDebug.Log("Service_Facebook::OnHideUnity isGameShown:" + isGameShown.ToString());
        }

        private void GetUserInfo()
        {
            // One request fetches all profile fields; only the text fields are read below, and any
            // returned texture is discarded.
            FB.API("/me?fields=id,first_name,last_name,name,email,picture.type(large)", HttpMethod.GET, delegate (IGraphResult result)
            {
                if (result.Texture != null)
                {
                    UnityEngine.Object.Destroy(result.Texture);
                }

                if (!string.IsNullOrEmpty(result.Error))
                {
                    ShadowDebug.LogWarning("Service_Facebook::GetUserData result.Error:" + result.Error);
                }
                else if (result.Cancelled)
                {
                    ShadowDebug.LogWarning("Service_Facebook::GetUserData result.Cancelled:true");
                }
                else if (string.IsNullOrEmpty(result.RawResult))
                {
                    ShadowDebug.LogWarning("Service_Facebook::GetTPI result.RawResult:null");
                }
                else
                {
                    // Each field is read by name into its backing member.
                    ShadowJSON root = new ShadowJSON(result.RawResult);
                    root.GetField(ref _id, "id");
                    root.GetField(ref _name, "name");
                    root.GetField(ref _email, "email");
                    root.GetField(ref _firstName, "first_name");
                    root.GetField(ref _lastName, "last_name");

                    ShadowDebug.Log("Service_Facebook::GetUserData result.RawResult:" + result.RawResult);
                }
            });
        }

        /// <summary>
        /// Defaults to the signed-in user. This endpoint returns image data, so the result's
        /// Texture is kept here instead of being destroyed.
        /// </summary>
        private void GetUserPicture(string socialID = "me")
        {
            FB.API("/" + socialID + "/picture?width=200&height=200", HttpMethod.GET, delegate (IGraphResult result)
            {
                if (!string.IsNullOrEmpty(result.Error))
                {
                    ShadowDebug.LogWarning("Service_Facebook::GetUserPicture result.Error:" + result.Error);
                }
                else if (result.Cancelled)
                {
                    ShadowDebug.LogWarning("Service_Facebook::GetUserPicture result.Cancelled:true");
                }
                else if (result.Texture == null)
                {
                    ShadowDebug.LogWarning("Service_Facebook::GetUserPicture result.Texture:null");
                }
                else
                {
                    if (_userImage != null)
                    {
                        UnityEngine.Object.Destroy(_userImage);
                    }

                    _userImage = result.Texture;
                    // The 200×200 download requested above is passed to TextureScale.Bilinear with
                    // a 128×128 target.
                    TextureScale.Bilinear(_userImage, 128, 128);

                    ShadowDebug.Log("Service_Facebook::GetUserPicture result.RawResult:" + result.RawResult);
                }
            });
        }

        private void GetTPI()
        {
            // The third-party ID is fetched in its own request, separate from the other profile
            // fields.
            FB.API("/me?fields=third_party_id", HttpMethod.GET, delegate (IGraphResult result)
            {
                if (result.Texture != null)
                {
                    UnityEngine.Object.Destroy(result.Texture);
                }

                if (!string.IsNullOrEmpty(result.Error))
                {
                    ShadowDebug.LogWarning("Service_Facebook::GetTPI result.Error:" + result.Error);
                }
                else if (result.Cancelled)
                {
                    ShadowDebug.LogWarning("Service_Facebook::GetTPI result.Cancelled:true");
                }
                else if (string.IsNullOrEmpty(result.RawResult))
                {
                    ShadowDebug.LogWarning("Service_Facebook::GetTPI result.RawResult:null");
                }
                else
                {
                    ShadowJSON root = new ShadowJSON(result.RawResult);
                    root.GetField(ref _tpi, "third_party_id");

                    ShadowDebug.Log("Service_Facebook::GetTPI result.RawResult:" + result.RawResult);
                }
            });
        }
    }
}
