/*
 * Fills the attached popup list with Localization's known languages, selects the current language,
 * and sets Localization.language whenever the user changes the choice.
 */
using UnityEngine;

/// <summary>
/// Language selection drop-down list
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;
	/// <summary>
	/// Guards OnEnable, which runs before Start on first activation, so Refresh waits until Start
	/// has set this flag.
	/// </summary>
	bool mStarted = false;

	void Awake () { mList = GetComponent<UIPopupList>(); }

	void Start ()
	{
		mStarted = true;
		Refresh();
		EventDelegate.Add(mList.onChange, delegate() { Localization.language = UIPopupList.current.value; });
	}

	void OnEnable () { if (mStarted) Refresh(); }

	/// <summary>
	/// Localize the components on this object and all children.
	/// </summary>

	public void Refresh ()
	{
		if (mList != null && Localization.knownLanguages != null)
		{
			mList.Clear();

			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
				mList.items.Add(Localization.knownLanguages[i]);

			mList.value = Localization.language;
		}
	}

	void OnLocalize () { Refresh(); }
}
