// Stand-in for the Unity engine's runtime services: Time (a fixed step each frame), Input (keys the
// host feeds), Application (identity, quitting, the network reachability the host sets), Debug
// (the console), PlayerPrefs (kept in a JSON file in a folder that a setting names) and the scene
// manager (a load takes effect at the end of the frame).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float step)
		{
			frameCount++;
			deltaTime = step * timeScale;
			time += deltaTime;
		}
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();

		/// <summary>The host presses a key between frames: GetKeyDown answers true for it during the next frame.</summary>
		public static void PressKey(KeyCode key) { _down.Add(key); }

		public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }

		internal static void EndFrame()
		{
			_down.Clear();
		}
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public enum LogType
	{
		Error,
		Warning,
		Log,
		Exception
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		/// <summary>Everything the game logs, for the host to show or keep.</summary>
		public static event LogCallback logMessageReceived;

		public static string identifier { get; } = "com.lorvotix.game";
		public static string version { get; } = "1.0";
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>Set once the game asked to quit; the host stops running frames.</summary>
		public static bool quitRequested { get; private set; }

		public static void Quit()
		{
			quitRequested = true;
			Debug.Log("Application.Quit");
			PlayerPrefs.Save();
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL " + url);
		}

		internal static void Raise(string message, LogType type)
		{
			logMessageReceived?.Invoke(message, string.Empty, type);
		}
	}

	public static class SystemInfo
	{
		/// <summary>This machine's id: the same on every run, different on another machine or user.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}

	public static class Debug
	{
		/// <summary>When false the console stays quiet; listeners of Application.logMessageReceived still hear everything.</summary>
		public static bool writeToConsole = true;

		static void Write(string text, LogType type)
		{
			if (writeToConsole)
			{
				(type == LogType.Log ? Console.Out : Console.Error).WriteLine(text);
			}
			Application.Raise(text, type);
		}

		public static void Log(object message) { Write(message?.ToString() ?? "Null", LogType.Log); }

		public static void LogWarning(object message) { Write(message?.ToString() ?? "Null", LogType.Warning); }

		public static void LogError(object message) { Write(message?.ToString() ?? "Null", LogType.Error); }

		public static void LogException(Exception exception)
		{
			Engine.exceptions.Add(exception);
			Write(exception.ToString(), LogType.Exception);
		}
	}

	/// <summary>Kept in PlayerPrefs.json in the folder named by the PLAYERPREFS_DIR environment
	/// variable (or the folder set here by the host), written at the end of every frame that
	/// changed it, on Save and on Quit.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> _values;
		static bool _dirty;
		static string _folder;

		public static string folder
		{
			get
			{
				if (_folder == null)
				{
					string fromEnv = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
					_folder = string.IsNullOrEmpty(fromEnv) ? Path.Combine(AppContext.BaseDirectory, "prefs") : fromEnv;
				}
				return _folder;
			}
			set
			{
				_folder = value;
				_values = null;
				_dirty = false;
			}
		}

		public static string path { get { return Path.Combine(folder, "PlayerPrefs.json"); } }

		static Dictionary<string, object> values
		{
			get
			{
				if (_values == null) Load();
				return _values;
			}
		}

		static void Load()
		{
			_values = new Dictionary<string, object>();
			if (!File.Exists(path)) return;
			using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path));
			foreach (JsonProperty p in doc.RootElement.EnumerateObject())
			{
				switch (p.Value.ValueKind)
				{
					case JsonValueKind.String:
						_values[p.Name] = p.Value.GetString();
						break;
					case JsonValueKind.Number:
						string raw = p.Value.GetRawText();
						if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0) _values[p.Name] = p.Value.GetSingle();
						else _values[p.Name] = p.Value.GetInt32();
						break;
				}
			}
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			if (values.TryGetValue(key, out object v))
			{
				if (v is float f) return f;
			}
			return defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}

		public static void SetInt(string key, int value) { values[key] = value; _dirty = true; }

		public static void SetFloat(string key, float value) { values[key] = value; _dirty = true; }

		public static void SetString(string key, string value) { values[key] = value ?? string.Empty; _dirty = true; }

		public static void DeleteKey(string key) { if (values.Remove(key)) _dirty = true; }

		public static void DeleteAll() { values.Clear(); _dirty = true; }

		public static void Save()
		{
			_dirty = true;
			Flush();
		}

		internal static void Flush()
		{
			if (!_dirty || _values == null) return;
			_dirty = false;
			Directory.CreateDirectory(folder);
			StringBuilder sb = new StringBuilder("{\n");
			bool first = true;
			foreach (KeyValuePair<string, object> pair in _values)
			{
				if (!first) sb.Append(",\n");
				first = false;
				sb.Append('\t').Append(JsonSerializer.Serialize(pair.Key)).Append(": ");
				if (pair.Value is float f)
				{
					string text = f.ToString("R", CultureInfo.InvariantCulture);
					if (text.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0) text += ".0";
					sb.Append(text);
				}
				else if (pair.Value is int i) sb.Append(i.ToString(CultureInfo.InvariantCulture));
				else sb.Append(JsonSerializer.Serialize((string)pair.Value));
			}
			sb.Append("\n}\n");
			File.WriteAllText(path, sb.ToString());
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName)
		{
			Debug.Log("SceneManager.LoadScene " + sceneName);
			Engine.RequestLoad(sceneName, null);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			Debug.Log("SceneManager.LoadSceneAsync " + sceneName);
			AsyncOperation op = new AsyncOperation();
			Engine.RequestLoad(sceneName, op);
			return op;
		}

		public static Scene GetActiveScene()
		{
			return new Scene { name = Engine.activeSceneName };
		}
	}
}
