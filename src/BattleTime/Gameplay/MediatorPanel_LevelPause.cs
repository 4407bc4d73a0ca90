/*
 * Drives the in-level pause panel: volume sliders, a blood toggle and a mission label, with each
 * control change written straight into the options model. OnPrep seeds the controls from stored
 * options and subscribes to layout switches and level loading, and OnFree removes exactly those
 * subscriptions. The panel is visible only while the options layout is active, and the mission
 * label is rebuilt both when a level loads and whenever the panel is shown.
 */
using LorvoTix.Shadow;
using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{

	public class MediatorPanel_LevelPause : Mediator_Panel<ViewPanel_LevelPause>
	{

		/// <summary>
		/// Time.time of the last slider click sound, used to allow at most one click per 0.1 s. It
		/// starts at 0, so the first change plays once the game has run past 0.1 s.
		/// </summary>
		float tClip;


		public MediatorPanel_LevelPause()
		{
		}


		protected override void OnPrep()
		{
			base.OnPrep();

			SetDelegate(view.sliderSound, "OnChangeSliderSound");
			SetDelegate(view.sliderMusic, "OnChangeSliderMusic");
			SetDelegate(view.toggleBlood, "OnChangeToggleBlood");
			
			Command<Command_SwitchLayout>.instance.onSwitchLayout += OnSwitchLayout;
			Model_LevelHost.instance.levelLoaded.Listener += UpdateLabelMissionInfo;

			if (view.widgetLock)
			{
				UIEventListener.Get(view.widgetLock).onClick += OnClickLock;
			}

			view.sliderSoundValue = ModelHost_Options.instance.soundVolume.value;
			view.sliderMusicValue = ModelHost_Options.instance.musicVolume.value;
			// bloodSwitch is stored as an int where only 1 means on, so any other stored value
			// shows the toggle as off.
			view.toggleBloodValue = ModelHost_Options.instance.bloodSwitch.value == 1;
		}

		/// <summary>
		/// Every subscription made in OnPrep is removed here, so the singletons keep no reference
		/// to a freed mediator.
		/// </summary>
		protected override void OnFree()
		{
			base.OnFree();

			DelDelegate(view.sliderSound);
			DelDelegate(view.sliderMusic);
			DelDelegate(view.toggleBlood);
			
			Command<Command_SwitchLayout>.instance.onSwitchLayout -= OnSwitchLayout;
			Model_LevelHost.instance.levelLoaded.Listener -= UpdateLabelMissionInfo;

			if (view.widgetLock)
			{
				UIEventListener.Get(view.widgetLock).onClick -= OnClickLock;
			}
		}

		void UpdateLabelMissionInfo()
		{
			string difficultyTitle = Model_LevelHost.instance.mission.GetDifficultyTitle(Model_LevelHost.instance.currDifficulty);
			string header = IServiceLocalization_Local.instance.Get("LevelStatus_TapToContinue");
			// The localized template gets the difficulty title as {0} and the mission number as
			// {1}.
			view.labelMissionInfoText = string.Format(header, difficultyTitle, Model_LevelHost.instance.mission.num);
		}

		void OnChangeSliderSound()
		{
			ModelHost_Options.instance.soundVolume.SetValue(UIProgressBar.current.value);

			// Example: changes at 5.00, 5.05 and 5.12 s give a click at 5.00, none at 5.05 (gap
			// 0.05) and one at 5.12 (gap 0.12).
			if (view.acSlider && Time.time - tClip > 0.1f)
			{
				tClip = Time.time;
				ShadowTools.PlayAudioClip(view.acSlider);
			}
		}

		void OnChangeSliderMusic()
		{
			ModelHost_Options.instance.musicVolume.SetValue(UIProgressBar.current.value);
		}

		void OnChangeToggleBlood()
		{
			// Writes 1 or 0, which matches the == 1 test used when OnPrep seeds the toggle.
			ModelHost_Options.instance.bloodSwitch.SetValue(UIToggle.current.value ? 1 : 0);
		}

		void OnClickLock(GameObject go)
		{
			Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Field);
		}

		void OnSwitchLayout(Layout_Name layout)
		{
			if (layout == Layout_Name.Common_Options)
			{
				// The briefing may have changed the difficulty since the level loaded.
				UpdateLabelMissionInfo();
				view.Show();
			}
			else
				view.Hide();
		}
		
		void Update()
		{
		}



	}



}
