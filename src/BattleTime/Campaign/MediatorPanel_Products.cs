/*
 * Drives the products shop panel. On prep it builds one purchase row per product in
 * ModelHost_Products and hooks the close button, the lock widget, the network-change signal and
 * the layout-switch event; on free it removes each of those hooks in the same order. A buy click
 * goes to IService_Unity only when the store, the GameSparks login and the network all look ready,
 * and it is logged as an analytics event. Layout switches show or hide the panel, and going
 * offline while it is visible raises a localized warning dialog and hides it.
 */
using System.Collections.Generic;
using UnityEngine;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime.Campaign
{
	public class MediatorPanel_Products : Mediator_Panel<ViewPanel_Products>
	{
		protected override void OnPrep()
		{
			base.OnPrep();
			
			OnBindItems();
			
			SetDelegate(view.buttonClose, "OnClickButtonClose");

			view.onStartAnimationClip += OnStartAnimation;

			Signaller<Signaller_NetworkChange, bool>.instance.AddListener(OnChangeInternetStatus);
			
			Command<Command_SwitchLayout>.instance.onSwitchLayout += OnSwitchLayout;

			// The view's setter ignores this when no scroll view is assigned.
			view.scrollViewDragEffect = UIScrollView.DragEffect.MomentumAndSpring;

			// The lock widget is optional; the same check guards the unsubscribe in OnFree so the
			// pair stays balanced.
			if (view.widgetLock) {
				UIEventListener.Get(view.widgetLock).onClick += OnClickLock;
			}
		}
		
		protected override void OnFree()
		{
			base.OnFree();
			
			OnFreeItems();
			
			DelDelegate(view.buttonClose);

			view.onStartAnimationClip -= OnStartAnimation;
			
			// The signal and command are shared instances that outlive this panel, so a leftover
			// delegate would keep calling into a freed mediator.
			Signaller<Signaller_NetworkChange, bool>.instance.RemoveListener(OnChangeInternetStatus);
			
			Command<Command_SwitchLayout>.instance.onSwitchLayout -= OnSwitchLayout;

			if (view.widgetLock) {
				UIEventListener.Get(view.widgetLock).onClick -= OnClickLock;
			}
		}
		
		private void OnBindItems()
		{
			Dictionary<string, ModelItem_Product>.ValueCollection valueCollection = ModelHost_Products.instance.valueCollection;
			
			if (view.itemList && view.itemPrefab) {
				
				// Old rows are destroyed first, so rebinding never duplicates entries.
				ShadowTools.DestroyAllChildren(view.itemList);
				
				foreach (ModelItem_Product info in valueCollection) {
					Item_Product item = NGUITools.AddChild(view.itemList, view.itemPrefab).GetComponent<Item_Product>();
					item.Bind(info);
					item.onClickButtonBuy += OnClickButtonBuy;
				}
				
				// Asks UIGrid to lay out the newly added children on its next update.
				view.itemList.GetComponent<UIGrid>().repositionNow = true;
			}
		}
		
		private void OnFreeItems()
		{
			if (view.itemList) {
				// Passing true also collects inactive rows, so hidden items are unsubscribed and
				// freed too.
				Item_Product[] items = view.itemList.GetComponentsInChildren<Item_Product>(true);
				
				foreach (Item_Product item in items) {
					item.onClickButtonBuy -= OnClickButtonBuy;
					item.Free();
				}
			}
		}
		
		private void OnClickButtonBuy(ModelItem_Product info)
		{
			// If any of the three checks fails, the click does nothing and shows no message.
			if (	IService_Unity.instance.isInitialized
			    &&	IService_GameSparks.instance.isAuthenticated
			    &&	ContextView_Common.internetPossiblyAvailable)
			{
				IService_Unity.instance.Buy(info);
				// This is logged after Buy is called; LastLevel is zero-padded to three digits, so
				// mission 7 becomes "007".
				IService_Unity.instance.CustomEvent(Event_Name.Campaign_Products_InitiatePurchase.ToString(), new Dictionary<string, object>()
				{
					{ "Name", info.name },
					{ "LastLevel", ModelHost_Missions.instance.lastMissionNum.ToString("D3") },
					{ "CashCoins", Model_Wallet.instance.CashCoins },
					{ "CashStars", Model_Wallet.instance.CashStars }
				});
			}
		}

		private void OnStartAnimation(int state)
		{
		}

		private void OnChangeInternetStatus(bool online)
		{
			// This is ignored while the panel is not active, so going offline elsewhere raises no
			// dialog from here.
			if (!online && view.activeCurrent) {
				ModelHost_Dialogs.instance.header = IServiceLocalization_Local.instance.Get("DialogBox_Header_InternetStatusFail");
				ModelHost_Dialogs.instance.message = IServiceLocalization_Local.instance.Get("DialogBox_Message_InternetStatusFail");
				ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
				ModelHost_Dialogs.instance.iconName = "Button_ShopWarning";
				ModelHost_Dialogs.instance.onButton = OnCallbackDialogInternetStatusFail;
				ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Map;
				// Every dialog field is set before Dispatch, and the panel hides right after.
				Signal_ShowDialog.instance.Dispatch(false, false, true);
				view.Hide();
			}
		}

		private void OnCallbackDialogInternetStatusFail(ModelHost_Dialogs.Buttons button)
		{
		}

		private void OnClickButtonClose()
		{
			// Close and the lock widget both return to the main layout; that switch reaches
			// OnSwitchLayout, which hides this panel unless the main layout is Campaign_Products.
			Command<Command_SwitchLayout>.instance.ShowMain();
		}

		private void OnClickLock(GameObject go)
		{
			Command<Command_SwitchLayout>.instance.ShowMain();
		}

		private void OnSwitchLayout(Layout_Name layout)
		{
			// Every switch to another layout hides the panel and logs a Hide event, even if the
			// panel was already hidden.
			if (layout == Layout_Name.Campaign_Products) {
				IService_Unity.instance.CustomEvent(Event_Name.Campaign_Products_Show.ToString(), new Dictionary<string, object>()
				{
					{ "LastLevel", ModelHost_Missions.instance.lastMissionNum.ToString("D3") },
					{ "CashCoins", Model_Wallet.instance.CashCoins },
					{ "CashStars", Model_Wallet.instance.CashStars }
				});
				view.Show();
			}
			else {
				IService_Unity.instance.CustomEvent(Event_Name.Campaign_Products_Hide.ToString(), new Dictionary<string, object>()
				{
					{ "LastLevel", ModelHost_Missions.instance.lastMissionNum.ToString("D3") },
					{ "CashCoins", Model_Wallet.instance.CashCoins },
					{ "CashStars", Model_Wallet.instance.CashStars }
				});
				view.Hide();
			}
		}

		private void Update()
		{
		}
	}
}
