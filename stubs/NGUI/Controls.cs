// Stand-in for NGUI's controls (UIButton, UIToggle, UIProgressBar, UISlider, UIScrollBar,
// UIPopupList, UIInput): they keep their state, a click arrives as the engine message OnClick (as
// NGUI's UICamera sends it), and a change runs the control's onChange list with `current` set.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>The button whose onClick list is running.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] bool mIsEnabled = true;

	/// <summary>A disabled button (or a disabled component) ignores clicks.</summary>
	public bool isEnabled { get { return enabled && mIsEnabled; } set { mIsEnabled = value; } }

	protected virtual void OnClick()
	{
		if (!isEnabled || !gameObject.activeInHierarchy) return;
		UIButton previous = current;
		current = this;
		try
		{
			EventDelegate.Execute(onClick);
		}
		finally
		{
			current = previous;
		}
	}
}

public class UIToggle : MonoBehaviour
{
	/// <summary>The toggle whose onChange list is running.</summary>
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>The tween NGUI plays when the toggle changes; here only kept.</summary>
	public UITweener tween;

	/// <summary>A radio group (0: none): turning a toggle on turns the others of its group off.</summary>
	public int group;

	[SerializeField] bool mIsActive;

	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive == value) return;
			mIsActive = value;
			UIToggle previous = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = previous;
			}
			if (!value || group == 0) return;
			foreach (GameObject go in Engine.AllSceneObjects())
				foreach (UIToggle other in go.GetComponents<UIToggle>())
					if (other != this && other.group == group) other.value = false;
		}
	}

	/// <summary>A click on the toggle of a group that is on leaves it on.</summary>
	void OnClick()
	{
		if (enabled && gameObject.activeInHierarchy && (group == 0 || !value)) value = !value;
	}
}

public class UIProgressBar : MonoBehaviour
{
	/// <summary>The bar whose onChange list is running.</summary>
	public static UIProgressBar current;

	public Transform thumb;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] float mValue = 1f;

	/// <summary>From 0 to 1.</summary>
	public float value
	{
		get { return mValue; }
		set
		{
			float clamped = Mathf.Clamp01(value);
			if (mValue == clamped) return;
			mValue = clamped;
			UIProgressBar previous = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = previous;
			}
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}

public class UIPopupList : MonoBehaviour
{
	/// <summary>The list whose onChange list is running.</summary>
	public static UIPopupList current;

	public List<string> items = new List<string>();

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (value == null) return;
			UIPopupList previous = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = previous;
			}
		}
	}

	public void Clear()
	{
		items.Clear();
	}
}

public class UIInput : MonoBehaviour
{
	[SerializeField] string mValue = string.Empty;

	public string value { get { return mValue; } set { mValue = value ?? string.Empty; } }
}
