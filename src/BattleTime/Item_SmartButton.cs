/*
 * Wraps a button with optional caption and warning badges. Each setter writes only when its target
 * is assigned, and the text and number setters also show or hide the matching badge widget.
 */
using LorvoTix.Shadow;
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class Item_SmartButton : MonoBehaviour
	{
		public UIButton button;
		public UIWidget widgetCaption;
		public UIWidget widgetWarning;
		public UILabel labelCaption;
		public UILabel labelWarning;
		public ParticleSystem vfxCaption;
		public ParticleSystem vfxWarning;

		public bool isEnabled
		{
			set
			{
				if (button) button.isEnabled = value;
			}
			get
			{
				// Reads as false when no button is assigned.
				return button && button.isEnabled;
			}
		}

		public bool isWarning
		{
			set
			{
				if (widgetWarning) NGUITools.SetActive(widgetWarning.gameObject, value);
			}
			get
			{
				// Follows the warning widget's own active flag, so warningText and warningNum
				// change it too.
				return widgetWarning && widgetWarning.gameObject.activeSelf;
			}
		}

		public string captionText
		{
			set
			{
				if (labelCaption)
				{
					labelCaption.text = value;
					// widgetCaption must be assigned whenever labelCaption is; null or empty text
					// hides the badge.
					NGUITools.SetActive(widgetCaption.gameObject, !string.IsNullOrEmpty(value));
				}
			}
		}

		public string warningText
		{
			set
			{
				if (labelWarning)
				{
					labelWarning.text = value;
					NGUITools.SetActive(widgetWarning.gameObject, !string.IsNullOrEmpty(value));
				}
			}
		}

		public int captionNum
		{
			set
			{
				if (labelCaption)
				{
					labelCaption.text = value.ToString();
					// Only positive counts show the badge: 0 or -2 still write the number but hide
					// the widget.
					NGUITools.SetActive(widgetCaption.gameObject, value > 0);
				}
			}
		}

		public int warningNum
		{
			set
			{
				if (labelWarning)
				{
					labelWarning.text = value.ToString();
					NGUITools.SetActive(widgetWarning.gameObject, value > 0);
				}
			}
		}

		public bool captionVFX
		{
			set
			{
				if (vfxCaption)
				{
					if (value) vfxCaption.Play();
					else vfxCaption.Stop();
				}
			}
		}

		public bool warningVFX
		{
			set
			{
				if (vfxWarning)
				{
					if (value) vfxWarning.Play();
					else vfxWarning.Stop();
				}
			}
		}
	}
}
