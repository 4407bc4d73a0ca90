// Stand-in for the Unity engine's audio, camera, particle and immediate-mode GUI components: they
// keep their state (volume, playing, particles alive) and sound or draw nothing. Also the engine's
// attributes, KeyCode and the AOT callback attribute.
using System;

namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		bool _playing;
		float _startTime;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool ignoreListenerVolume { get; set; }

		public bool isPlaying
		{
			get { return _playing && clip != null && Time.time < _startTime + clip.length; }
		}

		public void Play()
		{
			_playing = true;
			_startTime = Time.time;
		}

		public void PlayDelayed(float delay)
		{
			_playing = true;
			_startTime = Time.time + delay;
		}

		public void Stop() { _playing = false; }

		/// <summary>
		/// Plays nothing and creates no object in this stub; Unity spawns a temporary AudioSource
		/// at the position and destroys it when the clip ends.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		Nothing = 4
	}

	/// <summary>An orthographic camera with one world unit per pixel, centred on the screen.</summary>
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.tag == "MainCamera") return c;
				return null;
			}
		}

		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public int cullingMask { get; set; } = -1;
		public int pixelWidth { get; set; } = 1024;
		public int pixelHeight { get; set; } = 768;

		public Vector3 WorldToScreenPoint(Vector3 p) { return new Vector3(p.x + pixelWidth / 2f, p.y + pixelHeight / 2f, p.z); }

		public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3(p.x - pixelWidth / 2f, p.y - pixelHeight / 2f, p.z); }
	}

	public class ParticleSystem : Component
	{
		bool _playing;

		public struct MainModule
		{
			/// <summary>
			/// Fixed at 1000 and read-only here; in Unity each system's maxParticles is settable,
			/// with 1000 only the default.
			/// </summary>
			public int maxParticles { get { return 1000; } }
		}

		public struct EmitParams
		{
			public Vector3 position { get; set; }
			public Color32 startColor { get; set; }
			public Vector3 velocity { get; set; }
		}

		public struct Particle
		{
			public Vector3 position { get; set; }
			public float remainingLifetime { get; set; }
			public float startLifetime { get; set; }
		}

		public MainModule main { get { return new MainModule(); } }

		public void Play() { _playing = true; }

		public void Stop() { _playing = false; }

		/// <summary>
		/// Only the play flag here, so it is false at once after Stop; Unity stays alive while
		/// emitted particles live on.
		/// </summary>
		public bool IsAlive() { return _playing; }

		public void Emit(int count) { }

		public void Emit(EmitParams emitParams, int count) { }

		/// <summary>Nothing is simulated, so no particle is alive to read.</summary>
		public int GetParticles(Particle[] particles) { return 0; }

		public void SetParticles(Particle[] particles, int size) { }
	}

	public class GUI
	{
		public static Color color { get; set; }

		public static void Label(Rect position, string text) { }
	}

	public enum KeyCode
	{
		Backspace = 8,
		Escape = 27,
		Space = 32,
		A = 97, D = 100, E, F, P = 112, Q, R, S, T, W = 119
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type type) { }
	}
}

namespace AOT
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type) { }
	}
}

namespace UnityEngine.UI
{
	// A namespace with no type in it does not exist for a using directive.
	internal static class NamespaceMarker { }
}

namespace UnityEngine.Events
{
	internal static class NamespaceMarker { }
}
