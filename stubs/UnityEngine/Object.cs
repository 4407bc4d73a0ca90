// Stand-in for the Unity engine's UnityEngine.Object: names, destruction (deferred to the end of the
// frame as in the engine), a destroyed object comparing equal to null, and Instantiate cloning a
// GameObject hierarchy with its components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId = 1;
		readonly int _id = _nextId++;
		internal bool destroyed;
		internal bool destroyPending;
		string _name = string.Empty;

		public virtual string name { get { return _name; } set { _name = value; } }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && !this); }

		public override int GetHashCode() { return _id; }

		/// <summary>Destroys at the end of the frame, as the engine does.</summary>
		public static void Destroy(Object obj)
		{
			if (!obj || obj.destroyPending) return;
			obj.destroyPending = true;
			Engine.pendingDestroy.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!obj) return;
			obj.DestroyNow();
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		internal virtual void DestroyNow() { destroyed = true; }

		public static T Instantiate<T>(T original) where T : Object
		{
			// Only a GameObject or a Component is found here; any other object, such as a
			// ScriptableObject, reaches Cloner.Clone as null, whereas Unity clones it.
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			GameObject clone = Cloner.Clone(source);
			if (original is Component c) return clone.GetComponent(c.GetType()) as T;
			return clone as T;
		}

		public static T FindObjectOfType<T>() where T : class
		{
			foreach (GameObject go in Engine.AllSceneObjects())
				foreach (Component c in go.components)
					if (c is T t && go.activeInHierarchy) return t;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : class
		{
			List<T> result = new List<T>();
			foreach (GameObject go in Engine.AllSceneObjects())
				foreach (Component c in go.components)
					if (c is T t && go.activeInHierarchy) result.Add(t);
			return result.ToArray();
		}
	}

	/// <summary>Copies a GameObject hierarchy the way Instantiate does: public and serialized fields are
	/// copied, and references into the copied hierarchy point at the copies.</summary>
	internal static class Cloner
	{
		internal static GameObject Clone(GameObject source)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<(Component from, Component to)> pairs = new List<(Component, Component)>();
			GameObject root = CloneTree(source, null, map, pairs, true);
			foreach ((Component from, Component to) in pairs)
				CopyFields(from, to, map);
			root.AfterInstantiate();
			return root;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs, bool isRoot)
		{
			GameObject clone = GameObject.CreateDetached(isRoot ? source.name + "(Clone)" : source.name, source.activeSelf);
			map[source] = clone;
			map[source.transform] = clone.transform;
			// Only local position and scale are copied, unlike Unity, which also copies the
			// rotation.
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localScale = source.transform.localScale;
			clone.transform.SetParentSilently(parent);
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				clone.AttachSilently(copy);
				if (c is Behaviour b) ((Behaviour)copy).enabledSilently = b.enabled;
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, clone.transform, map, pairs, false);
			return clone;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (f.IsInitOnly || f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
			{
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			// Any other reference value, such as an instance of a serializable class, is shared
			// with the original here, whereas Unity's Instantiate gives the clone its own copy.
			return value;
		}
	}
}
