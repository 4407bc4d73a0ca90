// Stand-in for the Unity engine's GameObject: components found by type, activation with the
// engine's messages (Awake and OnEnable when an object becomes active, OnDisable when it stops),
// and SendMessage finding a method by name on every component, as the engine does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		/// <summary>A prefab or other asset: not in the scene, never awake, never updated.</summary>
		internal bool isAsset;
		bool _activeSelf = true;

		public GameObject(string name) : this(name, true, false)
		{
		}

		GameObject(string name, bool active, bool asset)
		{
			this.name = name;
			_activeSelf = active;
			isAsset = asset;
			Transform t = new Transform();
			t.gameObject = this;
			components.Add(t);
			transform = t;
			if (!asset) Engine.AddRoot(this);
		}

		/// <summary>An object that is not part of any scene (a prefab); its children are assets too.</summary>
		internal static GameObject CreateAsset(string name) { return new GameObject(name, true, true); }

		/// <summary>A scene object whose components are attached without messages (Instantiate and the scene builder).</summary>
		internal static GameObject CreateDetached(string name, bool active) { return new GameObject(name, active, false) { suspended = true }; }

		/// <summary>While set, AddComponent sends no messages; the messages follow when the whole tree is built.</summary>
		internal bool suspended;

		public Transform transform { get; private set; }

		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!_activeSelf || destroyed || isAsset) return false;
				Transform p = transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool wasActive = activeInHierarchy;
			_activeSelf = value;
			bool nowActive = activeInHierarchy;
			if (wasActive != nowActive) HierarchyActivationChanged(nowActive);
		}

		internal void HierarchyActivationChanged(bool nowActive)
		{
			if (suspended) return;
			if (nowActive)
			{
				foreach (Component c in components.ToArray())
					c.OnBecameActive();
			}
			else
			{
				foreach (Component c in components.ToArray())
					c.OnBecameInactive();
			}
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.activeSelf)
					child.gameObject.HierarchyActivationChanged(nowActive);
		}

		/// <summary>Sends the engine's first messages to a freshly built or cloned tree.</summary>
		internal void AfterInstantiate()
		{
			List<GameObject> all = new List<GameObject>();
			Collect(all);
			foreach (GameObject go in all) go.suspended = false;
			if (isAsset) return;
			foreach (GameObject go in all)
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						c.OnBecameActive();
		}

		internal void Collect(List<GameObject> all)
		{
			all.Add(this);
			foreach (Transform child in transform.children)
				child.gameObject.Collect(all);
		}

		internal void AttachSilently(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			AttachSilently(c);
			if (!suspended && !isAsset && activeInHierarchy) c.OnBecameActive();
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed) return t;
			return null;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			List<T> result = new List<T>();
			foreach (Component c in components)
				if (c is T t && !c.destroyed) result.Add(t);
			return result.ToArray();
		}

		public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
		{
			List<T> result = new List<T>();
			CollectComponents(result, includeInactive);
			return result.ToArray();
		}

		void CollectComponents<T>(List<T> result, bool includeInactive) where T : class
		{
			if (!includeInactive && !_activeSelf) return;
			foreach (Component c in components)
				if (c is T t && !c.destroyed) result.Add(t);
			foreach (Transform child in transform.children)
				child.gameObject.CollectComponents(result, includeInactive);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour mb && !c.destroyed)
					received |= Messages.Invoke(mb, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		/// <summary>
		/// Destroys the object and its children: OnDisable, then OnDestroy on every component of
		/// the tree while the others can still be reached, then they are gone.
		/// </summary>
		internal override void DestroyNow()
		{
			if (destroyed) return;
			List<GameObject> tree = new List<GameObject>();
			Collect(tree);
			foreach (GameObject go in tree)
				if (!go.suspended && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						c.OnBecameInactive();
			foreach (GameObject go in tree)
				foreach (Component c in go.components.ToArray())
					c.SendDestroy();
			foreach (GameObject go in tree)
			{
				foreach (Component c in go.components) c.destroyed = true;
				go.destroyed = true;
			}
			transform.SetParentSilently(null);
			Engine.RemoveRoot(this);
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	/// <summary>Finds and calls the engine's messages by name, private ones and those of base classes included.</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> _cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			if (_cache.TryGetValue((type, name), out MethodInfo found)) return found;
			MethodInfo method = null;
			for (Type t = type; t != null && method == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
					{
						method = m;
						break;
					}
				}
			}
			_cache[(type, name)] = method;
			return method;
		}

		internal static bool Invoke(MonoBehaviour target, string name, object value)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			try
			{
				object result = m.Invoke(target, args);
				if (result is System.Collections.IEnumerator routine) target.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}
	}
}
