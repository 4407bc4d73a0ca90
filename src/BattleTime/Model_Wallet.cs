/*
 * A singleton wallet that keeps each currency as two saved counters, a credit that CreditX raises
 * and a debit that DebitX changes, and reports the balance as their sum. The constructor registers
 * all the counters, then moves any value left in the older single cash fields into credit and sets
 * those fields to zero.
 */
using LorvoTix.Shadow;
using System.Linq;
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class Model_Wallet : Model
	{
		public enum Prefs
		{
			CashCoins,
			CashStars,
			LevelPack1,
			AdvertsOff,
			DebitCoins,
			DebitStars,
			CreditCoins,
			CreditStars
		}

		public enum Currency
		{
			/// <summary>
			/// Numbering starts at 1, so default(Currency), which is 0, is not a defined member.
			/// </summary>
			Coins = 1,
			Stars = 2
		}

		private static Model_Wallet _instance;

		/// <summary>
		/// The older single-balance fields, read only by the move in the constructor.
		/// </summary>
		private ShadowPrefs.FieldInt sidCashCoins;
		private ShadowPrefs.FieldInt sidCashStars;

		public ShadowPrefs.FieldInt sidDebitCoins;
		public ShadowPrefs.FieldInt sidDebitStars;
		public ShadowPrefs.FieldInt sidCreditCoins;
		public ShadowPrefs.FieldInt sidCreditStars;

		public ShadowPrefs.FieldInt sidLevelPack1;
		public ShadowPrefs.FieldInt sidAdvertsOff;

		public Model_Wallet()
		{
			sidCashCoins = ShadowPrefs.FieldInt.Register("Wallet." + Prefs.CashCoins.ToString(),
				0, ShadowPrefs.Field.ChangeType.Set, true);

			sidCashStars = ShadowPrefs.FieldInt.Register("Wallet." + Prefs.CashStars.ToString(),
				0, ShadowPrefs.Field.ChangeType.Set, true);

			sidLevelPack1 = ShadowPrefs.FieldInt.Register("Wallet." + Prefs.LevelPack1.ToString(),
				0, ShadowPrefs.Field.ChangeType.Max, false);

			sidAdvertsOff = ShadowPrefs.FieldInt.Register("Wallet." + Prefs.AdvertsOff.ToString(),
				0, ShadowPrefs.Field.ChangeType.Max, false);

			sidDebitCoins = ShadowPrefs.FieldInt.Register("Wallet." + Prefs.DebitCoins.ToString(),
				0, ShadowPrefs.Field.ChangeType.Min, false);

			sidDebitStars = ShadowPrefs.FieldInt.Register("Wallet." + Prefs.DebitStars.ToString(),
				0, ShadowPrefs.Field.ChangeType.Min, false);

			sidCreditCoins = ShadowPrefs.FieldInt.Register("Wallet." + Prefs.CreditCoins.ToString(),
				0, ShadowPrefs.Field.ChangeType.Max, false);

			sidCreditStars = ShadowPrefs.FieldInt.Register("Wallet." + Prefs.CreditStars.ToString(),
				0, ShadowPrefs.Field.ChangeType.Max, false);

			//-- Совместимость
			if (sidCashCoins.value > 0)
			{
				CreditCoins(sidCashCoins.value);
				sidCashCoins.SetValue(0);
			}

			if (sidCashStars.value > 0)
			{
				CreditStars(sidCashStars.value);
				sidCashStars.SetValue(0);
			}
		}

		public static Model_Wallet Instantiate()
		{
			return instance;
		}

		public static Model_Wallet instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Model_Wallet();
					ShadowDebug.Log("Model_Wallet::instance was created");
				}
				return _instance;
			}
		}

		/// <summary>
		/// The balance is credit plus debit, so credit 800 and debit -300 give 500.
		/// </summary>
		public int CashCoins { get { return sidCreditCoins.value + sidDebitCoins.value; } }
		public int CashStars { get { return sidCreditStars.value + sidDebitStars.value; } }

		public void DebitCoins(int amount)
		{
			// Spending goes into the debit counter, which CashCoins adds to the credit counter to
			// get the balance.
			sidDebitCoins.DecValue(amount);
		}

		public void CreditCoins(int amount)
		{
			sidCreditCoins.IncValue(amount);
		}

		public void DebitStars(int amount)
		{
			sidDebitStars.DecValue(amount);
		}

		public void CreditStars(int amount)
		{
			sidCreditStars.IncValue(amount);
		}
	}
}
