// Stand-in for the Unity engine's Component, Transform, Behaviour and MonoBehaviour: the
// component's messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) are found
// by name and called when the engine would call them; coroutines run on the engine's frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A component is told when its object becomes active or inactive; MonoBehaviour turns that
	/// into Awake once, then OnEnable and OnDisable, and on destruction it stops its coroutines and
	/// sends OnDestroy only if it woke.
	/// </summary>
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject != null ? gameObject.name : base.name; } set { if (gameObject != null) gameObject.name = value; else base.name = value; } }

		/// <summary>
		/// Kept on the component itself in this stub, unlike Unity, where a component's tag is its
		/// GameObject's tag.
		/// </summary>
		public string tag { get; set; }

		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

		public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return gameObject.GetComponentsInChildren<T>(includeInactive); }

		internal virtual void OnBecameActive() { }

		internal virtual void OnBecameInactive() { }

		/// <summary>The component's last message; it is marked destroyed by whoever destroys it.</summary>
		internal virtual void SendDestroy() { }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (this is Transform)
			{
				gameObject.DestroyNow();
				return;
			}
			if (gameObject.activeInHierarchy && !gameObject.suspended) OnBecameInactive();
			SendDestroy();
			destroyed = true;
			gameObject.components.Remove(this);
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform _parent;

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position
		{
			// Only the parents' positions are added in this stub; Unity also applies their
			// rotation and scale.
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}

		public Transform parent { get { return _parent; } }

		public Transform root { get { return _parent == null ? this : _parent.root; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
					if (child.gameObject.name == part) { next = child; break; }
				if (next == null) return null;
				current = next;
			}
			return current;
		}

		/// <summary>
		/// Keeps localPosition in this stub, unlike Unity, where this overload keeps the world
		/// position.
		/// </summary>
		public void SetParent(Transform p)
		{
			bool wasActive = gameObject.activeInHierarchy;
			SetParentSilently(p);
			bool nowActive = gameObject.activeInHierarchy;
			if (wasActive != nowActive) gameObject.HierarchyActivationChanged(nowActive);
		}

		internal void SetParentSilently(Transform p)
		{
			if (_parent != null) _parent.children.Remove(this);
			else Engine.RemoveRoot(gameObject);
			_parent = p;
			if (p != null)
			{
				p.children.Add(this);
				gameObject.isAsset = p.gameObject.isAsset;
			}
			else if (!gameObject.isAsset && !gameObject.destroyed)
			{
				Engine.AddRoot(gameObject);
			}
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (gameObject == null || gameObject.suspended || !gameObject.activeInHierarchy) return;
				if (value) OnBecameActive();
				else OnBecameInactive();
			}
		}

		internal bool enabledSilently { set { _enabled = value; } }

		public bool isActiveAndEnabled { get { return _enabled && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool enabledNow;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal override void OnBecameActive()
		{
			if (!awoken)
			{
				awoken = true;
				Engine.Register(this);
				Call("Awake");
				if (destroyed || !gameObject.activeInHierarchy) return;
			}
			if (enabled && !enabledNow)
			{
				enabledNow = true;
				Call("OnEnable");
			}
		}

		internal override void OnBecameInactive()
		{
			if (enabledNow)
			{
				enabledNow = false;
				StopAllCoroutines();
				Call("OnDisable");
			}
		}

		internal override void SendDestroy()
		{
			if (destroyed) return;
			StopAllCoroutines();
			if (awoken) Call("OnDestroy");
			Engine.Unregister(this);
		}

		internal void Call(string message)
		{
			Messages.Invoke(this, message, null);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(this, routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.routine == routine) c.Stop();
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null) routine.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray()) c.Stop();
		}
	}
}
