/*
 * Tests of the game's adverts, each run on a fresh start: a fact passes this class, the name of a
 * static body method and a PlayerPrefs JSON to Fresh.Run. The body then starts play, advances
 * simulated seconds, presses panels by path and checks the wallet, the dialog text and the counts
 * the IronSource agent keeps of adverts shown. Tap is the checked way to press a button.
 * Panels.Click alone is used where the press is expected to be refused, or where its answer is not
 * checked.
 */
using Example;
using LorvoTix.BattleTime;
using LorvoTix.BattleTime.Campaign;
using LorvoTix.BattleTime.Gameplay;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Adverts through the ad service: the navigator's video and offerwall, interstitials, and after a battle.</summary>
	public class AdvertTests
	{
		const string Nav = "ViewPanel_Navigator.";
		const string Accept = "ViewPanel_DialogBox.buttonAccept";

		/// <summary>Taps, then lets the panels' clips run.</summary>
		static void Tap(string path)
		{
			// Fails the test unless the click lands; a disabled or hidden button answers
			// "disabled: not clicked" or "hidden: not clicked" instead.
			Assert.StartsWith("clicked", Panels.Click(path));
			Play.Seconds(0.5f);
		}

		static void Run(string body, string prefsJson)
		{
			Fresh.Run(typeof(AdvertTests), prefsJson, body);
		}

		/// <summary>
		/// Marks the first launch as done; the tests below that start from "{}" reach mission 1's
		/// briefing instead.
		/// </summary>
		const string FirstLaunchDone = "{\"Player.Event_FirstLaunch\": 1}";

		[Fact]
		public void NavigatorVideoCreditsCoinsWithADialog() { Run(nameof(VideoBody), FirstLaunchDone); }

		static void VideoBody(string prefs)
		{
			Play.Start(prefs);
			Play.Seconds(3.5f);
			Tap(Nav + "buttonRewardedVideoAd");
			Tap(Accept);
			Assert.Equal(500, Model_Wallet.instance.CashCoins);
			Assert.Contains("+500", Play.View<ViewPanel_DialogBox>().labelMessage.text);

			// With the network down the ad buttons can't be pressed.
			Application.internetReachability = NetworkReachability.NotReachable;
			Play.Seconds(0.2f);
			// Panels.Click rather than Tap, since the expected answer here is the refusal.
			Assert.Equal("disabled: not clicked", Panels.Click(Nav + "buttonRewardedVideoAd"));
			Assert.Equal("disabled: not clicked", Panels.Click(Nav + "buttonOfferwallAd"));
			Play.NoExceptions();
		}

		[Fact]
		public void OfferwallCreditsArePaidOnce() { Run(nameof(OfferwallBody), FirstLaunchDone); }

		static void OfferwallBody(string prefs)
		{
			Play.Start(prefs);
			Play.Seconds(3.5f);
			Tap(Nav + "buttonOfferwallAd");
			Assert.Equal(1, IronSource.Agent.OfferwallsShown);
			// The 25 seconds give the offerwall time to pay; a total of 100 coins, and no more,
			// shows that it paid once.
			Play.Seconds(25f);
			Assert.Equal(100, Model_Wallet.instance.CashCoins);
			Play.NoExceptions();
		}

		[Fact]
		public void InterstitialsShowOnlyWhileAdvertsAreOn()
		{
			// The same 200 seconds of play are run twice: once with adverts on, expecting one
			// interstitial, and once with Wallet.AdvertsOff set to 1, expecting none.
			Run(nameof(InterstitialBody), FirstLaunchDone);
			Run(nameof(NoInterstitialBody), "{\"Player.Event_FirstLaunch\": 1, \"Wallet.AdvertsOff\": 1}");
		}

		static void InterstitialBody(string prefs)
		{
			Play.Start(prefs);
			Play.Seconds(200f);
			Assert.Equal(1, IronSource.Agent.InterstitialsShown);
		}

		static void NoInterstitialBody(string prefs)
		{
			Play.Start(prefs);
			Play.Seconds(200f);
			Assert.Equal(0, IronSource.Agent.InterstitialsShown);
			Play.NoExceptions();
		}

		[Fact]
		public void DefeatAndBriefingSkipTheMission()
		{
			Run(nameof(DefeatSkipBody), "{}");
			Run(nameof(BriefingSkipBody), "{}");
		}

		static void Lose(string prefs)
		{
			Play.Start(prefs);
			Play.Seconds(4f);
			Tap("ViewPanel_LevelStart.buttonPlay");
			// Left alone for 60 seconds, the battle ends in defeat.
			Play.Seconds(60f);
			Assert.Equal(Layout_Name.Gameplay_Defeat, Command_SwitchLayout.instance.currLayout);
		}

		static void AssertSkipped(string placement)
		{
			Assert.Equal("Campaign", Engine.activeSceneName);
			Assert.Equal(1, ModelHost_Missions.instance.GetMission(2).sidAvailability.value);
			Assert.Equal(2, ModelHost_Missions.instance.currMissionNum);
			// Exactly one rewarded video, shown under the given placement, paid for the skip.
			Assert.Equal(new[] { placement }, IronSource.Agent.RewardedVideosShown);
			Play.NoExceptions();
		}

		static void DefeatSkipBody(string prefs)
		{
			Lose(prefs);
			Tap("ViewPanel_LevelEnd.buttonSkipLevel");
			Tap(Accept);
			AssertSkipped("AfterDefeat_SkipLevel");
		}

		static void BriefingSkipBody(string prefs)
		{
			Lose(prefs);
			// After a defeat the replayed mission's briefing offers the skip.
			Tap("ViewPanel_LevelEnd.buttonReplayR");
			Play.Seconds(4f);
			Tap("ViewPanel_LevelStart.buttonSkipLevel");
			Tap(Accept);
			AssertSkipped("AfterRestart_SkipLevel");
		}

		[Fact]
		public void VictoryRewardDoublesOnce() { Run(nameof(DoubleBody), "{}"); }

		static void DoubleBody(string prefs)
		{
			Play.Start(prefs);
			Play.Seconds(4f);
			Panels.Click("ViewPanel_LevelStart.buttonPlay");
			Play.Seconds(0.5f);
			Touches.Tap(-240f, 0f);
			Touches.Tap(240f, 0f);
			Play.Seconds(15f);
			Assert.Equal(Layout_Name.Gameplay_Victory, Command_SwitchLayout.instance.currLayout);
			// The mission's 100 and the first award tier's 500; doubling adds the mission's 100 again.
			Assert.Equal(600, Model_Wallet.instance.CashCoins);
			Tap("ViewPanel_LevelEnd.buttonDoubleReward");
			Tap(Accept);
			// 600 + 100 = 700 after the one doubling; the button then hides, so a second doubling
			// is refused.
			Assert.Equal(700, Model_Wallet.instance.CashCoins);
			Assert.Equal("hidden: not clicked", Panels.Click("ViewPanel_LevelEnd.buttonDoubleReward"));
			Play.NoExceptions();
		}
	}
}
