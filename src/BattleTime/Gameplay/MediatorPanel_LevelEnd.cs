/*
 * Drives the end-of-level panel that appears after a mission is won or lost. OnPrep subscribes
 * button handlers, the rewarded-ad callback, the level pass and fail signals, and layout switches,
 * and OnFree removes the same subscriptions, so the two lists must stay paired. A switch to the
 * victory or defeat layout fills the header, status text and button set and shows the view, while
 * any other layout hides it. The skip-level and double-reward buttons open a shared dialog whose
 * Accept starts a rewarded video. The ad service's reward callback then applies the skip or the
 * bonus, matched by the placement string given when the video was shown.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime.Gameplay
{
    /// <summary>
    /// Mediator over ViewPanel_LevelEnd; it keeps no fields of its own and reads all mission,
    /// player and timer state from the shared singletons each time it needs them.
    /// </summary>
    public class MediatorPanel_LevelEnd : Mediator_Panel<ViewPanel_LevelEnd>
    {
        protected override void OnPrep()
        {
            base.OnPrep();

            // Each string names a handler method of this class, so a renamed handler needs its
            // string changed too. The two ad buttons are wrappers: their inner button is wired
            // here, while their gameObject, isEnabled and captionVFX are used elsewhere.
            SetDelegate(view.buttonReplayL, "OnClickButtonReplayL");
            SetDelegate(view.buttonReplayR, "OnClickButtonReplayR");
            SetDelegate(view.buttonNext, "OnClickButtonNext");
            SetDelegate(view.buttonBack, "OnClickButtonBack");
            SetDelegate(view.buttonDoubleReward.button, "OnClickButtonDoubleReward");
            SetDelegate(view.buttonSkipLevel.button, "OnClickButtonSkipLevel");

            // The ad service raises onRewarded for every placement, so OnRewardedIronSource must
            // filter by reward name itself.
            IService_IronSource.Instance.onRewarded += OnRewardedIronSource;

            // Stats are recomputed when the level is either passed or failed; only a pass submits
            // scores.
            Model_LevelHost.instance.levelPassed.Listener += UpdateToolbarStats;
            Model_LevelHost.instance.levelFailed.Listener += UpdateToolbarStats;

            // Layout switches are the only path that shows or hides this panel and refreshes its
            // texts and buttons.
            Command<Command_SwitchLayout>.instance.onSwitchLayout += OnSwitchLayout;
        }

        /// <summary>
        /// Mirrors OnPrep one for one; any subscription added there without a removal here leaves
        /// singleton events calling into a freed mediator.
        /// </summary>
        protected override void OnFree()
        {
            base.OnFree();

            DelDelegate(view.buttonReplayL);
            DelDelegate(view.buttonReplayR);
            DelDelegate(view.buttonNext);
            DelDelegate(view.buttonBack);
            DelDelegate(view.buttonDoubleReward.button);
            DelDelegate(view.buttonSkipLevel.button);

            IService_IronSource.Instance.onRewarded -= OnRewardedIronSource;

            Model_LevelHost.instance.levelPassed.Listener -= UpdateToolbarStats;
            Model_LevelHost.instance.levelFailed.Listener -= UpdateToolbarStats;

            Command<Command_SwitchLayout>.instance.onSwitchLayout -= OnSwitchLayout;
        }

        /// <summary>
        /// Builds "&lt;Label_Mission&gt; #&lt;num&gt;", e.g. "Mission #7" when the localized label
        /// is "Mission" and the mission number is 7. The check on the label skips the update when
        /// the view has no header label assigned.
        /// </summary>
        void UpdateLabelHeader(bool victory)
        {
            if (view.labelHeader)
            {
                view.labelHeader.text = string.Format("{0} #{1}",
                                                      IServiceLocalization_Local.instance.Get("Label_Mission"),
                                                      Model_LevelHost.instance.mission.num);
            }
        }

        /// <summary>
        /// Victory shows double reward, left replay and next; defeat shows right replay, back, and
        /// skip only when the mission is skippable. Separate left and right replay buttons let each
        /// outcome log its own restart event.
        /// </summary>
        void UpdateButtons(bool victory)
        {
            if (victory)
            {
                NGUITools.SetActiveSelf(view.buttonDoubleReward.gameObject, true);
                NGUITools.SetActiveSelf(view.buttonSkipLevel.gameObject, false);
                NGUITools.SetActiveSelf(view.buttonReplayL.gameObject, true);
                NGUITools.SetActiveSelf(view.buttonReplayR.gameObject, false);
                NGUITools.SetActiveSelf(view.buttonNext.gameObject, true);
                NGUITools.SetActiveSelf(view.buttonBack.gameObject, false);
            }
            else
            {
                // Skippability is asked of the missions host for the mission just played, so a
                // defeat on an unskippable mission shows only replay and back.
                var mission = Model_LevelHost.instance.mission;

                NGUITools.SetActiveSelf(view.buttonDoubleReward.gameObject, false);
                NGUITools.SetActiveSelf(view.buttonSkipLevel.gameObject, ModelHost_Missions.instance.IsSkippable(mission));
                NGUITools.SetActiveSelf(view.buttonReplayL.gameObject, false);
                NGUITools.SetActiveSelf(view.buttonReplayR.gameObject, true);
                NGUITools.SetActiveSelf(view.buttonNext.gameObject, false);
                NGUITools.SetActiveSelf(view.buttonBack.gameObject, true);
            }
        }

        /// <summary>
        /// All values come from the current mission at the current difficulty. On victory the text
        /// reads, for example, "Hard : Complete\nReward : 120[Currency_Coins]"; on defeat it is
        /// "&lt;difficulty&gt; : &lt;Label_Defeat&gt;" with no reward line.
        /// </summary>
        void UpdateLabelStatus(bool victory)
        {
            if (view.labelStatus)
            {
                if (victory)
                {
                    var rewardCoins = Model_LevelHost.instance.mission.GetRewardCoins(Model_LevelHost.instance.currDifficulty);
                    var rewardStars = Model_LevelHost.instance.mission.GetRewardStars(Model_LevelHost.instance.currDifficulty);
                    var difficultyTitle = Model_LevelHost.instance.mission.GetDifficultyTitle(Model_LevelHost.instance.currDifficulty);
                    var missionStatus = Model_LevelHost.instance.mission.GetMissionStatus(Model_LevelHost.instance.currDifficulty);
                    var labelReward = IServiceLocalization_Local.instance.Get("Label_Reward");

                    // The [Currency_Coins] token is left in the text for the label to render, and
                    // the bonus branch of OnRewardedIronSource later appends to this exact text.
                    view.labelStatus.text = string.Format("{0} : {1}\n{2} : {3}[Currency_Coins]",
                                                          difficultyTitle, missionStatus, labelReward, rewardCoins);
                }
                else
                {
                    var difficultyTitle = Model_LevelHost.instance.mission.GetDifficultyTitle(Model_LevelHost.instance.currDifficulty);
                    var labelDefeat = IServiceLocalization_Local.instance.Get("Label_Defeat");
                    var labelReward = IServiceLocalization_Local.instance.Get("Label_Reward");

                    view.labelStatus.text = string.Format("{0} : {1}", difficultyTitle, labelDefeat);
                }
            }
        }

        /// <summary>
        /// Runs on both the pass and the fail signal. It animates kill and capture counts for all
        /// four player ids over 2 seconds, then computes the human player's score, which only a
        /// still-holding human records and submits.
        /// </summary>
        void UpdateToolbarStats()
        {
            if (view.itemKilledUnits)
            {
                var playerGreen = Model_LevelHost.instance.Player(Model_LevelItem_Player.Id.Green);
                var playerOrange = Model_LevelHost.instance.Player(Model_LevelItem_Player.Id.Orange);
                var playerRed = Model_LevelHost.instance.Player(Model_LevelItem_Player.Id.Red);
                var playerBlue = Model_LevelHost.instance.Player(Model_LevelItem_Player.Id.Blue);

                view.itemKilledUnits.Play(playerGreen.GetCounter(Model_LevelItem_Player.Counters.KilledUnits_All),
                                          playerOrange.GetCounter(Model_LevelItem_Player.Counters.KilledUnits_All),
                                          playerRed.GetCounter(Model_LevelItem_Player.Counters.KilledUnits_All),
                                          playerBlue.GetCounter(Model_LevelItem_Player.Counters.KilledUnits_All),
                                          2f);
            }

            if (view.itemCapturedBuildings)
            {
                var playerGreen = Model_LevelHost.instance.Player(Model_LevelItem_Player.Id.Green);
                var playerOrange = Model_LevelHost.instance.Player(Model_LevelItem_Player.Id.Orange);
                var playerRed = Model_LevelHost.instance.Player(Model_LevelItem_Player.Id.Red);
                var playerBlue = Model_LevelHost.instance.Player(Model_LevelItem_Player.Id.Blue);

                view.itemCapturedBuildings.Play(playerGreen.GetCounter(Model_LevelItem_Player.Counters.CapturedBuildings_All),
                                                playerOrange.GetCounter(Model_LevelItem_Player.Counters.CapturedBuildings_All),
                                                playerRed.GetCounter(Model_LevelItem_Player.Counters.CapturedBuildings_All),
                                                playerBlue.GetCounter(Model_LevelItem_Player.Counters.CapturedBuildings_All),
                                                2f);
            }

            if (view.itemLevelEndScore)
            {
                var mission = Model_LevelHost.instance.mission;
                // The timer is truncated to whole seconds with a floor of 1, so the score formula
                // and the best-time record never see 0; e.g. 0.6 s becomes 1 and 42.9 s becomes
                // 42.
                var missionTime = Mathf.Max(1, (int)Model_LevelHost.instance.levelTimer);
                var missionKills = Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.KilledUnits_All);
                var missionBuilds = Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.CapturedBuildings_All);
                var missionScore = Model_LevelHost.instance.mission.GetMissionScore(missionKills, missionBuilds, missionTime, Model_LevelHost.instance.currDifficulty);
                // The previous best is read before MaxValue below may raise it, so the score
                // animation compares the new score with the record as it stood before this run.
                var missionPlayerScore = mission.sidPlayerScore.value;

                // Only a victory (the human still holds something) sets records and scores.
                if (Model_LevelHost.instance.Holds(Model_LevelHost.instance.humanID))
                {
                    // MinValue keeps the shorter of the stored and new time and MaxValue keeps the
                    // higher score, so a worse run leaves both records untouched.
                    mission.sidPlayerTime.MinValue(missionTime);
                    mission.sidPlayerScore.MaxValue(missionScore);

                    // Campaign totals are read after the mission records are written, so any total
                    // built from those records already includes this result.
                    var campaingTime = ModelHost_Missions.instance.GetCampaignTime();
                    var campaingScore = ModelHost_Missions.instance.GetCampaignScore();

                    ModelHost_Missions.instance.sidPlayerTime.MinValue(campaingTime);
                    ModelHost_Missions.instance.sidPlayerScore.MaxValue(campaingScore);

                    // The mission score is posted with the mission number as an extra argument,
                    // while the campaign score goes to both the GameSparks campaign board and the
                    // Google Play Games board.
                    IService_GameSparks.instance.LeaderboardsUpdateByName("Leaderboards_UpdateMissionScore", missionScore, mission.num.ToString());
                    IService_GameSparks.instance.LeaderboardsUpdateByName("Leaderboards_UpdateCampaignScore", campaingScore);
                    IService_GooglePlayGames.instance.ReportScore("LEADERBOARD_ID_PLACEHOLDER", campaingScore);
                }

                // Played on defeat too, showing the computed score against the earlier best.
                view.itemLevelEndScore.Play(missionScore, missionPlayerScore, 2f);
            }
        }

        /// <summary>
        /// Shown after a victory. Resetting currMissionNum to this mission makes the reloaded
        /// Gameplay scene start the same mission; two player counters are incremented and a restart
        /// event is logged before the scene loads.
        /// </summary>
        void OnClickButtonReplayL()
        {
            ModelHost_Missions.instance.currMissionNum = Model_LevelHost.instance.mission.num;
            Model_Player.instance.sidEventSpecialPackHelp.IncValue();
            Model_Player.instance.sidEventSkipMission.IncValue();

            IService_Unity.instance.CustomEvent(Event_Name.LevelRestart_FromVictory.ToString(), new Dictionary<string, object> {
                {"Name", Model_LevelHost.instance.mission.name},
                { "Time", Mathf.Max(1, (int)Model_LevelHost.instance.levelTimer)},
                { "Difficulty", (int)Model_LevelHost.instance.currDifficulty} });

            SceneManager.LoadScene("Gameplay");
        }

        /// <summary>
        /// Defeat counterpart of the left replay button; the steps are the same, and only the
        /// analytics event name differs.
        /// </summary>
        void OnClickButtonReplayR()
        {
            ModelHost_Missions.instance.currMissionNum = Model_LevelHost.instance.mission.num;
            Model_Player.instance.sidEventSpecialPackHelp.IncValue();
            Model_Player.instance.sidEventSkipMission.IncValue();

            IService_Unity.instance.CustomEvent(Event_Name.LevelRestart_FromDefeat.ToString(), new Dictionary<string, object> {
                {"Name", Model_LevelHost.instance.mission.name},
                { "Time", Mathf.Max(1, (int)Model_LevelHost.instance.levelTimer) },
                { "Difficulty", (int)Model_LevelHost.instance.currDifficulty} });

            SceneManager.LoadScene("Gameplay");
        }

        /// <summary>
        /// Returns to the Campaign scene without touching currMissionNum, logging the quit event
        /// with the floored time used elsewhere.
        /// </summary>
        void OnClickButtonNext()
        {
            IService_Unity.instance.CustomEvent(Event_Name.LevelQuit_FromVictory.ToString(), new Dictionary<string, object> {
                {"Name", Model_LevelHost.instance.mission.name},
                { "Time", Mathf.Max(1, (int)Model_LevelHost.instance.levelTimer)},
                { "Difficulty", (int)Model_LevelHost.instance.currDifficulty} });

            SceneManager.LoadScene("Campaign");
        }

        /// <summary>
        /// Defeat-side exit to the Campaign scene, likewise leaving currMissionNum unchanged.
        /// </summary>
        void OnClickButtonBack()
        {
            IService_Unity.instance.CustomEvent(Event_Name.LevelQuit_FromDefeat.ToString(), new Dictionary<string, object> {
                {"Name", Model_LevelHost.instance.mission.name},
                { "Time", Mathf.Max(1, (int)Model_LevelHost.instance.levelTimer)},
                { "Difficulty", (int)Model_LevelHost.instance.currDifficulty} });

            SceneManager.LoadScene("Campaign");
        }

        /// <summary>
        /// The dialog host fields must all be filled before the signal is dispatched, because the
        /// dialog reads them from the shared host. nextLayout sends the UI back to the defeat
        /// layout once the dialog closes.
        /// </summary>
        void OnClickButtonSkipLevel()
        {
            var headerText = ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("DialogBox_Header_SpecialPack_Sale"));
            var messageText = ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("DialogBox_Message_RewardedVideoAd"));
            var labelSkipMission = ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Label_SkipMission"));

            ModelHost_Dialogs.instance.header = headerText;
            ModelHost_Dialogs.instance.message = messageText + "\n" + labelSkipMission;
            ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
            ModelHost_Dialogs.instance.iconName = "Button_CoinsPack_5";
            ModelHost_Dialogs.instance.onButton = OnCallbackDialogSkipLevel;
            ModelHost_Dialogs.instance.nextLayout = Layout_Name.Gameplay_Defeat;

            Signal_ShowDialog.instance.Dispatch(true, true, false);

            // Switching to the navigator layout falls into the default case of OnSwitchLayout and
            // hides this panel while the dialog is up.
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Navigator);
        }

        /// <summary>
        /// Accept starts a rewarded video tagged "AfterDefeat_SkipLevel"; the skip itself happens
        /// only when OnRewardedIronSource later receives that name. Reject, and any other button
        /// value, does nothing.
        /// </summary>
        void OnCallbackDialogSkipLevel(ModelHost_Dialogs.Buttons button)
        {
            switch (button)
            {
                case ModelHost_Dialogs.Buttons.Accept:
                    IService_IronSource.Instance.Show(IService_IronSource.AdType.RewardedVideoAd, "AfterDefeat_SkipLevel");
                    break;
                case ModelHost_Dialogs.Buttons.Reject:
                    break;
            }
        }

        /// <summary>
        /// Same dialog flow as the skip button, but the callback grants the bonus and the UI
        /// returns to the victory layout afterwards.
        /// </summary>
        void OnClickButtonDoubleReward()
        {
            var headerText = ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("DialogBox_Header_SpecialPack_Sale"));
            var messageText = ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("DialogBox_Message_RewardedVideoAd"));
            var labelDoubleReward = ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Label_DoubleReward"));

            ModelHost_Dialogs.instance.header = headerText;
            ModelHost_Dialogs.instance.message = messageText + "\n" + labelDoubleReward;
            ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
            ModelHost_Dialogs.instance.iconName = "Button_CoinsPack_5";
            ModelHost_Dialogs.instance.onButton = OnCallbackDialogGetBonus;
            ModelHost_Dialogs.instance.nextLayout = Layout_Name.Gameplay_Victory;

            Signal_ShowDialog.instance.Dispatch(true, true, false);

            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Navigator);
        }

        /// <summary>
        /// Accept requests the video under "AfterVictory_GetBonus", the name the reward handler
        /// checks; nothing is granted here.
        /// </summary>
        void OnCallbackDialogGetBonus(ModelHost_Dialogs.Buttons button)
        {
            switch (button)
            {
                case ModelHost_Dialogs.Buttons.Accept:
                    IService_IronSource.Instance.Show(IService_IronSource.AdType.RewardedVideoAd, "AfterVictory_GetBonus");
                    break;
                case ModelHost_Dialogs.Buttons.Reject:
                    break;
            }
        }

        /// <summary>
        /// Each branch needs both a matching reward name and a positive amount, so a zero or
        /// negative reward, or an unknown placement, changes nothing.
        /// </summary>
        void OnRewardedIronSource(string rewardName, int amount)
        {
            if (rewardName == "AfterDefeat_SkipLevel" && amount > 0)
            {
                // Hiding the button first keeps the same skip from being requested again from this
                // panel.
                NGUITools.SetActiveSelf(view.buttonSkipLevel.gameObject, false);

                var missionCurr = Model_LevelHost.instance.mission;

                // Completion is read before the neighbors are unlocked and is used again below to
                // decide whether to move the current mission pointer.
                bool missionCurrCompleted = missionCurr.completed;

                ModelItem_Mission missionNext = null;
                ModelItem_Mission missionNeighbor = null;

                // Every neighbor that exists and is not completed has its availability raised to
                // at least 1 (available). The first such neighbor becomes the next mission. Missing
                // neighbors are skipped.
                foreach (var neighbor in missionCurr.neighbors)
                {
                    missionNeighbor = ModelHost_Missions.instance.GetMission(neighbor);

                    if (missionNeighbor == null) continue;
                    if (missionNeighbor.completed == true) continue;

                    missionNeighbor.sidAvailability.MaxValue(1);

                    if (missionNext == null) missionNext = missionNeighbor;
                }

                // Fallback when no neighbor qualifies: the missions host supplies the next
                // mission, but only for a mission not yet completed.
                if (missionNext == null && (missionCurrCompleted == false)) missionNext = ModelHost_Missions.instance.GetNextMission();

                // For an already completed mission the pointer stays put even though uncompleted
                // neighbors were still unlocked above; e.g. skipping a completed mission 3 with
                // neighbor 4 makes 4 available but leaves currMissionNum at 3.
                if ((missionNext != null) && (missionCurrCompleted == false)) ModelHost_Missions.instance.currMissionNum = missionNext.num;

                IService_Unity.instance.CustomEvent(Event_Name.LevelSkip_FromDefeat.ToString(), new Dictionary<string, object> {
                    {"Name", Model_LevelHost.instance.mission.name},
                    { "Time", Mathf.Max(1, (int)Model_LevelHost.instance.levelTimer)},
                    { "Difficulty", (int)Model_LevelHost.instance.currDifficulty} });

                SceneManager.LoadScene("Campaign");
            }

            if (rewardName == "AfterVictory_GetBonus" && amount > 0)
            {
                // Hiding the button prevents claiming the bonus twice from the same panel.
                NGUITools.SetActiveSelf(view.buttonDoubleReward.gameObject, false);

                if (view.labelStatus)
                {
                    var mission = Model_LevelHost.instance.mission;
                    var rewardCoins = mission.GetRewardCoins(Model_LevelHost.instance.currDifficulty);

                    // Grants the mission's coin reward once more, doubling it; with a reward of
                    // 120 the label becomes "<previous text> + Bonus: 120[Currency_Coins]".
                    Command<Command_PurchaseProduct>.instance.Execute(1, rewardCoins);

                    var labelStatusText = view.labelStatus.text;
                    var labelBonus = IServiceLocalization_Local.instance.Get("Label_Bonus");

                    view.labelStatus.text = string.Format("{0} + {1}: {2}[Currency_Coins]", labelStatusText, labelBonus, rewardCoins);
                }

                // The effect and the sound are each played only when assigned in the view.
                if (view.vfxBonus)
                {
                    view.vfxBonus.Play();
                }

                if (view.sfxBonus)
                {
                    view.sfxBonus.Play();
                }

                IService_Unity.instance.CustomEvent(Event_Name.LevelBonus_FromVictory.ToString(), new Dictionary<string, object> {
                    {"Name", Model_LevelHost.instance.mission.name},
                    { "Time", Mathf.Max(1, (int)Model_LevelHost.instance.levelTimer)},
                    { "Difficulty", (int)Model_LevelHost.instance.currDifficulty} });
            }
        }

        /// <summary>
        /// Victory and defeat layouts refresh header, status and buttons before showing the view,
        /// so stale text from a previous outcome is never displayed. Every other layout, including
        /// the dialog navigator, hides it.
        /// </summary>
        void OnSwitchLayout(Layout_Name layout)
        {
            switch (layout)
            {
                case Layout_Name.Gameplay_Victory:
                    UpdateLabelHeader(true);
                    UpdateLabelStatus(true);
                    UpdateButtons(true);
                    view.Show();
                    break;
                case Layout_Name.Gameplay_Defeat:
                    UpdateLabelHeader(false);
                    UpdateLabelStatus(false);
                    UpdateButtons(false);
                    view.Show();
                    break;
                default:
                    view.Hide();
                    break;
            }
        }

        /// <summary>
        /// Polls every 15th frame, about four times a second at 60 fps. Both ad buttons are
        /// enabled, and their caption effect turned on, only while a rewarded video is ready and
        /// the internet may be reachable.
        /// </summary>
        void Update()
        {
            if (Time.frameCount % 15 == 0)
            {
                view.buttonSkipLevel.isEnabled = (IService_IronSource.Instance.IsRewardedVideoAvailable && ContextView<ContextView_Common>.internetPossiblyAvailable);
                view.buttonSkipLevel.captionVFX = (IService_IronSource.Instance.IsRewardedVideoAvailable && ContextView<ContextView_Common>.internetPossiblyAvailable);
                view.buttonDoubleReward.isEnabled = (IService_IronSource.Instance.IsRewardedVideoAvailable && ContextView<ContextView_Common>.internetPossiblyAvailable);
                view.buttonDoubleReward.captionVFX = (IService_IronSource.Instance.IsRewardedVideoAvailable && ContextView<ContextView_Common>.internetPossiblyAvailable);
            }
        }
    }
}
