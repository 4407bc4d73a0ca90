// Stand-in for NGUI's NGUITools: adding a copy of a prefab under a parent, activating objects and
// their children, and playing a sound (which sounds nothing here).
using UnityEngine;

public static class NGUITools
{
	/// <summary>A copy of the prefab, made a child of the parent at its origin with scale one.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		if (prefab == null) throw new System.ArgumentException("The Object you want to instantiate is null.");
		GameObject go = Object.Instantiate(prefab);
		if (parent != null)
		{
			Transform t = go.transform;
			t.SetParent(parent.transform);
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;
		}
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go) go.SetActive(state);
	}

	public static void SetActiveSelf(GameObject go, bool state)
	{
		if (go) go.SetActive(state);
	}

	/// <summary>Activates or deactivates each direct child.</summary>
	public static void SetActiveChildren(GameObject go, bool state)
	{
		if (!go) return;
		foreach (Transform child in go.transform)
			child.gameObject.SetActive(state);
	}

	/// <summary>Nothing sounds, so no source plays the clip.</summary>
	public static AudioSource PlaySound(AudioClip clip)
	{
		return null;
	}
}
