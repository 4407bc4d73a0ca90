/*
 * Runs the hero list panel, where each hero item offers a skill upgrade and a boost upgrade paid
 * in coins. A button click stores the current hero's name and compares the wallet balance with the
 * price. It then fills the shared ModelHost_Dialogs singleton with either an upgrade dialog or a
 * not-enough-money dialog, dispatches Signal_ShowDialog and hides the panel. Pressing a dialog
 * button runs the callback stored in onButton, which reads the hero back from
 * ModelHost_Heroes.instance.currentHero. On Accept it debits the coins, raises the level, sends an
 * analytics event and increments the award counters. Every layout switch also sends a show or hide
 * analytics event.
 */
using LorvoTix.Shadow;
using System.Collections.Generic;
using UnityEngine;

namespace LorvoTix.BattleTime.Campaign
{
	public class MediatorPanel_Heroes : Mediator_ScrollPanel<ViewPanel_Heroes>
	{
		public MediatorPanel_Heroes()
		{
		}
		protected override void OnPrep()
		{
			base.OnPrep();
		}
		protected override void OnFree()
		{
			base.OnFree();
		}

		/// <summary>
		/// Destroys any existing children and then makes one Item_Hero per hero model, subscribing
		/// to its three button events. OnFreeItems removes those same three handlers. The count
		/// goes into the inherited _itemListCount. SortBasedOnScrollMovement runs only when the
		/// list has a UIWrapContent, and it runs after all items have been added.
		/// </summary>
		protected override void OnBindItems()
		{
			Dictionary<string, ModelItem_Hero>.ValueCollection heroes = ModelHost_Heroes.instance.valueCollection;

			if (view.itemList && view.itemPrefab)
			{
				ShadowTools.DestroyAllChildren(view.itemList);
				foreach (ModelItem_Hero model in heroes)
				{
					Item_Hero item = NGUITools.AddChild(view.itemList, view.itemPrefab).GetComponent<Item_Hero>();
					item.Bind(model);
					item.onClickButtonClose += OnClickButtonClose;
					item.onClickButtonSkillUp += OnClickButtonSkillUp;
					item.onClickButtonBoostUp += OnClickButtonBoostUp;
				}

				_itemListCount = heroes.Count;
				UIWrapContent wrapContent = view.itemList.GetComponent<UIWrapContent>();
				if (wrapContent)
				{
					wrapContent.SortBasedOnScrollMovement();
				}
			}
		}

		/// <summary>
		/// GetComponentsInChildren is called with true so inactive items are included. The handlers
		/// are removed before Free is called on each item.
		/// </summary>
		protected override void OnFreeItems()
		{
			if (view.itemList)
			{
				Item_Hero[] items = view.itemList.GetComponentsInChildren<Item_Hero>(true);
				foreach (Item_Hero item in items)
				{
					item.onClickButtonClose -= OnClickButtonClose;
					item.onClickButtonSkillUp -= OnClickButtonSkillUp;
					item.onClickButtonBoostUp -= OnClickButtonBoostUp;
					item.Free();
				}
			}
		}
		private void OnClickButtonClose()
		{
			Command<Command_SwitchLayout>.instance.ShowMain();
		}
		/// <summary>
		/// Both branches set every dialog field on the shared ModelHost_Dialogs singleton before
		/// dispatching the dialog signal. Any field left unset would carry over from whichever
		/// dialog last used it. nextLayout is Campaign_Heroes in both cases.
		/// </summary>
		private void OnClickButtonSkillUp(ModelItem_Hero model)
		{
			// The dialog callbacks receive only a button, not the model. OnButtonDialogSkillUp and
			// OnButtonNoMoney therefore read the hero from ModelHost_Heroes.instance.currentHero,
			// and the name is stored here before the dialog opens.
			ModelHost_Heroes.instance.ssdCurrentHeroName.SetValue(model.name);
			int price = model.skillNextPriceCoins;
			// A balance exactly equal to the price is enough. For example, 300 coins against a
			// price of 300 opens the upgrade dialog, while 299 opens the no-money dialog.
			if ( Model_Wallet.instance.CashCoins>=price)
			{
				ModelHost_Dialogs.instance.header = model.skillHeader;
				string noteText = IServiceLocalization_Local.instance.Get("NoteText_Skill" + model.skill.ToString());
				// The localized template receives three values: the current skill parameters, the
				// next skill parameters and the price. The note text above is looked up by
				// appending the skill's enum name to "NoteText_Skill".
				string upgradeText = string.Format(IServiceLocalization_Local.instance.Get("DialogBox_Message_SkillUp"), model.skillCurrParams, model.skillNextParams, price);
				ModelHost_Dialogs.instance.message = noteText+"\n"+ upgradeText;
				ModelHost_Dialogs.instance.mainColor = model.color;
				ModelHost_Dialogs.instance.iconName = model.skillSpriteName;
				ModelHost_Dialogs.instance.onButton = OnButtonDialogSkillUp;
				ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Heroes;
				Signal_ShowDialog.instance.Dispatch(true, true, false);
				view.Hide();
			}
			else
			{
				ModelHost_Dialogs.instance.header = IServiceLocalization_Local.instance.Get("DialogBox_Header_NoMoney");
				ModelHost_Dialogs.instance.message = IServiceLocalization_Local.instance.Get("DialogBox_Message_NoMoney");
				ModelHost_Dialogs.instance.mainColor = model.color;
				ModelHost_Dialogs.instance.iconName = "Button_Shop";
				ModelHost_Dialogs.instance.onButton = OnButtonNoMoney;
				ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Heroes;
				Signal_ShowDialog.instance.Dispatch(true, true, false);
				view.Hide();
			}
		}


		private void OnCallbackDialogAdShow(ModelHost_Dialogs.Buttons button)
		{
			switch (button)
			{
				case ModelHost_Dialogs.Buttons.Accept:
					{
						IService_IronSource.Instance.Show(IService_IronSource.AdType.RewardedVideoAd);
						break;
					}
				case ModelHost_Dialogs.Buttons.Reject:
					{
						break;
					}
			}
		}

		/// <summary>
		/// Follows the same flow as OnClickButtonSkillUp, but uses the boost price, header, note
		/// key, parameters, sprite and callback in place of the skill ones.
		/// </summary>
		private void OnClickButtonBoostUp(ModelItem_Hero model)
		{
			ModelHost_Heroes.instance.ssdCurrentHeroName.SetValue(model.name);
			int price = model.boostNextPriceCoins;
			if (Model_Wallet.instance.CashCoins >= price)
			{
				ModelHost_Dialogs.instance.header = model.boostHeader;
				string noteText = IServiceLocalization_Local.instance.Get("NoteText_Boost" + model.boost.ToString());
				string upgradeText = string.Format(IServiceLocalization_Local.instance.Get("DialogBox_Message_BoostUp"), model.boostCurrParams, model.boostNextParams, price);
				ModelHost_Dialogs.instance.message = noteText + "\n" + upgradeText;
				ModelHost_Dialogs.instance.mainColor = model.color;
				ModelHost_Dialogs.instance.iconName = model.boostSpriteName;
				ModelHost_Dialogs.instance.onButton = OnButtonDialogBoostUp;
				ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Heroes;
				Signal_ShowDialog.instance.Dispatch(true, true, false);
				view.Hide();
			}
			else
			{
				ModelHost_Dialogs.instance.header = IServiceLocalization_Local.instance.Get("DialogBox_Header_NoMoney");
				ModelHost_Dialogs.instance.message = IServiceLocalization_Local.instance.Get("DialogBox_Message_NoMoney");
				ModelHost_Dialogs.instance.mainColor = model.color;
				ModelHost_Dialogs.instance.iconName = "Button_Shop";
				ModelHost_Dialogs.instance.onButton = OnButtonNoMoney;
				ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Heroes;
				Signal_ShowDialog.instance.Dispatch(true, true, false);
				view.Hide();
			}
		}

		private void OnButtonDialogSkillUp(ModelHost_Dialogs.Buttons button)
		{
			switch (button)
			{
				case ModelHost_Dialogs.Buttons.Accept:
					{
						// The balance is checked again because it may have changed between the
						// dialog opening and Accept being pressed. If coins fall short at that
						// point, nothing is debited or raised and no event or counter is sent.
						ModelItem_Hero model = ModelHost_Heroes.instance.currentHero;
						if (Model_Wallet.instance.CashCoins >= model.skillNextPriceCoins)
						{
							Model_Wallet.instance.DebitCoins(model.skillNextPriceCoins);
							// The level is raised only after the debit, so the SkillLevel reported
							// in the event below is the new level.
							model.sidCurrentSkill.IncValue(1);
							// LastLevel uses the "D3" format, so a lastMissionNum of 7 is reported
							// as "007".
							IService_Unity.instance.CustomEvent(Event_Name.Campaign_Heroes_SkillUp.ToString(), new Dictionary<string, object>()
							{
									{"Name",model.name},
									{"SkillName",model.skill.ToString() },
									{"SkillLevel",model.sidCurrentSkill.value},
									{"LastLevel",ModelHost_Missions.instance.lastMissionNum.ToString("D3")}
							});
							// Each upgrade adds one to the overall skill-up counter and one to the
							// counter for that skill's type. For example, an ArmyPower upgrade
							// increments both PlayerGotSkillUps_All and PlayerGotSkillUps_AP.
							ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerGotSkillUps_All, 1);
							switch (model.skill)
							{
								case Enum_Skills.ArmyArmor:
									{
										ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerGotSkillUps_AA, 1);
										break;
									}
								case Enum_Skills.ArmyPower:
									{
										ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerGotSkillUps_AP, 1);
										break;
									}
								case Enum_Skills.ArmySpeed:
									{
										ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerGotSkillUps_AS, 1);
										break;
									}
								case Enum_Skills.BuildingArmor:
									{
										ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerGotSkillUps_BA, 1);
										break;
									}
								case Enum_Skills.BuildingPower:
									{
										ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerGotSkillUps_BP, 1);
										break;
									}
								case Enum_Skills.BuildingSpeed:
									{
										ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerGotSkillUps_BS, 1);
										break;
									}
								case Enum_Skills.WarEnergy:
									{
										ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerGotSkillUps_WE, 1);
										break;
									}
								case Enum_Skills.WarTrophy:
									{
										ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerGotSkillUps_WT, 1);
										break;
									}
							}
						}
						break;
					}
				case ModelHost_Dialogs.Buttons.Reject:
					{
						break;
					}
				case ModelHost_Dialogs.Buttons.Verify:
					{
						break;
					}
			}

		}
		private void OnButtonDialogBoostUp(ModelHost_Dialogs.Buttons button)
		{
			switch (button)
			{
				case ModelHost_Dialogs.Buttons.Accept:
					{
						ModelItem_Hero model = ModelHost_Heroes.instance.currentHero;
						if (Model_Wallet.instance.CashCoins >= model.boostNextPriceCoins)
						{
							Model_Wallet.instance.DebitCoins(model.boostNextPriceCoins);
							model.sidCurrentBoost.IncValue(1);
							// The boost event reuses the "SkillName" and "SkillLevel" keys, filled
							// with the boost's name and level.
							IService_Unity.instance.CustomEvent(Event_Name.Campaign_Heroes_BoostUp.ToString(), new Dictionary<string, object>()
							{
									{"Name",model.name},
									{"SkillName",model.boost.ToString() },
									{"SkillLevel",model.sidCurrentBoost.value},
									{"LastLevel",ModelHost_Missions.instance.lastMissionNum.ToString("D3")}
							});
							ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerGotBoostUps_All, 1);
							switch (model.boost)
							{
								case Enum_Boosts.ArmyArmor:
									{
										ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerGotBoostUps_AA, 1);
										break;
									}
								case Enum_Boosts.ArmyPower:
									{
										ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerGotBoostUps_AP, 1);
										break;
									}
								case Enum_Boosts.ArmySpeed:
									{
										ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerGotBoostUps_AS, 1);
										break;
									}
								case Enum_Boosts.BuildingArmor:
									{
										ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerGotBoostUps_BA, 1);
										break;
									}
								case Enum_Boosts.BuildingPower:
									{
										ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerGotBoostUps_BP, 1);
										break;
									}
								case Enum_Boosts.BuildingSpeed:
									{
										ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerGotBoostUps_BS, 1);
										break;
									}
								case Enum_Boosts.WarEnergy:
									{
										ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerGotBoostUps_WE, 1);
										break;
									}
								case Enum_Boosts.WarTrophy:
									{
										ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerGotBoostUps_WT, 1);
										break;
									}
							}
						}
						break;
					}
				case ModelHost_Dialogs.Buttons.Reject:
					{
						break;
					}
				case ModelHost_Dialogs.Buttons.Verify:
					{
						break;
					}
			}

		}


		/// <summary>
		/// Accept logs an event and switches to the Campaign_Products layout. Reject only logs an
		/// event. Both events record the hero name and both wallet balances at the moment the
		/// button is pressed.
		/// </summary>
		private void OnButtonNoMoney(ModelHost_Dialogs.Buttons button)
		{
			ModelItem_Hero model = ModelHost_Heroes.instance.currentHero;

			switch (button)
			{
				case ModelHost_Dialogs.Buttons.Accept:
					{
						IService_Unity.instance.CustomEvent(Event_Name.Campaign_Heroes_NoMoreMoney_Accept.ToString(), new Dictionary<string, object>()
						{
								{"Name",model.name},
								{"LastLevel",ModelHost_Missions.instance.lastMissionNum.ToString("D3")},
								{"CashCoins",Model_Wallet.instance.CashCoins},
								{"CashStars",Model_Wallet.instance.CashStars},
						});
						Command<Command_SwitchLayout>.instance.Show(Layout_Name.Campaign_Products);
						break;
					}
				case ModelHost_Dialogs.Buttons.Reject:
					{
						IService_Unity.instance.CustomEvent(Event_Name.Campaign_Heroes_NoMoreMoney_Reject.ToString(), new Dictionary<string, object>()
						{
								{"Name",model.name},
								{"LastLevel",ModelHost_Missions.instance.lastMissionNum.ToString("D3")},
								{"CashCoins",Model_Wallet.instance.CashCoins},
								{"CashStars",Model_Wallet.instance.CashStars},
						});
						break;
					}
			}
		}

		/// <summary>
		/// The default branch runs for every layout other than Campaign_Heroes. A
		/// Campaign_Heroes_Hide event is therefore sent on every switch to any other layout, even
		/// when this panel was already hidden.
		/// </summary>
		protected override void OnSwitchLayout(Layout_Name layout)
		{
			switch (layout)
			{
				case Layout_Name.Campaign_Heroes:
					{
						IService_Unity.instance.CustomEvent(Event_Name.Campaign_Heroes_Show.ToString(), new Dictionary<string, object>()
						{
								{"LastLevel",ModelHost_Missions.instance.lastMissionNum.ToString("D3")},
								{"CashCoins",Model_Wallet.instance.CashCoins},
								{"CashStars",Model_Wallet.instance.CashStars},
						});
						view.Show();
						break;
					}
				default:
					{
						IService_Unity.instance.CustomEvent(Event_Name.Campaign_Heroes_Hide.ToString(), new Dictionary<string, object>()
						{
								{"LastLevel",ModelHost_Missions.instance.lastMissionNum.ToString("D3")},
								{"CashCoins",Model_Wallet.instance.CashCoins},
								{"CashStars",Model_Wallet.instance.CashStars},
						});
						view.Hide();
						break;
					}
			}
		}

		protected override void Update()
		{
			base.Update();
		}
	}
}
