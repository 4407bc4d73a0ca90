/*
 * Buys products through the shop panel: each Fact runs a body with no prefs, and OpenShop writes a
 * first-launch PlayerPrefs.json itself, starts the game and opens the products layout.
 * StandInStore declines each purchase unless AnswerPaidOnce was called before the click. Checks
 * then read the wallet and product state after half a second of play.
 */
using System.IO;
using System.Linq;
using Example;
using LorvoTix.BattleTime;
using LorvoTix.Shadow;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
	/// <summary>The shop: buying through the store, which answers unpaid unless the test says otherwise.</summary>
	public class ShopTests
	{
		static void OpenShop(string prefs)
		{
			// prefs is a folder here; the body writes the launch flag because Fresh.Run was given
			// null.
			File.WriteAllText(Path.Combine(prefs, "PlayerPrefs.json"), "{\"Player.Event_FirstLaunch\": 1}");
			Play.Start(prefs);
			Play.Seconds(3.5f);
			Panels.Click("ViewPanel_Navigator.buttonShop");
			Play.Seconds(0.5f);
			Assert.Equal(Layout_Name.Campaign_Products, Command_SwitchLayout.instance.currLayout);
		}

		static string Row(string product)
		{
			// Rows are assumed to follow valueCollection's order; an unknown product gives index
			// -1 and a path ending ".-1.buttonBuy".
			int index = ModelHost_Products.instance.valueCollection.ToList().FindIndex(p => p.name == product);
			return "ViewPanel_Products.itemList." + index + ".buttonBuy";
		}

		[Fact]
		public void PaidPurchasesCreditCoinsAndOwnTheLevelPack()
		{
			Fresh.Run(typeof(ShopTests), null, nameof(PaidBody));
		}

		static void PaidBody(string prefs)
		{
			OpenShop(prefs);
			// Applies to the next purchase only, so the level pack needs its own call below.
			StandInStore.AnswerPaidOnce();
			Panels.Click(Row("CoinsPack_1"));
			Play.Seconds(0.5f);
			// The pack, and the coin collector's first two tiers that it crosses.
			Assert.Equal(50000 + 500 + 1000, Model_Wallet.instance.CashCoins);

			StandInStore.AnswerPaidOnce();
			Panels.Click(Row("LevelPack_1"));
			Play.Seconds(0.5f);
			Assert.Equal(1, Model_Wallet.instance.sidLevelPack1.value);
			Assert.Equal(1, Model_Wallet.instance.sidAdvertsOff.value);
			Assert.True(ModelHost_Products.instance.GetItem("LevelPack_1").purchased);
			// Once the pack is owned its Buy button is disabled, so Panels reports the click as
			// not taken.
			Assert.Equal("disabled: not clicked", Panels.Click(Row("LevelPack_1")));
			Play.NoExceptions();
		}

		[Fact]
		public void RefusedOrOfflinePurchaseGrantsNothing()
		{
			Fresh.Run(typeof(ShopTests), null, nameof(RefusedBody));
		}

		static void RefusedBody(string prefs)
		{
			OpenShop(prefs);
			Panels.Click(Row("CoinsPack_1"));
			Play.Seconds(0.5f);
			// Without AnswerPaidOnce the store declines with PaymentDeclined, and neither coins
			// nor the product's counter change.
			Assert.Equal(PurchaseFailureReason.PaymentDeclined, StandInStore.Purchases.Single().FailureReason);
			Assert.Equal(0, Model_Wallet.instance.CashCoins);
			Assert.Equal(0, ModelHost_Products.instance.GetItem("CoinsPack_1").sidCounter.value);

			// Offline, Buy reaches no store, and the panel falls back to the map with a dialog.
			Application.internetReachability = NetworkReachability.NotReachable;
			// A paid answer is armed yet Purchases stays at one, showing the offline click never
			// reached the store.
			StandInStore.AnswerPaidOnce();
			Assert.StartsWith("clicked", Panels.Click(Row("CoinsPack_1")));
			Play.Seconds(0.5f);
			Assert.Single(StandInStore.Purchases);
			Assert.True(Play.View<ViewPanel_DialogBox>().activeCurrent);
			Assert.False(Play.View<LorvoTix.BattleTime.Campaign.ViewPanel_Products>().activeCurrent);
			Assert.Equal(0, Model_Wallet.instance.CashCoins);
			Play.NoExceptions();
		}
	}
}
