// Stand-in for the Unity engine's assets: Resources.Load reads the text files under Resources/ next
// to the program (TextAsset) and gives blank placeholders for other asset types; textures, sprites
// and audio clips hold no pixels or samples (a texture keeps its size); WWW reaches no network.
using System;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat
	{
		RGB24 = 3
	}

	public class Texture2D : Texture
	{
		public Texture2D() : this(2, 2) { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		/// <summary>Changes the size only; a placeholder holds no pixels.</summary>
		public void Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public void Apply() { }
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { name = texture != null ? texture.name : string.Empty };
		}
	}

	public class AudioClip : Object
	{
		public float length { get; } = 1f;
	}

	public class ScriptableObject : Object
	{
	}

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();

		void OnAfterDeserialize();
	}

	public static class Resources
	{
		/// <summary>The folder the assets are read from: Resources/ next to the program.</summary>
		static readonly string _root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(TextAsset))
			{
				string file = FindFile(path);
				if (file == null) return null;
				return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } as T;
			}
			if (typeof(T) == typeof(GameObject)) return Engine.NewPrefab(Path.GetFileName(path)) as T;
			T blank = (T)Activator.CreateInstance(typeof(T), true);
			blank.name = Path.GetFileName(path);
			return blank;
		}

		static string FindFile(string path)
		{
			string full = Path.Combine(_root, path.Replace('/', Path.DirectorySeparatorChar));
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string candidate in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
				return candidate;
			return null;
		}

		public static void UnloadAsset(Object asset) { }
	}

	/// <summary>No network is reached: the request ends at once and loads no image.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		public WWW(string url) { }

		public void Dispose() { }

		public override bool keepWaiting { get { return false; } }

		public void LoadImageIntoTexture(Texture2D texture) { }
	}
}
