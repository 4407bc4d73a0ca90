using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Runs a test's body in a fresh copy of the game, as a new start of the program would be: the
	/// game, the engine and the stand-ins are loaded anew (their singletons empty), and the prefs
	/// are read from the folder given.
	/// </summary>
	public static class Fresh
	{
		/// <summary>
		/// Runs the bodies one after the other, each in a fresh start, on one prefs folder of the
		/// test's own: it holds prefsJson (when given) at first and goes when the test ends.
		/// </summary>
		public static void Run(Type type, string prefsJson, params string[] bodies)
		{
			string folder = Directory.CreateTempSubdirectory("game-tests-").FullName;
			try
			{
				if (prefsJson != null)
				{
					File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"), prefsJson);
				}
				foreach (string body in bodies)
				{
					RunBody(type, body, folder);
				}
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}

		static void RunBody(Type type, string method, string prefsFolder)
		{
			string dir = Path.GetDirectoryName(typeof(Fresh).Assembly.Location);
			GameContext context = new GameContext(dir);
			Assembly tests = context.LoadFromAssemblyPath(typeof(Fresh).Assembly.Location);
			MethodInfo body = tests.GetType(type.FullName).GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				body.Invoke(null, new object[] { prefsFolder });
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		class GameContext : AssemblyLoadContext
		{
			readonly string _dir;

			public GameContext(string dir) : base(isCollectible: true)
			{
				_dir = dir;
			}

			protected override Assembly Load(AssemblyName name)
			{
				string path = Path.Combine(_dir, name.Name + ".dll");
				if (name.Name.StartsWith("xunit") || !File.Exists(path))
				{
					return null;
				}
				return LoadFromAssemblyPath(path);
			}
		}
	}
}
