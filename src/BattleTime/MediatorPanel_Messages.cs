/*
 * Runs the messages panel: it lists the message models held by the GameSparks service, adds a row
 * for each new message that service reports, and passes dismiss and clear clicks back to it. The
 * full list is rebuilt in OnPrep and whenever the service raises onReceivedMessageList, while
 * onReceivedMessage appends one row. Each row's dismiss event is hooked when the row is created
 * and unhooked in OnFreeItems, which OnFree calls last. A half-second poll started at
 * start-animation state 1 switches between the list and the empty notice, and Update keeps the
 * Facebook button label and enabled state in step with the connection.
 */
using LorvoTix.Shadow;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorvoTix.BattleTime {
	public class MediatorPanel_Messages : Mediator_Panel<ViewPanel_Messages> {


		protected bool _isConnectFB = false;
		protected bool _isConnectGC = false;
		protected bool _isConnectGY = false;
		protected bool _isConnectKO = false;

		/// <summary>
		/// Handle of the running CheckItemCount loop; replaced on each start at state 1 and cleared
		/// at end state 0.
		/// </summary>
		private Coroutine _checkItemCount;

		public MediatorPanel_Messages() {
		}


		protected override void OnPrep() {
			base.OnPrep();

			NGUITools.SetActiveSelf(view.buttonFacebook.gameObject, true);

			view.labelFB.text = _isConnectFB ? IServiceLocalization_Local.instance.Get("Label_InviteFriends") : IServiceLocalization_Local.instance.Get("Label_Connect");

			// Built before the service events are hooked, so the rows start from the list as it
			// stands at prep time.
			OnBindItems();

			SetDelegate(view.buttonClose, "OnClickButtonClose");
			SetDelegate(view.buttonRefresh, "OnClickButtonRefresh");
			SetDelegate(view.buttonClear, "OnClickButtonClear");
			SetDelegate(view.buttonFacebook, "OnClickButtonFacebook");

			view.onStartAnimationClip += OnStartAnimation;
			view.onEndAnimationClip += OnEndAnimation;

			Command<Command_SwitchLayout>.instance.onSwitchLayout += OnSwitchLayout;

			IService_GameSparks.instance.onReceivedMessage += OnReceivedMessage;
			IService_GameSparks.instance.onReceivedMessageList += OnBindItems;

			view.scrollViewDragEffect = UIScrollView.DragEffect.MomentumAndSpring;
			if (view.widgetLock) {
				UIEventListener.Get(view.widgetLock).onClick += OnClickLock;
			}


			view.itemListCustomSort = ShadowTools.SortByNameInverse;
		}

		protected override void OnFree() {
			base.OnFree();

			DelDelegate(view.buttonClose);
			DelDelegate(view.buttonRefresh);
			DelDelegate(view.buttonClear);
			DelDelegate(view.buttonFacebook);

			view.onStartAnimationClip -= OnStartAnimation;
			view.onEndAnimationClip -= OnEndAnimation;

			Command<Command_SwitchLayout>.instance.onSwitchLayout -= OnSwitchLayout;

			IService_GameSparks.instance.onReceivedMessage -= OnReceivedMessage;
			IService_GameSparks.instance.onReceivedMessageList -= OnBindItems;

			if (view.widgetLock) {
				if (UIEventListener.Get(view.widgetLock).onClick != null) UIEventListener.Get(view.widgetLock).onClick -= OnClickLock;
			}

			OnFreeItems();
		}

		private void OnBindItems() {
			var models = IService_GameSparks.instance.messageList;
			if (view.itemList && view.itemPrefab) {

				// Old rows are destroyed before rebinding so each model appears once.
				ShadowTools.DestroyAllChildren(view.itemList);

				foreach(var model in models) { 
					var item = NGUITools.AddChild(view.itemList, view.itemPrefab).GetComponent<Item_Message>();
					item.Bind(model);
					item.onClickButtonDismiss += OnClickButtonDismiss;
				}

				view.itemListRepositionNow = true;
			}
		}

		private void OnFreeItems() {
			if (view.itemList) {
				var items = view.itemList.GetComponentsInChildren<Item_Message>(true);
				foreach (var item in items) {
					item.onClickButtonDismiss -= OnClickButtonDismiss;
					item.Free();
				}
			}
		}


		private void OnReceivedMessage(ModelItem_Message model) {
			// Appends a single row without clearing the list, then asks for a reposition so it is
			// laid out with the others.
			var item = NGUITools.AddChild(view.itemList, view.itemPrefab).GetComponent<Item_Message>();
			item.Bind(model);
			item.onClickButtonDismiss += OnClickButtonDismiss;

			view.itemListRepositionNow = true;
		}

		private void OnClickButtonDismiss(ModelItem_Message message) {
			// Only the service is called; this handler does not touch the row itself.
			IService_GameSparks.instance.MessagesDismissAndRemove(message);
		}

		private void OnClickLock(GameObject go) {
			Command<Command_SwitchLayout>.instance.ShowMain();
		}

		private void OnClickButtonClose() {
			Command<Command_SwitchLayout>.instance.ShowMain();
		}

		private void OnClickButtonClear() {
			var models = IService_GameSparks.instance.messageList;
			if (view.itemList) {
				// All rows are destroyed at once, then each model in the service's list goes
				// through the same dismiss call a single row uses.
				ShadowTools.DestroyAllChildren(view.itemList);

				foreach (var model in models) {
					IService_GameSparks.instance.MessagesDismissAndRemove(model);
				}
			}
		}

		private void OnClickButtonRefresh() {
			// Only asks the service for the list; rows change here only if the service then raises
			// onReceivedMessageList, which OnPrep hooked to OnBindItems.
			IService_GameSparks.instance.MessagesGetList();
		}

		private void OnClickButtonFacebook() {
			// Same stepwise flow as elsewhere: authenticate, then link to GameSparks, then invite
			// friends, with one step per click.
			if (IService_Facebook.instance.isInitialized && !IService_Facebook.instance.isAuthenticated) {
				IService_Facebook.instance.Authenticate();
				return;
			}

			if (IService_Facebook.instance.isAuthenticated && !IService_GameSparks.instance.isConnectedFB) {
				IService_GameSparks.instance.ConnectFacebook(false);
				return;
			}

			if (IService_GameSparks.instance.isConnectedFB) {
				IService_Facebook.instance.FriendsInvite();
				return;
			}
		}

		private void OnClickButtonGameCenter() {

		}

		private void OnClickButtonGooglePlayGames() {
		}

		private void OnStartAnimation(int state) {
			if (state == 1) {
				if (_checkItemCount != null) StopCoroutine(_checkItemCount);
				_checkItemCount = StartCoroutine(CheckItemCount());
			}
		}

		private void OnEndAnimation(int state) {
			if (state == 0) {
				if (_checkItemCount != null) {
					StopCoroutine(_checkItemCount);
					_checkItemCount = null;
				}
			}
		}

		private void OnSwitchLayout(Layout_Name layout) {
			if (layout == Layout_Name.Common_Messages) {
				view.Show();
			} else {
				view.Hide();
			}
		}

		private void Update() {
			// Label text is reassigned only when the combined connection flag changes, not every
			// frame.
			if (_isConnectFB != (IService_Facebook.instance.isAuthenticated && IService_GameSparks.instance.isConnectedFB)) {
				_isConnectFB = IService_Facebook.instance.isAuthenticated && IService_GameSparks.instance.isConnectedFB;
				view.labelFB.text = _isConnectFB ? IServiceLocalization_Local.instance.Get("Label_InviteFriends") : IServiceLocalization_Local.instance.Get("Label_Connect");
			}
			if (view.buttonFacebook.isEnabled != IService_Facebook.instance.isInitialized) {
				view.buttonFacebook.isEnabled = IService_Facebook.instance.isInitialized;
			}
		}


		private IEnumerator CheckItemCount() {
			while (true) {
				// Reads the count from the service rather than from the rows, so the notice
				// follows the service's list even before the rows are rebuilt.
				bool exists = IService_GameSparks.instance.messageListCount > 0;

				if (view.scrollViewSelfActive != exists) {
					view.scrollViewSelfActive = exists;
				}

				if (view.scrollNoticeActive == exists) {
					view.scrollNoticeActive = !exists;
				}

				yield return new WaitForSeconds(0.5f);
			}
		}

	}
}
