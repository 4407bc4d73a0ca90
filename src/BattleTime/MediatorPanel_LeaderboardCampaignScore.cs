/*
 * Shows the campaign score leaderboard around the player on the Common_LeaderboardCampaignRank
 * layout and hides it on any other. When animation state 1 starts, UpdateInfo sets the header and
 * requests the Player_CampaignScore entries around the player, and rows are rebuilt from the
 * result. When state 0 ends, the rows are freed and destroyed and the count is reset.
 * _leadersCount, written by the result and failure handlers, drives a half-second coroutine that
 * switches between the list and an empty notice. The Facebook button uses the same staged sign-in,
 * link and invite chain, and its label is updated per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime
{
	public class MediatorPanel_LeaderboardCampaignScore : Mediator_Panel<ViewPanel_LeaderboardCampaignScore>
	{
		protected Boolean _isConnectFB;
		protected Boolean _isConnectGC;
		protected Boolean _isConnectGY;
		protected Boolean _isConnectKO;

		/// <summary>
		/// Number of rows from the last successful response, 0 after a failure or close;
		/// CheckItemCount reads it.
		/// </summary>
		private Int32 _leadersCount;

		private Coroutine _checkItemCount;

		public MediatorPanel_LeaderboardCampaignScore() : base()
		{
		}

		protected override void OnPrep()
		{
			base.OnPrep();

			NGUITools.SetActiveSelf(base.view.buttonFacebook.gameObject, true);
			base.view.labelFB.text = !_isConnectFB ?
			IServiceLocalization_Local.instance.Get("Label_Connect") :
			IServiceLocalization_Local.instance.Get("Label_InviteFriends");

			base.SetDelegate(base.view.buttonClose,         "OnClickButtonClose");
			base.SetDelegate(base.view.buttonRefresh,       "OnClickButtonRefresh");
			base.SetDelegate(base.view.buttonFacebook,      "OnClickButtonFacebook");
			base.view .onStartAnimationClip += new Action<Int32>(OnStartAnimation);
			base.view .onEndAnimationClip   += new Action<Int32>(OnEndAnimation);
			Command<Command_SwitchLayout>.instance.onSwitchLayout += OnSwitchLayout;

			base.view.scrollViewDragEffect = UIScrollView.DragEffect.MomentumAndSpring;
			if (base.view.widgetLock) UIEventListener.Get(base.view.widgetLock).onClick += OnClickLock;
		}

		protected override void OnFree()
		{
			base.OnFree();
			base.DelDelegate(base.view.buttonClose);
			base.DelDelegate(base.view.buttonRefresh);
			base.DelDelegate(base.view.buttonFacebook);
			base.view .onStartAnimationClip -= new Action<Int32>(OnStartAnimation);
			base.view .onEndAnimationClip   -= new Action<Int32>(OnEndAnimation);
			Command<Command_SwitchLayout>.instance.onSwitchLayout -= OnSwitchLayout;
			if (base.view.widgetLock) UIEventListener.Get(base.view.widgetLock).onClick -= OnClickLock;
		}

		private void OnSuccessedItems(List<ModelItem_Leader> leaders)
		{
			if (view.itemList && view.itemPrefab)
			{
				ShadowTools.DestroyAllChildren(view.itemList);
				// The count is stored only when rows are built, so a view without itemList or
				// itemPrefab leaves CheckItemCount with the previous value.
				_leadersCount = leaders.Count;
				for (Int32 index = 0; index < leaders.Count; index++)
				{
					Item_LeaderDetail widget = NGUITools.AddChild(view.itemList, view.itemPrefab).GetComponent<Item_LeaderDetail>();
					widget.Bind(leaders[index]);
				}
				view.itemList.GetComponent<UIGrid>().repositionNow = true;
			}
		}
		
		/// <summary>
		/// Used both as the request failure callback and on close; it frees and destroys rows and
		/// sets _leadersCount to 0.
		/// </summary>
		private void OnFailedItems()
		{
			// Resetting first makes CheckItemCount show the notice even when the view has no item
			// list.
			_leadersCount = 0;
			if (view.itemList)
			{
				Item_LeaderDetail[] items = view.itemList.GetComponentsInChildren<Item_LeaderDetail>(true);
				foreach (Item_LeaderDetail item in items)
				{
					item.Free();
				}
				ShadowTools.DestroyAllChildren(view.itemList);
			}
		}
		
		private void OnClickLock(GameObject go)
		{
			Command<Command_SwitchLayout>.instance.ShowMain();
		}

		private void OnClickButtonClose()
		{
			Command<Command_SwitchLayout>.instance.ShowMain();
		}

		private void OnGetFacebookFriends(Dictionary<String, ModelItem_FacebookFriend> collection)
		{
			IService_GameSparks.instance.FriendsSyncByFacebookIDs(collection, null, null);
		}
		
		private void OnClickButtonRefresh()
		{
			UpdateInfo();
		}
		
		private void OnClickButtonFacebook()
		{
			// Each stage returns, so one click advances at most one stage: Authenticate, then
			// ConnectFacebook(false) once signed in, then FriendsInvite once linked.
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
				// UpdateInfo runs before the loop starts. A started coroutine runs up to its first
				// yield at once, so its first check still sees the count reset at the last close,
				// and the notice shows until the response arrives.
				UpdateInfo();
				if (_checkItemCount != null) StopCoroutine(_checkItemCount);
				_checkItemCount = StartCoroutine(CheckItemCount());
				return;
			}
		}

		private void OnEndAnimation(Int32 state)
		{
			if (state == 0)
			{
				// Clearing at close means the next open starts from an empty list rather than
				// stale rows.
				OnFailedItems();
				if (_checkItemCount != null) StopCoroutine(_checkItemCount);
				_checkItemCount = null;
				return;
			}
		}

		private void OnSwitchLayout(Layout_Name layout)
		{
			if (layout == Layout_Name.Common_LeaderboardCampaignRank)
			{
				view.Show();
			}
			else
			{
				view.Hide();
			}
		}

		private void UpdateInfo()
		{
			ModelItem_Mission mission = ModelHost_Missions.instance.currentMission;
			// When there is no current mission nothing is requested and the rows stay as they are;
			// the mission object is not otherwise read.
			if (mission != null)
			{
				base.view.headerText = ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Label_LeaderboardCampaignScore"));
				// Success rebuilds the rows through OnSuccessedItems; failure clears them through
				// OnFailedItems.
				IService_GameSparks.instance.LeaderboardsAroundMe("Player_CampaignScore", String.Empty, OnSuccessedItems, OnFailedItems);
			}
		}

		private void Update()
		{
			if (_isConnectFB != (IService_Facebook.instance.isAuthenticated && IService_GameSparks.instance.isConnectedFB))
			{
				_isConnectFB  = IService_Facebook.instance.isAuthenticated && IService_GameSparks.instance.isConnectedFB;
				view.labelFB.text = !_isConnectFB ?
				IServiceLocalization_Local.instance.Get("Label_Connect") :
				IServiceLocalization_Local.instance.Get("Label_InviteFriends");
			}
			// Only the Facebook button is toggled here, and only when its state differs from the
			// service's initialized flag.
			if (view.buttonFacebook.isEnabled!=IService_Facebook.instance.isInitialized)
				view.buttonFacebook.isEnabled = IService_Facebook.instance.isInitialized;
		}
		
		private IEnumerator CheckItemCount()
		{
			while(true)
			{
				// Every half second the list shows when at least one leader was received; with 0
				// the notice shows instead.
				Boolean exists = _leadersCount > 0;
				if (view.scrollViewSelfActive != exists)
				{   view.scrollViewSelfActive  = exists; }
				if (view.scrollNoticeActive == exists)
				{   view.scrollNoticeActive = !exists; }
				yield return new WaitForSeconds (0.5f);
			}
		}
	}
}
