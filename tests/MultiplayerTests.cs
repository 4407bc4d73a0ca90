/*
 * Runs the multiplayer scene in a fresh start of the game, on prefs with 7 stars. It checks the
 * hub's star wallet and that Options opens and closes. It checks that Fight and the one-vs-two
 * choice set the battle type and the find-players layout. Once offline, only the disabled shop
 * twin is present, and the campaign button goes back to the Campaign scene.
 */
using Example;
using LorvoTix.BattleTime;
using LorvoTix.BattleTime.Multiplayer;
using LorvoTix.Shadow;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The multiplayer scene: the hub and the choice of battle size.</summary>
	public class MultiplayerTests
	{
		[Fact]
		public void HubOpensItsPanelsAndSetsTheBattleSize()
		{
			Fresh.Run(typeof(MultiplayerTests), "{\"Player.Event_FirstLaunch\": 1, \"Wallet.CreditStars\": 7}", nameof(HubBody));
		}

		static void HubBody(string prefs)
		{
			// This launch skips the Loadscreen scene and starts on Multiplayer.
			Play.Start(prefs, "Multiplayer");
			Play.Seconds(1f);
			Assert.Equal(Layout_Name.Multiplayer_Navigator, Command_SwitchLayout.instance.currLayout);
			Assert.Equal("7[Currency_Stars]", Play.View<ViewPanel_MultiplayerControls>().itemWalletCurrencyStars.labelCash.text);

			Panels.Click("ViewPanel_MultiplayerControls.buttonOptions");
			Play.Seconds(0.5f);
			Assert.True(Play.View<ViewPanel_Options>().activeCurrent);
			Panels.Click("ViewPanel_Options.buttonClose");
			Panels.Click("ViewPanel_MultiplayerControls.buttonFight");
			Play.Seconds(0.5f);
			Panels.Click("ViewPanel_SelectBattle.buttonBattleOneVSTwo");
			Assert.Equal(IService_GameSparks.MultiplayerBattleType.OneVsTwo, IService_GameSparks.instance.battleType);
			Assert.Equal(Layout_Name.Multiplayer_FindPlayers, Command_SwitchLayout.instance.currLayout);

			// Offline, only the disabled twin of the shop button is there.
			Application.internetReachability = NetworkReachability.NotReachable;
			// A short run of frames lets the controls follow the reachability change.
			Play.Seconds(0.1f);
			Assert.Equal("hidden: not clicked", Panels.Click("ViewPanel_MultiplayerControls.buttonShopOn"));
			Assert.Equal("disabled: not clicked", Panels.Click("ViewPanel_MultiplayerControls.buttonShopOff"));

			Panels.Click("ViewPanel_MultiplayerControls.buttonBackToCampaign");
			Play.Seconds(0.1f);
			Assert.Equal("Campaign", Engine.activeSceneName);
			Play.NoExceptions();
		}
	}
}
