/*
 * Abstract GameCircle API reached through a shared instance that is created on first read and is
 * always a Service_AmazonGameCircleFake. Callers see sign-in state flags, result callbacks, the
 * user's identity, and achievement and leaderboard calls.
 */
using System;
using UnityEngine;

namespace LorvoTix.Shadow
{
	/// <summary>
	/// Amazon GameCircle; on this platform its fake answers.
	/// </summary>
	public abstract class IService_AmazonGameCircle
	{
		private static IService_AmazonGameCircle _instance;

		public static IService_AmazonGameCircle instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Service_AmazonGameCircleFake();
				}
				return _instance;
			}
		}

		public bool isInitialized { get; protected set; }
		public bool isAuthenticated { get; protected set; }
		public bool isLogged { get; protected set; }

		/// <summary>
		/// Callbacks start as empty lambdas so they can be invoked without a null check; assigning
		/// with = replaces the default and any earlier handler.
		/// </summary>
		public Action<bool, bool> onInitialized = (result, hasLogged) => { };
		public Action<bool> onAuthenticated = result => { };

		public abstract string userID { get; }
		public abstract string userName { get; }
		public abstract string accessToken { get; }
		public abstract Texture2D userImage { get; }

		public abstract void Initialize();
		public abstract void Authenticate();
		public abstract void ReportProgress(string achievementID, double progress);
		public abstract void ResetAllAchievements();
		public abstract void ReportScore(string leaderboardID, long score);
		public abstract void ShowAchievementsUI();
		public abstract void ShowLeaderboardUI();
	}
}
