/*
 * Tests of mission 1's battle, each run on a fresh start through Fresh.Run with this class, the
 * name of a body method and an optional PlayerPrefs JSON. Start waits four seconds for the
 * Gameplay scene and, unless told not to, clicks the briefing's Play. The body then drives the
 * battle through Panels.Click, Touches and Model_LevelHost.Attack, advances simulated seconds with
 * Play.Seconds, and checks the level host, the current layout, the wallet, the awards and the
 * mission records. Level, Layout and Node read the game's singletons on every use, and every body
 * ends with Play.NoExceptions.
 */
using System.Linq;
using Example;
using LorvoTix.BattleTime;
using LorvoTix.BattleTime.Gameplay;
using LorvoTix.Shadow;
using UnityEngine;
using Xunit;
using Counters = LorvoTix.BattleTime.Gameplay.Model_LevelItem_Player.Counters;

namespace Tests
{
	/// <summary>
	/// The Gameplay scene, mission 1 (the human's town at node 0, a neutral outpost at node 2, the
	/// enemy's town at node 5): briefing, battle, tutorial hint, pause menu, level end, and the
	/// battle's rules.
	/// </summary>
	public class BattleTests
	{
		static Model_LevelHost Level { get { return Model_LevelHost.instance; } }

		static Layout_Name Layout { get { return Command_SwitchLayout.instance.currLayout; } }

		/// <summary>
		/// First throws when no building has the id, so a wrong id fails the test at once.
		/// </summary>
		static Model_LevelItem_Building Node(int id)
		{
			return Level.listOfBuildings.First(b => b.nodeID == id);
		}

		/// <summary>A first launch goes on to mission 1's briefing; Play starts the battle.</summary>
		static void Start(string prefs, bool play = true)
		{
			Play.Start(prefs);
			Play.Seconds(4f);
			Assert.Equal("Gameplay", Engine.activeSceneName);
			// With play false the briefing stays up and the battle stays paused, as BriefingBody
			// checks.
			if (play)
			{
				Panels.Click("ViewPanel_LevelStart.buttonPlay");
				Play.Seconds(0.5f);
			}
		}

		static void Run(string body, string prefsJson = null)
		{
			Fresh.Run(typeof(BattleTests), prefsJson, body);
		}

		[Fact]
		public void BriefingShowsTheMissionAndBackLeaves() { Run(nameof(BriefingBody)); }

		static void BriefingBody(string prefs)
		{
			Start(prefs, play: false);
			ViewPanel_LevelStart start = Play.View<ViewPanel_LevelStart>();
			Assert.Equal(Layout_Name.Gameplay_Start, Layout);
			Assert.Equal("Briefing #1", start.labelHeader.text);
			// The status line follows the chosen toggle: Simple shows one star icon and 100 coins,
			// Expert three and 300.
			Assert.Equal("Simple : [Currency_Stars]\nReward : 100[Currency_Coins]", start.labelStatus.text);
			start.toggleSimple.value = false;
			start.toggleExpert.value = true;
			Assert.Equal("Expert : [Currency_Stars][Currency_Stars][Currency_Stars]\nReward : 300[Currency_Coins]", start.labelStatus.text);
			// The battle waits for Play.
			Assert.True(Level.battleIsPaused);
			Assert.Equal(0f, Level.levelTimer);
			Panels.Click("ViewPanel_LevelStart.buttonBack");
			Play.Seconds(0.5f);
			Assert.Equal("Campaign", Engine.activeSceneName);
			Play.NoExceptions();
		}

		[Fact]
		public void TouchesSelectAndSendArmiesThatTakeTheEnemyTown() { Run(nameof(TouchesBody)); }

		static void TouchesBody(string prefs)
		{
			Start(prefs);
			Model_LevelItem_Building own = Node(0), enemy = Node(5);
			// A tap on an empty spot at (100, -200) selects nothing, and later clears the town's
			// selection.
			Touches.Tap(100f, -200f);
			Assert.Empty(Level.listOfSelectedBuildings);
			Touches.Tap(own.position.x, own.position.y);
			Assert.True(own.Selected);
			Play.Seconds(0.5f);
			Touches.Tap(100f, -200f);
			Assert.False(own.Selected);
			// A drag over one's own town and released on the enemy's sends half its garrison.
			Touches.Drag(own.position.x, own.position.y, enemy.position.x, enemy.position.y);
			Assert.Empty(Level.listOfSelectedBuildings);
			Model_LevelItem_Army army = Assert.Single(Level.listOfArmies);
			Assert.Equal(19, army.units.Count);
			Assert.Equal(Level.humanID, army.playerID);
			// Ten seconds are enough here for the army to take the enemy's town and for the battle
			// to end in victory.
			Play.Seconds(10f);
			Assert.Equal(Level.humanID, enemy.playerID);
			Assert.Equal(Layout_Name.Gameplay_Victory, Layout);
			// Kills filled the energy meter, the capture the trophy one; the bar is all green.
			Assert.True(Level.humanPlayer.boostTimers[(int)Enum_Boosts.WarEnergy] > 0.5f);
			Assert.Equal(0.34f, Level.humanPlayer.boostTimers[(int)Enum_Boosts.WarTrophy], 3);
			ViewPanel_LevelField field = Play.View<ViewPanel_LevelField>();
			Assert.Equal(1f, field.widgetBattleState.spritePlayer1.rightAnchor.relative, 3);
			Assert.Equal(Level.stringLevelTime, field.widgetBattleTimer.labelTime.text);
			Play.NoExceptions();
		}

		[Fact]
		public void GrabbingNode2ShowsTheHintOnce() { Run(nameof(TutorialBody)); }

		static void TutorialBody(string prefs)
		{
			Start(prefs);
			Touches.Tap(Node(0).position.x, Node(0).position.y);
			Play.Seconds(0.5f);
			// With node 0 selected, a tap on node 2 sends an army there.
			Touches.Tap(Node(2).position.x, Node(2).position.y);
			Play.Seconds(8f);
			Assert.Equal(Level.humanID, Node(2).playerID);
			Assert.Equal(Layout_Name.Gameplay_Tutorial, Layout);
			Assert.StartsWith("Well done!", Play.View<ViewPanel_LevelTutorial>().text.text);
			float timer = Level.levelTimer;
			// While the hint is up the battle clock stands still; closing the hint unpauses the
			// battle.
			Play.Seconds(1f);
			Assert.Equal(timer, Level.levelTimer);
			Panels.Click("ViewPanel_LevelTutorial.buttonClose");
			Assert.Equal(Layout_Name.Gameplay_Field, Layout);
			Assert.False(Level.battleIsPaused);
			// Dispatching the grab of node 2 again must not bring the hint back.
			Level.grabBuilding.Dispatch(Level.humanID, Node(2));
			Assert.Equal(Layout_Name.Gameplay_Field, Layout);
			Play.NoExceptions();
		}

		[Fact]
		public void PauseMenuSetsOptionsShowsTheManualRestartsAndQuits() { Run(nameof(PauseBody)); }

		static void PauseBody(string prefs)
		{
			Start(prefs);
			Panels.Click("ViewPanel_LevelField.buttonPause");
			Play.Seconds(0.5f);
			Assert.Equal(Layout_Name.Common_Options, Layout);
			float timer = Level.levelTimer;
			Play.Seconds(1f);
			Assert.Equal(timer, Level.levelTimer);
			// Setting the slider and the toggle values directly takes effect at once, with no
			// frame in between: volume 0.25, the blood switch 0 and the ground overlay hidden.
			Panels.Find<UIProgressBar>("ViewPanel_LevelPause.sliderSound").value = 0.25f;
			Panels.Find<UIToggle>("ViewPanel_LevelPause.toggleBlood").value = false;
			Assert.Equal(0.25f, AudioListener.volume);
			Assert.Equal(0, ModelHost_Options.instance.bloodSwitch.value);
			Assert.False(Play.View<ViewPanel_LevelField>().gameLayerGroundOverlay.gameObject.activeSelf);
			// The manual opens from the pause menu's navigator, and the navigator's Play goes
			// straight back to the running battle.
			Panels.Click("ViewPanel_Navigator.buttonManual");
			Play.Seconds(0.5f);
			Assert.Equal(Layout_Name.Common_Notes, Layout);
			Assert.True(Panels.Visible(Play.View<ViewPanel_Notes>()));
			Panels.Click("ViewPanel_Navigator.buttonPlay");
			Assert.Equal(Layout_Name.Gameplay_Field, Layout);
			Assert.False(Level.battleIsPaused);

			// Restart and quit each ask first.
			Panels.Click("ViewPanel_LevelField.buttonPause");
			Panels.Click("ViewPanel_Navigator.buttonRestart");
			Play.Seconds(0.5f);
			Assert.Equal("Restart mission", Play.View<ViewPanel_DialogBox>().labelHeader.text);
			Panels.Click("ViewPanel_DialogBox.buttonAccept");
			Play.Seconds(1f);
			Assert.Equal(Layout_Name.Gameplay_Start, Layout);
			// After the restart the help-offer counter reads 1; DefeatBody sees it at 2 after a
			// defeat and at 3 after the replay.
			Assert.Equal(1, Model_Player.instance.sidEventSpecialPackHelp.value);
			Panels.Click("ViewPanel_LevelStart.buttonPlay");
			Play.Seconds(0.5f);
			Panels.Click("ViewPanel_LevelField.buttonPause");
			Play.Seconds(0.5f);
			Panels.Click("ViewPanel_Navigator.buttonCampaign");
			Play.Seconds(0.5f);
			Assert.Equal("Leave mission", Play.View<ViewPanel_DialogBox>().labelHeader.text);
			Panels.Click("ViewPanel_DialogBox.buttonAccept");
			Play.Seconds(0.5f);
			Assert.Equal("Campaign", Engine.activeSceneName);
			Play.NoExceptions();
		}

		[Fact]
		public void VictoryShowsTheStandingsPaysAndOpensMission2() { Run(nameof(VictoryBody)); }

		static void VictoryBody(string prefs)
		{
			Start(prefs);
			ModelItem_Mission mission = Level.mission;
			// Attack answers true when an army sets off; here the whole battle is one attack from
			// the human's town on the enemy's.
			Assert.True(Level.Attack(Node(0), Node(5)));
			Play.Seconds(12f);
			Assert.Equal(Layout_Name.Gameplay_Victory, Layout);
			Play.Seconds(2.5f);
			ViewPanel_LevelEnd end = Play.View<ViewPanel_LevelEnd>();
			int kills = Level.humanPlayer.GetCounter(Counters.KilledUnits_All);
			// The expected score is recomputed from the same inputs: the human's kills, one
			// captured building, the battle's whole seconds but at least 1, and the Simple tier.
			int score = mission.GetMissionScore(kills, 1, Mathf.Max(1, (int)Level.levelTimer), ModelItem_Mission.Difficulty.Simple);
			Assert.Equal(kills.ToString(), end.itemKilledUnits.labelGreen.text);
			// Player 3 is the enemy, the owner that DefeatBody finds on node 0 after losing.
			Assert.Equal(Level.Player(3).GetCounter(Counters.KilledUnits_All).ToString(), end.itemKilledUnits.labelRed.text);
			Assert.Equal("1", end.itemCapturedBuildings.labelGreen.text);
			Assert.Equal(score.ToString(), end.itemLevelEndScore.labelScore.text);
			Assert.Equal(score, mission.sidPlayerScore.value);
			// The mission's reward, and the first tier of the award for Simple missions passed.
			Assert.Equal(100 + 500, Model_Wallet.instance.CashCoins);
			Assert.Equal(1 + 1, Model_Wallet.instance.CashStars);
			// sidDifficulty records the hardest tier passed: 0 for Simple here, -1 after the
			// defeat in DefeatBody and 1 after Normal in RewardBody.
			Assert.Equal(0, mission.sidDifficulty.value);
			Assert.Equal(2, ModelHost_Missions.instance.currMissionNum);
			Panels.Click("ViewPanel_LevelEnd.buttonNext");
			Play.Seconds(1f);
			Assert.Equal("Campaign", Engine.activeSceneName);
			// Only the next map entry opens: item 1's button is on and item 2's stays off.
			Assert.True(Panels.Find<UIButton>("ViewPanel_Map.itemList.1.button").isEnabled);
			Assert.False(Panels.Find<UIButton>("ViewPanel_Map.itemList.2.button").isEnabled);
			Play.NoExceptions();
		}

		[Fact]
		public void DefeatCountsTowardsTheHelpOffer() { Run(nameof(DefeatBody)); }

		static void DefeatBody(string prefs)
		{
			Start(prefs);
			// Sixty idle seconds let the enemy take node 0, the human's town.
			Play.Seconds(60f);
			Assert.Equal(3, Node(0).playerID);
			Assert.Equal(Layout_Name.Gameplay_Defeat, Layout);
			Assert.Equal("Simple : Defeat", Play.View<ViewPanel_LevelEnd>().labelStatus.text);
			Assert.Equal(2, Model_Player.instance.sidEventSpecialPackHelp.value);
			Assert.Equal(1, ModelHost_Awards.instance.GetItem("LevelFailed").sidCounter.value);
			// A defeat pays no reward, only the first tier of the award for defeats.
			Assert.Equal(500, Model_Wallet.instance.CashCoins);
			Assert.Equal(-1, Level.mission.sidDifficulty.value);
			// A defeat sets no best time or score.
			Assert.Equal(int.MaxValue, Level.mission.sidPlayerTime.value);
			Assert.Equal(0, Level.mission.sidPlayerScore.value);
			Panels.Click("ViewPanel_LevelEnd.buttonReplayR");
			Play.Seconds(1f);
			Assert.Equal(Layout_Name.Gameplay_Start, Layout);
			Assert.Equal(3, Model_Player.instance.sidEventSpecialPackHelp.value);
			Play.NoExceptions();
		}

		[Fact]
		public void AnArmyTakesABuildingWhenItsGarrisonFalls() { Run(nameof(CaptureBody)); }

		static void CaptureBody(string prefs)
		{
			Start(prefs);
			Model_LevelItem_Building own = Node(0), outpost = Node(2);
			int[] signals = new int[2];
			// Each listener adds 1 for the expected call and 100 for any other, so {0, 0} means
			// neither event fired and {1, 1} means each fired once, with the right player and
			// building.
			Level.lostBuilding.Listener += (id, b) => signals[0] += id == 0 && b == outpost ? 1 : 100;
			Level.grabBuilding.Listener += (id, b) => signals[1] += id == Level.humanID && b == outpost ? 1 : 100;

			// 4 troops kill 4 / 1.25 (the outpost's defence) of its 6 and fall.
			own.currentPopulation = 8f;
			Assert.True(Level.Attack(own, outpost));
			Play.Seconds(7f);
			Assert.Equal(0, outpost.playerID);
			Assert.InRange(outpost.currentPopulation, 2.7f, 2.9f);
			Assert.Equal(1, Level.humanPlayer.GetCounter(Counters.DoneAttacks_Failure));
			Assert.Equal(4, Level.humanPlayer.GetCounter(Counters.LostUnits_Capture));
			Assert.Equal(new[] { 0, 0 }, signals);

			// 20 take it, and the survivors move in.
			own.currentPopulation = 40f;
			Assert.True(Level.Attack(own, outpost));
			Play.Seconds(7f);
			Assert.Equal(Level.humanID, outpost.playerID);
			Assert.InRange(outpost.currentPopulation, 15f, 17f);
			Assert.Equal(new[] { 1, 1 }, signals);
			Assert.Equal(1, Level.humanPlayer.GetCounter(Counters.CapturedBuildings_All));
			Assert.Equal(1, Level.humanPlayer.GetCounter(Counters.CapturedBuildings_Level1));
			Assert.Equal(1, Level.humanPlayer.GetCounter(Counters.DoneAttacks_Success));
			Assert.Equal(1, Level.Player(0).GetCounter(Counters.LostBuildings_All));
			Assert.Equal(6, Level.humanPlayer.GetCounter(Counters.KilledUnits_Capture));
			Play.NoExceptions();
		}

		[Fact]
		public void TheEndFiresOnceAndStopsTheBattle() { Run(nameof(EndOnceBody)); }

		static void EndOnceBody(string prefs)
		{
			Start(prefs);
			int[] ends = new int[2];
			Level.levelPassed.Listener += () => ends[0]++;
			Level.levelFailed.Listener += () => ends[1]++;
			Assert.True(Level.Attack(Node(0), Node(5)));
			Play.Seconds(4f);
			Assert.True(Level.Attack(Node(0), Node(5)));
			Play.Seconds(5f);
			// Won while the second army still marches; nothing moves on after the end.
			Assert.Equal(new[] { 1, 0 }, ends);
			Assert.Single(Level.listOfArmies);
			float timer = Level.levelTimer;
			Play.Seconds(10f);
			Assert.Equal(timer, Level.levelTimer);
			Assert.Single(Level.listOfArmies);
			// Attack answers false once the battle has ended, and no second end event follows.
			Assert.False(Level.Attack(Node(5), Node(2)));
			Assert.Equal(new[] { 1, 0 }, ends);
			Play.NoExceptions();
		}

		[Fact]
		public void AReplayPaysTheHarderTierAndAddsTheCountersUp() { Run(nameof(RewardBody)); }

		static void RewardBody(string prefs)
		{
			Start(prefs);
			// The first battle's answer and layout go unchecked; only the replay's victory is
			// asserted.
			Level.Attack(Node(0), Node(5));
			Play.Seconds(12f);
			int kills = Level.humanPlayer.GetCounter(Counters.KilledUnits_All);
			Panels.Click("ViewPanel_LevelEnd.buttonReplayL");
			Play.Seconds(1f);
			// The replay's briefing offers the next tier, Normal: 200 coins and one star more.
			Assert.True(Play.View<ViewPanel_LevelStart>().toggleNormal.value);
			Panels.Click("ViewPanel_LevelStart.buttonPlay");
			Level.Attack(Node(0), Node(5));
			Play.Seconds(12f);
			Assert.Equal(Layout_Name.Gameplay_Victory, Layout);
			kills += Level.humanPlayer.GetCounter(Counters.KilledUnits_All);
			// Each tier's reward, and the first tier of the awards for Simple and for Normal missions passed.
			Assert.Equal(100 + 200 + 500 + 500, Model_Wallet.instance.CashCoins);
			Assert.Equal(1 + 1 + 1 + 1, Model_Wallet.instance.CashStars);
			Assert.Equal(1, Level.mission.sidDifficulty.value);
			// After the replay the current mission reads 1, where VictoryBody reads 2 after a
			// single win.
			Assert.Equal(1, ModelHost_Missions.instance.currMissionNum);
			Assert.Equal(2, ModelHost_Awards.instance.GetItem("LevelPassed").sidCounter.value);
			Assert.Equal(kills, ModelHost_Awards.instance.GetItem("PlayerKilledUnits_All").sidCounter.value);
			Play.NoExceptions();
		}

		[Fact]
		public void ABoostIsPaidByAFullMeterOrElseAStar() { Run(nameof(BoostBody), "{\"Wallet.CreditStars\": 1}"); }

		static void BoostBody(string prefs)
		{
			Start(prefs);
			float[] timers = Level.humanPlayer.boostTimers;
			float duration = ModelHost_Heroes.instance.GetBoostDuration(Enum_Boosts.ArmyArmor);
			string button = "ViewPanel_LevelField.widgetWarEnergy.buttonBoostArmyArmor";
			// A full energy meter pays for the first boost: the meter empties and the star stays.
			timers[(int)Enum_Boosts.WarEnergy] = 1f;
			Panels.Click(button);
			Assert.Equal(duration, timers[(int)Enum_Boosts.ArmyArmor]);
			Assert.Equal(0f, timers[(int)Enum_Boosts.WarEnergy]);
			Assert.Equal(1, Model_Wallet.instance.CashStars);
			// The second press, with the meter empty, spends the star and adds another full
			// duration on top.
			Panels.Click(button);
			Assert.Equal(2 * duration, timers[(int)Enum_Boosts.ArmyArmor]);
			Assert.Equal(0, Model_Wallet.instance.CashStars);
			// With neither a full meter nor a star, a third press changes nothing.
			Panels.Click(button);
			Assert.Equal(2 * duration, timers[(int)Enum_Boosts.ArmyArmor]);
			// The boost counts battle seconds down and meanwhile arms the human's troops.
			Play.Seconds(1f);
			// One second of play takes one second off the boost: 2 × duration − 1, checked to one
			// decimal place.
			Assert.Equal(2 * duration - 1f, timers[(int)Enum_Boosts.ArmyArmor], 1);
			Assert.Equal(ModelHost_Heroes.instance.GetBoostValue(Enum_Boosts.ArmyArmor), Level.humanPlayer.Factor(Enum_Skills.ArmyArmor), 3);
			// With no star and empty meters the Use buttons go off; a full meter turns its button on again.
			UIButton energy = Panels.Find<UIButton>("ViewPanel_LevelField.widgetWarEnergy.buttonUse");
			UIButton trophy = Panels.Find<UIButton>("ViewPanel_LevelField.widgetWarTrophy.buttonUse");
			Assert.False(energy.isEnabled || trophy.isEnabled);
			timers[(int)Enum_Boosts.WarEnergy] = 1f;
			timers[(int)Enum_Boosts.WarTrophy] = 1f;
			// A tenth of a second lets the buttons refresh before they are checked.
			Play.Seconds(0.1f);
			Assert.True(energy.isEnabled && trophy.isEnabled);
			Play.NoExceptions();
		}
	}
}
