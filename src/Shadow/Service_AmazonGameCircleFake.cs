/*
 * Implements the base class's social-service members without any backend. The user ID, name and
 * access token always return the fixed text "undefine", and the user image is always null. Every
 * operation, from Initialize through the two UI calls, only logs a warning naming itself and
 * returns. No state is kept, so calls may come in any order and any number of times. Arguments
 * such as achievement IDs, progress values and scores are ignored.
 */
using UnityEngine;

namespace LorvoTix.Shadow
{
    public class Service_AmazonGameCircleFake : IService_AmazonGameCircle
    {
        public Service_AmazonGameCircleFake()
        {
        }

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

        public override string accessToken
        {
            get
            {
                return "undefine";
            }
        }

        public override Texture2D userImage
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Nothing is started here and no base-class flag or callback is touched, so code waiting
        /// for an initialization result never receives one from this class.
        /// </summary>
        public override void Initialize()
        {
            ShadowDebug.LogWarning("Service_AmazonGameCircleFake::Initialize => wasn't called");
        }

        public override void Authenticate()
        {
            ShadowDebug.LogWarning("Service_AmazonGameCircleFake::Authenticate => wasn't called");
        }

        public override void ReportProgress(string achievementID, double progress)
        {
            ShadowDebug.LogWarning("Service_AmazonGameCircleFake::ReportProgress => wasn't called");
        }

        public override void ResetAllAchievements()
        {
            ShadowDebug.LogWarning("Service_AmazonGameCircleFake::ResetAllAchievements => wasn't called");
        }

        public override void ReportScore(string leaderboardID, long score)
        {
            ShadowDebug.LogWarning("Service_AmazonGameCircleFake::ReportScore => wasn't called");
        }

        public override void ShowAchievementsUI()
        {
            ShadowDebug.LogWarning("Service_AmazonGameCircleFake::ShowAchievementsUI => wasn't called");
        }

        public override void ShowLeaderboardUI()
        {
            ShadowDebug.LogWarning("Service_AmazonGameCircleFake::ShowLeaderboardUI => wasn't called");
        }
    }
}
