/*
 * Lists the player's GameSparks friends. The list is built from IService_GameSparks.friendList
 * during prep, rebuilt each time the service reports a new list, and extended by one row for each
 * single friend it reports. The Facebook and invite buttons run a staged chain: sign in to
 * Facebook, link it to GameSparks, then invite friends. Update polls both services every frame to
 * keep the button label and enabled state current. From the start of animation state 1 until the
 * end of state 0, a coroutine switches between the list and an empty notice every half second. The
 * panel shows on Common_FacebookFriends and hides on any other layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime
{
	public class MediatorPanel_FriendsGS : Mediator_Panel<ViewPanel_FriendsGS>
	{
		/// <summary>
		/// Last seen value of "Facebook authenticated and GameSparks linked"; it starts false, so
		/// prep shows Label_Connect until Update sees the link.
		/// </summary>
		protected Boolean _isConnectFB;
		protected Boolean _isConnectGC;
		protected Boolean _isConnectGY;
		protected Boolean _isConnectKO;

		/// <summary>
		/// Handle to the running CheckItemCount loop, or null when none runs, so it can be stopped.
		/// </summary>
		private Coroutine _checkItemCount;

		public MediatorPanel_FriendsGS() : base()
		{
		}
		
		protected override void OnPrep()
		{
			base.OnPrep();

			NGUITools.SetActiveSelf(base.view.buttonFacebook.gameObject, true);
			base.view.labelFB.text = !_isConnectFB ?
			IServiceLocalization_Local.instance.Get("Label_Connect") :
			IServiceLocalization_Local.instance.Get("Label_InviteFriends");

			// Binding before subscribing shows the service's current list at once; later updates
			// arrive through the events below.
			OnBindItems();

			base.SetDelegate(base.view.buttonClose,         "OnClickButtonClose");
			base.SetDelegate(base.view.buttonRefresh,       "OnClickButtonRefresh");
			base.SetDelegate(base.view.buttonInvite,        "OnClickButtonFacebook");
			base.SetDelegate(base.view.buttonFacebook,      "OnClickButtonFacebook");
			base.view .onStartAnimationClip += new Action<Int32>(OnStartAnimation);
			base.view .onEndAnimationClip   += new Action<Int32>(OnEndAnimation);
			Command<Command_SwitchLayout>.instance.onSwitchLayout += OnSwitchLayout;
			IService_GameSparks.instance.onReceivedFriend     += OnReceivedFriend;
			IService_GameSparks.instance.onReceivedFriendList += OnBindItems;

			base.view.scrollViewDragEffect = UIScrollView.DragEffect.MomentumAndSpring;
			if (base.view.widgetLock) UIEventListener.Get(base.view.widgetLock).onClick += OnClickLock;
		}
		
		protected override void OnFree()
		{
			base.OnFree();
			base.DelDelegate(base.view.buttonClose);
			base.DelDelegate(base.view.buttonRefresh);
			base.DelDelegate(base.view.buttonInvite);
			base.DelDelegate(base.view.buttonFacebook);
			base.view .onStartAnimationClip -= new Action<Int32>(OnStartAnimation);
			base.view .onEndAnimationClip   -= new Action<Int32>(OnEndAnimation);
			Command<Command_SwitchLayout>.instance.onSwitchLayout -= OnSwitchLayout;
			IService_GameSparks.instance.onReceivedFriend     -= OnReceivedFriend;
			IService_GameSparks.instance.onReceivedFriendList -= OnBindItems;
			if (base.view.widgetLock) UIEventListener.Get(base.view.widgetLock).onClick -= OnClickLock;
			// Rows are freed here but left in the hierarchy; the next OnBindItems destroys them.
			OnFreeItems();
		}

		private void OnBindItems()
		{
			Dictionary<String, ModelItem_GameSparksFriend>.ValueCollection collection = IService_GameSparks.instance.friendList;
			if (view.itemList && view.itemPrefab)
			{
				// Existing rows are destroyed so the rebuilt list has no duplicates from earlier
				// rows or single-friend appends.
				ShadowTools.DestroyAllChildren(view.itemList);
				foreach (ModelItem_GameSparksFriend model in collection)
				{
					Item_GameSparksFriend widget = NGUITools.AddChild(view.itemList, view.itemPrefab).GetComponent<Item_GameSparksFriend>();
					widget.Bind(model);
				}
				view.itemList.GetComponent<UIGrid>().repositionNow = true;
			}
		}
		
		private void OnFreeItems()
		{
			if (view.itemList)
			{
				Item_GameSparksFriend[] items = view.itemList.GetComponentsInChildren<Item_GameSparksFriend>(true);
				foreach (Item_GameSparksFriend item in items)
				{
					item.Free();
				}
			}
		}
		
		private void OnReceivedFriend(ModelItem_GameSparksFriend model)
		{
			// Adds one row without clearing the others, then asks the view to reposition so the
			// row takes its slot.
			Item_GameSparksFriend widget = NGUITools.AddChild(view.itemList, view.itemPrefab).GetComponent<Item_GameSparksFriend>();
			widget.Bind(model);
			view.itemListRepositionNow = true;
		}
		
		private void OnClickLock(GameObject go)
		{
			Command<Command_SwitchLayout>.instance.ShowMain();
		}

		private void OnClickButtonClose()
		{
			Command<Command_SwitchLayout>.instance.ShowMain();
		}

		private void OnClickButtonRefresh()
		{
			// This only sends the request; the list is rebuilt when onReceivedFriendList calls
			// OnBindItems.
			IService_GameSparks.instance.FriendsGetList ();
		}
		
		private void OnClickButtonFacebook()
		{
			// Each stage returns, so one click advances at most one stage. For example, if
			// Facebook is initialized but not signed in, only Authenticate runs; after sign-in
			// without a link, the next click calls ConnectFacebook(false); once linked, clicks
			// call FriendsInvite.
			if (IService_Facebook.instance.isInitialized && !IService_Facebook.instance.isAuthenticated)
			{
				IService_Facebook.instance.Authenticate();
				return;
			}
			if (IService_Facebook.instance.isAuthenticated && !IService_GameSparks.instance.isConnectedFB)
			{
				IService_GameSparks.instance.ConnectFacebook(false);
				return;
			}
			if (IService_GameSparks.instance.isConnectedFB)
			{
				IService_Facebook.instance.FriendsInvite();
				return;
			}
		}
		
		private void OnClickButtonGameCenter()
		{
		}
		
		private void OnClickButtonGooglePlayGames()
		{
		}

		private void OnStartAnimation(Int32 state)
		{
			if (state == 1)
			{
				// Stopping any earlier loop first means repeated state 1 events never leave two
				// loops running.
				if (_checkItemCount != null) StopCoroutine(_checkItemCount);
				_checkItemCount = StartCoroutine(CheckItemCount());
				return;
			}
		}

		private void OnEndAnimation(Int32 state)
		{
			if (state == 0)
			{
				if (_checkItemCount != null) StopCoroutine(_checkItemCount);
				_checkItemCount = null;
				return;
			}
		}

		private void OnSwitchLayout(Layout_Name layout)
		{
			if (layout == Layout_Name.Common_FacebookFriends)
			{
				view.Show();
			}
			else
			{
				view.Hide();
			}
		}

		private void Update()
		{
			// Writes the label only on a transition. When GameSparks reports the Facebook link,
			// false becomes true and the label switches to Label_InviteFriends.
			if (_isConnectFB != (IService_Facebook.instance.isAuthenticated && IService_GameSparks.instance.isConnectedFB))
			{
				_isConnectFB  = IService_Facebook.instance.isAuthenticated && IService_GameSparks.instance.isConnectedFB;
				view.labelFB.text = !_isConnectFB ?
				IServiceLocalization_Local.instance.Get("Label_Connect") :
				IServiceLocalization_Local.instance.Get("Label_InviteFriends");
			}
			// Only the Facebook button's state is compared; the invite button always follows it.
			if (view.buttonFacebook.isEnabled!=IService_Facebook.instance.isInitialized)
			{
				view.buttonFacebook.isEnabled = IService_Facebook.instance.isInitialized;
				view.buttonInvite  .isEnabled = IService_Facebook.instance.isInitialized;
			}
		}
		
		private IEnumerator CheckItemCount()
		{
			while(true)
			{
				// Polls the count instead of reacting to events, so the display can lag by up to
				// half a second. With 0 friends the notice shows; with 3 the scroll view shows.
				// Each flag is written only when it differs.
				Boolean exists = IService_GameSparks.instance.friendListCount > 0;
				if (view.scrollViewSelfActive != exists)
				{   view.scrollViewSelfActive  = exists; }
				if (view.scrollNoticeActive == exists)
				{   view.scrollNoticeActive = !exists; }
				yield return new WaitForSeconds (0.5f);
			}
		}
	}
}
