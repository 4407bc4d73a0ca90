/*
 * Holds inspector-assigned references for the navigator panel: leaderboard row prefabs with their
 * lists, music source, mission info and coin and star wallet displays, plain buttons, smart
 * buttons for shop, ads and social services, two leaderboard buttons and an ad particle effect. It
 * has no logic of its own, so any field left unassigned is simply null for whatever reads it.
 */
using UnityEngine;

namespace LorvoTix.BattleTime.Campaign
{
	public class ViewPanel_Navigator : View_Panel<ViewPanel_Navigator>
	{
		// Leaderboards
		public GameObject itemLeaderMissionRankPrefab;
		/// <summary>
		/// Each leaderboard pairs a row prefab with the list object that parents its instances.
		/// </summary>
		public GameObject itemLeaderMissionRankList;
		public GameObject itemLeaderCampaignRankPrefab;
		public GameObject itemLeaderCampaignRankList;

		// User interface parameters
		public AudioSource	audioSourceMusic = null;
		public Item_MissionInfo	itemMissionInfo;
		public Item_WalletCurrency itemWalletCurrencyCoins;
		public Item_WalletCurrency itemWalletCurrencyStars;
		
		// Buttons
		public UIButton buttonAuthors;
		public UIButton buttonInfo;
		public UIButton buttonExit;
		public UIButton buttonHeroes;
		public UIButton buttonAwards;
		public UIButton buttonOptions;
		public UIButton buttonProfile;
		public UIButton buttonMultiplayer;

		// Buttons Inner Widgets
		public Item_SmartButton buttonBanner;
		public Item_SmartButton buttonShop;
		public Item_SmartButton buttonBannerAd;
		public Item_SmartButton buttonInterstitialAd;
		public Item_SmartButton buttonRewardedVideoAd;
		public Item_SmartButton buttonOfferwallAd;
		
		public Item_SmartButton buttonMessages;
		public Item_SmartButton buttonChallenges;
		public Item_SmartButton buttonFriends;
		public Item_SmartButton buttonFacebook;
		public Item_SmartButton buttonGameCenter;
		public Item_SmartButton buttonTwitter;
		public Item_SmartButton buttonGooglePlayGames;
		public Item_SmartButton buttonKongregate;
		public Item_SmartButton buttonAmazonGameCircle;

		public UIButton buttonLeaderboardCampaignRank = null;
		public UIButton buttonLeaderboardMissionRank = null;

		// User interface widgets
		public ParticleSystem vfxShowAd;
	}
}
