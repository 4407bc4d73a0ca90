// Stand-in for the Google Play Games plugin for Unity (GooglePlayGames.PlayGamesPlatform). Sign-in
// is not rebuilt: an interactive sign-in signs in the device's Google account, whose id and name
// come from the environment variables GOOGLE_PLAY_USER_ID and GOOGLE_PLAY_USER_NAME (by default "g"
// + 20 digits hashed from the machine name, and "Google Play User"); the plugin remembers it in
// PlayerPrefs under "GooglePlayGames.StandIn.SignedInAccount", and a silent sign-in succeeds only
// when that account is remembered. Sign-in fails while the engine reports no network. Reporting
// achievement progress or a score succeeds while signed in; the achievements screen is counted
// (AchievementsUIShown). Callbacks come on a later frame, on the engine's main loop.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		const string SignedInKey = "GooglePlayGames.StandIn.SignedInAccount";

		static PlayGamesPlatform _instance;

		string _userId;
		string _userName;
		int _signIns;

		PlayGamesPlatform()
		{
		}

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new PlayGamesPlatform();
				}
				return _instance;
			}
		}

		public static PlayGamesPlatform Activate()
		{
			return Instance;
		}

		public void Authenticate(Action<bool> callback, bool silent)
		{
			Engine.Later(() =>
			{
				bool result = false;
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					Debug.LogWarning("GooglePlayGames: sign-in failed: the network is not reachable");
				}
				else
				{
					string id = Setting("GOOGLE_PLAY_USER_ID", DefaultUserId());
					string remembered = PlayerPrefs.GetString(SignedInKey, string.Empty);
					if (!silent || remembered == id)
					{
						_userId = id;
						_userName = Setting("GOOGLE_PLAY_USER_NAME", "Google Play User");
						_signIns++;
						PlayerPrefs.SetString(SignedInKey, id);
						PlayerPrefs.Save();
						result = true;
					}
				}
				if (callback != null)
				{
					callback(result);
				}
			});
		}

		public bool IsAuthenticated()
		{
			return _userId != null;
		}

		public string GetUserId()
		{
			return _userId ?? "0";
		}

		public string GetUserDisplayName()
		{
			return _userName ?? string.Empty;
		}

		/// <summary>A one-time code for the game's server, new for each sign-in; empty when signed out.</summary>
		public string GetServerAuthCode()
		{
			if (_userId == null)
			{
				return string.Empty;
			}
			return "4/" + Hash(_userId + "#" + _signIns.ToString(CultureInfo.InvariantCulture), 30);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Answer(callback, IsAuthenticated() && !string.IsNullOrEmpty(achievementID));
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Answer(callback, IsAuthenticated() && !string.IsNullOrEmpty(board));
		}

		public void ShowAchievementsUI()
		{
			if (!IsAuthenticated())
			{
				Debug.LogError("GooglePlayGames: ShowAchievementsUI can only be called after authentication");
				return;
			}
			AchievementsUIShown++;
		}

		#region Test-facing -/
		public int AchievementsUIShown { get; private set; }

		#endregion

		static void Answer(Action<bool> callback, bool result)
		{
			if (callback != null)
			{
				Engine.Later(() => callback(result));
			}
		}

		static string Setting(string variable, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(variable);
			return string.IsNullOrEmpty(value) ? fallback : value;
		}

		static string DefaultUserId()
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
			StringBuilder sb = new StringBuilder("g");
			for (int i = 0; i < 20; i++)
			{
				sb.Append((char)('0' + hash[i] % 10));
			}
			return sb.ToString();
		}

		static string Hash(string text, int length)
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(text));
			string base64 = Convert.ToBase64String(hash).Replace('+', '-').Replace('/', '_').TrimEnd('=');
			return base64.Substring(0, Math.Min(length, base64.Length));
		}
	}

}
