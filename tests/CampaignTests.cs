/*
 * Drives the campaign scene's menus end to end. Each [Fact] gives Fresh.Run a prefs JSON and the
 * names of static body methods. Each body launches the game on that prefs folder, taps panels by
 * path, runs frames and checks the layout, labels, wallet, server events and log. Bodies named in
 * one Run share the folder, so later bodies read what earlier ones saved, as the awards, options
 * and sign-in tests need. Every body ends with Play.NoExceptions, so errors thrown inside engine
 * callbacks also fail the test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using GameSparks.Core;
using LorvoTix.BattleTime;
using LorvoTix.BattleTime.Campaign;
using LorvoTix.Shadow;
using UnityEngine;
using Xunit;
using L = LorvoTix.BattleTime.Layout_Name;

namespace Tests
{
	/// <summary>The campaign's menus, each job started from the navigator or the campaign's context.</summary>
	public class CampaignTests
	{
		/// <summary>
		/// Later is put at the head of every prefs JSON this class writes, setting
		/// Player.Event_FirstLaunch to 1. Nav and Box are path prefixes for the navigator's buttons
		/// and the dialog box's children.
		/// </summary>
		const string Later = "\"Player.Event_FirstLaunch\": 1", Nav = "ViewPanel_Navigator.button", Box = "ViewPanel_DialogBox.";

		/// <summary>The coin collector's award past its top tier, so that a prize is all that a spin pays.</summary>
		const string CoinTiersDone = ", \"Award_PlayerGotCoins.Counter\": 2000000";

		/// <summary>Each body in a fresh start of the game, one after the other, on the same prefs.</summary>
		static void Run(string prefsJson, params string[] bodies)
		{
			// The JSON is built by concatenation, so prefsJson must be empty or start with a
			// comma: ", \"Wallet.CreditCoins\": 1000" gives {"Player.Event_FirstLaunch": 1,
			// "Wallet.CreditCoins": 1000}.
			Fresh.Run(typeof(CampaignTests), "{" + Later + prefsJson + "}", bodies);
		}

		/// <summary>
		/// Play.Start begins on the Loadscreen scene by default, and 3.5 seconds of frames must be
		/// enough to reach the Campaign scene; the assert fails if it isn't.
		/// </summary>
		static void Launch(string prefs)
		{
			Play.Start(prefs);
			Play.Seconds(3.5f);
			Assert.Equal("Campaign", Engine.activeSceneName);
		}

		/// <summary>Taps a button that must be there; the panels play their clips.</summary>
		static void Tap(string path)
		{
			// Click answers with a string. Any answer not starting with "clicked", such as
			// "disabled: not clicked" or "hidden: not clicked", fails here, so Tap is only for
			// buttons expected to work.
			Assert.StartsWith("clicked", Panels.Click(path));
			Play.Seconds(0.5f);
		}

		static L Layout { get { return Command_SwitchLayout.instance.currLayout; } }

		static ViewPanel_DialogBox Dialog { get { return Play.View<ViewPanel_DialogBox>(); } }

		static ViewPanel_Navigator Navigator { get { return Play.View<ViewPanel_Navigator>(); } }

		static bool Shown(string viewName)
		{
			// First throws when no view has that type name, so every name passed in must belong to
			// a live view.
			return Panels.Visible(Panels.Views().First(v => v.GetType().Name == viewName));
		}

		[Fact]
		public void MapChoosesAndPlaysOnlyUnlockedMissions() { Run(", \"Mission_001.Difficulty\": 0", nameof(MapBody)); }

		static void MapBody(string prefs)
		{
			Launch(prefs);
			Assert.Equal(L.Campaign_Map, Layout);
			// The map holds one child for each mission in the model's list.
			Assert.Equal(ModelHost_Missions.instance.list.Count, Play.View<ViewPanel_Map>().itemList.transform.childCount);
			// With only Mission_001's difficulty in the prefs, child 2's button is disabled, but
			// its toggle still selects; it selects mission 1, and child 1 selects mission 2.
			Assert.Equal("disabled: not clicked", Panels.Click("ViewPanel_Map.itemList.2.button"));
			Panels.Click("ViewPanel_Map.itemList.2.toggle");
			Assert.Equal(1, ModelHost_Missions.instance.currMissionNum);

			Panels.Click("ViewPanel_Map.itemList.1.toggle");
			Assert.Equal(2, ModelHost_Missions.instance.currMissionNum);
			// The navigator's info label follows the selected mission and shows its coin and star
			// rewards.
			Assert.Equal("Mission #2 : +110[Currency_Coins] +1[Currency_Stars]", Navigator.itemMissionInfo.labelInfo.text);
			Assert.StartsWith("clicked", Panels.Click("ViewPanel_Map.itemList.1.button"));
			// The scene load is checked through the game's log, which Play collects, rather than
			// through the active scene.
			Assert.Contains("SceneManager.LoadScene Gameplay", Play.log);
			Play.NoExceptions();
		}

		[Fact]
		public void NavigatorOpensEachLayoutAndFollowsTheWallet() { Run(", \"Wallet.CreditCoins\": 1000", nameof(NavigatorBody)); }

		static void NavigatorBody(string prefs)
		{
			Launch(prefs);
			// Each button, its layout and the one panel that shows.
			string[] rows = { "Heroes Campaign_Heroes Heroes", "Awards Campaign_Awards Awards", "Info Common_Notes Notes", "Options Common_Options Options",
				"Profile Common_Profile Profile", "Shop Campaign_Products Products", "Messages Common_Messages Messages", "Challenges Common_Challenges Challenges",
				"Friends Common_FacebookFriends FriendsGS", "LeaderboardMissionRank Common_LeaderboardMissionRank LeaderboardMissionScore",
				"LeaderboardCampaignRank Common_LeaderboardCampaignRank LeaderboardCampaignScore", "Authors Campaign_Authors Authors" };
			// Each row holds three words: the navigator button after Nav, the layout name expected
			// after the tap, and the ViewPanel_ suffix that must be the one panel visible.
			foreach (string[] b in rows.Select(r => r.Split(' ')))
			{
				Tap(Nav + b[0]);
				Assert.Equal(b[1], Layout.ToString());
				// Visibility is checked over every row's panel, and the result must be exactly
				// this row's panel. For example, after Friends only ViewPanel_FriendsGS may show;
				// a panel left open from an earlier row fails the check.
				Assert.Equal(new[] { "ViewPanel_" + b[2] }, rows.Select(r => "ViewPanel_" + r.Split(' ')[2]).Where(Shown));
			}

			// Close buttons and the locks behind the panels go back to the map.
			foreach (string[] step in new[] { "Heroes ViewPanel_Heroes.itemList.0.buttonClose", "Awards ViewPanel_Awards.widgetLock",
				"Info ViewPanel_Notes.buttonClose", "Options ViewPanel_Options.widgetLock" }.Select(r => r.Split(' ')))
			{
				// Each step opens a panel and then leaves it by its close button or by the
				// widgetLock behind it.
				Tap(Nav + step[0]);
				Tap(step[1]);
				Assert.Equal(L.Campaign_Map, Layout);
			}

			Model_Wallet.instance.CreditCoins(250);
			Model_Wallet.instance.DebitCoins(50);
			Model_Wallet.instance.CreditStars(3);
			// The prefs start at 1000 credit, so 1000 + 250 - 50 = 1,200 coins and 3 stars. The
			// labels are read only after six seconds of frames.
			Play.Seconds(6f);
			Assert.Equal("1,200[Currency_Coins]", Navigator.itemWalletCurrencyCoins.labelCash.text);
			Assert.Equal("3[Currency_Stars]", Navigator.itemWalletCurrencyStars.labelCash.text);
			Play.NoExceptions();
		}

		const string SkillUp = "ViewPanel_Heroes.itemList.0.buttonSkillUp";

		/// <summary>
		/// The first row of the heroes list, matching the first hero in the model's collection.
		/// </summary>
		static Item_Hero FirstHero { get { return Panels.Find<Item_Hero>("ViewPanel_Heroes.itemList.0"); } }

		[Fact]
		public void HeroSkillUpgradesCostMoreEachLevelAndNeedTheCoins() { Run(", \"Wallet.CreditCoins\": 1000", nameof(HeroesBody)); }

		static void HeroesBody(string prefs)
		{
			Launch(prefs);
			Tap(Nav + "Heroes");
			ModelItem_Hero hero = ModelHost_Heroes.instance.valueCollection.First();
			// The first level costs 250 and the second 500. For each, the row's price, the
			// dialog's price and the debit on Accept must all match: 1000 - 250 - 500 leaves 250.
			foreach (int price in new[] { 250, 500 })
			{
				int coins = Model_Wallet.instance.CashCoins;
				Assert.Equal(price + "[Currency_Coins]", FirstHero.labelSkillPrice.text);
				Tap(SkillUp);
				Assert.EndsWith("Price: " + price + "[Currency_Coins]", Dialog.labelMessage.text);
				Tap(Box + "buttonAccept");
				Assert.Equal(coins - price, Model_Wallet.instance.CashCoins);
			}
			Assert.Equal(2, hero.sidCurrentSkill.value);
			Assert.Equal("2/50", FirstHero.labelSkillLevel.text);
			Assert.Equal("[HeroSkill_Guardian] +0.02", FirstHero.labelSkillParams.text);
			Assert.Equal(L.Campaign_Heroes, Layout);

			// 250 coins left, and the third level costs 750: the shop is offered instead.
			Tap(SkillUp);
			Assert.Equal("Not enough coins", Dialog.labelHeader.text);
			Tap(Box + "buttonAccept");
			// Accepting the "Not enough coins" dialog moves to the products layout. Neither the
			// wallet nor the skill level changes.
			Assert.Equal(L.Campaign_Products, Layout);
			Assert.Equal(250, Model_Wallet.instance.CashCoins);
			Assert.Equal(2, hero.sidCurrentSkill.value);
			Play.NoExceptions();
		}

		[Fact]
		public void AwardRowFollowsItsCounterAndPaysTheTierOnce() { Run(", \"Wallet.CreditCoins\": 1000, \"Award_PlayerGotSkillUps_All.Counter\": 9", nameof(AwardsBody), nameof(AwardsAfterRestart)); }

		static void AwardsBody(string prefs)
		{
			Launch(prefs);
			Tap(Nav + "Awards");
			// The award's index in valueCollection is used as its child index, so the rows must
			// follow the model's order.
			int index = ModelHost_Awards.instance.valueCollection.ToList().FindIndex(a => a.name == "PlayerGotSkillUps_All");
			Item_Award row = Panels.Find<Item_Award>("ViewPanel_Awards.itemList." + index);
			Assert.Equal("Upgrade any hero skill: 9/10", row.labelDescription.text);
			// 9 of the tier's 10 gives 0.9, compared to three decimal places.
			Assert.Equal(0.9f, row.progressBar.value, 3);
			Tap("ViewPanel_Awards.buttonClose");

			// The tenth upgrade reaches the first tier, which pays 500 coins and a star: the row aims at the second.
			Tap(Nav + "Heroes");
			Tap(SkillUp);
			Tap(Box + "buttonAccept");
			Assert.Equal((1000 - 250 + 500, 1), (Model_Wallet.instance.CashCoins, Model_Wallet.instance.CashStars));
			Tap(Nav + "Awards");
			Assert.Equal("Upgrade any hero skill: 10/50", row.labelDescription.text);
			// 10 of the next tier's 50 gives 0.2.
			Assert.Equal(0.2f, row.progressBar.value, 3);
			Assert.Equal("Icon_White_Difficulty_2", row.spriteDifficulty.spriteName);
			// Progress goes to the server when an award's whole share rises: 1 of the Army Armor skill's 50.
			Assert.Contains(GSServer.Events("Achievements_ReportProgress"), e => e.GetString("AchievementID") == "PlayerGotSkillUps_AA");
			Play.NoExceptions();
		}

		/// <summary>The paid tier stays paid: the next upgrade only costs its price.</summary>
		static void AwardsAfterRestart(string prefs)
		{
			Launch(prefs);
			Tap(Nav + "Heroes");
			Tap(SkillUp);
			Tap(Box + "buttonAccept");
			// After the restart the wallet holds the saved 1250. The hero's second level costs
			// 500, and stars stay at 1, so the first tier isn't paid a second time.
			Assert.Equal((1250 - 500, 1), (Model_Wallet.instance.CashCoins, Model_Wallet.instance.CashStars));
			Play.NoExceptions();
		}

		[Fact]
		public void NotesListEveryNoteAndCreditsFadeIn() { Run(string.Empty, nameof(NotesBody)); }

		static void NotesBody(string prefs)
		{
			Launch(prefs);
			Tap(Nav + "Info");
			Item_Note[] notes = Play.View<ViewPanel_Notes>().itemList.GetComponentsInChildren<Item_Note>();
			// Every note's text must appear in the same order as the model's notes.
			Assert.Equal(ModelHost_Notes.instance.valueCollection.Select(n => n.descText), notes.Select(n => n.labelText.text));
			Tap("ViewPanel_Notes.buttonClose");

			Tap(Nav + "Authors");
			UIPanel credits = Play.View<ViewPanel_Authors>().panelScrollView.panel;
			// Tap ran half a second, so the credits are partway faded in; two more seconds bring
			// them to full. Closing through widgetLock sets alpha back to 0.
			Assert.InRange(credits.alpha, 0.1f, 0.5f);
			Play.Seconds(2f);
			Assert.Equal(1f, credits.alpha);
			Tap("ViewPanel_Authors.widgetLock");
			Assert.Equal(L.Campaign_Map, Layout);
			Assert.Equal(0f, credits.alpha);
			Play.NoExceptions();
		}

		[Fact]
		public void OptionsAreKeptAfterARestart() { Run(string.Empty, nameof(OptionsFirstRun), nameof(OptionsSecondRun)); }

		static void OptionsFirstRun(string prefs)
		{
			Launch(prefs);
			Tap(Nav + "Options");
			ViewPanel_Options options = Play.View<ViewPanel_Options>();
			// The widgets are set directly, and the audio and blood option change at once, without
			// any frames run.
			options.sliderMusic.value = 0.3f;
			options.sliderSound.value = 0.6f;
			options.toggleBlood.value = false;
			Assert.Equal(0.3f, Navigator.audioSourceMusic.volume);
			Assert.Equal(0.6f, AudioListener.volume);
			Assert.Equal(0, ModelHost_Options.instance.bloodSwitch.value);

			// Browsing the languages changes nothing until Accept.
			Tap("ViewPanel_Options.buttonLangNext");
			// Next only moves the shown language; Localization keeps English until Accept.
			Assert.Equal("Русский", options.labelLangCurr.text);
			Assert.Equal("English", Localization.language);
			Tap("ViewPanel_Options.buttonAccept");
			Assert.Equal("Russian", Localization.language);
			Tap("ViewPanel_Options.buttonClose");
			Play.NoExceptions();
		}

		static void OptionsSecondRun(string prefs)
		{
			Launch(prefs);
			Assert.Equal(0.3f, Navigator.audioSourceMusic.volume);
			// After the restart the saved language applies from launch, and it reaches the heroes'
			// titles too.
			Assert.Equal("Страж", ModelHost_Heroes.instance.GetItem("Guardian").title);
			Tap(Nav + "Options");
			ViewPanel_Options options = Play.View<ViewPanel_Options>();
			Assert.Equal(0.3f, options.sliderMusic.value);
			Assert.Equal(0.6f, options.sliderSound.value);
			Assert.False(options.toggleBlood.value);
			Assert.Equal("Русский", options.labelLangCurr.text);
			Play.NoExceptions();
		}

		/// <summary>Runs frames until the coins change, at most a spin's length.</summary>
		static int NextPrize(int before)
		{
			// The loop is capped at 300 frames. If the coins never change, it returns 0.
			for (int i = 0; i < 300 && Model_Wallet.instance.CashCoins == before; i++)
			{
				Play.Seconds(Engine.FrameTime);
			}
			return Model_Wallet.instance.CashCoins - before;
		}

		[Fact]
		public void SlotsSpinOnOpeningAndForCoins() { Run(", \"Wallet.CreditCoins\": 1000" + CoinTiersDone, nameof(SlotsBody)); }

		static void SlotsBody(string prefs)
		{
			Launch(prefs);
			// With this placement the navigator's free video gives a chance at the slots.
			IronSource.Agent.SetPlacement("DefaultRewardedVideo", "Chance", 1);
			// Accepting the video dialog opens the slots layout. Its first spin is free and starts
			// on opening.
			Tap(Nav + "RewardedVideoAd");
			Tap(Box + "buttonAccept");
			Assert.Equal(L.Common_Slots, Layout);
			ViewPanel_Slots slots = Play.View<ViewPanel_Slots>();
			Assert.Equal("Go!", slots.labelReward.text);
			int first = NextPrize(1000);
			Assert.True(first > 0);
			Assert.EndsWith("= " + first, slots.labelReward.text);

			Assert.StartsWith("clicked", Panels.Click("ViewPanel_Slots.buttonPlay"));
			// Play takes costToPlay as soon as it is clicked, before the next prize is paid.
			Assert.Equal(1000 + first - slots.costToPlay, Model_Wallet.instance.CashCoins);
			int second = NextPrize(Model_Wallet.instance.CashCoins);
			Assert.Equal(1000 + first - slots.costToPlay + second, Model_Wallet.instance.CashCoins);
			// CoinTiersDone starts the counter at 2000000. Only prizes add to it, not the spin's
			// cost.
			Assert.Equal(2000000 + first + second, ModelHost_Awards.instance.GetItem("PlayerGotCoins").sidCounter.value);
			// The slots return to the map by themselves after the spin.
			Play.Seconds(2.5f);
			Assert.Equal(L.Campaign_Map, Layout);
			Play.NoExceptions();
		}

		[Fact]
		public void ExitAsksFirstAndQuitsOnAccept() { Run(string.Empty, nameof(ExitBody)); }

		static void ExitBody(string prefs)
		{
			Launch(prefs);
			// Escape opens the Exit dialog. Its Verify button is hidden, and Reject closes it
			// without asking to quit.
			UnityEngine.Input.PressKey(KeyCode.Escape);
			Play.Seconds(0.5f);
			Assert.Equal("Exit", Dialog.labelHeader.text);
			Assert.Equal("hidden: not clicked", Panels.Click(Box + "buttonVerify"));
			Tap(Box + "buttonReject");
			Assert.False(Dialog.activeCurrent);
			Assert.Equal(L.Campaign_Map, Layout);
			Assert.False(Application.quitRequested);

			UnityEngine.Input.PressKey(KeyCode.Escape);
			Play.Seconds(0.5f);
			Tap(Box + "buttonAccept");
			Assert.True(Application.quitRequested);
			Play.NoExceptions();
		}

		[Fact]
		public void SignInPromptKeepsDontShowAgain() { Run(", \"Player.EventConnectFB\": 1", nameof(PromptBody), nameof(NoPromptBody)); }

		static void PromptBody(string prefs)
		{
			Launch(prefs);
			// Player.EventConnectFB in the prefs opens the Facebook dialog at launch. Its Accept
			// is hidden, so Close is the way out.
			Assert.True(Dialog.activeCurrent);
			Assert.Equal("Facebook", Dialog.labelHeader.text);
			Assert.Equal("hidden: not clicked", Panels.Click(Box + "buttonAccept"));
			Panels.Find<UIToggle>(Box + "toggleDontShow").value = true;
			Tap(Box + "buttonClose");
			// Closing moves to the dialogs model's nextLayout, which here is the map.
			Assert.Equal(ModelHost_Dialogs.instance.nextLayout, Layout);
			Assert.Equal(L.Campaign_Map, Layout);
			// Setting the toggle before Close stores dontShowConnectFacebook as 1 in the shared
			// folder.
			Assert.Equal(1, ModelHost_Options.instance.dontShowConnectFacebook.value);
			Play.NoExceptions();
		}

		static void NoPromptBody(string prefs)
		{
			// The event comes again, but the player asked not to be shown it.
			PlayerPrefs.folder = prefs;
			// The event is written into the prefs folder and saved before the launch, so the game
			// starts with it set again.
			PlayerPrefs.SetInt("Player.EventConnectFB", 1);
			PlayerPrefs.Save();
			Launch(prefs);
			Assert.Equal(1, Model_Player.instance.sidEventConnectFB.value);
			Assert.False(Dialog.activeCurrent);
			Assert.Equal(L.Campaign_Map, Layout);
			Play.NoExceptions();
		}

		// The rules the jobs rest on.

		[Fact]
		public void AtMostOneStartUpPromptALaunch()
		{
			// Four bodies on one folder, so each launch sees the prompts still left from the
			// earlier ones.
			Run(", \"Player.EventSpecialPackSale\": 1, \"Player.EventSpecialPackHelp\": 3, \"Player.EventConnectFB\": 1, \"Player.EventConnectGY\": 1",
				nameof(OnePromptBody), nameof(OnePromptBody), nameof(OnePromptBody), nameof(OnePromptBody));
		}

		/// <summary>One prompt a launch, earlier ones first; the sale also resets the help counter.</summary>
		static void OnePromptBody(string prefs)
		{
			// Each body adds one "+" to launches.txt, so the file's length is the launch number: 1
			// expects "Special offer", 2 "Facebook", 3 "Google Play Games", 4 no prompt. A fifth
			// body would index past the array.
			string launches = Path.Combine(prefs, "launches.txt");
			File.AppendAllText(launches, "+");
			string expected = new[] { "Special offer", "Facebook", "Google Play Games", string.Empty }[File.ReadAllText(launches).Length - 1];
			List<string> shown = new List<string>();
			// Both listeners are attached before Launch. They record the dialog header at each
			// signal, covering plain dialogs and connect prompts.
			Signal_ShowDialog.instance.Listener += (a, r, v) => shown.Add(ModelHost_Dialogs.instance.header);
			Signal_ShowConnect.instance.Listener += (i1, i2) => shown.Add(ModelHost_Dialogs.instance.header);
			Launch(prefs);
			// An empty expected header means no prompt at all may appear.
			Assert.Equal(expected.Length == 0 ? new string[0] : new[] { expected }, shown);
			if (expected == "Special offer")
			{
				// The offer's only button leads to the shop.
				Tap(Box + "buttonVerify");
				Assert.Equal(L.Campaign_Products, Layout);
			}
			Play.NoExceptions();
		}

		[Fact]
		public void SlotsPayTheRuleOfTheMiddleRow() { Run(CoinTiersDone, nameof(PrizeBody)); }

		static void PrizeBody(string prefs)
		{
			Launch(prefs);
			for (int spin = 0; spin < 5; spin++)
			{
				int before = Model_Wallet.instance.CashCoins;
				// As the "Chance" reward opens the slots.
				Command_SwitchLayout.instance.Show(L.Common_Slots);
				int prize = NextPrize(before);
				// The middle row is made of the slots at y 0, read left to right by x, and each
				// slot's model reward is taken.
				int[] row = Play.View<ViewPanel_Slots>().itemList.GetComponentsInChildren<Item_Slot>()
					.Where(s => s.transform.localPosition.y == 0f).OrderBy(s => s.transform.localPosition.x)
					.Select(s => s.model.reward).ToArray();
				// Three alike pay 100 times, the first two alike 10 times plus the third, else the sum.
				int expected = row[0] == row[1] && row[1] == row[2] ? row[0] * 100 : row[0] == row[1] ? row[0] * 10 + row[2] : row.Sum();
				// Worked cases: 5,5,5 pays 500; 5,5,3 pays 53; 1,2,3 pays 6. CoinTiersDone keeps
				// award payouts out of the prize.
				Assert.Equal(expected, prize);
				Play.Seconds(2.5f);
				Assert.Equal(L.Campaign_Map, Layout);
			}
			Play.NoExceptions();
		}
	}
}
