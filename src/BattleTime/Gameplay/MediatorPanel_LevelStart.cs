/*
 * Runs the briefing panel shown before a level starts: difficulty toggles with a reward summary,
 * Back and Play buttons, and a skip-level offer paid for with a rewarded video ad. A loaded level
 * preselects a toggle, each toggle change refreshes its sprite and the status label, and Play
 * copies the chosen toggle into Model_LevelHost.currDifficulty before moving to the field layout.
 * Victories and defeats reset or raise the player's sidEventSkipMission counter, and the skip
 * button appears only while that counter is above zero and the mission is skippable. Skipping goes
 * through the dialog model, an ad request and the reward callback, which opens neighbouring
 * missions and reloads the Campaign scene.
 */
using LorvoTix.Shadow;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LorvoTix.BattleTime.Gameplay
{
	public class MediatorPanel_LevelStart : Mediator_Panel<ViewPanel_LevelStart>
	{
		public MediatorPanel_LevelStart()
		{
		}


		protected override void OnPrep()
		{
			base.OnPrep();

			SetDelegate(view.buttonBack, "OnClickButtonBack");
			SetDelegate(view.buttonPlay, "OnClickButtonPlay");
			SetDelegate(view.buttonSkipLevel.button, "OnClickButtonSkipLevel");

			AddDelegate(view.toggleSimple, "OnChangeSimple");
			AddDelegate(view.toggleNormal, "OnChangeNormal");
			AddDelegate(view.toggleExpert, "OnChangeExpert");
			AddDelegate(view.toggleBrutal, "OnChangeBrutal");
			AddDelegate(view.toggleUnreal, "OnChangeUnreal");

			Model_LevelHost.instance.levelPassed.Listener += OnVictory;
			Model_LevelHost.instance.levelFailed.Listener += OnDefeat;

			// The reward callback stays subscribed for the mediator's whole lifetime, so it still
			// runs while the panel is hidden behind the dialog and ad.
			IService_IronSource.Instance.onRewarded += OnRewardedIronSource;

			Command<Command_SwitchLayout>.instance.onSwitchLayout += OnSwitchLayout;

			Model_LevelHost.instance.levelLoaded.Listener += OnLoadedLevel;
		}

		protected override void OnFree()
		{
			base.OnFree();

			DelDelegate(view.buttonBack);
			DelDelegate(view.buttonPlay);
			DelDelegate(view.buttonSkipLevel.button);

			DelDelegate(view.toggleSimple);
			DelDelegate(view.toggleNormal);
			DelDelegate(view.toggleExpert);
			DelDelegate(view.toggleBrutal);
			DelDelegate(view.toggleUnreal);

			Model_LevelHost.instance.levelPassed.Listener -= OnVictory;
			Model_LevelHost.instance.levelFailed.Listener -= OnDefeat;

			IService_IronSource.Instance.onRewarded -= OnRewardedIronSource;

			Command<Command_SwitchLayout>.instance.onSwitchLayout -= OnSwitchLayout;

			Model_LevelHost.instance.levelLoaded.Listener -= OnLoadedLevel;
		}

		void OnLoadedLevel()
		{
			// The toggle one step above the stored value is selected: -1 selects Simple, 0 Normal,
			// 2 Brutal, and 3 or more Unreal. A value below -1 leaves every toggle off.
			view.toggleSimple.value = Model_LevelHost.instance.mission.sidDifficulty.value + 1 == 0;
			view.toggleNormal.value = Model_LevelHost.instance.mission.sidDifficulty.value + 1 == 1;
			view.toggleExpert.value = Model_LevelHost.instance.mission.sidDifficulty.value + 1 == 2;
			view.toggleBrutal.value = Model_LevelHost.instance.mission.sidDifficulty.value + 1 == 3;
			view.toggleUnreal.value = Model_LevelHost.instance.mission.sidDifficulty.value + 1 >= 4;

			if (view.labelHeader)
			{
				view.labelHeader.text = $"{IServiceLocalization_Local.instance.Get("Label_Briefing")} #{Model_LevelHost.instance.mission.num}";
			}
		}

		/// <summary>
		/// Any win clears the failure counter, which hides the skip offer the next time this panel
		/// is shown.
		/// </summary>
		void OnVictory()
		{
			Model_Player.instance.sidEventSkipMission.SetValue(0);
		}

		void OnDefeat()
		{
			// Each defeat adds one, so a single failure since the last win is enough for the skip
			// offer.
			Model_Player.instance.sidEventSkipMission.IncValue(1);
		}

		void UpdateButtons()
		{
			ModelItem_Mission mission = Model_LevelHost.instance.mission;

			NGUITools.SetActiveSelf(view.buttonSkipLevel.gameObject, Model_Player.instance.sidEventSkipMission.value > 0 && ModelHost_Missions.instance.IsSkippable(mission));
		}

		/// <summary>
		/// Refreshes one difficulty toggle. Its tween sprite becomes Button_Restart when the
		/// mission's stored sidDifficulty is at least the difficulty's int value, otherwise
		/// Button_Missions.
		/// </summary>
		void UpdateLabelStatus(UIToggle toggle, UILabel label, ModelItem_Mission.Difficulty difficulty)
		{
			if (toggle)
			{
				UISprite sprite = toggle.tween.GetComponent<UISprite>();
				if (sprite)
				{
					bool impossibleChoice = Model_LevelHost.instance.mission.sidDifficulty.value >= (int)difficulty;
					sprite.spriteName = impossibleChoice ? "Button_Restart" : "Button_Missions";
				}
			}

			// Switching a toggle off only refreshes its sprite; the label text follows the toggle
			// that was switched on.
			if (!toggle.value)
				return;

			if (label)
			{
				int coinsPerOne = Model_LevelHost.instance.mission.GetRewardCoins(difficulty);
				int starsPerOne = Model_LevelHost.instance.mission.GetRewardStars(difficulty);
				string difficultyTitle = Model_LevelHost.instance.mission.GetDifficultyTitle(difficulty);
				string status = Model_LevelHost.instance.mission.GetMissionStatus(difficulty);
				string header = IServiceLocalization_Local.instance.Get("Label_Reward");
				// Example output: "<title> : <status>\n<Reward> : 120[Currency_Coins]", with the
				// coin count for the chosen difficulty.
				view.labelStatus.text = string.Format("{0} : {1}\n{2} : {3}[Currency_Coins]", difficultyTitle, status, header, coinsPerOne);
			}
		}

		/// <summary>
		/// The five handlers differ only in difficulty, and UIToggle.current is the toggle whose
		/// change fired the event.
		/// </summary>
		void OnChangeSimple()
		{
			UpdateLabelStatus(UIToggle.current, view.labelStatus, ModelItem_Mission.Difficulty.Simple);
		}

		void OnChangeNormal()
		{
			UpdateLabelStatus(UIToggle.current, view.labelStatus, ModelItem_Mission.Difficulty.Normal);
		}

		void OnChangeExpert()
		{
			UpdateLabelStatus(UIToggle.current, view.labelStatus, ModelItem_Mission.Difficulty.Expert);
		}

		void OnChangeBrutal()
		{
			UpdateLabelStatus(UIToggle.current, view.labelStatus, ModelItem_Mission.Difficulty.Brutal);
		}

		void OnChangeUnreal()
		{
			UpdateLabelStatus(UIToggle.current, view.labelStatus, ModelItem_Mission.Difficulty.Unreal);
		}

		/// <summary>
		/// Logs the quit with the mission name before leaving for the Campaign scene.
		/// </summary>
		void OnClickButtonBack()
		{
			IService_Unity.instance.CustomEvent(
				Event_Name.LevelQuit_FromStart.ToString(),
				new Dictionary<string, object>()
				{
				{ "Name", Model_LevelHost.instance.mission.name }
				});

			SceneManager.LoadScene("Campaign");
		}

		void OnClickButtonPlay()
		{
			// These are separate ifs, not else-ifs: if several toggles are on, the last one
			// checked wins, and if none is on, currDifficulty keeps its previous value.
			if (view.toggleSimple.value)
			{
				Model_LevelHost.instance.currDifficulty = ModelItem_Mission.Difficulty.Simple;
			}
			if (view.toggleNormal.value)
			{
				Model_LevelHost.instance.currDifficulty = ModelItem_Mission.Difficulty.Normal;
			}
			if (view.toggleExpert.value)
			{
				Model_LevelHost.instance.currDifficulty = ModelItem_Mission.Difficulty.Expert;
			}
			if (view.toggleBrutal.value)
			{
				Model_LevelHost.instance.currDifficulty = ModelItem_Mission.Difficulty.Brutal;
			}
			if (view.toggleUnreal.value)
			{
				Model_LevelHost.instance.currDifficulty = ModelItem_Mission.Difficulty.Unreal;
			}

			// Logs after the difficulty is chosen, so the event records the value actually used.
			IService_Unity.instance.CustomEvent(
				Event_Name.LevelPlay_FromStart.ToString(),
				new Dictionary<string, object>()
				{
				{ "Name", Model_LevelHost.instance.mission.name },
				{ "Difficulty", (int)Model_LevelHost.instance.currDifficulty}
				});

			Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Field);
		}

		void OnClickBlocker(GameObject go)
		{
			Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Field);
		}

		void OnClickButtonSkipLevel()
		{
			// Dialog content is written into the shared ModelHost_Dialogs fields before the show
			// signal is dispatched.
			string nameHeader = ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("DialogBox_Header_SpecialPack_Sale"));
			string rewardMessage = ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("DialogBox_Message_RewardedVideoAd"));
			string skipMessage = ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Label_SkipMission"));

			ModelHost_Dialogs.instance.header = nameHeader;
			ModelHost_Dialogs.instance.message = rewardMessage + "\n" + skipMessage;
			ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
			ModelHost_Dialogs.instance.iconName = "Button_CoinsPack_5";
			ModelHost_Dialogs.instance.onButton = OnCallbackDialogSkipLevel;
			ModelHost_Dialogs.instance.nextLayout = Layout_Name.Gameplay_Start;

			Signal_ShowDialog.instance.Dispatch(true, true, false);

			// Switching to the navigator layout hides this panel through OnSwitchLayout's default
			// branch.
			Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Navigator);
		}

		void OnCallbackDialogSkipLevel(ModelHost_Dialogs.Buttons button)
		{
			switch (button)
			{
				case ModelHost_Dialogs.Buttons.Accept:
					// This reward tag must match the one checked in OnRewardedIronSource, or a
					// finished ad skips nothing.
					IService_IronSource.Instance.Show(IService_IronSource.AdType.RewardedVideoAd, reward: "AfterRestart_SkipLevel");
					break;

				case ModelHost_Dialogs.Buttons.Reject:
					break;
			}
		}

		void OnRewardedIronSource(string rewardName, int amount)
		{
			// Rewards with any other name, or with an amount of zero or less, are ignored.
			if (rewardName == "AfterRestart_SkipLevel" && amount > 0)
			{
				NGUITools.SetActiveSelf(view.buttonSkipLevel.gameObject, false);

				ModelItem_Mission currentMission = Model_LevelHost.instance.mission;
				bool wasCompleted = currentMission.completed;
				ModelItem_Mission nextMission = null;
				ModelItem_Mission neighborMission = null;
				// Every existing neighbour that is not yet completed gets MaxValue(1) on its
				// availability, and the first such neighbour becomes the next mission. Example:
				// with neighbours 4 and 5 where only 4 is completed, mission 5 is opened and
				// chosen.
				foreach (int neighborNum in currentMission.neighbors)
				{
					neighborMission = ModelHost_Missions.instance.GetMission(neighborNum);
					if (neighborMission == null)
						continue;
					if (neighborMission.completed)
						continue;
					neighborMission.sidAvailability.MaxValue(1);
					if (nextMission == null)
						nextMission = neighborMission;
				}

				// The fallback search and the change of current mission happen only when the
				// skipped mission was not already completed; a replayed completed mission leaves
				// currMissionNum alone.
				if (nextMission == null && !wasCompleted)
					nextMission = ModelHost_Missions.instance.GetNextMission();
				if (nextMission != null && !wasCompleted)
					ModelHost_Missions.instance.currMissionNum = nextMission.num;

				IService_Unity.instance.CustomEvent(
				Event_Name.LevelSkip_FromStart.ToString(),
				new Dictionary<string, object>()
				{
				{ "Name", Model_LevelHost.instance.mission.name }
				});

				SceneManager.LoadScene("Campaign");
			}
		}

		/// <summary>
		/// Shows the panel only for the Gameplay_Start layout, and refreshes skip-button visibility
		/// each time it appears.
		/// </summary>
		void OnSwitchLayout(Layout_Name layout)
		{
			switch (layout)
			{
				case Layout_Name.Gameplay_Start:
					UpdateButtons();
					view.Show();
					break;

				default:
					view.Hide();
					break;
			}
		}

		void Update()
		{
			// Polls every 15th frame rather than every frame. The button can therefore be visible,
			// as decided by UpdateButtons, yet disabled while no ad is ready or the network flag
			// is false.
			if (Time.frameCount % 15 == 0)
			{
				view.buttonSkipLevel.isEnabled = IService_IronSource.Instance.IsRewardedVideoAvailable && ContextView_Common.internetPossiblyAvailable;
				view.buttonSkipLevel.captionVFX = IService_IronSource.Instance.IsRewardedVideoAvailable && ContextView_Common.internetPossiblyAvailable;
			}
		}
	}
}
