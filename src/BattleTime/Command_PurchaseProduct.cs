/*
 * Turns purchase results and award rewards into wallet credits. On creation it subscribes to
 * IService_Unity's purchase and processing-complete callbacks and to each award's reward event,
 * routing all of them into the Execute overloads. A successful purchase is logged, matched by
 * product short name to a fixed bundle, and credited through the currency overload, which updates
 * Model_Wallet and the matching award counter.
 */
using System.Collections.Generic;
using UnityEngine;
using LorvoTix.BattleTime.Campaign;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime
{
	public class Command_PurchaseProduct : Command<Command_PurchaseProduct>
	{
		protected override void OnInstance()
		{
			base.OnInstance();
			
			IService_Unity.instance.onPurchaseProduct += Execute;
			IService_Unity.instance.onPurchaseProcessingComplete += Execute;

			// A crossed award tier pays its coins (1) and stars (2) here.
			foreach (ModelItem_Award award in ModelHost_Awards.instance.valueCollection) {
				award.onRewardProgressComplete += Execute;
			}
		}
		
		public	void	Execute(string type, int amount)
		{
			// This is an exact, case-sensitive match; a "Coins" reward is credited through the
			// currency overload.
			if (type == "Coins") {
				Execute(1, amount);
			}
		}

		public	void	Execute(string shortName, bool success)
		{
			// A failed purchase changes nothing and is not logged.
			if (success) {
				// This is logged before crediting, so CashCoins and CashStars record the balances
				// from before this purchase.
				IService_Unity.instance.CustomEvent(Event_Name.Campaign_Products_ProcessPurchase.ToString(), new Dictionary<string, object>()
				{
					{ "Name", shortName },
				    { "LastLevel", ModelHost_Missions.instance.lastMissionNum.ToString("D3") },
				    { "CashCoins", Model_Wallet.instance.CashCoins },
				    { "CashStars", Model_Wallet.instance.CashStars }
				});

				// Each known pack also calls MaxValue(1) on sidAdvertsOff; an unknown short name
				// is logged above but grants nothing.
				if (shortName == "LevelPack_1" || shortName == "LevelPack_1_Plus" || shortName == "LevelPack_1_Gold") {
					Model_Wallet.instance.sidAdvertsOff.MaxValue(1);
					Model_Wallet.instance.sidLevelPack1.MaxValue(1);
				}

				if (shortName == "Super_Pack_1" || shortName == "SpecialPack_1") {
					Model_Wallet.instance.sidAdvertsOff.MaxValue(1);
					// For example, Super_Pack_1 credits 100000 coins and 100 stars, and adds the
					// same amounts to the PlayerGotCoins and PlayerGotStars counters.
					Execute(1, 100000);
					Execute(2, 100);
				}

				if (shortName == "Super_Pack_2" || shortName == "SpecialPack_2") {
					Model_Wallet.instance.sidAdvertsOff.MaxValue(1);
					Execute(1, 300000);
					Execute(2, 300);
				}

				if (shortName == "CoinsPack_1" || shortName == "CoinsPack_1_Mac") {
					Model_Wallet.instance.sidAdvertsOff.MaxValue(1);
					Execute(1, 50000);
				}

				if (shortName == "CoinsPack_2" || shortName == "CoinsPack_2_Mac") {
					Model_Wallet.instance.sidAdvertsOff.MaxValue(1);
					Execute(1, 250000);
				}

				if (shortName == "CoinsPack_3" || shortName == "CoinsPack_3_Mac") {
					Model_Wallet.instance.sidAdvertsOff.MaxValue(1);
					Execute(1, 1000000);
				}

				if (shortName == "StarsPack_1" || shortName == "StarsPack_1_Mac") {
					Model_Wallet.instance.sidAdvertsOff.MaxValue(1);
					Execute(2, 50);
				}

				if (shortName == "StarsPack_2" || shortName == "StarsPack_2_Mac") {
					Model_Wallet.instance.sidAdvertsOff.MaxValue(1);
					Execute(2, 250);
				}

				if (shortName == "StarsPack_3" || shortName == "StarsPack_3_Mac") {
					Model_Wallet.instance.sidAdvertsOff.MaxValue(1);
					Execute(2, 1000);
				}
			}
		}

		public	void	Execute(int currencyID, int cash)
		{
			// The int is cast to Model_Wallet.Currency; a value that matches neither Coins nor
			// Stars falls through and changes nothing.
			switch ((Model_Wallet.Currency)currencyID) {
			case Model_Wallet.Currency.Coins:
				Model_Wallet.instance.CreditCoins(cash);
				ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerGotCoins, cash);
				break;
			case Model_Wallet.Currency.Stars:
				Model_Wallet.instance.CreditStars(cash);
				ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerGotStars, cash);
				break;
			};
		}
	}
}
