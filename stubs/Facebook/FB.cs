// Stand-in for the Facebook SDK for Unity (Facebook.Unity: FB, AccessToken, the results and
// delegates). It answers on a later frame of the engine's main loop, as the SDK calls back
// asynchronously. Init, login and Graph calls answer with an error, and nothing is shared, while
// the engine reports no network. Login signs in the device's Facebook account: its id and name
// come from the environment variables FACEBOOK_USER_ID and FACEBOOK_USER_NAME, by default
// "fb_" + a hash of the machine name and "Facebook User". The token is kept in PlayerPrefs under
// "FacebookStandIn.AccessToken", so a login survives restarts as the SDK's token does, until LogOut.
// Graph GET answers "/me" field queries (id, name, first_name, last_name, third_party_id, picture;
// friends is an empty list, as no friend of the account plays the game; email is left out, the
// account has none) from that account, and "/me/picture" with a blank texture of the asked size.
// ShareLink records the link it posts (FB.SharedLinks); the game asks for no answer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		/// <summary>
		/// Only GET exists in this stub, while the SDK's HttpMethod also has POST and DELETE.
		/// </summary>
		GET
	}

	public interface IResult
	{
		string Error { get; }

		bool Cancelled { get; }

		string RawResult { get; }
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
	}

	public class AccessToken
	{
		internal AccessToken(string userId, string tokenString, string userName)
		{
			UserId = userId;
			TokenString = tokenString;
			UserName = userName;
		}

		/// <summary>The signed-in user's token, or null when nobody is signed in.</summary>
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string UserId { get; private set; }

		public string TokenString { get; private set; }

		internal string UserName { get; private set; }
	}

	public static class FB
	{
		const string TokenKey = "FacebookStandIn.AccessToken";

		static readonly List<Uri> _sharedLinks = new List<Uri>();

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		#region Test-facing -/
		/// <summary>Every link the game shared (its invitations), oldest first.</summary>
		public static IReadOnlyList<Uri> SharedLinks
		{
			get { return _sharedLinks; }
		}

		#endregion

		/// <summary>
		/// onHideUnity is never called here, whereas the SDK calls it when its own UI is shown over
		/// the game or taken away.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			Engine.Later(() =>
			{
				if (Offline)
				{
					Debug.LogWarning("Facebook: FB.Init failed: the network is not reachable");
				}
				else
				{
					IsInitialized = true;
					AccessToken.CurrentAccessToken = LoadToken();
				}
				if (onInitComplete != null)
				{
					onInitComplete();
				}
			});
		}

		/// <summary>
		/// Does nothing in this stub, unlike the SDK, whose ActivateApp logs an app activation
		/// event for Facebook's analytics.
		/// </summary>
		public static void ActivateApp()
		{
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			PlayerPrefs.DeleteKey(TokenKey);
			PlayerPrefs.Save();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback = null)
		{
			Engine.Later(() =>
			{
				Result result;
				if (!IsInitialized)
				{
					result = Result.Failed("FB.Init() has not been called");
				}
				else if (Offline)
				{
					result = Result.Failed("Network error: the network is not reachable");
				}
				else
				{
					// No dialog is shown and every asked permission is granted at once, so the
					// result is never cancelled; the SDK lets the player refuse permissions or
					// cancel the login.
					string id = Setting("FACEBOOK_USER_ID", "fb_" + Hash(Environment.MachineName, 12));
					string name = Setting("FACEBOOK_USER_NAME", "Facebook User");
					string token = "EAA" + Hash(id + Guid.NewGuid().ToString("N"), 40);
					AccessToken.CurrentAccessToken = new AccessToken(id, token, name);
					SaveToken(AccessToken.CurrentAccessToken);

					Dictionary<string, object> raw = new Dictionary<string, object>
					{
						{ "user_id", id },
						{ "access_token", token },
						{ "granted_permissions", new List<object>(permissions) },
						{ "declined_permissions", new List<object>() },
						{ "callback_id", "1" }
					};
					result = Result.Answered(Json.Serialize(raw));
				}
				if (callback != null)
				{
					callback(result);
				}
			});
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
		{
			// method is ignored and every query is answered as a GET, unlike the SDK, which sends
			// the request with the given method.
			Engine.Later(() =>
			{
				Result result = Graph(query);
				if (callback != null)
				{
					callback(result);
				}
			});
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			// callback is never called here, while the SDK answers a share with an IShareResult, a
			// cancelled one included.
			Engine.Later(() =>
			{
				if (IsInitialized && !Offline)
				{
					_sharedLinks.Add(contentURL);
				}
			});
		}

		#region Graph -/
		static Result Graph(string query)
		{
			if (!IsInitialized)
			{
				return Result.Failed("FB.Init() has not been called");
			}
			if (Offline)
			{
				return Result.Failed("Network error: the network is not reachable");
			}
			AccessToken token = AccessToken.CurrentAccessToken;
			if (token == null)
			{
				return Result.Failed("(#2500) An active access token must be used to query information about the current user.");
			}

			string path = query;
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			int question = query.IndexOf('?');
			if (question >= 0)
			{
				path = query.Substring(0, question);
				foreach (string pair in query.Substring(question + 1).Split('&'))
				{
					if (pair.Length == 0) continue;
					int eq = pair.IndexOf('=');
					string key = Uri.UnescapeDataString(eq >= 0 ? pair.Substring(0, eq) : pair);
					parameters[key] = eq >= 0 ? Uri.UnescapeDataString(pair.Substring(eq + 1)) : string.Empty;
				}
			}

			if (path == "/me/picture")
			{
				int width = IntParameter(parameters, "width", 50);
				int height = IntParameter(parameters, "height", width);
				Texture2D texture = new Texture2D(width, height) { name = "picture_" + token.UserId };
				return Result.Answered(string.Empty, texture);
			}
			if (path != "/me")
			{
				return Result.Failed("Unsupported get request: " + path);
			}

			Dictionary<string, object> answer = new Dictionary<string, object>();
			foreach (string field in parameters.GetValueOrDefault("fields", "name").Split(','))
			{
				string fieldName = field;
				int cut = fieldName.IndexOfAny(new[] { '.', '(', '{' });
				string options = cut >= 0 ? fieldName.Substring(cut) : string.Empty;
				if (cut >= 0) fieldName = fieldName.Substring(0, cut);

				switch (fieldName)
				{
					case "id":
						break;
					case "name":
						answer["name"] = token.UserName;
						break;
					case "first_name":
						answer["first_name"] = SplitName(token.UserName, true);
						break;
					case "last_name":
						answer["last_name"] = SplitName(token.UserName, false);
						break;
					case "email":
						// The device account has no e-mail address the stand-in knows, so Graph leaves the field out.
						break;
					case "third_party_id":
						answer["third_party_id"] = Hash("third_party_id:" + token.UserId, 27);
						break;
					case "picture":
						answer["picture"] = Picture(token.UserId, options);
						break;
					case "friends":
						answer["friends"] = new Dictionary<string, object> { { "data", new List<object>() } };
						break;
					default:
						return Result.Failed("(#100) Tried accessing nonexisting field (" + fieldName + ") on node type (User)");
				}
			}
			answer["id"] = token.UserId;
			return Result.Answered(Json.Serialize(answer));
		}

		static Dictionary<string, object> Picture(string id, string options)
		{
			string type = "small";
			int open = options.IndexOf("type(", StringComparison.Ordinal);
			if (open >= 0)
			{
				int close = options.IndexOf(')', open);
				if (close > open) type = options.Substring(open + 5, close - open - 5);
			}
			long size = type == "large" ? 200 : type == "normal" ? 100 : 50;
			return new Dictionary<string, object>
			{
				{
					"data", new Dictionary<string, object>
					{
						{ "height", size },
						{ "width", size },
						{ "is_silhouette", true },
						{ "url", "https://graph.facebook.com/" + id + "/picture?type=" + type }
					}
				}
			};
		}

		static string SplitName(string name, bool first)
		{
			int space = name.IndexOf(' ');
			if (space < 0) return first ? name : string.Empty;
			return first ? name.Substring(0, space) : name.Substring(space + 1);
		}

		static int IntParameter(Dictionary<string, string> parameters, string key, int fallback)
		{
			if (parameters.TryGetValue(key, out string text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) && value > 0)
			{
				return value;
			}
			return fallback;
		}
		#endregion

		#region Account and token -/
		static bool Offline
		{
			get { return Application.internetReachability == NetworkReachability.NotReachable; }
		}

		static string Setting(string variable, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(variable);
			return string.IsNullOrEmpty(value) ? fallback : value;
		}

		static string Hash(string text, int length)
		{
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(text));
			StringBuilder sb = new StringBuilder();
			foreach (byte b in hash) sb.Append(b.ToString("x2", CultureInfo.InvariantCulture));
			return sb.ToString(0, Math.Min(length, sb.Length));
		}

		static void SaveToken(AccessToken token)
		{
			Dictionary<string, object> stored = new Dictionary<string, object>
			{
				{ "user_id", token.UserId },
				{ "user_name", token.UserName },
				{ "token", token.TokenString }
			};
			PlayerPrefs.SetString(TokenKey, Json.Serialize(stored));
			PlayerPrefs.Save();
		}

		static AccessToken LoadToken()
		{
			if (!PlayerPrefs.HasKey(TokenKey))
			{
				return null;
			}
			Dictionary<string, object> stored = Json.Deserialize(PlayerPrefs.GetString(TokenKey)) as Dictionary<string, object>;
			if (stored == null || !(stored.GetValueOrDefault("user_id") is string id) || !(stored.GetValueOrDefault("token") is string token))
			{
				return null;
			}
			return new AccessToken(id, token, stored.GetValueOrDefault("user_name") as string ?? string.Empty);
		}
		#endregion
	}

	internal sealed class Result : IGraphResult, ILoginResult
	{
		public string Error { get; private set; }

		public bool Cancelled { get; private set; }

		public string RawResult { get; private set; }

		public Texture2D Texture { get; private set; }

		internal static Result Failed(string error)
		{
			return new Result { Error = error, RawResult = Json.Serialize(new Dictionary<string, object> { { "error", error } }) };
		}

		internal static Result Answered(string raw, Texture2D texture = null)
		{
			return new Result { RawResult = raw, Texture = texture };
		}
	}

}

namespace FacebookTest { internal static class NamespaceMarker { } }
