/*
 * Stands in for the Game Center service with inert behavior: the identity properties return fixed
 * placeholder values and no image, and every operation only logs a warning through ShadowDebug
 * without doing any other work. No state is kept, so calls can come in any order and repeated
 * calls behave the same.
 */
using UnityEngine;

namespace LorvoTix.Shadow
{
    public class Service_GameCenterFake : IService_GameCenter
    {
        /// <summary>
        /// Always the same placeholder, so code keyed on the user ID sees a single identity.
        /// </summary>
        public override string userID
        {
            get 
            {
                return "undefine";
            }
        }

        public override string userName
        {
            get 
            {
                return "undefine";
            }
        }

        /// <summary>
        /// Null, so consumers must handle a missing avatar rather than assume a texture exists.
        /// </summary>
        public override Texture2D userImage
        {
            get 
            {
                return null;
            }
        }

        public override void Initialize()
        {
            ShadowDebug.LogWarning("Service_GameCenterFake::Initialize => wasn't called");
        }

        public override void Authenticate()
        {
            ShadowDebug.LogWarning("Service_GameCenterFake::Authenticate => wasn't called");
        }

        /// <summary>
        /// The arguments are ignored, so no progress is recorded.
        /// </summary>
        public override void ReportProgress(string achievementID, double progress)
        {
            ShadowDebug.LogWarning("Service_GameCenterFake::ReportProgress => wasn't called");
        }

        public override void ResetAllAchievements()
        {
            ShadowDebug.LogWarning("Service_GameCenterFake::ResetAllAchievements => wasn't called");
        }

        public override void ReportScore(string leaderboardID, long score)
        {
            ShadowDebug.LogWarning("Service_GameCenterFake::ReportScore => wasn't called");
        }

        public override void ShowAchievementsUI()
        {
            ShadowDebug.LogWarning("Service_GameCenterFake::ShowAchievementsUI => wasn't called");
        }

        public override void ShowLeaderboardUI()
        {
            ShadowDebug.LogWarning("Service_GameCenterFake::ShowLeaderboardUI => wasn't called");
        }

        /// <summary>
        /// Neither callback is invoked, so a caller waiting on one of them never gets a result.
        /// </summary>
        public override void GenerateIVS(OnSucceededIVS onSucceeded, OnFailedIVS onFailed)
        {
            ShadowDebug.LogWarning("Service_GameCenterFake::GenerateIVS => wasn't called");
        }
    }
}
