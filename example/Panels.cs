using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Finds the panels of the scene and the widgets they hold, and taps them as the player would.
	/// A path is VIEW.FIELD[.FIELD...]: a view's type name, then fields, or a child's index or name.
	/// </summary>
	public static class Panels
	{
		public static IEnumerable<MonoBehaviour> Views()
		{
			return UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(m => m.GetType().Name.StartsWith("ViewPanel_"));
		}

		public static bool Visible(MonoBehaviour view)
		{
			Type t = view.GetType();
			return (bool)t.GetField("activeCurrent").GetValue(view) || (bool)t.GetField("activeAnytime").GetValue(view);
		}

		public static object Resolve(string path)
		{
			string[] parts = path.Split('.');
			object current = Views().FirstOrDefault(v => v.GetType().Name == parts[0]);
			if (current == null)
			{
				throw new ArgumentException("no panel " + parts[0] + " in the scene");
			}
			foreach (string part in parts.Skip(1))
			{
				current = Step(current, part) ?? throw new ArgumentException("nothing at " + part + " in " + path);
			}
			return current;
		}

		static object Step(object current, string part)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
			FieldInfo field = current.GetType().GetField(part, flags);
			if (field != null)
			{
				return field.GetValue(current);
			}
			PropertyInfo property = current.GetType().GetProperty(part, flags);
			if (property != null && property.GetIndexParameters().Length == 0)
			{
				return property.GetValue(current);
			}
			Transform t = (current as GameObject)?.transform ?? (current as Component)?.transform;
			if (t == null)
			{
				return null;
			}
			if (current is GameObject holder)
			{
				// A field of one of the object's components, e.g. the button of a list row.
				foreach (Component c in holder.GetComponents<Component>())
				{
					if (c.GetType().GetField(part, flags) != null)
					{
						return Step(c, part);
					}
				}
			}
			int index;
			if (int.TryParse(part, out index))
			{
				return index < t.childCount ? t.GetChild(index).gameObject : null;
			}
			return Descendant(t, part)?.gameObject;
		}

		/// <summary>The first object of that name below t, nearest first.</summary>
		static Transform Descendant(Transform t, string name)
		{
			Transform found = t.Find(name);
			for (int i = 0; found == null && i < t.childCount; i++)
			{
				found = Descendant(t.GetChild(i), name);
			}
			return found;
		}

		public static T Find<T>(string path) where T : Component
		{
			object target = Resolve(path);
			GameObject go = (target as GameObject) ?? (target as Component)?.gameObject;
			T found = target as T ?? go?.GetComponent<T>();
			return found ?? throw new ArgumentException(path + " holds no " + typeof(T).Name);
		}

		/// <summary>Taps a button: a hidden or disabled one does not click.</summary>
		public static string Click(string path)
		{
			object target = Resolve(path);
			GameObject go = (target as GameObject) ?? (target as Component)?.gameObject;
			FieldInfo inner = target.GetType().GetField("button");
			if (inner != null && inner.GetValue(target) is UIButton smart)
			{
				go = smart.gameObject;
			}
			if (!go.activeInHierarchy)
			{
				return "hidden: not clicked";
			}
			UIButton button = go.GetComponent<UIButton>();
			if (button != null && !button.isEnabled)
			{
				return "disabled: not clicked";
			}
			go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
			return "clicked " + path;
		}

		public static string PathOf(Transform t, Transform root)
		{
			List<string> names = new List<string>();
			for (Transform p = t; p != null && p != root; p = p.parent)
			{
				// The panel's own root object is left out of the path.
				if (p.parent != root || p.name != "Root") names.Insert(0, p.name);
			}
			return string.Join(".", names);
		}
	}
}
