/*
 * Checks the framework directly, without launching any scene. It covers: wallet prefs fields that
 * only move one way and survive a restart on the same folder; the heroes host reading its items
 * and writing them back; the layout history stepping one step back and forth; and a signal
 * reaching its typed and one-shot listeners.
 */
using System.Collections.Generic;
using System.Reflection;
using LorvoTix;
using LorvoTix.BattleTime;
using LorvoTix.Shadow;
using Xunit;

namespace Tests
{
	/// <summary>The framework's rules that every job rests on.</summary>
	public class RuleTests
	{
		[Fact]
		public void PrefsKeepTheirDirectionAndSurviveARestart()
		{
			// A null JSON writes no prefs file, so the first run starts with empty prefs.
			Fresh.Run(typeof(RuleTests), null, nameof(PrefsFirstRun), nameof(PrefsSecondRun));
		}

		static void PrefsFirstRun(string prefs)
		{
			UnityEngine.PlayerPrefs.folder = prefs;
			Model_Wallet wallet = Model_Wallet.instance;
			// CashCoins comes to 500 - 120 = 380.
			wallet.CreditCoins(500);
			wallet.DebitCoins(120);
			Assert.Equal(380, wallet.CashCoins);

			// A Max field never goes down, a Min field never goes up, a Set field takes anything.
			wallet.sidCreditCoins.SetValue(10);
			wallet.sidCreditCoins.DecValue(1);
			// SetValue(10) and DecValue(1) leave the credit at 500.
			Assert.Equal(500, wallet.sidCreditCoins.value);
			wallet.sidDebitCoins.IncValue(50);
			wallet.sidDebitCoins.MaxValue(0);
			// IncValue(50) and MaxValue(0) leave the debit at -120.
			Assert.Equal(-120, wallet.sidDebitCoins.value);

			int changes = 0;
			wallet.sidCreditStars.onChange += v => changes++;
			wallet.sidCreditStars.MaxValue(7);
			wallet.sidCreditStars.MaxValue(7);
			// The second MaxValue(7) changes nothing, so onChange is raised only once.
			Assert.Equal(1, changes);
			// The second run must read 380 and 7 back from the folder. One engine frame runs here
			// before this body ends.
			UnityEngine.Engine.Frames(1);
		}

		static void PrefsSecondRun(string prefs)
		{
			UnityEngine.PlayerPrefs.folder = prefs;
			Assert.Equal(380, Model_Wallet.instance.CashCoins);
			Assert.Equal(7, Model_Wallet.instance.CashStars);
		}

		[Fact]
		public void HostFileIsReadIntoItemsAndWrittenBack()
		{
			Fresh.Run(typeof(RuleTests), null, nameof(HostBody));
		}

		static void HostBody(string prefs)
		{
			UnityEngine.PlayerPrefs.folder = prefs;
			ModelHost_Heroes heroes = ModelHost_Heroes.instance;
			// There is one hero for each Enum_Skills value but one.
			Assert.Equal(System.Enum.GetValues(typeof(Enum_Skills)).Length - 1, heroes.valueCollection.Count);
			foreach (ModelItem_Hero hero in heroes.valueCollection)
			{
				Assert.Same(hero, heroes.GetItem(hero.name));
			}

			// Write is non-public on the generic base host, so it is called through reflection.
			// Its JSON is then parsed back to count one ModelItem_Hero key per hero.
			string written = (string)typeof(ModelHost<ModelHost_Heroes, ModelItem_Hero>).GetMethod("Write", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(heroes, null);
			ShadowJSON back = new ShadowJSON(written);
			Assert.Equal(heroes.valueCollection.Count, back.keys.FindAll(k => k == "ModelItem_Hero").Count);
		}

		[Fact]
		public void SwitchLayoutStepsBackAndForthOnce()
		{
			Fresh.Run(typeof(RuleTests), null, nameof(LayoutBody));
		}

		static void LayoutBody(string prefs)
		{
			Command_SwitchLayout layouts = Command_SwitchLayout.instance;
			List<Layout_Name> shown = new List<Layout_Name>();
			layouts.onSwitchLayout += shown.Add;

			layouts.ShowMain();
			layouts.Show(Layout_Name.Undefine);
			// Without a main layout, neither call raises onSwitchLayout.
			Assert.Empty(shown);

			layouts.mainLayout = Layout_Name.Campaign_Map;
			layouts.ShowMain();
			layouts.Show(Layout_Name.Campaign_Heroes);
			layouts.ShowPrev();
			// History keeps a single step, so the second ShowPrev and the second ShowNext do
			// nothing.
			layouts.ShowPrev();
			Assert.Equal(Layout_Name.Campaign_Map, layouts.currLayout);
			layouts.ShowNext();
			layouts.ShowNext();
			Assert.Equal(Layout_Name.Campaign_Heroes, layouts.currLayout);
			Assert.Equal(new[] { Layout_Name.Campaign_Map, Layout_Name.Campaign_Heroes, Layout_Name.Campaign_Map, Layout_Name.Campaign_Heroes }, shown);
		}

		[Fact]
		public void SignalReachesEveryListenerThatIsStillThere()
		{
			Fresh.Run(typeof(RuleTests), null, nameof(SignalBody));
		}

		static void SignalBody(string prefs)
		{
			Signal_ShowDialog signal = Signal_ShowDialog.instance;
			List<string> heard = new List<string>();
			System.Action<bool, bool, bool> typed = (a, b, c) => heard.Add("typed " + a + b + c);
			signal.Listener += typed;
			// The AddOnce listener receives the arguments as an array. Only the first dispatch
			// reaches either listener.
			signal.AddOnce((s, args) => heard.Add("once " + args.Length));
			signal.Dispatch(true, false, true);
			signal.Listener -= typed;
			signal.Dispatch(false, false, false);
			Assert.Equal(new[] { "typed TrueFalseTrue", "once 3" }, heard);
			Assert.Equal(new[] { typeof(bool), typeof(bool), typeof(bool) }, signal.GetTypes());
		}
	}
}
