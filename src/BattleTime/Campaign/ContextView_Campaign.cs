/*
 * Sets up the campaign screen context by pairing each campaign panel view with its mediator. When
 * prepared, it records which companion apps are installed, adjusts several player event flags, and
 * picks at most one start-up prompt (a special pack offer or a sign-in invitation) before showing
 * a layout. Every prompt follows one pattern: the singleton dialog model is filled, a show signal
 * is dispatched, then the layout is switched. While active, it listens for IronSource rewards and
 * asks the server every 15 seconds for granted coins and stars, crediting the wallet and
 * announcing the gain in the same way. A test input hook changes wallet and hero values from the
 * keyboard.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using LorvoTix.Shadow;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace LorvoTix.BattleTime.Campaign
{
	public class ContextView_Campaign : ContextView_Common
	{
		public ContextView_Campaign()
		{

		}

		protected override void OnInst()
		{
			base.OnInst();
		}

		protected override void OnBind()
		{
			base.OnBind();

			// Pairs each of the fifteen panel view types with the mediator type bound to it, so a
			// new campaign panel needs its own pair here.
			View<ViewPanel_Navigator>.Bind<MediatorPanel_Navigator>();
			View<ViewPanel_Map>.Bind<MediatorPanel_Map>();
			View<ViewPanel_Authors>.Bind<MediatorPanel_Authors>();
			View<ViewPanel_Awards>.Bind<MediatorPanel_Awards>();
			View<ViewPanel_Heroes>.Bind<MediatorPanel_Heroes>();
			View<ViewPanel_Notes>.Bind<MediatorPanel_Notes>();
			View<ViewPanel_Options>.Bind<MediatorPanel_Options>();
			View<ViewPanel_Products>.Bind<MediatorPanel_Products>();
			View<ViewPanel_Profile>.Bind<MediatorPanel_Profile>();
			View<ViewPanel_Slots>.Bind<MediatorPanel_Slots>();
			View<ViewPanel_Messages>.Bind<MediatorPanel_Messages>();
			View<ViewPanel_Challenges>.Bind<MediatorPanel_Challenges>();
			View<ViewPanel_FriendsGS>.Bind<MediatorPanel_FriendsGS>();
			View<ViewPanel_LeaderboardMissionScore>.Bind<MediatorPanel_LeaderboardMissionScore>();
			View<ViewPanel_LeaderboardCampaignScore>.Bind<MediatorPanel_LeaderboardCampaignScore>();
		}

		protected override void OnPrep()
		{
			base.OnPrep();

			// Subscribed here and removed in OnFree, so reward callbacks reach this context only
			// between those two calls.
			IService_IronSource.Instance.onRewarded += OnRewardedIronSource;

			// Refreshes the stored install state of the three companion apps before any prompt
			// logic runs.
			CheckAppsStates();

			// Sets the command's main layout to the campaign map before any of the Show calls
			// below.
			Command<Command_SwitchLayout>.instance.mainLayout = Layout_Name.Campaign_Map;

			// A value of 0 marks the first launch; it becomes 1 on the first pass and is not reset
			// here.
			if (Model_Player.instance.sidEventFirstLaunch.value == 0)
			{
				Model_Player.instance.sidEventFirstLaunch.SetValue(1);
			}

			// Owning the first level pack (value above 0) passes 1 to MaxValue on the adverts-off
			// value.
			if (Model_Wallet.instance.sidLevelPack1.value > 0)
			{
				Model_Wallet.instance.sidAdvertsOff.MaxValue(1);
			}

			// Any pending skip-mission event is cleared whenever this context is prepared.
			if (Model_Player.instance.sidEventSkipMission.value > 0)
			{
				Model_Player.instance.sidEventSkipMission.SetValue(0);
			}

			// Only one branch of this chain runs per preparation, in priority order: special pack
			// sale, special pack help, then sign-in prompts for four services, and the plain map
			// when none applies.
			if (Model_Player.instance.sidEventSpecialPackSale.value == 1)
			{
				// The sale flag goes from 1 to -1, so the == 1 test fails on later passes and the
				// offer shows once; the help counter also restarts at 0.
				Model_Player.instance.sidEventSpecialPackSale.SetValue(-1);
				Model_Player.instance.sidEventSpecialPackHelp.SetValue(0);

				// Every dialog field is assigned, including a null onButton, so no value left by
				// an earlier dialog carries over to this one.
				ModelHost_Dialogs.instance.header = IServiceLocalization_Local.instance.Get("DialogBox_Header_SpecialPack_Sale");
				ModelHost_Dialogs.instance.message = IServiceLocalization_Local.instance.Get("DialogBox_Message_SpecialPack_Sale");
				ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
				ModelHost_Dialogs.instance.iconName = "Button_CoinsPack_5";
				ModelHost_Dialogs.instance.onButton = null;
				ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Products;
				Signal_ShowDialog.instance.Dispatch(false, false, true);

				// Analytics event with the last mission number padded to three digits (mission 7
				// gives "007") and both wallet balances.
				IService_Unity.instance.CustomEvent(
					Event_Name.Campaign_SpecialPackSale_Show.ToString(),
					new Dictionary<string, object>
					{
						{ "LastLevel", ModelHost<ModelHost_Missions, ModelItem_Mission>.instance.lastMissionNum.ToString("D3") },
						{ "CashCoins", Model_Wallet.instance.CashCoins },
						{ "CashStars", Model_Wallet.instance.CashStars },
					}
				);

				// The campaign navigator layout is shown now, and nextLayout names the products
				// panel as the layout to go to afterwards.
				Command<Command_SwitchLayout>.instance.Show(Layout_Name.Campaign_Navigator);
			}
			else if (Model_Player.instance.sidEventSpecialPackHelp.value >= 3)
			{
				// Runs once the help counter reaches 3 or more; resetting it to 0 means the
				// counter must climb back to 3 before this dialog appears again.
				Model_Player.instance.sidEventSpecialPackHelp.SetValue(0);

				ModelHost_Dialogs.instance.header = IServiceLocalization_Local.instance.Get("DialogBox_Header_SpecialPack_Help");
				ModelHost_Dialogs.instance.message = IServiceLocalization_Local.instance.Get("DialogBox_Message_SpecialPack_Help");
				ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
				ModelHost_Dialogs.instance.iconName = "Button_StarsPack_5";
				ModelHost_Dialogs.instance.onButton = null;
				ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Products;
				Signal_ShowDialog.instance.Dispatch(false, false, true);

				IService_Unity.instance.CustomEvent(Event_Name.Campaign_SpecialPackHelp_Show.ToString(),
					new Dictionary<string, object>
					{
						{ "LastLevel", ModelHost<ModelHost_Missions, ModelItem_Mission>.instance.lastMissionNum.ToString("D3") },
						{ "CashCoins", Model_Wallet.instance.CashCoins },
						{ "CashStars", Model_Wallet.instance.CashStars },
					}
				);

				Command<Command_SwitchLayout>.instance.Show(Layout_Name.Campaign_Navigator);
			}
			else if (
				Model_Player.instance.sidEventConnectFB.value == 1
				&& ModelHost_Options.instance.dontShowConnectFacebook.value == 0
				&& IService_Facebook.instance.isInitialized
				&& !IService_Facebook.instance.isAuthenticated
				)
			{
				// Each sign-in prompt needs its flag at 1, the player's don't-show option at 0,
				// and the service initialised but not authenticated; the flag is cleared first, so
				// the prompt appears once each time the flag is raised.
				Model_Player.instance.sidEventConnectFB.SetValue(0);

				ModelHost_Dialogs.instance.header = IServiceLocalization_Local.instance.Get("DialogBox_Header_FacebookAuthenticate");
				ModelHost_Dialogs.instance.message = IServiceLocalization_Local.instance.Get("DialogBox_Message_FacebookAuthenticate");
				ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
				ModelHost_Dialogs.instance.iconName = "Button_Info";
				// Dialog buttons are routed to the matching callback below, and nextLayout returns
				// to the map afterwards.
				ModelHost_Dialogs.instance.onButton = OnCallbackDialogFacebookAuthenticate;
				ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Map;
				// Unlike the pack offers, this uses the connect signal, passing a service icon
				// name and a login button key.
				Signal_ShowConnect.instance.Dispatch("IconService-Facebook-Blue-@80", "Button_Login");

				// Switches to the gameplay navigator layout, not the campaign navigator used by
				// the pack offers.
				Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Navigator);
			}
			else if (
				Model_Player.instance.sidEventConnectGC.value == 1
				&& ModelHost_Options.instance.dontShowConnectGameCenter.value == 0
				&& IService_GameCenter.instance.isInitialized
				&& !IService_GameCenter.instance.isLogged
				&& !IService_GameCenter.instance.isAuthenticated
				)
			{
				// Same pattern as the Facebook prompt, but the service must also report isLogged
				// as false.
				Model_Player.instance.sidEventConnectGC.SetValue(0);

				ModelHost_Dialogs.instance.header = IServiceLocalization_Local.instance.Get("DialogBox_Header_GameCenterAuthenticate");
				ModelHost_Dialogs.instance.message = IServiceLocalization_Local.instance.Get("DialogBox_Message_GameCenterAuthenticate");
				ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
				ModelHost_Dialogs.instance.iconName = "Button_Info";
				ModelHost_Dialogs.instance.onButton = OnCallbackDialogGameCenterAuthenticate;
				ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Map;
				Signal_ShowConnect.instance.Dispatch("IconService-GameCenter-Color@80", "Button_Login");

				Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Navigator);
			}
			else if (
				Model_Player.instance.sidEventConnectGY.value == 1
				&& ModelHost_Options.instance.dontShowConnectGooglePlayGames.value == 0
				&& IService_GooglePlayGames.instance.isInitialized
				&& !IService_GooglePlayGames.instance.isLogged
				&& !IService_GooglePlayGames.instance.isAuthenticated
				)
			{
				// Google Play Games prompt, with the same checks as the Game Center one.
				Model_Player.instance.sidEventConnectGY.SetValue(0);

				ModelHost_Dialogs.instance.header = IServiceLocalization_Local.instance.Get("DialogBox_Header_GooglePlayGamesAuthenticate");
				ModelHost_Dialogs.instance.message = IServiceLocalization_Local.instance.Get("DialogBox_Message_GooglePlayGamesAuthenticate");
				ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
				ModelHost_Dialogs.instance.iconName = "Button_Info";
				ModelHost_Dialogs.instance.onButton = OnCallbackDialogGooglePlayGamesAuthenticate;
				ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Map;
				Signal_ShowConnect.instance.Dispatch("IconService-GooglePlayGames-Green@80", "Button_Login");

				Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Navigator);
			}
			else if (
				Model_Player.instance.sidEventConnectAM.value == 1
				&& ModelHost_Options.instance.dontShowConnectAmazonGameCircle.value == 0
				&& IService_AmazonGameCircle.instance.isInitialized
				&& !IService_AmazonGameCircle.instance.isLogged
				&& !IService_AmazonGameCircle.instance.isAuthenticated
				)
			{
				// Amazon GameCircle prompt, with the same checks as the Game Center one.
				Model_Player.instance.sidEventConnectAM.SetValue(0);

				ModelHost_Dialogs.instance.header = IServiceLocalization_Local.instance.Get("DialogBox_Header_AmazonGameCircleAuthenticate");
				ModelHost_Dialogs.instance.message = IServiceLocalization_Local.instance.Get("DialogBox_Message_AmazonGameCircleAuthenticate");
				ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
				ModelHost_Dialogs.instance.iconName = "Button_Info";
				ModelHost_Dialogs.instance.onButton = OnCallbackDialogAmazonGameCircleAuthenticate;
				ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Map;
				Signal_ShowConnect.instance.Dispatch("IconService-AmazonGameCircle-Color@80", "Button_Login");

				Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Navigator);
			}
			else
			{
				// No prompt is pending, so the map is shown directly.
				Command<Command_SwitchLayout>.instance.Show(Layout_Name.Campaign_Map);
			}
		}

		protected override void OnInit()
		{
			base.OnInit();
			// Both coroutines run on this component; CheckReward loops until it is stopped.
			StartCoroutine(CheckReward());
			StartCoroutine(IService_IronSource.Instance.GetterOfferwallCredits());
		}

		protected override void OnFree()
		{
			// Mirrors the subscription made in OnPrep, so a freed context no longer receives
			// reward callbacks.
			IService_IronSource.Instance.onRewarded -= OnRewardedIronSource;
			StopCoroutine(CheckReward());
			StopCoroutine(IService_IronSource.Instance.GetterOfferwallCredits());
			base.OnFree();
		}

		protected override void UpdateInput()
		{
			base.UpdateInput();
		}

		protected override void UpdateInputTest()
		{
			base.UpdateInputTest();

			// Test keys: Q and W add or remove 10000 coins, A and S 10 stars, E and R change the
			// current hero's skill by one, and D and F its boost; credits also raise the matching
			// award counter, debits do not.
			if (Input.GetKeyDown(KeyCode.Q))
			{
				Model_Wallet.instance.CreditCoins(10000);
				ModelHost<ModelHost_Awards, ModelItem_Award>.instance.IncCounter(ModelItem_Award.Counters.PlayerGotCoins, 10000);
			}

			if (Input.GetKeyDown(KeyCode.W))
			{
				Model_Wallet.instance.DebitCoins(10000);
			}

			if (Input.GetKeyDown(KeyCode.A))
			{
				Model_Wallet.instance.CreditStars(10);
				ModelHost<ModelHost_Awards, ModelItem_Award>.instance.IncCounter(ModelItem_Award.Counters.PlayerGotStars, 10);
			}

			if (Input.GetKeyDown(KeyCode.S))
			{
				Model_Wallet.instance.DebitStars(10);
			}

			if (Input.GetKeyDown(KeyCode.E))
			{
				ModelHost<ModelHost_Heroes, ModelItem_Hero>.instance.currentHero.sidCurrentSkill.IncValue(1);
			}

			if (Input.GetKeyDown(KeyCode.R))
			{
				ModelHost<ModelHost_Heroes, ModelItem_Hero>.instance.currentHero.sidCurrentSkill.DecValue(1);
			}

			if (Input.GetKeyDown(KeyCode.D))
			{
				ModelHost<ModelHost_Heroes, ModelItem_Hero>.instance.currentHero.sidCurrentBoost.IncValue(1);
			}

			if (Input.GetKeyDown(KeyCode.F))
			{
				ModelHost<ModelHost_Heroes, ModelItem_Hero>.instance.currentHero.sidCurrentBoost.DecValue(1);
			}
		}

		/// <summary>
		/// Each of the three apps gets one of three states: Installed if found now, Uninstalled if
		/// not found but Installed was stored before, Missing otherwise. A removed app therefore
		/// reads Uninstalled on the next pass and Missing on the pass after, since by then the
		/// stored value is no longer Installed.
		/// </summary>
		private void CheckAppsStates()
		{
			if (ShadowTools.IsApplicationInstalled("com.garvilin.battletime1"))
			{
				Model_Player.instance.appStateBattleTime1.SetValue((int)ModelItem_Player.AppState.Installed);
			}
			else if (Model_Player.instance.appStateBattleTime1.value == (int)ModelItem_Player.AppState.Installed)
			{
				Model_Player.instance.appStateBattleTime1.SetValue((int)ModelItem_Player.AppState.Uninstalled);
			}
			else
			{
				Model_Player.instance.appStateBattleTime1.SetValue((int)ModelItem_Player.AppState.Missing);
			}

			if (ShadowTools.IsApplicationInstalled("com.garvilin.battletime2"))
			{
				Model_Player.instance.appStateBattleTime2.SetValue((int)ModelItem_Player.AppState.Installed);
			}
			else if (Model_Player.instance.appStateBattleTime2.value == (int)ModelItem_Player.AppState.Installed)
			{
				Model_Player.instance.appStateBattleTime2.SetValue((int)ModelItem_Player.AppState.Uninstalled);
			}
			else
			{
				Model_Player.instance.appStateBattleTime2.SetValue((int)ModelItem_Player.AppState.Missing);
			}

			if (ShadowTools.IsApplicationInstalled("com.garvilin.battletime3"))
			{
				Model_Player.instance.appStateBattleTime3.SetValue((int)ModelItem_Player.AppState.Installed);
			}
			else if (Model_Player.instance.appStateBattleTime3.value == (int)ModelItem_Player.AppState.Installed)
			{
				Model_Player.instance.appStateBattleTime3.SetValue((int)ModelItem_Player.AppState.Uninstalled);
			}
			else
			{
				Model_Player.instance.appStateBattleTime3.SetValue((int)ModelItem_Player.AppState.Missing);
			}
		}

		/// <summary>
		/// Connect starts authentication; DontShow stores the state of UIToggle.current (1 when
		/// set), which the matching condition in OnPrep checks; other buttons do nothing.
		/// </summary>
		private void OnCallbackDialogFacebookAuthenticate(ModelHost_Dialogs.Buttons button)
		{
			switch (button)
			{
				case ModelHost_Dialogs.Buttons.Connect:
					{
						IService_Facebook.instance.Authenticate();
					}
					break;
				case ModelHost_Dialogs.Buttons.DontShow:
					{
						ModelHost_Options.instance.dontShowConnectFacebook.SetValue(UIToggle.current.value ? 1 : 0);
					}
					break;
			}
		}

		/// <summary>
		/// Same button handling as the Facebook callback, for Game Center.
		/// </summary>
		private void OnCallbackDialogGameCenterAuthenticate(ModelHost_Dialogs.Buttons button)
		{
			switch (button)
			{
				case ModelHost_Dialogs.Buttons.Connect:
					{
						IService_GameCenter.instance.Authenticate();
					}
					break;
				case ModelHost_Dialogs.Buttons.DontShow:
					{
						ModelHost_Options.instance.dontShowConnectGameCenter.SetValue(UIToggle.current.value ? 1 : 0);
					}
					break;
			}
		}

		/// <summary>
		/// Same button handling as the Facebook callback, for Google Play Games.
		/// </summary>
		private void OnCallbackDialogGooglePlayGamesAuthenticate(ModelHost_Dialogs.Buttons button)
		{
			switch (button)
			{
				case ModelHost_Dialogs.Buttons.Connect:
					{
						IService_GooglePlayGames.instance.Authenticate();
					}
					break;
				case ModelHost_Dialogs.Buttons.DontShow:
					{
						ModelHost_Options.instance.dontShowConnectGooglePlayGames.SetValue(UIToggle.current.value ? 1 : 0);
					}
					break;
			}
		}

		/// <summary>
		/// Same button handling as the Facebook callback, for Amazon GameCircle.
		/// </summary>
		private void OnCallbackDialogAmazonGameCircleAuthenticate(ModelHost_Dialogs.Buttons button)
		{
			switch (button)
			{
				case ModelHost_Dialogs.Buttons.Connect:
					{
						IService_AmazonGameCircle.instance.Authenticate();
					}
					break;
				case ModelHost_Dialogs.Buttons.DontShow:
					{
						ModelHost_Options.instance.dontShowConnectAmazonGameCircle.SetValue(UIToggle.current.value ? 1 : 0);
					}
					break;
			}
		}

		/// <summary>
		/// Only the reward names "Coins" and "Chance" with a positive amount have an effect; any
		/// other name or amount is ignored.
		/// </summary>
		private void OnRewardedIronSource(string rewardName, int amount)
		{
			if (rewardName == "Coins")
			{
				if (amount > 0)
				{
					Model_Wallet.instance.CreditCoins(amount);

					// Builds one markup line, for example amount 50 gives
					// "\n[Currency_Coins][FFFF00]+50[-]", which TryFormat inserts into the
					// localized description.
					string messageRewards = string.Format("\n[{0}][FFFF00]+{1}[-]", "Currency_Coins", amount);

					string messageHeader = ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Message_Header_WalletReplenishment"));
					string messageDescription = ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Message_Description_WalletReplenishment"), messageRewards);

					ModelHost_Dialogs.instance.header = messageHeader;
					ModelHost_Dialogs.instance.message = messageDescription;
					ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
					ModelHost_Dialogs.instance.iconName = "Button_CoinsPack_5";
					ModelHost_Dialogs.instance.onButton = null;
					ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Map;
					Signal_ShowDialog.instance.Dispatch(false, false, true);

					Command<Command_SwitchLayout>.instance.Show(Layout_Name.Campaign_Navigator);
				}
			}

			// A chance reward logs an analytics event and opens the slots layout without changing
			// the wallet here.
			if (rewardName == "Chance")
			{
				if (amount > 0)
				{
					IService_Unity.instance.CustomEvent(
						Event_Name.CampaignBonus_FromNavigator.ToString(),
						new Dictionary<string, object>
						{
							{ "LastLevel", ModelHost<ModelHost_Missions, ModelItem_Mission>.instance.lastMissionNum.ToString("D3") },
							{ "CashCoins", Model_Wallet.instance.CashCoins },
							{ "CashStars", Model_Wallet.instance.CashStars },
						}
					);

					Command<Command_SwitchLayout>.instance.Show(Layout_Name.Common_Slots);
				}
			}
		}

		/// <summary>
		/// Static, so it works only through singletons; each pass waits 15 seconds before asking
		/// the server for pending rewards, so the first check comes 15 seconds after start.
		/// </summary>
		public static IEnumerator CheckReward()
		{
			while (true)
			{
				yield return new WaitForSeconds(15);

				IService_GameSparks.instance.PlayerCheckReward(
					(rewardCoins, rewardStars) =>
					{
						// Success callback: both currencies are credited even when one is 0, but
						// the message lists only positive amounts, so coins 100 and stars 0 give a
						// single coins line.
						if (rewardCoins > 0 || rewardStars > 0)
						{
							Model_Wallet.instance.CreditCoins(rewardCoins);
							Model_Wallet.instance.CreditStars(rewardStars);

							string messageRewards = string.Empty;

							if (rewardCoins > 0)
							{
								messageRewards += string.Format("\n[{0}][FFFF00]+{1}[-]", "Currency_Coins", rewardCoins);
							}

							if (rewardStars > 0)
							{
								messageRewards += string.Format("\n[{0}][FFFF00]+{1}[-]", "Currency_Stars", rewardStars);
							}

							string messageHeader = ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Message_Header_WalletReplenishment"));
							string messageDescription = ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Message_Description_WalletReplenishment"), messageRewards);

							ModelHost_Dialogs.instance.header = messageHeader;
							ModelHost_Dialogs.instance.message = messageDescription;
							ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
							ModelHost_Dialogs.instance.iconName = "Button_CoinsPack_5";
							ModelHost_Dialogs.instance.onButton = null;
							ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Map;
							Signal_ShowDialog.instance.Dispatch(false, false, true);

							Command<Command_SwitchLayout>.instance.Show(Layout_Name.Campaign_Navigator);
						}
					},
					() =>
					{
					}
				);
			}
		}
	}
}
