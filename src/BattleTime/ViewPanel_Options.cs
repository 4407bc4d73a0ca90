/*
 * Holds references for an options panel with sound and music sliders, a blood toggle, language
 * arrows and buttons, and setters that push stored values into those controls.
 */
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class ViewPanel_Options : View_Panel<ViewPanel_Options>
	{
		public UILabel labelHeader;
		public UISlider sliderSound;
		public UISlider sliderMusic;
		public UIToggle toggleBlood;
		public UIButton buttonClose;
		public UIButton buttonAccept;
		public UIButton buttonVerification;
		public UIButton buttonLangPrev;
		public UIButton buttonLangNext;
		public UISprite spriteLangPrev;
		public UISprite spriteLangCurr;
		public UISprite spriteLangNext;
		public UIButton buttonAuthors;
		public UILabel labelLangCurr;
		public AudioClip acSlider;

		//SETTERS:
		public string header { set { if (labelHeader) labelHeader.text = value; } }
		/// <summary>
		/// Writes only when the value differs, so pushing an unchanged setting leaves the slider
		/// untouched, along with anything that reacts to its writes.
		/// </summary>
		public float sliderSoundValue { set { if (sliderSound) if (sliderSound.value != value) sliderSound.value = value; } }
		public float sliderMusicValue { set { if (sliderMusic) if (sliderMusic.value != value) sliderMusic.value = value; } }
		public bool toggleBloodValue { set { if (toggleBlood) if (toggleBlood.value != value) toggleBlood.value = value; } }
	}
}
