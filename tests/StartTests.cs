/*
 * Checks the launch: Play.Start on fresh prefs, then assertions at set times. A first launch signs
 * in by device, starts the services in a fixed order and loads Gameplay; a launch with the
 * first-launch flag and coins in the prefs lands on the Campaign map showing the wallet.
 */
using System.Linq;
using GameSparks.Core;
using LorvoTix.BattleTime;
using LorvoTix.BattleTime.Campaign;
using LorvoTix.BattleTime.Loadscreen;
using LorvoTix.Shadow;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The start: the Loadscreen scene, the services' chain, the splash handing over.</summary>
	public class StartTests
	{
		[Fact]
		public void FirstLaunchSignsInByDeviceAndAsksForGameplay()
		{
			Fresh.Run(typeof(StartTests), null, nameof(FirstLaunchBody));
		}

		static void FirstLaunchBody(string prefs)
		{
			Play.Start(prefs);
			// By 1.5 seconds the splash shows the version and device sign-in is done; on failure
			// the play log is printed as the assert's message.
			Play.Seconds(1.5f);

			Assert.Equal("Version " + Application.version, Play.View<ViewPanel_Splash>().labelVersion.text);
			Assert.True(IService_GameSparks.instance.isAuthenticated, string.Join("\n", Play.log));
			Assert.Equal(GSServer.CurrentUserId, IService_GameSparks.instance.userID);
			Assert.Contains(GSServer.Requests, r => r.Request.GetString("@class") == ".DeviceAuthenticationRequest");
			Assert.Equal(SystemInfo.deviceUniqueIdentifier, GSServer.Players[GSServer.CurrentUserId].DeviceId);
			// The services start in ProcessInit's order, GameSparks last.
			string[] order = { "Service_Facebook::Initialize", "Service_KongregateFake::Initialize", "Service_GameCenterFake::Initialize",
				"Service_GooglePlayGames::Initialize", "Service_AmazonGameCircleFake::Initialize", "Service_IronSource::Initialize",
				"Service_Firebase::Initialize", "Service_GameSparks::Initialize" };
			// Finds the first log line for each service's Initialize; -1 means it never ran, and
			// comparing with the sorted copy checks the order.
			int[] at = order.Select(o => Play.log.FindIndex(l => l.StartsWith(o))).ToArray();
			Assert.DoesNotContain(-1, at);
			Assert.Equal(at.OrderBy(i => i), at);
			// Firebase registers the device for its cloud messages.
			Assert.NotEmpty(IService_Firebase.Instance.Token);

			// Two more seconds, 3.5 in all, for the splash to hand over to Gameplay.
			Play.Seconds(2f);
			Assert.Contains("SceneManager.LoadScene Gameplay", Play.log);
			Play.NoExceptions();
		}

		[Fact]
		public void LaterLaunchGoesToTheCampaignMap()
		{
			// Besides the launch flag, 1500 coins are preset so the navigator's wallet label can
			// be checked.
			Fresh.Run(typeof(StartTests), "{\"Player.Event_FirstLaunch\": 1, \"Wallet.CreditCoins\": 1500}", nameof(CampaignBody));
		}

		static void CampaignBody(string prefs)
		{
			Play.Start(prefs);
			Play.Seconds(3.5f);

			Assert.Equal("Campaign", Engine.activeSceneName);
			Assert.Equal(Layout_Name.Campaign_Map, Command_SwitchLayout.instance.currLayout);
			ViewPanel_Navigator navigator = Play.View<ViewPanel_Navigator>();
			// 1500 is shown with a thousands comma and followed by the currency token; zero stars
			// show as "0".
			Assert.Equal("1,500[Currency_Coins]", navigator.itemWalletCurrencyCoins.labelCash.text);
			Assert.Equal("0[Currency_Stars]", navigator.itemWalletCurrencyStars.labelCash.text);
			Play.NoExceptions();
		}
	}
}
