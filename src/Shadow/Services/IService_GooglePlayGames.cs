/*
 * Holds the one shared Google Play Games service, created as Service_GooglePlayGames on the first
 * read of instance, with its sign-in flags and the callbacks that Initialize and Authenticate
 * raise when they finish; both callbacks start as empty handlers, so raising one with no listener
 * does nothing.
 */
using System;

namespace LorvoTix.Shadow
{
	/// <summary>
	/// Google Play Games sign-in, achievements and leaderboards.
	/// </summary>
	public abstract class IService_GooglePlayGames
	{
		private static IService_GooglePlayGames _instance;

		public static IService_GooglePlayGames instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Service_GooglePlayGames();
				}
				return _instance;
			}
		}

		public bool isInitialized { get; protected set; }
		public bool isAuthenticated { get; protected set; }
		/// <summary>
		/// isLogged is whether the player ever signed in on this device, while isAuthenticated is
		/// the current sign-in.
		/// </summary>
		public bool isLogged { get; protected set; }

		public Action<bool, bool> onInitialized = (result, hasLogged) => { };
		public Action<bool> onAuthenticated = result => { };

		public abstract void Initialize();
		public abstract void Authenticate();
		public abstract void ReportProgress(string achievementID, double progress);
		public abstract void ReportScore(string leaderboardID, long score);
		public abstract void ShowAchievementsUI();
	}
}
