/*
 * Runs the game's server, sign-in and social flows end to end: each [Fact] hands Fresh.Run a JSON
 * prefs string and the nameof a static body, and the body drives the game through Play and Panels
 * while checking both the game's singletons and GSServer's records. Most bodies begin with
 * ToCampaign, and Rival seeds a second, befriended player with a mission 1 score. Checks run after
 * simulated seconds, so the waits given to Play.Seconds decide what has reached the server or the
 * UI by then. Every body ends with Play.NoExceptions.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using Facebook.Unity;
using GameSparks.Core;
using GooglePlayGames;
using LorvoTix.BattleTime;
using LorvoTix.Shadow;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The game server's and the sign-ins' jobs, against the stand-ins.</summary>
	public class ServerTests
	{
		/// <summary>
		/// With this flag set, StartTests shows the launch reaching the Campaign map; a run without
		/// prefs loads Gameplay instead.
		/// </summary>
		const string Launched = "\"Player.Event_FirstLaunch\": 1";
		/// <summary>
		/// Starts with a comma so it can be appended to Launched inside the braces Run adds; the
		/// 1200 is the score the tests later read back from the server.
		/// </summary>
		const string WonMission1 = ", \"Mission_001.PlayerScore\": 1200, \"Mission_001.Difficulty\": 1";

		/// <summary>
		/// Run adds the outer braces, so prefsJson must be comma-joined key/value fragments; the
		/// body is passed by name together with the type that declares it.
		/// </summary>
		static void Run(string body, string prefsJson = Launched)
		{
			Fresh.Run(typeof(ServerTests), "{" + prefsJson + "}", body);
		}

		/// <summary>
		/// Read on every access, so it only names the signed-in player once sign-in has made one
		/// current.
		/// </summary>
		static string Me { get { return GSServer.CurrentUserId; } }

		/// <summary>
		/// 3.5 seconds is the wait the tests give the loading chain to hand over; the assert stops
		/// the test at once if the Campaign scene was not reached.
		/// </summary>
		static void ToCampaign(string prefs)
		{
			Play.Start(prefs);
			Play.Seconds(3.5f);
			Assert.Equal("Campaign", Engine.activeSceneName);
		}

		/// <summary>
		/// Panels reports a different string for a disabled button (ShopTests shows "disabled: not
		/// clicked"), so the assert proves the click landed before one second, by default, of play
		/// passes.
		/// </summary>
		static void Click(string path, float seconds = 1f)
		{
			Assert.Equal("clicked " + path, Panels.Click(path));
			Play.Seconds(seconds);
		}

		/// <summary>A second player, a friend of the signed-in one, with a score on mission 1.</summary>
		static string Rival(long score)
		{
			// Needs Me, so it can only run after sign-in; the friend link and the mission 1 score
			// put this player both in Me's friend list and beside Me on the board partitioned
			// under "1".
			string id = GSServer.AddPlayer("rival", "Rival Rex");
			GSServer.AddFriend(Me, id);
			GSServer.PostScore(id, "Player_MissionScore", "1", score);
			return id;
		}

		static List<T> Rows<T>(string list) where T : Component
		{
			// Unity's default GetComponentsInChildren skips inactive objects, so hidden rows do
			// not count; a list with no rows gives an empty List.
			return ((GameObject)Panels.Resolve(list)).GetComponentsInChildren<T>().ToList();
		}

		static string Label(string path) { return Panels.Find<UILabel>(path).text; }

		/// <summary>
		/// The extra pref holds a Facebook access token as a JSON string escaped inside the prefs
		/// JSON, so the game finds a Facebook session on launch.
		/// </summary>
		[Fact]
		public void SignInPushesTheScoresAndLinksTheSignedInAccounts() { Run(nameof(ScorePushBody), Launched + WonMission1 +
			", \"FacebookStandIn.AccessToken\": \"{\\\"user_id\\\": \\\"fb_ann\\\", \\\"user_name\\\": \\\"Ann Lee\\\", \\\"token\\\": \\\"EAAann\\\", \\\"permissions\\\": []}\""); }

		static void ScorePushBody(string prefs)
		{
			ToCampaign(prefs);
			// With only mission 1 scored, the campaign board and mission 1's partition both hold
			// 1200.
			Assert.Equal(1200, GSServer.GetScore(Me, "Player_CampaignScore"));
			Assert.Equal(1200, GSServer.GetScore(Me, "Player_MissionScore.Partition.1"));
			// Mission 2 has no score: nothing is sent for it, and no zero at all.
			Assert.All(GSServer.Events("Leaderboards_UpdateMissionScore"), e => Assert.Equal("1", e.GetString("Partition")));
			// Every Leaderboards_ event must carry a positive Value, which rules out zeros posted
			// for unscored missions.
			Assert.DoesNotContain(GSServer.Events().Where(e => e.GetString("eventKey").StartsWith("Leaderboards_")), e => e.GetLong("Value") <= 0);
			// Facebook was signed in from an earlier run: its account is linked, its name taken.
			Assert.Equal("fb_ann", GSServer.Players[Me].ExternalIds["FB"]);
			Assert.True(IService_GameSparks.instance.isConnectedFB);
			Assert.Equal("Ann Lee", IService_GameSparks.instance.userName);
			Play.NoExceptions();
		}

		[Fact]
		public void LeaderboardsRankTheServersScoresAroundThePlayer() { Run(nameof(LeaderboardBody), Launched + WonMission1); }

		static void LeaderboardBody(string prefs)
		{
			// Opened before signing in: an empty list, no error.
			Play.Start(prefs);
			// Cut before the splash wait, so the launch cannot sign in and the board opens
			// unauthenticated.
			Application.internetReachability = NetworkReachability.NotReachable;
			Play.Seconds(3.5f);
			Click("ViewPanel_Navigator.buttonLeaderboardMissionRank");
			Assert.Empty(Rows<Item_LeaderDetail>("ViewPanel_LeaderboardMissionScore.itemList"));
			Assert.False(IService_GameSparks.instance.isAuthenticated);

			// Two seconds after reconnecting let sign-in finish before Rival, which needs Me, is
			// called.
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Play.Seconds(2f);
			Rival(1500);
			Click("ViewPanel_LeaderboardMissionScore.buttonRefresh");
			List<Item_LeaderDetail> rows = Rows<Item_LeaderDetail>("ViewPanel_LeaderboardMissionScore.itemList");
			// The rival's 1500 ranks above the player's 1200; Trim drops any whitespace around the
			// label text.
			Assert.Equal(new[] { "#1 - 1500", "#2 - 1200" }, rows.Select(r => r.labelDescription.text.Trim()));
			Assert.Equal("Rival Rex", rows[0].labelHeader.text);

			// A new best (e.g. from another device) comes as a message; the navigator's list follows.
			GSServer.PostScore(Me, "Player_MissionScore", "1", 1600);
			// No Refresh here: half a second is enough for the server's message to update the
			// navigator's list, now 1600 above 1500.
			Play.Seconds(0.5f);
			Assert.Equal(new[] { "1600", "1500" }, Rows<Item_Leader>("ViewPanel_Navigator.itemLeaderMissionRankList").Select(r => r.labelCounter.text));

			// The campaign board lists its rows while open; closed, it is emptied and its poll stops.
			Click("ViewPanel_LeaderboardMissionScore.buttonClose");
			Click("ViewPanel_Navigator.buttonLeaderboardCampaignRank");
			ViewPanel_LeaderboardCampaignScore campaign = Play.View<ViewPanel_LeaderboardCampaignScore>();
			Assert.NotEmpty(Rows<Item_LeaderDetail>("ViewPanel_LeaderboardCampaignScore.itemList"));
			Assert.True(campaign.scrollViewSelfActive && !campaign.scrollNoticeActive);
			// Two seconds rather than the default one give a running poll time to refill the list,
			// so the empty result shows it stopped.
			Click("ViewPanel_LeaderboardCampaignScore.buttonClose", 2f);
			Assert.Empty(Rows<Item_LeaderDetail>("ViewPanel_LeaderboardCampaignScore.itemList"));
			Assert.True(campaign.scrollViewSelfActive && !campaign.scrollNoticeActive);
			Play.NoExceptions();
		}

		[Fact]
		public void FriendsListRefreshesAndItsButtonSignsInLinksAndInvites() { Run(nameof(FriendsBody)); }

		static void FriendsBody(string prefs)
		{
			ToCampaign(prefs);
			Rival(1500);
			Click("ViewPanel_Navigator.buttonFriends");
			// The list stays empty until Refresh, even though the friend already exists on the
			// server; the badge then counts one friend.
			Assert.Empty(Rows<Item_GameSparksFriend>("ViewPanel_FriendsGS.itemList"));
			Click("ViewPanel_FriendsGS.buttonRefresh");
			Assert.Equal("Rival Rex", Rows<Item_GameSparksFriend>("ViewPanel_FriendsGS.itemList").Single().labelHeader.text);
			Assert.Equal("1", Label("ViewPanel_Navigator.buttonFriends.labelWarning"));

			// The first Invite press signs into Facebook and links the account without sharing;
			// only the second press shares a link.
			Click("ViewPanel_FriendsGS.buttonInvite");
			Assert.True(IService_GameSparks.instance.isConnectedFB);
			Assert.Equal(AccessToken.CurrentAccessToken.UserId, GSServer.Players[Me].ExternalIds["FB"]);
			Assert.Empty(FB.SharedLinks);
			Click("ViewPanel_FriendsGS.buttonInvite");
			Assert.Single(FB.SharedLinks);
			Play.NoExceptions();
		}

		[Fact]
		public void ChallengeButtonSetsItsMissionAndPlaysIt() { Run(nameof(ChallengeBody)); }

		static void ChallengeBody(string prefs)
		{
			ToCampaign(prefs);
			// The challenge is for mission "3", which both the row header and the mission number
			// set by the action button reflect.
			GSServer.AddChallenge("Player_MissionScore", Rival(1500), Me, "RUNNING", "3");
			Click("ViewPanel_Navigator.buttonChallenges");
			Click("ViewPanel_Challenges.buttonRefresh");
			Assert.Equal("Mission #3 challenge", Rows<Item_Challenge>("ViewPanel_Challenges.itemList").Single().labelHeader.text);
			Assert.Equal("1", Label("ViewPanel_Navigator.buttonChallenges.labelWarning"));

			// Panels.Click is called directly so no play time passes: the mission number and the
			// Gameplay scene request are already there right after the click.
			Assert.Equal("clicked ViewPanel_Challenges.itemList.0.buttonAction", Panels.Click("ViewPanel_Challenges.itemList.0.buttonAction"));
			Assert.Equal(3, ModelHost_Missions.instance.currMissionNum);
			Assert.Contains("SceneManager.LoadScene Gameplay", Play.log);
			Play.NoExceptions();
		}

		[Fact]
		public void MessagesAreDismissedOneByOneOrAllAtOnce() { Run(nameof(MessagesBody)); }

		static void MessagesBody(string prefs)
		{
			ToCampaign(prefs);
			foreach (string text in new[] { "Hi", "Play?" })
			{
				GSServer.AddMessage(Me, new GSData(new Dictionary<string, object>
					{ { "@class", ".FriendMessage" }, { "fromId", Rival(1) }, { "who", "Rival Rex" }, { "message", text } }));
			}
			Play.Seconds(0.5f);
			Assert.Equal("2", Label("ViewPanel_Navigator.buttonMessages.labelWarning"));
			Click("ViewPanel_Navigator.buttonMessages");
			Assert.Equal(2, Rows<Item_Message>("ViewPanel_Messages.itemList").Count);

			// Dismissing row 0 removes the message from the list and from the server inbox, taking
			// the badge from 2 to 1.
			Click("ViewPanel_Messages.itemList.0.buttonDismiss");
			Assert.Single(Rows<Item_Message>("ViewPanel_Messages.itemList"));
			Assert.Single(GSServer.Players[Me].Inbox);
			Assert.Equal("1", Label("ViewPanel_Navigator.buttonMessages.labelWarning"));

			// A challenge message that names no challenged player yet is listed too.
			GSServer.AddMessage(Me, new GSData(new Dictionary<string, object> { { "@class", ".ChallengeIssuedMessage" },
				{ "challenge", new Dictionary<string, object> { { "challengeId", "c1" }, { "shortCode", "Player_MissionScore" }, { "challenged", new List<object>() } } } }));
			// The badge is back at 2: the remaining friend message plus the challenge message.
			Play.Seconds(0.5f);
			Assert.Equal("2", Label("ViewPanel_Navigator.buttonMessages.labelWarning"));

			Click("ViewPanel_Messages.buttonClear");
			// Refreshing after Clear shows the server inbox was emptied too, not just the list on
			// screen.
			Click("ViewPanel_Messages.buttonRefresh");
			Assert.Empty(Rows<Item_Message>("ViewPanel_Messages.itemList"));
			Assert.Empty(GSServer.Players[Me].Inbox);
			Assert.Equal("0", Label("ViewPanel_Navigator.buttonMessages.labelWarning"));
			Play.NoExceptions();
		}

		[Fact]
		public void ProfileLinksFacebookAndResetsTheProgressForGood() { Run(nameof(ProfileBody), Launched + WonMission1); }

		static void ProfileBody(string prefs)
		{
			ToCampaign(prefs);
			Click("ViewPanel_Navigator.buttonProfile");
			Assert.Equal("ID: " + Me, Label("ViewPanel_Profile.labelPlayerID"));
			Click("ViewPanel_Profile.buttonFB");
			Assert.Equal("Connected", Label("ViewPanel_Profile.labelFB"));
			Assert.Equal(IService_Facebook.instance.userName, Label("ViewPanel_Profile.labelPlayerName"));

			// Credited before the reset so the reset's zeroing of the wallet can be seen.
			Model_Wallet.instance.CreditCoins(500);
			Click("ViewPanel_Profile.buttonReset");
			Click("ViewPanel_DialogBox.buttonAccept");
			ModelItem_Mission mission1 = ModelHost_Missions.instance.GetItem("001");
			// After the reset: 0 coins, mission 1's score 0 and its difficulty -1, and mission 2
			// is no longer available.
			Assert.Equal((0, 0, -1), (Model_Wallet.instance.CashCoins, mission1.sidPlayerScore.value, mission1.sidDifficulty.value));
			Assert.Equal(0, ModelHost_Missions.instance.GetItem("002").sidAvailability.value);

			// The coins credited before the reset are not sent up again by the next sync.
			UnityEngine.SceneManagement.SceneManager.LoadScene("Campaign");
			Play.Seconds(3f);
			Assert.Equal(0, Model_Wallet.instance.CashCoins);
			Assert.Equal(0L, GSServer.Players[Me].Prefs.GetGSData("Wallet").GetLong("CreditCoins"));
			Play.NoExceptions();
		}

		[Fact]
		public void GiftOnTheServerIsCreditedWithinFifteenSeconds() { Run(nameof(GiftBody)); }

		static void GiftBody(string prefs)
		{
			ToCampaign(prefs);
			GSServer.AddGift(null, 300, 2);
			// Fifteen seconds is the window named by the test; the gift must be in the wallet, the
			// dialog shown and the server's GiftCoins cleared.
			Play.Seconds(15f);
			Assert.Equal((300, 2), (Model_Wallet.instance.CashCoins, Model_Wallet.instance.CashStars));
			Assert.Equal("Wallet replenished", Label("ViewPanel_DialogBox.Root.labelHeader"));
			Assert.Equal(0, GSServer.Players[Me].GiftCoins);
			// A second window checks the gift is not credited again: coins stay at 300.
			Play.Seconds(15f);
			Assert.Equal(300, Model_Wallet.instance.CashCoins);
			Play.NoExceptions();
		}

		[Fact]
		public void CloudPrefsMergeByChangeTypeAndComeBackIntoTheFields() { Run(nameof(CloudPrefsBody)); }

		static void CloudPrefsBody(string prefs)
		{
			ToCampaign(prefs);
			// What another device left on the server.
			GSData server = GSServer.Players[Me].Prefs;
			// Server: 1000 coins, 1 star, mission 1 time 30; local below: 100 coins, 5 stars, time
			// 50. Merged: coins 1000 and stars 5 (the larger), time 30 (the smaller), and the
			// nickname as set locally.
			server.BaseData["Wallet"] = new GSData(new Dictionary<string, object> { { "CreditCoins", 1000L }, { "CreditStars", 1L } });
			server.BaseData["Mission_001"] = new GSData(new Dictionary<string, object> { { "PlayerTime", 30L } });

			Model_Wallet.instance.CreditCoins(100);
			Model_Wallet.instance.CreditStars(5);
			ModelHost_Missions.instance.GetItem("001").sidPlayerTime.SetValue(50);
			Model_Player.instance.ssdPlayerNickname.SetValue("Ann");
			UnityEngine.SceneManagement.SceneManager.LoadScene("Campaign");
			// Loading the Campaign scene triggers the sync; two seconds let the merge reach the
			// server and come back into the fields.
			Play.Seconds(2f);

			// Max keeps the larger, Min the smaller, Set takes the new value; the merge comes back.
			Assert.Equal((1000L, 5L), (server.GetGSData("Wallet").GetLong("CreditCoins"), server.GetGSData("Wallet").GetLong("CreditStars")));
			Assert.Equal((1000, 5), (Model_Wallet.instance.CashCoins, Model_Wallet.instance.CashStars));
			Assert.Equal(30, ModelHost_Missions.instance.GetItem("001").sidPlayerTime.value);
			Assert.Equal("Ann", server.GetGSData("Player").GetString("EventPlayerNickname"));
			Assert.Empty(ShadowPrefs.maxValueList);
			Play.NoExceptions();
		}

		[Fact]
		public void NavigatorSignInButtonsConnectThenInviteOrShowAchievements() { Run(nameof(SignInButtonsBody)); }

		static void SignInButtonsBody(string prefs)
		{
			ToCampaign(prefs);
			// The first press opens the Google Play Games dialog; Connect links the account under
			// "GY", and a second press shows the achievements UI once.
			Click("ViewPanel_Navigator.buttonGooglePlayGames.button");
			Assert.Equal("Google Play Games", Label("ViewPanel_DialogBox.Root.labelHeader"));
			Click("ViewPanel_DialogBox.buttonConnect");
			Assert.Equal(PlayGamesPlatform.Instance.GetUserId(), GSServer.Players[Me].ExternalIds["GY"]);
			Click("ViewPanel_Navigator.buttonGooglePlayGames.button");
			Assert.Equal(1, PlayGamesPlatform.Instance.AchievementsUIShown);

			// Facebook follows the same pattern: connect from the dialog, then a second press
			// shares one link.
			Click("ViewPanel_Navigator.buttonFacebook.button");
			Click("ViewPanel_DialogBox.buttonConnect");
			Assert.True(IService_GameSparks.instance.isConnectedFB);
			Click("ViewPanel_Navigator.buttonFacebook.button");
			Assert.Single(FB.SharedLinks);
			Play.NoExceptions();
		}
	}
}
