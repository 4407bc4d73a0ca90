// Stand-in for the Unity engine's player loop, driven by the host program (example/ and the tests):
// it loads scenes through the builders the host registers, runs frames (Start, Update, coroutines,
// animation events, LateUpdate, then destruction and scene loading at the end of the frame) and
// advances Time by a fixed step. This class is the host's handle on the engine; game code never
// names it.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> _roots = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Animator> animators = new List<Animator>();
		static readonly List<(int frame, Func<bool> ready, Action action)> _later = new List<(int, Func<bool>, Action)>();
		static string _pendingScene;
		static AsyncOperation _pendingOperation;

		/// <summary>Exceptions the game threw inside engine messages and coroutines (logged, as the engine does, and kept here).</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();

		/// <summary>Game time added each frame, in seconds.</summary>
		public const float FrameTime = 1f / 30f;

		public static string activeSceneName { get; private set; } = string.Empty;

		/// <summary>Registers how a scene is built: the builder creates its objects, which wake once it returns.</summary>
		public static void RegisterScene(string name, Action builder)
		{
			_scenes[name] = builder;
		}

		/// <summary>Loads the first scene at once, as the player does at start.</summary>
		public static void LoadFirstScene(string name)
		{
			LoadNow(name);
		}

		/// <summary>A prefab: an object outside the scene that Instantiate and NGUITools.AddChild copy.</summary>
		public static GameObject NewPrefab(string name)
		{
			return GameObject.CreateAsset(name);
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count && !Application.quitRequested; i++) Frame();
		}

		public static void Frame()
		{
			Time.Advance(FrameTime);

			foreach (MonoBehaviour mb in _behaviours.ToArray())
			{
				if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled)
				{
					mb.started = true;
					mb.Call("Start");
				}
			}
			foreach (MonoBehaviour mb in _behaviours.ToArray())
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) mb.Call("Update");
			RunLater();

			foreach (MonoBehaviour mb in _behaviours.ToArray())
				if (!mb.destroyed && mb.coroutines.Count > 0 && mb.gameObject.activeInHierarchy)
					foreach (Coroutine c in mb.coroutines.ToArray()) c.Step();

			foreach (Animator a in animators.ToArray())
				if (!a.destroyed && a.isActiveAndEnabled) a.Tick(Time.deltaTime);

			foreach (MonoBehaviour mb in _behaviours.ToArray())
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) mb.Call("LateUpdate");

			EndOfFrame();
		}

		/// <summary>Sends OnApplicationFocus or OnApplicationPause to every active behaviour, as the player does.</summary>
		public static void SendToAll(string message, bool value)
		{
			foreach (MonoBehaviour mb in _behaviours.ToArray())
				if (!mb.destroyed && mb.isActiveAndEnabled) Messages.Invoke(mb, message, value);
		}

		/// <summary>
		/// For the SDK stand-ins: runs the action on the main loop from the next frame on, once
		/// ready (if given) answers true, as an SDK hands its answers back to the game.
		/// </summary>
		internal static void Later(Action action, Func<bool> ready = null)
		{
			_later.Add((Time.frameCount, ready, action));
		}

		static void RunLater()
		{
			List<Action> due = new List<Action>();
			for (int i = 0; i < _later.Count; i++)
			{
				if (_later[i].frame < Time.frameCount && (_later[i].ready == null || _later[i].ready()))
				{
					due.Add(_later[i].action);
					_later.RemoveAt(i--);
				}
			}
			foreach (Action action in due)
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		static void EndOfFrame()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] batch = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in batch) o.DestroyNow();
			}
			if (_pendingScene != null)
			{
				string name = _pendingScene;
				AsyncOperation op = _pendingOperation;
				_pendingScene = null;
				_pendingOperation = null;
				LoadNow(name);
				if (op != null) op.isDone = true;
			}
			PlayerPrefs.Flush();
			Input.EndFrame();
		}

		internal static void RequestLoad(string name, AsyncOperation op)
		{
			if (!_scenes.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				if (op != null) op.isDone = true;
				return;
			}
			_pendingScene = name;
			_pendingOperation = op;
		}

		static void LoadNow(string name)
		{
			foreach (GameObject go in _roots.ToArray())
				if (!go.keepOnLoad) go.DestroyNow();
			activeSceneName = name;
			Debug.Log("Engine: scene '" + name + "' loaded");
			List<GameObject> before = new List<GameObject>(_roots);
			_building = true;
			try
			{
				_scenes[name]();
			}
			finally
			{
				_building = false;
			}
			foreach (GameObject go in _roots.ToArray())
				if (!before.Contains(go)) go.AfterInstantiate();
		}

		static bool _building;

		internal static void AddRoot(GameObject go)
		{
			if (!_roots.Contains(go)) _roots.Add(go);
			if (_building) go.suspended = true;
		}

		internal static void RemoveRoot(GameObject go) { _roots.Remove(go); }

		internal static void Register(MonoBehaviour mb) { _behaviours.Add(mb); }

		internal static void Unregister(MonoBehaviour mb) { _behaviours.Remove(mb); }

		internal static IEnumerable<GameObject> AllSceneObjects()
		{
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject root in _roots.ToArray()) root.Collect(all);
			return all;
		}

		/// <summary>The root objects of the scene, in the order they were made.</summary>
		internal static IReadOnlyList<GameObject> roots { get { return _roots; } }
	}
}
