/*
 * Holds the pause panel's mission label, music and sound sliders, blood toggle and slider clip,
 * with write-only properties that push assigned values into those widgets.
 */
using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay {
	public class ViewPanel_LevelPause : View_Panel<ViewPanel_LevelPause> {
		//Fields
		public UILabel labelMissionInfo;
		public UISlider sliderMusic;
		public UISlider sliderSound;
		public UIToggle toggleBlood;
		public AudioClip acSlider;
		//Properties
		public string labelMissionInfoText {
			set {
				if(labelMissionInfo) {
					labelMissionInfo.text = value;
				}
			}
		}
		/// <summary>
		/// Assigns only when the slider exists and holds a different value; the music slider and
		/// blood toggle setters follow the same rule.
		/// </summary>
		public float sliderSoundValue {
			set {
				if(sliderSound && sliderSound.value != value) {
					sliderSound.value = value;
				}
			}
		}
		public float sliderMusicValue {
			set {
				if(sliderMusic && sliderMusic.value != value) {
					sliderMusic.value = value;
				}
			}
		}
		public bool toggleBloodValue {
			set {
				if(toggleBlood && toggleBlood.value != value) {
					toggleBlood.value = value;
				}
			}
		}
	}
}
