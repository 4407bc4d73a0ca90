using GooglePlayGames;
using UnityEngine;

namespace LorvoTix.Shadow
{
    /// <summary>
    /// Google Play Games sign-in, achievements and leaderboards through the Play Games plugin. The
    /// first Authenticate after Initialize is the silent sign-in at launch; every later call is the
    /// player's own and shows the sign-in dialog.
    /// </summary>
    public class Service_GooglePlayGames : IService_GooglePlayGames
    {
        /// <summary>
        /// Set once the player has signed in on this device; isLogged reads it.
        /// </summary>
        private static string PLAYER_PREF_LOGGED_KEY = "googleplaygames.logged";

        private bool _isAuthenticationProcess;

        /// <summary>
        /// True until the first Authenticate after Initialize, which is then made silently.
        /// </summary>
        private bool _isFirstAuthentication = true;

        public Service_GooglePlayGames()
        {
        }

        public override void Initialize()
        {
            if (isInitialized)
            {
                ShadowDebug.LogWarning("Service_GooglePlayGames::Initialize isInitialized:" + isInitialized.ToString());
                return;
            }

            PlayGamesPlatform.Activate();

            isInitialized = true;
            isLogged = PlayerPrefs.GetInt(PLAYER_PREF_LOGGED_KEY, 0) == 1;
            isAuthenticated = PlayGamesPlatform.Instance.IsAuthenticated();

            ShadowDebug.Log("Service_GooglePlayGames::Initialize isLogged:" + isLogged.ToString());

            onInitialized(true, isLogged);
        }

        public override void Authenticate()
        {
            if (!isInitialized || isAuthenticated || _isAuthenticationProcess)
            {
                ShadowDebug.LogWarning("Service_GooglePlayGames::Authenticate isInitialized:" + isInitialized.ToString() + " isAuthenticated:" +
                    isAuthenticated.ToString() + " isAuthenticationProcess:" + _isAuthenticationProcess.ToString());
                return;
            }

            // The launch sign-in must not show a dialog; a player who never signed in just stays
            // signed out until they press a Google Play Games button.
            bool silent = _isFirstAuthentication;
            _isFirstAuthentication = false;
            _isAuthenticationProcess = true;

            PlayGamesPlatform.Instance.Authenticate(OnAuthenticated, silent);

            ShadowDebug.Log("Service_GooglePlayGames::Authenticate silent:" + silent.ToString());
        }

        public override void ReportProgress(string achievementID, double progress)
        {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GooglePlayGames::ReportProgress isAuthenticated:false");
                return;
            }

            PlayGamesPlatform.Instance.ReportProgress(achievementID, progress, delegate (bool result)
            {
                ShadowDebug.Log("Service_GooglePlayGames::ReportProgress " + achievementID + " " + progress.ToString() + " result:" + result.ToString());
            });
        }

        public override void ReportScore(string leaderboardID, long score)
        {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GooglePlayGames::ReportScore isAuthenticated:false");
                return;
            }

            PlayGamesPlatform.Instance.ReportScore(score, leaderboardID, delegate (bool result)
            {
                ShadowDebug.Log("Service_GooglePlayGames::ReportScore " + leaderboardID + " " + score.ToString() + " result:" + result.ToString());
            });
        }

        public override void ShowAchievementsUI()
        {
            if (!isAuthenticated)
            {
                ShadowDebug.LogWarning("Service_GooglePlayGames::ShowAchievementsUI isAuthenticated:false");
                return;
            }

            PlayGamesPlatform.Instance.ShowAchievementsUI();

            ShadowDebug.Log("Service_GooglePlayGames::ShowAchievementsUI");
        }

        private void OnAuthenticated(bool result)
        {
            _isAuthenticationProcess = false;
            isAuthenticated = result;

            if (result)
            {
                // Remembered so the next launch knows the player has a Google Play Games account
                // here and does not offer to connect one.
                isLogged = true;
                PlayerPrefs.SetInt(PLAYER_PREF_LOGGED_KEY, 1);
                PlayerPrefs.Save();
            }

            ShadowDebug.Log("Service_GooglePlayGames::OnAuthenticated result:" + result.ToString() + " userID:" + PlayGamesPlatform.Instance.GetUserId());

            onAuthenticated(result);
        }
    }
}
