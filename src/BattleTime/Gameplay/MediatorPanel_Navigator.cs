/*
 * Connects the navigator panel to game state: OnPrep binds its five buttons and subscribes to
 * focus and pause signals, layout switches, level load, victory and defeat events and both volume
 * options, and OnFree removes every one of those subscriptions, so the two must stay in step.
 * Music comes from the panel's audio source, starting on a randomly chosen map track and switching
 * to a victory or defeat track. Campaign, restart and Escape each fill the shared dialog model and
 * dispatch the show-dialog signal, and the chosen callback reloads a scene or quits. Level
 * milestones and menu choices are reported as custom analytics events carrying the mission name,
 * the level timer as an int floored at 1, and the difficulty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime.Gameplay {
	public class MediatorPanel_Navigator : Mediator_Panel<ViewPanel_Navigator> {
		//Constructors
		public MediatorPanel_Navigator() {
		}
		//Delegates
		protected override void OnPrep() {
			base.OnPrep();
			// Each string names one of the private handlers below, so renaming a handler means
			// changing its string here too.
			SetDelegate(view.buttonCampaign, "OnClickButtonCampaign");
			SetDelegate(view.buttonManual, "OnClickButtonManual");
			SetDelegate(view.buttonOptions, "OnClickButtonOptions");
			SetDelegate(view.buttonRestart, "OnClickButtonRestart");
			SetDelegate(view.buttonPlay, "OnClickButtonPlay");
			//Signaller
			Signaller<Signaller_ApplicationFocus, bool>.instance.AddListener(OnFocus);
			Signaller<Signaller_ApplicationPause, bool>.instance.AddListener(OnPause);
			//Commands
			Command<Command_SwitchLayout>.instance.onSwitchLayout += new System.Action<Layout_Name>(OnSwitchLayout);
			//Events
			Model_LevelHost.instance.levelLoaded.Listener += OnLoadedLevel;
			// Victory and defeat both report an analytics event and replace the map music with the
			// matching end track.
			Model_LevelHost.instance.levelPassed.Listener += OnVictory;
			Model_LevelHost.instance.levelFailed.Listener += OnDefeat;
			//Options
			ModelHost_Options.instance.soundVolume.onChange += OnChangeOptionsSoundVolume;
			// Volume changes after start-up arrive through these handlers; the starting values are
			// applied once at the end of OnPrep.
			ModelHost_Options.instance.musicVolume.onChange += OnChangeOptionsMusicVolume;
			//Widgets
			if(view.widgetLock) {
			}
			//Music
			view.audioSourceMusic = GetComponent<AudioSource>();
			// The random value picks the map track: 0, 1 or 2 selects musicMap1, musicMap2 or
			// musicMap3 and plays it after 0.5 s; an unassigned clip for the chosen slot leaves
			// the music silent.
			if(view.audioSourceMusic) {
				int rand = ShadowMath.RandomValue(3);
				if(rand == 0 && view.musicMap1) {
					view.audioSourceMusic.clip = view.musicMap1;
					view.audioSourceMusic.PlayDelayed(0.5f);
				}
				if(rand == 1 && view.musicMap2) {
					view.audioSourceMusic.clip = view.musicMap2;
					view.audioSourceMusic.PlayDelayed(0.5f);
				}
				if(rand == 2 && view.musicMap3) {
					view.audioSourceMusic.clip = view.musicMap3;
					view.audioSourceMusic.PlayDelayed(0.5f);
				}
			}
			//Force
			if(view.audioSourceMusic) {
				// Setting ignoreListenerVolume keeps this source out of AudioListener.volume,
				// which carries the sound option, so the music and sound settings act
				// independently.
				view.audioSourceMusic.ignoreListenerVolume = true;
				view.audioSourceMusic.volume = ModelHost_Options.instance.musicVolume.value;
			}
			AudioListener.volume = ModelHost_Options.instance.soundVolume.value;
		}
		//Methods
		protected override void OnFree() {
			// Mirrors OnPrep; removing a freshly created delegate still works because delegates
			// compare by target and method, and any handler left attached would let the singletons
			// keep calling this mediator after it is freed.
			base.OnFree();
			DelDelegate(view.buttonCampaign);
			DelDelegate(view.buttonManual);
			DelDelegate(view.buttonOptions);
			DelDelegate(view.buttonRestart);
			DelDelegate(view.buttonPlay);
			//Signaller
			Signaller<Signaller_ApplicationFocus, bool>.instance.RemoveListener(OnFocus);
			Signaller<Signaller_ApplicationPause, bool>.instance.RemoveListener(OnPause);
			//Commands
			Command<Command_SwitchLayout>.instance.onSwitchLayout -= new System.Action<Layout_Name>(OnSwitchLayout);
			//Events
			Model_LevelHost.instance.levelLoaded.Listener -= OnLoadedLevel;
			Model_LevelHost.instance.levelPassed.Listener -= OnVictory;
			Model_LevelHost.instance.levelFailed.Listener -= OnDefeat;
			//Options
			ModelHost_Options.instance.soundVolume.onChange -= OnChangeOptionsSoundVolume;
			ModelHost_Options.instance.musicVolume.onChange -= OnChangeOptionsMusicVolume;
			//Widgets
			if(view.widgetLock) {
			}
		}
		/// <summary>
		/// Reports level start with only the mission name, unlike the other events, which also send
		/// time and difficulty.
		/// </summary>
		private void OnLoadedLevel() {
			IService_Unity.instance.CustomEvent(Event_Name.LevelStart.ToString(), new Dictionary<string, object>() {
				{ "Name", Model_LevelHost.instance.mission.name },
			});
		}
		/// <summary>
		/// Sets the global listener volume; the music source ignores it, so only sound effects
		/// change.
		/// </summary>
		private void OnChangeOptionsSoundVolume(float value) {
			AudioListener.volume = value;
		}
		private void OnChangeOptionsMusicVolume(float value) {
			if(view.audioSourceMusic) {
				view.audioSourceMusic.volume = value;
			}
		}
		private void OnClickButtonManual() {
			Command<Command_SwitchLayout>.instance.Show(Layout_Name.Common_Notes);
		}
		private void OnClickButtonOptions() {
			Command<Command_SwitchLayout>.instance.Show(Layout_Name.Common_Options);
		}
		/// <summary>
		/// Resuming reports the timer truncated to an int and floored at 1, so 0.4 becomes 1 and
		/// 37.9 becomes 37, then shows the field layout, which hides these buttons through
		/// OnSwitchLayout.
		/// </summary>
		private void OnClickButtonPlay() {
			IService_Unity.instance.CustomEvent(Event_Name.LevelPlay_FromPause.ToString(), new Dictionary<string, object>() {
				{ "Name", Model_LevelHost.instance.mission.name },
				{ "Time", Mathf.Max(1, (int)Model_LevelHost.instance.levelTimer) },
				{ "Difficulty", (int)Model_LevelHost.instance.currDifficulty },
			});
			Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Field);
		}
		/// <summary>
		/// The dialog model is shared with the restart and Escape handlers, so every field is set
		/// here before dispatching; the navigator layout is shown again afterwards.
		/// </summary>
		private void OnClickButtonCampaign() {
			ModelHost_Dialogs.instance.header = IServiceLocalization_Local.instance.Get("DialogBox_Header_LevelExit");
			ModelHost_Dialogs.instance.message = IServiceLocalization_Local.instance.Get("DialogBox_Message_LevelExit");
			ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
			ModelHost_Dialogs.instance.iconName = "Button_Login";
			ModelHost_Dialogs.instance.onButton = OnButtonLevelExit;
			ModelHost_Dialogs.instance.nextLayout = Layout_Name.Common_Options;
			Signal_ShowDialog.instance.Dispatch(true, true, false);
			Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Navigator);
		}
		/// <summary>
		/// Accept reports the quit and loads the Campaign scene; Reject and any other button do
		/// nothing.
		/// </summary>
		private void OnButtonLevelExit(ModelHost_Dialogs.Buttons button) {
			switch(button) {
				case ModelHost_Dialogs.Buttons.Accept:
					IService_Unity.instance.CustomEvent(Event_Name.LevelQuit_FromPause.ToString(), new Dictionary<string, object>() {
						{ "Name", Model_LevelHost.instance.mission.name },
						{ "Time", Mathf.Max(1, (int)Model_LevelHost.instance.levelTimer) },
						{ "Difficulty", (int)Model_LevelHost.instance.currDifficulty },
					});
					SceneManager.LoadScene("Campaign");
					break;
				case ModelHost_Dialogs.Buttons.Reject:
					break;
			}
		}
		private void OnClickButtonRestart() {
			ModelHost_Dialogs.instance.header = IServiceLocalization_Local.instance.Get("DialogBox_Header_LevelRestart");
			ModelHost_Dialogs.instance.message = IServiceLocalization_Local.instance.Get("DialogBox_Message_LevelRestart");
			ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
			ModelHost_Dialogs.instance.iconName = "Button_Restart";
			ModelHost_Dialogs.instance.onButton = OnButtonLevelRestart;
			ModelHost_Dialogs.instance.nextLayout = Layout_Name.Common_Options;
			Signal_ShowDialog.instance.Dispatch(true, true, false);
			Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Navigator);
		}
		/// <summary>
		/// Accept raises both player counters by 1 before reporting the restart and reloading the
		/// Gameplay scene; Reject and any other button do nothing.
		/// </summary>
		private void OnButtonLevelRestart(ModelHost_Dialogs.Buttons button) {
			switch(button) {
				case ModelHost_Dialogs.Buttons.Accept:
					//Event
					Model_Player.instance.sidEventSpecialPackHelp.IncValue(1);
					Model_Player.instance.sidEventSkipMission.IncValue(1);
					IService_Unity.instance.CustomEvent(Event_Name.LevelRestart_FromPause.ToString(), new Dictionary<string, object>() {
						{ "Name", Model_LevelHost.instance.mission.name },
						{ "Time", Mathf.Max(1, (int)Model_LevelHost.instance.levelTimer) },
						{ "Difficulty", (int)Model_LevelHost.instance.currDifficulty },
					});
					SceneManager.LoadScene("Gameplay");
					break;
				case ModelHost_Dialogs.Buttons.Reject:
					break;
			}
		}
		/// <summary>
		/// Callback for the Escape dialog; only Accept quits the application.
		/// </summary>
		private void OnCallbackDialogGameExit(ModelHost_Dialogs.Buttons button) {
			switch(button) {
				case ModelHost_Dialogs.Buttons.Accept:
					Application.Quit();
					break;
				case ModelHost_Dialogs.Buttons.Reject:
					break;
			}
		}
		/// <summary>
		/// Reports victory, then stops the map track and plays musicVictory after 0.5 s in its
		/// place.
		/// </summary>
		private void OnVictory() {
			IService_Unity.instance.CustomEvent(Event_Name.LevelVictory.ToString(), new Dictionary<string, object>() {
				{ "Name", Model_LevelHost.instance.mission.name },
				{ "Time", Mathf.Max(1, (int)Model_LevelHost.instance.levelTimer) },
				{ "Difficulty", (int)Model_LevelHost.instance.currDifficulty },
			});
			if(view.audioSourceMusic) {
				view.audioSourceMusic.Stop();
				view.audioSourceMusic.clip = view.musicVictory;
				view.audioSourceMusic.PlayDelayed(0.5f);
			}
		}
		/// <summary>
		/// Same steps as OnVictory, with the defeat event and musicDefeat.
		/// </summary>
		private void OnDefeat() {
			IService_Unity.instance.CustomEvent(Event_Name.LevelDefeat.ToString(), new Dictionary<string, object>() {
				{ "Name", Model_LevelHost.instance.mission.name },
				{ "Time", Mathf.Max(1, (int)Model_LevelHost.instance.levelTimer) },
				{ "Difficulty", (int)Model_LevelHost.instance.currDifficulty },
			});
			if(view.audioSourceMusic) {
				view.audioSourceMusic.Stop();
				view.audioSourceMusic.clip = view.musicDefeat;
				view.audioSourceMusic.PlayDelayed(0.5f);
			}
		}
		/// <summary>
		/// Acts only when focus is lost and the battle is not already paused, then opens the
		/// options layout; regaining focus does nothing.
		/// </summary>
		private void OnFocus(bool focus) {
			if(focus) {
				return;
			}
			if(Model_LevelHost.instance.battleIsPaused) {
				return;
			}
			Command<Command_SwitchLayout>.instance.Show(Layout_Name.Common_Options);
		}
		/// <summary>
		/// Counterpart of OnFocus: acts only when the application pauses and the battle is not
		/// already paused.
		/// </summary>
		private void OnPause(bool pause) {
			if(!pause) {
				return;
			}
			if(Model_LevelHost.instance.battleIsPaused) {
				return;
			}
			Command<Command_SwitchLayout>.instance.Show(Layout_Name.Common_Options);
		}
		/// <summary>
		/// Options and notes layouts show all five buttons and the listed gameplay layouts hide
		/// them; any other layout, including the navigator layout shown by the dialogs, leaves them
		/// as they were.
		/// </summary>
		private void OnSwitchLayout(Layout_Name layout) {
			switch(layout) {
				case Layout_Name.Common_Options:
				case Layout_Name.Common_Notes:
					NGUITools.SetActiveSelf(view.buttonCampaign.gameObject, true);
					NGUITools.SetActiveSelf(view.buttonManual.gameObject, true);
					NGUITools.SetActiveSelf(view.buttonOptions.gameObject, true);
					NGUITools.SetActiveSelf(view.buttonRestart.gameObject, true);
					NGUITools.SetActiveSelf(view.buttonPlay.gameObject, true);
					break;
				case Layout_Name.Gameplay_Field:
				case Layout_Name.Gameplay_Defeat:
				case Layout_Name.Gameplay_Victory:
				case Layout_Name.Gameplay_Start:
				case Layout_Name.Gameplay_Tutorial:
					NGUITools.SetActiveSelf(view.buttonCampaign.gameObject, false);
					NGUITools.SetActiveSelf(view.buttonManual.gameObject, false);
					NGUITools.SetActiveSelf(view.buttonOptions.gameObject, false);
					NGUITools.SetActiveSelf(view.buttonRestart.gameObject, false);
					NGUITools.SetActiveSelf(view.buttonPlay.gameObject, false);
					break;
				default:
					break;
			}
		}
		/// <summary>
		/// Polled every frame; each Escape press refills the shared dialog model with the game-exit
		/// dialog and shows it, and OnCallbackDialogGameExit handles the answer.
		/// </summary>
		private void Update() {
			if(Input.GetKeyDown(KeyCode.Escape)) {
				ModelHost_Dialogs.instance.header = IServiceLocalization_Local.instance.Get("DialogBox_Header_GameExit");
				ModelHost_Dialogs.instance.message = IServiceLocalization_Local.instance.Get("DialogBox_Message_GameExit");
				ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
				ModelHost_Dialogs.instance.iconName = "Button_Login";
				ModelHost_Dialogs.instance.onButton = OnCallbackDialogGameExit;
				ModelHost_Dialogs.instance.nextLayout = Layout_Name.Common_Options;
				Signal_ShowDialog.instance.Dispatch(true, true, false);
				Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Navigator);
			}
		}
	}
}
