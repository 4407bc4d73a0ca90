// Stand-in for NGUI's layout and scrolling (UIGrid, UITable, UIScrollView, UICenterOnChild,
// UIWrapContent): grids and tables place their active children in a column, in hierarchy order or
// in the order of the grid's custom sort; scroll views move by what they are told and have no
// momentum, since nothing is dragged on a screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	/// <summary>Kept; nothing is clipped here.</summary>
	public bool keepWithinPanel;

	/// <summary>The order of the children, when set.</summary>
	public Comparison<Transform> onCustomSort;

	bool mReposition;

	/// <summary>Lays the children out now, and again at the next Update (after the frame's additions and removals).</summary>
	public bool repositionNow
	{
		set
		{
			if (!value) return;
			Reposition();
			mReposition = true;
		}
	}

	/// <summary>The active children, in the grid's order.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = NGUILayout.ActiveChildren(transform);
		if (onCustomSort != null) list = list.OrderBy(t => t, Comparer<Transform>.Create(onCustomSort)).ToList();
		return list;
	}

	public void Reposition()
	{
		mReposition = false;
		NGUILayout.Column(GetChildList(), 200f);
	}

	void Update()
	{
		if (mReposition) Reposition();
	}
}

public class UITable : MonoBehaviour
{
	public void Reposition()
	{
		NGUILayout.Column(NGUILayout.ActiveChildren(transform), 100f);
	}
}

static class NGUILayout
{
	internal static List<Transform> ActiveChildren(Transform parent)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.gameObject.activeSelf) list.Add(child);
		}
		return list;
	}

	internal static void Column(List<Transform> children, float spacing)
	{
		for (int i = 0; i < children.Count; i++)
			children[i].localPosition = new Vector3(0f, -i * spacing, 0f);
	}

	/// <summary>The middle of a scroll view's window: where its content sits before it is moved.</summary>
	internal static Vector3 Middle(UIScrollView view)
	{
		Transform origin = view.transform.parent;
		return origin != null ? origin.position : Vector3.zero;
	}

	internal static T FindInParents<T>(Transform t) where T : Component
	{
		for (; t != null; t = t.parent)
		{
			T found = t.GetComponent<T>();
			if (found != null) return found;
		}
		return null;
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum DragEffect
	{
		MomentumAndSpring
	}

	public delegate void OnDragNotification();

	public DragEffect dragEffect = DragEffect.MomentumAndSpring;

	/// <summary>Set by the UICenterOnChild under the scroll view.</summary>
	public UICenterOnChild centerOnChild;

	/// <summary>Raised while the view drifts after a drag; nothing drifts here.</summary>
	public OnDragNotification onMomentumMove;

	public Vector3 currentMomentum { get { return Vector3.zero; } }

	public UIPanel panel
	{
		get
		{
			UIPanel p = GetComponent<UIPanel>();
			if (p == null) p = gameObject.AddComponent<UIPanel>();
			return p;
		}
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition = transform.localPosition + relative;
	}

	/// <summary>Content has no size here, so there is nothing to scroll to.</summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	GameObject mCenteredObject;
	bool mStarted;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void OnEnable()
	{
		UIScrollView view = NGUILayout.FindInParents<UIScrollView>(transform);
		if (view != null) view.centerOnChild = this;
		if (mStarted) Recenter();
	}

	void Start()
	{
		mStarted = true;
		Recenter();
	}

	/// <summary>Centers on the active child nearest to the middle of the scroll view (without a scroll
	/// view: the current child while it is still an active child, else the first one).</summary>
	public void Recenter()
	{
		List<Transform> children = NGUILayout.ActiveChildren(transform);
		if (children.Count == 0)
		{
			mCenteredObject = null;
			return;
		}
		Transform target = children[0];
		UIScrollView view = NGUILayout.FindInParents<UIScrollView>(transform);
		if (view != null)
		{
			Vector3 middle = NGUILayout.Middle(view);
			foreach (Transform child in children)
				if (Vector3.Distance(child.position, middle) < Vector3.Distance(target.position, middle)) target = child;
		}
		else if (mCenteredObject && children.Contains(mCenteredObject.transform))
		{
			target = mCenteredObject.transform;
		}
		CenterOn(target);
	}

	/// <summary>Moves the scroll view so the child sits in its middle, and reports the child.</summary>
	public void CenterOn(Transform target)
	{
		if (target == null) return;
		UIScrollView view = NGUILayout.FindInParents<UIScrollView>(transform);
		if (view != null)
		{
			view.MoveRelative(NGUILayout.Middle(view) - target.position);
		}
		mCenteredObject = target.gameObject;
		if (onCenter != null) onCenter(mCenteredObject);
	}
}

public class UIWrapContent : MonoBehaviour
{
	/// <summary>The distance between two items along the scroll view.</summary>
	public int itemSize = 100;

	/// <summary>Nothing scrolls here, so the items keep their places.</summary>
	public void SortBasedOnScrollMovement()
	{
	}
}
