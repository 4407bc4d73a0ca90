using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorvoTix
{
	/// <summary>
	/// Helpers for strings, enums, the object hierarchy and sounds.
	/// </summary>
	public static class ShadowTools
	{
		/// <summary>
		/// string.Format that never throws: a broken format gives the format text itself.
		/// </summary>
		public static string TryFormat(string format, params object[] args)
		{
			if (format == null)
			{
				return string.Empty;
			}
			try
			{
				return string.Format(format, args);
			}
			catch (FormatException)
			{
				return format;
			}
		}

		public static T ToEnum<T>(string value, T defaultValue) where T : struct
		{
			T result;
			if (!string.IsNullOrEmpty(value) && Enum.TryParse<T>(value, true, out result))
			{
				return result;
			}
			return defaultValue;
		}

		/// <summary>
		/// "John Smith" gives "John S."; a single name stays as it is.
		/// </summary>
		public static string PlayerFullNameToShortName(string fullName)
		{
			if (string.IsNullOrEmpty(fullName))
			{
				return string.Empty;
			}
			string[] parts = fullName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length < 2)
			{
				return fullName.Trim();
			}
			return parts[0] + " " + parts[parts.Length - 1].Substring(0, 1) + ".";
		}

		public static int SortByNameInverse(Transform a, Transform b)
		{
			return string.Compare(b.name, a.name, StringComparison.Ordinal);
		}

		public static float GetLimitedValueIfGreater(float v, float limit)
		{
			return v > limit ? limit : v;
		}

		public static float GetLimitedValueIfLess(float v, float limit)
		{
			return v < limit ? limit : v;
		}

		/// <summary>
		/// Destroys every child of the object (at the end of the frame, as Destroy does).
		/// </summary>
		public static void DestroyAllChildren(this GameObject go)
		{
			List<Transform> children = new List<Transform>();
			foreach (Transform child in go.transform)
			{
				children.Add(child);
			}
			foreach (Transform child in children)
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}

		/// <summary>
		/// Finds a descendant by its child names joined with dots, e.g. "RootSFX.SFX_Hit".
		/// </summary>
		public static GameObject GetChildByPath(GameObject go, string path)
		{
			Transform found = go.transform.Find(path.Replace('.', '/'));
			return found != null ? found.gameObject : null;
		}

		/// <summary>
		/// Other applications can't be looked up on this platform, so none counts as installed.
		/// </summary>
		public static bool IsApplicationInstalled(string bundleId)
		{
			return false;
		}

		public static void PlayAudioClip(AudioClip clip)
		{
			PlayAudioClip(clip, 1f, 0f);
		}

		public static void PlayAudioClip(AudioClip clip, float volume, float delay)
		{
			if (clip != null)
			{
				AudioSource.PlayClipAtPoint(clip, Vector3.zero);
			}
		}
	}
}
