/*
 * Drives the campaign's main navigation panel. OnPrep sets which buttons are visible, attaches
 * listeners to options, wallet, mission and GameSparks service events, binds each button to a
 * handler and seeds the view with current values; OnFree detaches every one of those. Leaderboard
 * rows for the current mission and for the campaign are requested on init, after a successful
 * sign-in, on mission change and on matching rank messages, and each reply rebuilds or clears one
 * grid. A per-frame Update and a five-second coroutine keep button enabled, warning and visibility
 * states in step with service and connectivity state. Dialog-opening buttons share one pattern:
 * they fill the shared ModelHost_Dialogs fields, dispatch a show signal and switch layout, and a
 * callback then handles the chosen dialog button.
 */
using GameSparks.Api.Messages;
using LorvoTix.Shadow;
using UnityEngine;
using System.Collections.Generic;

namespace LorvoTix.BattleTime.Campaign
{
	/// <summary>
	/// Mediator for ViewPanel_Navigator. The base supplies the typed view plus the OnPrep, OnInit
	/// and OnFree hooks this class overrides, and each override calls the base first.
	/// </summary>
	public class MediatorPanel_Navigator : Mediator_Panel<ViewPanel_Navigator>
    {
        /// <summary>
        /// Handle of the UpdateButtonBanner loop started at the end of OnPrep. OnFree stops it and
        /// sets it back to null, so a second OnFree does nothing.
        /// </summary>
        private Coroutine updateButtonBannerCoroutine;

				public MediatorPanel_Navigator()
				{
			}



        protected override void OnPrep()
        {
            base.OnPrep();

            // All four ad buttons are hidden first, and then the rewarded video and offerwall
            // buttons are shown again. The net result is that only those two ad buttons are
            // visible; the banner ad and interstitial buttons stay hidden, though their click
            // handlers are still bound below.
            NGUITools.SetActiveSelf(view.buttonBannerAd.gameObject, false);
            NGUITools.SetActiveSelf(view.buttonInterstitialAd.gameObject, false);
            NGUITools.SetActiveSelf(view.buttonRewardedVideoAd.gameObject, false);
            NGUITools.SetActiveSelf(view.buttonOfferwallAd.gameObject, false);

						NGUITools.SetActiveSelf(view.buttonRewardedVideoAd.gameObject, true);
            NGUITools.SetActiveSelf(view.buttonOfferwallAd.gameObject, true);

            // Fixed visibility for the store and platform buttons: shop, Google Play Games and
            // Facebook are shown, and exit, Game Center, Twitter, Kongregate and Amazon GameCircle
            // are hidden. Hidden buttons keep their handlers, so showing one again only needs its
            // line here changed.
            NGUITools.SetActiveSelf(view.buttonShop.gameObject, true);
            NGUITools.SetActiveSelf(view.buttonExit.gameObject, false);
            NGUITools.SetActiveSelf(view.buttonGooglePlayGames.gameObject, true);
            NGUITools.SetActiveSelf(view.buttonGameCenter.gameObject, false);
            NGUITools.SetActiveSelf(view.buttonTwitter.gameObject, false);
            NGUITools.SetActiveSelf(view.buttonFacebook.gameObject, true);
            NGUITools.SetActiveSelf(view.buttonKongregate.gameObject, false);
            NGUITools.SetActiveSelf(view.buttonAmazonGameCircle.gameObject, false);

            view.buttonMultiplayer.gameObject.SetActive(false);

            // Every subscription from here down to the GameSparks events has a matching
            // unsubscribe in OnFree. A listener added here without its removal there would keep
            // the singleton's delegate pointing at this panel after it is freed.
            Command<Command_SwitchLayout>.instance.onSwitchLayout += OnSwitchLayout;

            ModelHost_Options.instance.soundVolume.onChange += OnChangeOptionsSoundVolume;
            ModelHost_Options.instance.musicVolume.onChange += OnChangeOptionsMusicVolume;

            // Debit and credit signals for one currency share a handler, because the handler
            // ignores the amount and re-reads the wallet total.
            Model_Wallet.instance.sidDebitCoins.onChange += OnChangeWalletCashCoins;
            Model_Wallet.instance.sidCreditCoins.onChange += OnChangeWalletCashCoins;
            Model_Wallet.instance.sidDebitStars.onChange += OnChangeWalletCashStars;
            Model_Wallet.instance.sidCreditStars.onChange += OnChangeWalletCashStars;

            ModelHost_Missions.instance.onChangeCurrentMission += OnChangeCurrentMission;

            // OnAuthenticated repeats the two leaderboard requests of OnInit after a successful
            // sign-in.
            IService_GameSparks.instance.onAuthenticated += OnAuthenticated;

            IService_GameSparks.instance.onReceivedMessage += OnReceivedMessage;
            IService_GameSparks.instance.onChangedMessageList += OnChangedMessageList;
            IService_GameSparks.instance.onChangedChallengeList += OnChangedChallengeList;
            IService_GameSparks.instance.onChangedFriendList += OnChangedFriendList;


            // Each string names a private handler in this class by its exact method name, so
            // renaming a handler means updating its string here. Every button bound here is
            // unbound in OnFree through DelDelegate.
            SetDelegate(view.buttonAuthors,                   "OnClickButtonAuthors");
            SetDelegate(view.buttonInfo,                      "OnClickButtonInfo");
            SetDelegate(view.buttonExit,                      "OnClickButtonExit");
            SetDelegate(view.buttonHeroes,                    "OnClickButtonHeroes");
            SetDelegate(view.buttonAwards,                    "OnClickButtonAwards");
            SetDelegate(view.buttonOptions,                   "OnClickButtonOptions");
            SetDelegate(view.buttonProfile,                   "OnClickButtonProfile");
            SetDelegate(view.buttonMultiplayer,               "OnClickButtonMultiplayer");
            // From the banner entry on, the view fields wrap an inner button, and it is the
            // .button member that gets bound.
            SetDelegate(view.buttonBanner.button,             "OnClickButtonBanner");
            SetDelegate(view.buttonShop.button,               "OnClickButtonShop");
            SetDelegate(view.buttonBannerAd.button,           "OnClickButtonBannerAd");
            SetDelegate(view.buttonInterstitialAd.button,     "OnClickButtonInterstitialAd");
            SetDelegate(view.buttonRewardedVideoAd.button,    "OnClickButtonRewardedVideoAd");
            SetDelegate(view.buttonOfferwallAd.button,        "OnClickButtonOfferwallAd");
            SetDelegate(view.buttonMessages.button,           "OnClickButtonMessages");
            SetDelegate(view.buttonChallenges.button,         "OnClickButtonChallenges");
            SetDelegate(view.buttonFriends.button,            "OnClickButtonFriends");
            SetDelegate(view.buttonFacebook.button,           "OnClickButtonFacebook");
            SetDelegate(view.buttonGameCenter.button,        	"OnClickButtonGameCenter");
						SetDelegate(view.buttonGooglePlayGames.button,    "OnClickButtonGooglePlayGames");
            SetDelegate(view.buttonKongregate.button,        	"OnClickButtonKongregate");
            SetDelegate(view.buttonAmazonGameCircle.button,   "OnClickButtonAmazonGameCircle");

            SetDelegate(view.buttonLeaderboardCampaignRank,   "OnClickButtonLeaderboardCampaignRank");
            SetDelegate(view.buttonLeaderboardMissionRank,    "OnClickButtonLeaderboardMissionRank");



            // The music source is taken from this panel's own GameObject. Setting
            // ignoreListenerVolume makes it skip AudioListener.volume, so the sound-volume option,
            // applied to the listener below, leaves music alone, and only the music-volume option
            // scales it. With no AudioSource attached, both steps are skipped.
            view.audioSourceMusic = GetComponent<AudioSource>();
            if ( view.audioSourceMusic ) { view.audioSourceMusic.ignoreListenerVolume = true; view.audioSourceMusic.volume = ModelHost_Options.instance.musicVolume.value; }

            // The view is seeded with current values because the handlers subscribed above fire
            // only on later changes. Without these lines, badges, volume and wallet amounts would
            // stay at their defaults until the first event.
            view.buttonMessages.warningNum = IService_GameSparks.instance.messageListCount;
            view.buttonChallenges.warningNum = IService_GameSparks.instance.challengeListCount;
            view.buttonFriends.warningNum = IService_GameSparks.instance.friendListCount;

            AudioListener.volume = ModelHost_Options.instance.soundVolume.value;
            view.itemWalletCurrencyCoins.cash = Model_Wallet.instance.CashCoins;
            view.itemWalletCurrencyStars.cash = Model_Wallet.instance.CashStars;

            // Started last, after the view is fully bound, since the loop reads view.buttonBanner
            // on each pass.
            updateButtonBannerCoroutine = StartCoroutine(UpdateButtonBanner());
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Two requests, one per board. The mission board is keyed by the current mission
            // number as a string (mission 12 sends "12"), and the campaign board by an empty
            // string. Each has its own success and failure callbacks, which rebuild or clear only
            // that board's grid.
            IService_GameSparks.instance.LeaderboardsAroundMe("Player_MissionScore", ModelHost_Missions.instance.currMissionNum.ToString(), OnSuccessedMissionRank, OnFailedMissionRank);
            IService_GameSparks.instance.LeaderboardsAroundMe("Player_CampaignScore", string.Empty, OnSuccessedCampaignRank, OnFailedCampaignRank);
        }

        protected override void OnFree()
        {
            base.OnFree();

            // Teardown mirrors OnPrep: each -= here matches a += there with the same handler, so a
            // subscription added in OnPrep needs its removal added here too.
            Command<Command_SwitchLayout>.instance.onSwitchLayout -= OnSwitchLayout;

            ModelHost_Options.instance.soundVolume.onChange -= OnChangeOptionsSoundVolume;
            ModelHost_Options.instance.musicVolume.onChange -= OnChangeOptionsMusicVolume;

            Model_Wallet.instance.sidDebitCoins.onChange -= OnChangeWalletCashCoins;
            Model_Wallet.instance.sidCreditCoins.onChange -= OnChangeWalletCashCoins;
            Model_Wallet.instance.sidDebitStars.onChange -= OnChangeWalletCashStars;
            Model_Wallet.instance.sidCreditStars.onChange -= OnChangeWalletCashStars;

            ModelHost_Missions.instance.onChangeCurrentMission -= OnChangeCurrentMission;

            IService_GameSparks.instance.onAuthenticated -= OnAuthenticated;
            IService_GameSparks.instance.onReceivedMessage -= OnReceivedMessage;
            IService_GameSparks.instance.onChangedMessageList -= OnChangedMessageList;
            IService_GameSparks.instance.onChangedChallengeList -= OnChangedChallengeList;
            IService_GameSparks.instance.onChangedFriendList -= OnChangedFriendList;

            // Every button bound in OnPrep is unbound here with the same target, inner .button
            // members included.
            DelDelegate(view.buttonAuthors);
            DelDelegate(view.buttonInfo);
            DelDelegate(view.buttonExit);
            DelDelegate(view.buttonHeroes);
            DelDelegate(view.buttonAwards);
            DelDelegate(view.buttonOptions);
            DelDelegate(view.buttonProfile);

            DelDelegate(view.buttonMultiplayer);
            DelDelegate(view.buttonBanner.button);
            DelDelegate(view.buttonShop.button);
            DelDelegate(view.buttonBannerAd.button);
            DelDelegate(view.buttonInterstitialAd.button);
            DelDelegate(view.buttonRewardedVideoAd.button);
            DelDelegate(view.buttonOfferwallAd.button);
            DelDelegate(view.buttonMessages.button);
            DelDelegate(view.buttonChallenges.button);
            DelDelegate(view.buttonFriends.button);
            DelDelegate(view.buttonFacebook.button);
            DelDelegate(view.buttonGameCenter.button);
            DelDelegate(view.buttonGooglePlayGames.button);
            DelDelegate(view.buttonKongregate.button);
            DelDelegate(view.buttonAmazonGameCircle.button);

            DelDelegate(view.buttonLeaderboardCampaignRank);
            DelDelegate(view.buttonLeaderboardMissionRank);

            // Stopped only if running, and the handle is cleared so the loop is never stopped
            // twice.
            if (updateButtonBannerCoroutine != null) { StopCoroutine(updateButtonBannerCoroutine); updateButtonBannerCoroutine = null; }
        }

        /// <summary>
        /// Called with the sign-in outcome. On false nothing is requested, and the grids keep
        /// whatever they last showed.
        /// </summary>
        private void OnAuthenticated(bool result)
        {
            if (result)
            {
                IService_GameSparks.instance.LeaderboardsAroundMe("Player_MissionScore", ModelHost_Missions.instance.currMissionNum.ToString(), OnSuccessedMissionRank, OnFailedMissionRank);
                IService_GameSparks.instance.LeaderboardsAroundMe("Player_CampaignScore", string.Empty, OnSuccessedCampaignRank, OnFailedCampaignRank);
            }
        }

        /// <summary>
        /// Logs an analytics event before leaving the app. LastLevel is the last mission number
        /// padded to three digits, so mission 7 is sent as "007" and mission 123 as "123"; coin and
        /// star totals are sent as integers. Application.OpenURL then hands an external link to the
        /// system.
        /// </summary>
        private void OnClickButtonBanner()
        {
					IService_Unity.instance.CustomEvent(Event_Name.Campaign_Navigator_BannerClick.ToString(), new Dictionary<string, object> { { "LastLevel", ModelHost_Missions.instance.lastMissionNum.ToString("D3") }, { "CashCoins", Model_Wallet.instance.CashCoins }, { "CashStars", Model_Wallet.instance.CashStars } });
					Application.OpenURL("https://game-promo.example/banner");
        }

        /// <summary>
        /// The three list handlers copy the service's current count into the button badge. The
        /// event carries no data, so the count is always read back from the service.
        /// </summary>
        private void OnChangedMessageList()
        {
            view.buttonMessages.warningNum = IService_GameSparks.instance.messageListCount;
        }

        private void OnChangedChallengeList()
        {
            view.buttonChallenges.warningNum = IService_GameSparks.instance.challengeListCount;
        }

        private void OnChangedFriendList()
        {
            view.buttonFriends.warningNum = IService_GameSparks.instance.friendListCount;
        }

        /// <summary>
        /// Only two message types matter here: a new high score or a social rank change. Each is
        /// cast to its subclass to read the leaderboard short code, and only the board named by
        /// that code is re-requested, with the same arguments as OnInit. Any other message type, or
        /// a code naming neither board, changes nothing.
        /// </summary>
        private void OnReceivedMessage(ModelItem_Message model)
        {
            if (model.messageType == ".NewHighScoreMessage")
            {
                string leaderboardName = (model as ModelItem_Message_NewHighScore).leaderboardShortCode;
                if (leaderboardName == "Player_MissionScore")
                {
                    IService_GameSparks.instance.LeaderboardsAroundMe("Player_MissionScore", ModelHost_Missions.instance.currMissionNum.ToString(), OnSuccessedMissionRank, OnFailedMissionRank);
                }
                if (leaderboardName == "Player_CampaignScore")
                {
                    IService_GameSparks.instance.LeaderboardsAroundMe("Player_CampaignScore", string.Empty, OnSuccessedCampaignRank, OnFailedCampaignRank);
                }
            }
            if (model.messageType == ".SocialRankChangedMessage")
            {
                string leaderboardName = (model as ModelItem_Message_SocialRankChanged).leaderboardShortCode;
                if (leaderboardName == "Player_MissionScore")
                {
                    IService_GameSparks.instance.LeaderboardsAroundMe("Player_MissionScore", ModelHost_Missions.instance.currMissionNum.ToString(), OnSuccessedMissionRank, OnFailedMissionRank);
                }
                if (leaderboardName == "Player_CampaignScore")
                {
                    IService_GameSparks.instance.LeaderboardsAroundMe("Player_CampaignScore", string.Empty, OnSuccessedCampaignRank, OnFailedCampaignRank);
                }
            }
        }

        /// <summary>
        /// Rebuilds the mission rank grid from scratch. Existing rows are destroyed, one
        /// Item_Leader row per leader is instantiated from the prefab in list order and bound to
        /// it, and repositionNow asks UIGrid to lay the rows out again. An empty list leaves the
        /// grid empty. If the list container or the prefab is unassigned, the reply is dropped and
        /// the old rows stay.
        /// </summary>
        private void OnSuccessedMissionRank(List<ModelItem_Leader> leaders)
        {
            if (view.itemLeaderMissionRankList && view.itemLeaderMissionRankPrefab)
            {
                view.itemLeaderMissionRankList.DestroyAllChildren();

                for (int i = 0; i < leaders.Count; i++)
                {
                    Item_Leader item = NGUITools.AddChild(view.itemLeaderMissionRankList, view.itemLeaderMissionRankPrefab).GetComponent<Item_Leader>();
                    item.Bind(leaders[i]);
                }
                view.itemLeaderMissionRankList.GetComponent<UIGrid>().repositionNow = true;
            }
        }

        /// <summary>
        /// On a failed request, every Item_Leader under the list is freed before the children are
        /// destroyed; the true argument includes inactive rows. The grid then ends up empty rather
        /// than showing stale ranks.
        /// </summary>
        private void OnFailedMissionRank()
        {
            if (view.itemLeaderMissionRankList)
            {
                Item_Leader[] items = view.itemLeaderMissionRankList.GetComponentsInChildren<Item_Leader>(true);
                foreach (Item_Leader item in items) { item.Free(); }
                view.itemLeaderMissionRankList.DestroyAllChildren();
            }
        }

        /// <summary>
        /// Same rebuild as the mission grid, applied to the campaign rank list and prefab.
        /// </summary>
        private void OnSuccessedCampaignRank(List<ModelItem_Leader> leaders)
        {
            if (view.itemLeaderCampaignRankList && view.itemLeaderCampaignRankPrefab)
            {
                view.itemLeaderCampaignRankList.DestroyAllChildren();

                for (int i = 0; i < leaders.Count; i++)
                {
                    Item_Leader item = NGUITools.AddChild(view.itemLeaderCampaignRankList, view.itemLeaderCampaignRankPrefab).GetComponent<Item_Leader>();
                    item.Bind(leaders[i]);
                }
                view.itemLeaderCampaignRankList.GetComponent<UIGrid>().repositionNow = true;
            }
        }

        /// <summary>
        /// Same clearing as OnFailedMissionRank, for the campaign grid.
        /// </summary>
        private void OnFailedCampaignRank()
        {
            if (view.itemLeaderCampaignRankList)
            {
                Item_Leader[] items = view.itemLeaderCampaignRankList.GetComponentsInChildren<Item_Leader>(true);
                foreach (Item_Leader item in items) { item.Free(); }
                view.itemLeaderCampaignRankList.DestroyAllChildren();
            }
        }

        /// <summary>
        /// Sets the global listener volume. This scales all audio except the music source, which
        /// ignores listener volume.
        /// </summary>
        private void OnChangeOptionsSoundVolume(float value)
        {
            AudioListener.volume = value;
        }

        /// <summary>
        /// Applied to the music source directly because that source ignores the listener volume.
        /// </summary>
        private void OnChangeOptionsMusicVolume(float value)
        {
            view.audioSourceMusic.volume = value;
        }

        /// <summary>
        /// The signal's value is not used; the display always shows the wallet's total after the
        /// change.
        /// </summary>
        private void OnChangeWalletCashCoins(int value)
        {
            view.itemWalletCurrencyCoins.cash = Model_Wallet.instance.CashCoins;
        }

        private void OnChangeWalletCashStars(int value)
        {
            view.itemWalletCurrencyStars.cash = Model_Wallet.instance.CashStars;
        }

        /// <summary>
        /// Builds the info label as the localized Label_Mission text, then " #", the mission
        /// number, " : " and the reward text; mission 4 gives the label followed by " #4 : " and
        /// the reward. It then re-requests the mission board using the number carried by the event
        /// rather than currMissionNum.
        /// </summary>
        private void OnChangeCurrentMission(ModelItem_Mission model)
        {
            view.itemMissionInfo.infoText = string.Format("{0} #{1} : {2}", Localization.Get("Label_Mission"), model.num, model.formatItemMissionReward);
            IService_GameSparks.instance.LeaderboardsAroundMe("Player_MissionScore", model.num.ToString(), OnSuccessedMissionRank, OnFailedMissionRank);
        }

        /// <summary>
        /// The navigation handlers below each ask the layout command to show one named layout and
        /// do nothing else.
        /// </summary>
        private void OnClickButtonAuthors()
        {
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Campaign_Authors);
        }

        private void OnClickButtonLeaderboardCampaignRank()
        {
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Common_LeaderboardCampaignRank);
        }

        private void OnClickButtonLeaderboardMissionRank()
        {
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Common_LeaderboardMissionRank);
        }

        /// <summary>
        /// Opens the exit confirmation. ModelHost_Dialogs is a shared singleton, so header,
        /// message, color, icon, callback and next layout are all set before the show signal is
        /// dispatched; a field left unset would keep the previous dialog's value. The
        /// Gameplay_Navigator layout is shown afterwards, and only an Accept answer reaches
        /// Application.Quit.
        /// </summary>
        private void OnClickButtonExit()
        {
            ModelHost_Dialogs.instance.header = IServiceLocalization_Local.instance.Get("DialogBox_Header_GameExit");
            ModelHost_Dialogs.instance.message = IServiceLocalization_Local.instance.Get("DialogBox_Message_GameExit");
            ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
            ModelHost_Dialogs.instance.iconName = "Button_Login";
            ModelHost_Dialogs.instance.onButton = OnCallbackDialogGameExit;
            ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Map;
            Signal_ShowDialog.instance.Dispatch(true, true, false);
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Navigator);
        }

        private void OnClickButtonInfo()
        {
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Common_Notes);
        }

        /// <summary>
        /// Update enables this button only when the Unity service is initialized, GameSparks is
        /// authenticated and the internet check passes.
        /// </summary>
        private void OnClickButtonShop()
        {
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Campaign_Products);
        }

        private void OnClickButtonHeroes()
        {
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Campaign_Heroes);
        }

        private void OnClickButtonMap()
        {
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Campaign_Map);
        }

        /// <summary>
        /// Loads the Gameplay scene by name, so that name must match a scene included in the build
        /// settings.
        /// </summary>
        private void OnClickButtonPlay()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Gameplay");
        }

        /// <summary>
        /// Dialog callback: Accept opens the products layout, Reject does nothing, and any other
        /// button falls through the switch unhandled.
        /// </summary>
        private void OnButtonDialogLevelPack1(ModelHost_Dialogs.Buttons button)
        {
            switch (button)
            {
                case ModelHost_Dialogs.Buttons.Accept:
                    {
                        Command<Command_SwitchLayout>.instance.Show(Layout_Name.Campaign_Products);
                    }
                    break;

                case ModelHost_Dialogs.Buttons.Reject:
                    {
                    }
                    break;
            }
        }

        private void OnClickButtonAwards()
        {
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Campaign_Awards);
        }

        private void OnClickButtonOptions()
        {
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Common_Options);
        }

        private void OnClickButtonProfile()
        {
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Common_Profile);
        }

        /// <summary>
        /// Replaces the current scene with the Multiplayer scene. The multiplayer button is hidden
        /// in OnPrep, so this runs only if it is shown again.
        /// </summary>
        private void OnClickButtonMultiplayer()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Multiplayer");
        }

        private void OnClickButtonBannerAd()
        {
            IService_Firebase.Instance.CreateAndDisplayShortLinkAsync();
        }

        /// <summary>
        /// Shows an interstitial straight away, with no confirmation dialog, unlike the rewarded
        /// video button.
        /// </summary>
        private void OnClickButtonInterstitialAd()
        {
            IService_IronSource.Instance.Show( IService_IronSource.AdType.InterstitialAd );
        }

        /// <summary>
        /// A rewarded video is not shown directly. This fills the shared dialog fields, and the ad
        /// plays only when OnCallbackDialogRewardedVideoAd receives Accept.
        /// </summary>
        private void OnClickButtonRewardedVideoAd()
        {
            ModelHost_Dialogs.instance.header = IServiceLocalization_Local.instance.Get("DialogBox_Header_RewardedVideoAd");
            ModelHost_Dialogs.instance.message = IServiceLocalization_Local.instance.Get("DialogBox_Message_RewardedVideoAd");
            ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
            ModelHost_Dialogs.instance.iconName = "Button_CoinsPack_2";
            ModelHost_Dialogs.instance.onButton = OnCallbackDialogRewardedVideoAd;
            ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Map;
            Signal_ShowDialog.instance.Dispatch(true, true, false);
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Navigator);
        }

        private void OnClickButtonOfferwallAd()
        {
            IService_IronSource.Instance.Show(IService_IronSource.AdType.OfferwallAd);
        }

        /// <summary>
        /// Reject and every other button leave the ad unshown.
        /// </summary>
        private void OnCallbackDialogRewardedVideoAd(ModelHost_Dialogs.Buttons button)
        {
            switch (button)
            {
                case ModelHost_Dialogs.Buttons.Accept:
                    {
                        IService_IronSource.Instance.Show( IService_IronSource.AdType.RewardedVideoAd );
                    }
                    break;

                case ModelHost_Dialogs.Buttons.Reject:
                    {
                    }
                    break;
            }
        }

        private void OnClickButtonMessages()
        {
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Common_Messages);
        }

        private void OnClickButtonChallenges()
        {
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Common_Challenges);
        }

        /// <summary>
        /// The friends badge counts the GameSparks friend list, while the layout opened here is the
        /// Facebook friends one.
        /// </summary>
        private void OnClickButtonFriends()
        {
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Common_FacebookFriends);
        }


        /// <summary>
        /// Three outcomes. If the service is initialized but not signed in, the connect prompt is
        /// shown through Signal_ShowConnect; if signed in, the friend invite opens; if not
        /// initialized, nothing happens. Update also keeps this button disabled until the service
        /// is initialized, GameSparks is authenticated and the internet check passes.
        /// </summary>
        private void OnClickButtonFacebook()
        {
            if (IService_Facebook.instance.isInitialized && !IService_Facebook.instance.isAuthenticated)
            {
                ModelHost_Dialogs.instance.header = IServiceLocalization_Local.instance.Get("DialogBox_Header_FacebookAuthenticate");
                ModelHost_Dialogs.instance.message = IServiceLocalization_Local.instance.Get("DialogBox_Message_FacebookAuthenticate");
                ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
                ModelHost_Dialogs.instance.iconName = "Button_Info";
                ModelHost_Dialogs.instance.onButton = OnCallbackDialogFacebookAuthenticate;
                ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Map;
                Signal_ShowConnect.instance.Dispatch("IconService-Facebook-Blue@80", "Button_Login");
                Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Navigator);
                return;
            }

            if (IService_Facebook.instance.isAuthenticated)
            {
                IService_Facebook.instance.FriendsInvite();
                return;
            }
        }

        /// <summary>
        /// Connect starts sign-in. DontShow stores the state of the toggle that raised the current
        /// NGUI event in dontShowConnectFacebook, as 1 when checked and 0 when not. Other buttons
        /// are ignored.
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
        /// Same three-way pattern as the Facebook button, ending in the achievements UI once signed
        /// in; this button is hidden in OnPrep.
        /// </summary>
        private void OnClickButtonGameCenter()
        {
            if (IService_GameCenter.instance.isInitialized && !IService_GameCenter.instance.isAuthenticated)
            {
                ModelHost_Dialogs.instance.header = IServiceLocalization_Local.instance.Get("DialogBox_Header_GameCenterAuthenticate");
                ModelHost_Dialogs.instance.message = IServiceLocalization_Local.instance.Get("DialogBox_Message_GameCenterAuthenticate");
                ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
                ModelHost_Dialogs.instance.iconName = "Button_Info";
                ModelHost_Dialogs.instance.onButton = OnCallbackDialogGameCenterAuthenticate;
                ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Map;
                Signal_ShowConnect.instance.Dispatch("IconService-GameCenter-Color@80", "Button_Login");
                Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Navigator);
                return;
            }

            if (IService_GameCenter.instance.isAuthenticated)
            {
                IService_GameCenter.instance.ShowAchievementsUI();
                return;
            }
        }

        /// <summary>
        /// Same handling as the Facebook connect callback, writing dontShowConnectGameCenter.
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
				/// Same three-way pattern, ending in the achievements UI. Update enables this
				/// button when the service is initialized and GameSparks is authenticated, with no
				/// internet check, and marks it with a warning while not signed in.
				/// </summary>
				private void OnClickButtonGooglePlayGames()
				{
						if (IService_GooglePlayGames.instance.isInitialized && !IService_GooglePlayGames.instance.isAuthenticated)
						{
								ModelHost_Dialogs.instance.header = IServiceLocalization_Local.instance.Get("DialogBox_Header_GooglePlayGamesAuthenticate");
								ModelHost_Dialogs.instance.message = IServiceLocalization_Local.instance.Get("DialogBox_Message_GooglePlayGamesAuthenticate");
								ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
								ModelHost_Dialogs.instance.iconName = "Button_Info";
								ModelHost_Dialogs.instance.onButton = OnCallbackDialogGooglePlayGamesAuthenticate;
								ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Map;
								Signal_ShowConnect.instance.Dispatch("IconService-GooglePlayGames-Green@80", "Button_Login");
								Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Navigator);
								return;
						}

						if (IService_GooglePlayGames.instance.isAuthenticated)
						{
								IService_GooglePlayGames.instance.ShowAchievementsUI();
								return;
						}
				}

				/// <summary>
				/// Connect starts sign-in; DontShow saves the current toggle's state as 1 or 0 in
				/// dontShowConnectGooglePlayGames.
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
/// Same pattern, except that once signed in it opens the invitation box rather than achievements.
/// The button is hidden in OnPrep.
/// </summary>
private void OnClickButtonKongregate()
{
    if (IService_Kongregate.instance.isInitialized && !IService_Kongregate.instance.isAuthenticated)
    {
        ModelHost_Dialogs.instance.header = IServiceLocalization_Local.instance.Get("DialogBox_Header_KongregateAuthenticate");
        ModelHost_Dialogs.instance.message = IServiceLocalization_Local.instance.Get("DialogBox_Message_KongregateAuthenticate");
        ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
        ModelHost_Dialogs.instance.iconName = "Button_Info";
        ModelHost_Dialogs.instance.onButton = OnCallbackDialogKongregateAuthenticate;
        ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Map;
        Signal_ShowConnect.instance.Dispatch("IconService-Kongregate-Red@80", "Button_Login");
        Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Navigator);
        return;
    }

    if (IService_Kongregate.instance.isAuthenticated)
    {
        IService_Kongregate.instance.ShowInvitationBox();
        return;
    }
}

/// <summary>
/// Connect starts sign-in; DontShow writes the current toggle's state as 1 or 0 to
/// dontShowConnectKongregate.
/// </summary>
private void OnCallbackDialogKongregateAuthenticate(ModelHost_Dialogs.Buttons button)
{
    switch (button)
    {
        case ModelHost_Dialogs.Buttons.Connect:
            {
                IService_Kongregate.instance.Authenticate();
            }
            break;

        case ModelHost_Dialogs.Buttons.DontShow:
            {
                ModelHost_Options.instance.dontShowConnectKongregate.SetValue(UIToggle.current.value ? 1 : 0);
            }
            break;
    }
}

				/// <summary>
				/// Same pattern, ending in the achievements UI; this button is hidden in OnPrep.
				/// </summary>
				private void OnClickButtonAmazonGameCircle()
				{
						if (IService_AmazonGameCircle.instance.isInitialized && !IService_AmazonGameCircle.instance.isAuthenticated)
						{
								ModelHost_Dialogs.instance.header = IServiceLocalization_Local.instance.Get("DialogBox_Header_AmazonGameCircleAuthenticate");
								ModelHost_Dialogs.instance.message = IServiceLocalization_Local.instance.Get("DialogBox_Message_AmazonGameCircleAuthenticate");
								ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
								ModelHost_Dialogs.instance.iconName = "Button_Info";
								ModelHost_Dialogs.instance.onButton = OnCallbackDialogAmazonGameCircleAuthenticate;
								ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Map;
								Signal_ShowConnect.instance.Dispatch("IconService-AmazonGameCircle-Color@80", "Button_Login");
								Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Navigator);
								return;
						}

						if ( IService_AmazonGameCircle.instance.isAuthenticated )
						{
								IService_AmazonGameCircle.instance.ShowAchievementsUI();
								return;
						}
				}

/// <summary>
/// Connect starts sign-in; DontShow writes the current toggle's state as 1 or 0 to
/// dontShowConnectAmazonGameCircle.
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

        private void OnSwitchLayout(Layout_Name layout)
        {
            switch (layout)
            {
                case Layout_Name.Campaign_Map:
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// Accept calls Application.Quit, which has no effect inside the Unity editor. Reject and
        /// other buttons leave the game running.
        /// </summary>
        private void OnCallbackDialogGameExit(ModelHost_Dialogs.Buttons button)
        {
            switch (button)
            {
                case ModelHost_Dialogs.Buttons.Accept:
                    {
                        Application.Quit();
                    }
                    break;

                case ModelHost_Dialogs.Buttons.Reject:
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs every frame. Escape opens the same exit dialog as OnClickButtonExit, filling the
        /// shared dialog fields the same way. GetKeyDown is true only on the frame the key goes
        /// down, so holding the key opens the dialog once.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                ModelHost_Dialogs.instance.header = IServiceLocalization_Local.instance.Get("DialogBox_Header_GameExit");
                ModelHost_Dialogs.instance.message = IServiceLocalization_Local.instance.Get("DialogBox_Message_GameExit");
                ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
                ModelHost_Dialogs.instance.iconName = "Button_Login";
                ModelHost_Dialogs.instance.onButton = OnCallbackDialogGameExit;
                ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Map;
                Signal_ShowDialog.instance.Dispatch(true, true, false);
                Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Navigator);
            }

            // Each state below is written only when it differs from the computed value, so the
            // view setters are not called every frame. Facebook is enabled only with its service
            // initialized, GameSparks authenticated and the internet check passing; offline with
            // both services ready gives false, and the button is disabled.
            if (view.buttonFacebook.isEnabled != (IService_Facebook.instance.isInitialized && IService_GameSparks.instance.isAuthenticated && ContextView<ContextView_Common>.internetPossiblyAvailable))
            { view.buttonFacebook.isEnabled = IService_Facebook.instance.isInitialized && IService_GameSparks.instance.isAuthenticated && ContextView<ContextView_Common>.internetPossiblyAvailable; }

            // The warning mark shows whenever Facebook is not signed in, whether or not the button
            // is enabled.
            if (view.buttonFacebook.isWarning != (!IService_Facebook.instance.isAuthenticated))
            { view.buttonFacebook.isWarning = !IService_Facebook.instance.isAuthenticated; }

            if (view.buttonGooglePlayGames.isEnabled != (IService_GooglePlayGames.instance.isInitialized && IService_GameSparks.instance.isAuthenticated))
            { view.buttonGooglePlayGames.isEnabled = IService_GooglePlayGames.instance.isInitialized && IService_GameSparks.instance.isAuthenticated; }

            if (view.buttonGooglePlayGames.isWarning != (!IService_GooglePlayGames.instance.isAuthenticated))
            { view.buttonGooglePlayGames.isWarning = !IService_GooglePlayGames.instance.isAuthenticated; }

            // Profile needs only GameSparks authentication.
            if (view.buttonProfile.isEnabled != IService_GameSparks.instance.isAuthenticated)
            { view.buttonProfile.isEnabled = IService_GameSparks.instance.isAuthenticated; }

            // Shop and the two ad buttons set warningVFX to the same value as isEnabled. Because
            // the write is guarded by isEnabled alone, warningVFX is refreshed only when isEnabled
            // changes.
            if (view.buttonShop.isEnabled != (IService_Unity.instance.isInitialized && IService_GameSparks.instance.isAuthenticated && ContextView<ContextView_Common>.internetPossiblyAvailable))
            { view.buttonShop.isEnabled = IService_Unity.instance.isInitialized && IService_GameSparks.instance.isAuthenticated && ContextView<ContextView_Common>.internetPossiblyAvailable; view.buttonShop.warningVFX = IService_Unity.instance.isInitialized && IService_GameSparks.instance.isAuthenticated && ContextView<ContextView_Common>.internetPossiblyAvailable; }

            // Rewarded video and offerwall follow the ad service's availability flags plus the
            // internet check, re-read every frame.
            if (view.buttonRewardedVideoAd.isEnabled != ( IService_IronSource.Instance.IsRewardedVideoAvailable && ContextView<ContextView_Common>.internetPossiblyAvailable))
            { view.buttonRewardedVideoAd.isEnabled = IService_IronSource.Instance.IsRewardedVideoAvailable && ContextView<ContextView_Common>.internetPossiblyAvailable; view.buttonRewardedVideoAd.warningVFX = IService_IronSource.Instance.IsRewardedVideoAvailable && ContextView<ContextView_Common>.internetPossiblyAvailable; }

            if (view.buttonOfferwallAd.isEnabled != ( IService_IronSource.Instance.IsOfferwallAvailable && ContextView<ContextView_Common>.internetPossiblyAvailable))
            { view.buttonOfferwallAd.isEnabled = IService_IronSource.Instance.IsOfferwallAvailable && ContextView<ContextView_Common>.internetPossiblyAvailable; view.buttonOfferwallAd.warningVFX = IService_IronSource.Instance.IsOfferwallAvailable && ContextView<ContextView_Common>.internetPossiblyAvailable; }
        }

        /// <summary>
        /// Endless coroutine that re-checks banner visibility every five seconds. It waits before
        /// its first check, so for the first five seconds the banner keeps the active state it had
        /// when OnPrep ran. It ends only through StopCoroutine in OnFree, or when the GameObject is
        /// deactivated or destroyed.
        /// </summary>
        private System.Collections.IEnumerator UpdateButtonBanner()
        {
            while (true)
            {
                yield return new WaitForSeconds(5.0f);
                // The banner shows only when the server promo state is positive, the player's app
                // state is not Installed, and the internet check passes; all three are re-read every
                // five seconds.
                bool buttonBannerEnable = IService_GameSparks.instance.promoStateBattleTime2 > 0 && Model_Player.instance.appStateBattleTime2.value != (int)ModelItem_Player.AppState.Installed && ContextView<ContextView_Common>.internetPossiblyAvailable;
                // The active state is changed only on a real change. The parent UITable is then
                // repositioned so neighbouring entries close the gap or make room for the banner,
                // which requires the parent to carry a UITable component.
                if (view.buttonBanner.gameObject.activeSelf != buttonBannerEnable)
                {
                    NGUITools.SetActiveSelf(view.buttonBanner.gameObject, buttonBannerEnable);
                    view.buttonBanner.gameObject.transform.parent.GetComponent<UITable>().Reposition();
                }
            }
        }
    }
}
