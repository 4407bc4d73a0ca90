// Stand-in for the GameSparks SDK's core (GameSparks.Core): GS (start-up, availability as the engine's
// network reachability allows, followed by a hidden component kept across scene loads; requests handed
// to the in-memory GSServer, with their responses and the server's pushed messages delivered on the
// engine's main loop a frame later), GSData and GSRequestData (a dictionary, JSON as sent over the
// wire), GSEnumerable<T>, GSJson and IGSPlatform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace GameSparks.Core
{
	/// <summary>What the game's own start-up component supplies: the device id, and the signed-in user
	/// (set by the SDK on every successful authentication, so the platform can keep it for the next run).</summary>
	public interface IGSPlatform
	{
		string DeviceId { get; }
		string UserId { get; set; }
	}

	public static class GS
	{
		public static Action<bool> GameSparksAvailable;
		public static Action<string> GameSparksAuthenticated;

		public static IGSPlatform GSPlatform { get; private set; }

		/// <summary>True while connected to the (in-memory) service.</summary>
		static bool _available;
		static List<GSData> _deferred;
		static int _initFrame;
		static bool _reportedDown;

		/// <summary>Starts the SDK: it connects on a later frame and raises GameSparksAvailable(true), or
		/// (false) while the network is unreachable, connecting when the network comes back.</summary>
		public static void Initialise(IGSPlatform platform)
		{
			GSPlatform = platform;
			_initFrame = Time.frameCount;
			GameObject go = new GameObject("GameSparks");
			UnityEngine.Object.DontDestroyOnLoad(go);
			go.AddComponent<GSPump>();
		}

		static bool Reachable { get { return Application.internetReachability != NetworkReachability.NotReachable; } }

		/// <summary>Hands a request to the server (or times it out when offline); the response comes a frame later.</summary>
		internal static void Send(GSData request, Action<GSData> deliver)
		{
			GSData sent = GSJson.Copy(request);
			GSData response;
			List<GSData> pushed = _deferred = new List<GSData>();
			try
			{
				if (_available && Reachable)
				{
					if (sent.GetString("@class") == ".DeviceAuthenticationRequest") sent.BaseData["deviceId"] = GSPlatform.DeviceId;
					response = GSServer.Handle(sent);
				}
				else
				{
					response = new GSData();
					response.BaseData["@class"] = GSServer.ResponseClass(sent.GetString("@class"));
					GSData error = new GSData();
					error.BaseData["error"] = "timeout";
					response.BaseData["error"] = error;
				}
			}
			finally
			{
				_deferred = null;
			}
			response = GSJson.Copy(response);
			Engine.Later(() =>
			{
				string cls = response.GetString("@class");
				string userId = response.GetString("userId");
				bool auth = cls == ".AuthenticationResponse" || cls == ".RegistrationResponse";
				if (auth && !response.BaseData.ContainsKey("error") && !string.IsNullOrEmpty(userId))
				{
					GSPlatform.UserId = userId;
					GameSparksAuthenticated?.Invoke(userId);
				}
				deliver(response);
			});
			foreach (GSData message in pushed) Push(message);
		}

		/// <summary>A message the server pushes to this session: its class's Listener hears it a frame later.</summary>
		internal static void Push(GSData message)
		{
			if (!_available) return;
			if (_deferred != null) { _deferred.Add(message); return; }
			GSData copy = GSJson.Copy(message);
			Engine.Later(() => GameSparks.Api.Messages.GSMessage.Dispatch(copy));
		}

		internal static void Tick()
		{
			if (Time.frameCount <= _initFrame) return;
			if (_available && !Reachable)
			{
				_available = false;
				_reportedDown = true;
				Debug.Log("GS: connection lost");
				GameSparksAvailable?.Invoke(false);
			}
			else if (!_available && Reachable)
			{
				_available = true;
				string userId = GSPlatform.UserId;
				bool resumed = !string.IsNullOrEmpty(userId);
				if (resumed) GSServer.Resume(userId, GSPlatform.DeviceId);
				Debug.Log("GS: available" + (resumed ? " as " + userId : string.Empty));
				GameSparksAvailable?.Invoke(true);
				if (resumed) GameSparksAuthenticated?.Invoke(userId);
			}
			else if (!_available && !_reportedDown)
			{
				_reportedDown = true;
				Debug.Log("GS: not available (no network)");
				GameSparksAvailable?.Invoke(false);
			}
		}
	}

	/// <summary>The SDK's own hidden component: pumps GS on the engine's main loop.</summary>
	internal sealed class GSPump : MonoBehaviour
	{
		void Update() { GS.Tick(); }
	}

	public class GSData
	{
		readonly IDictionary<string, object> _data;

		public GSData() : this(null) { }

		public GSData(IDictionary<string, object> data) { _data = data ?? new Dictionary<string, object>(); }

		public IDictionary<string, object> BaseData { get { return _data; } }

		public string JSON { get { return GSJson.To(_data); } }

		object Get(string key) { return key != null && _data.TryGetValue(key, out object v) ? v : null; }

		public string GetString(string key) { return Get(key) as string; }

		public long? GetLong(string key)
		{
			object v = Get(key);
			if (v == null || v is string || v is bool) return null;
			try { return Convert.ToInt64(v, CultureInfo.InvariantCulture); } catch { return null; }
		}

		public int? GetInt(string key) { long? v = GetLong(key); return v.HasValue ? (int?)(int)v.Value : null; }

		public GSData GetGSData(string key)
		{
			object v = Get(key);
			return v as GSData ?? (v is IDictionary<string, object> d ? new GSData(d) : null);
		}

		public List<GSData> GetGSDataList(string key)
		{
			if (!(Get(key) is IList list)) return null;
			List<GSData> result = new List<GSData>();
			foreach (object o in list) result.Add(o as GSData ?? (o is IDictionary<string, object> d ? new GSData(d) : null));
			return result;
		}

		public List<string> GetStringList(string key)
		{
			if (!(Get(key) is IList list)) return null;
			List<string> result = new List<string>();
			foreach (object o in list) result.Add(o as string);
			return result;
		}
	}

	public class GSRequestData : GSData
	{
		public GSRequestData() { }

		public GSRequestData(IDictionary<string, object> data) : base(data) { }

		public GSRequestData AddString(string key, string value) { BaseData[key] = value; return this; }

		public GSRequestData AddNumber(string key, long value) { BaseData[key] = value; return this; }

	}

	public class GSEnumerable<T> : IEnumerable<T>
	{
		readonly IEnumerable<GSData> _items;
		readonly Func<GSData, T> _make;

		public GSEnumerable(IEnumerable<GSData> items, Func<GSData, T> make)
		{
			_items = items ?? new List<GSData>();
			_make = make;
		}

		public IEnumerator<T> GetEnumerator() { foreach (GSData d in _items) yield return _make(d); }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>JSON as the SDK sends it: objects read back as GSData, arrays as List&lt;object&gt;,
	/// whole numbers as long and others as double.</summary>
	public static class GSJson
	{
		static readonly JsonWriterOptions Options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public static string To(object value)
		{
			using MemoryStream stream = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(stream, Options)) Write(w, value);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		public static object From(string json)
		{
			using JsonDocument doc = JsonDocument.Parse(json);
			return Read(doc.RootElement);
		}

		/// <summary>A deep copy through JSON, as a value crossing the network.</summary>
		internal static GSData Copy(GSData data) { return (GSData)From(data.JSON); }

		static void Write(Utf8JsonWriter w, object value)
		{
			switch (value)
			{
				case null: w.WriteNullValue(); break;
				case GSData d: Write(w, d.BaseData); break;
				case string s: w.WriteStringValue(s); break;
				case bool b: w.WriteBooleanValue(b); break;
				case float f: Write(w, double.Parse(f.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)); break;
				case double x: if (double.IsFinite(x)) w.WriteNumberValue(x); else w.WriteNullValue(); break;
				case int or long: w.WriteNumberValue(Convert.ToInt64(value)); break;
				case IDictionary<string, object> dict:
					w.WriteStartObject();
					foreach (KeyValuePair<string, object> pair in dict) { w.WritePropertyName(pair.Key); Write(w, pair.Value); }
					w.WriteEndObject();
					break;
				case IEnumerable list:
					w.WriteStartArray();
					foreach (object o in list) Write(w, o);
					w.WriteEndArray();
					break;
				default: w.WriteStringValue(Convert.ToString(value, CultureInfo.InvariantCulture)); break;
			}
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					GSData d = new GSData();
					foreach (JsonProperty p in e.EnumerateObject()) d.BaseData[p.Name] = Read(p.Value);
					return d;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(Read(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
