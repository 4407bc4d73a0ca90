using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Example;
using LorvoTix.Shadow;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Starts the game inside a fresh copy (see Fresh) the way the host does: prefs from the test's
	/// folder, the host's scenes, the "Loadscreen" scene first. Keeps what the game logs.
	/// </summary>
	public static class Play
	{
		public static readonly List<string> log = new List<string>();

		public static void Start(string prefsFolder, string firstScene = "Loadscreen")
		{
			PlayerPrefs.folder = prefsFolder;
			Debug.writeToConsole = false;
			Application.logMessageReceived += (text, stack, type) => log.Add(text);
			SceneBuilder.RegisterAll();
			Engine.LoadFirstScene(firstScene);
		}

		/// <summary>
		/// Runs the frames of that much game time. Firebase answers its start on a worker thread,
		/// which a frame here doesn't wait for as a device's frame would, so each frame waits for it.
		/// </summary>
		public static void Seconds(float seconds)
		{
			int frames = (int)System.Math.Ceiling(seconds / Engine.FrameTime);
			for (int i = 0; i < frames; i++)
			{
				SpinWait.SpinUntil(() => !IService_Firebase.Instance.IsInitializationProcess, 2000);
				Engine.Frame();
			}
		}

		/// <summary>No exception was thrown inside the engine's messages, coroutines or handlers.</summary>
		public static void NoExceptions()
		{
			Assert.True(Engine.exceptions.Count == 0, string.Join("\n", Engine.exceptions.Select(e => e.ToString())));
		}

		public static T View<T>() where T : Component
		{
			return Object.FindObjectOfType<T>();
		}
	}
}
