/*
 * Lists the player's Facebook friends in a scrolling panel that is shown only while the active
 * layout is Common_FacebookFriends and hidden for any other layout. When the view reports that
 * animation state 1 has started, it requests the friend list; when state 0 ends, it frees and
 * destroys the rows. Depending on its current direction, a tween overlay is played when the list
 * comes back empty, when the player is not authenticated, when friends arrive, or when invite is
 * pressed. Close and the lock widget both call ShowMain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime
{
	public class MediatorPanel_FriendsFB : Mediator_Panel<ViewPanel_FriendsFB>
	{
		public MediatorPanel_FriendsFB() : base()
		{
		}

		protected override void OnPrep()
		{
			base.OnPrep();
			base.SetDelegate(view.buttonClose,         "OnClickButtonClose");
			base.SetDelegate(view.buttonRefresh,       "OnClickButtonRefresh");
			base.SetDelegate(view.buttonInviteToGame,  "OnClickInviteToGame");
			view .onStartAnimationClip += new Action<Int32>(OnStartAnimation);
			view .onEndAnimationClip   += new Action<Int32>(OnEndAnimation);
			Command<Command_SwitchLayout>.instance.onSwitchLayout += new Action<Layout_Name>(OnSwitchLayout);
			view.scrollViewDragEffect = UIScrollView.DragEffect.MomentumAndSpring;
			// Unity's object test is false for a missing or destroyed widget, so views without a
			// lock widget are allowed.
			if (view.widgetLock) UIEventListener.Get(view.widgetLock).onClick += OnClickLock;
		}

		protected override void OnFree()
		{
			base.OnFree();
			base.DelDelegate(view.buttonClose);
			base.DelDelegate(view.buttonRefresh);
			base.DelDelegate(view.buttonInviteToGame);
			// Removing a new Action works because delegates compare by target and method, not by
			// instance.
			view .onStartAnimationClip -= new Action<Int32>(OnStartAnimation);
			view .onEndAnimationClip   -= new Action<Int32>(OnEndAnimation);
			Command<Command_SwitchLayout>.instance.onSwitchLayout -= new Action<Layout_Name>(OnSwitchLayout);
			if (view.widgetLock) UIEventListener.Get(view.widgetLock).onClick -= OnClickLock;
		}

		private void OnBindItems(Dictionary<String, ModelItem_FacebookFriend> dictionary)
		{
			Dictionary<string, ModelItem_FacebookFriend>.ValueCollection collection = dictionary.Values;
			// Without both list and prefab no rows are built, but the overlay below still reacts
			// to the count.
			if (view.itemList && view.itemPrefab)
			{
				// Old rows are destroyed first, so a refresh replaces the list instead of adding
				// to it.
				ShadowTools.DestroyAllChildren(view.itemList);
				foreach (ModelItem_FacebookFriend model in collection)
				{
					Item_FacebookFriend widget = NGUITools.AddChild(view.itemList, view.itemPrefab).GetComponent<Item_FacebookFriend>();
					widget.Bind(model);
				}
				// NGUI's UIGrid lays out the newly added children on its next update.
				view.itemList.GetComponent<UIGrid>().repositionNow = true;
			}
			if (collection.Count>0)
			{
				if (view.tweenOverlay && view.tweenOverlay.direction==AnimationOrTween.Direction.Reverse)
					view.tweenOverlay.PlayReverse();
			}
			else
			{
				if (view.tweenOverlay && view.tweenOverlay.direction==AnimationOrTween.Direction.Forward)
					view.tweenOverlay.PlayForward();
			}
		}
		
		private void OnFreeItems()
		{
			if (view.itemList)
			{
				// Passing true also collects inactive rows, so hidden ones are freed before they
				// are destroyed.
				Item_FacebookFriend[] items = view.itemList.GetComponentsInChildren<Item_FacebookFriend>(true);
				foreach (Item_FacebookFriend item in items)
				{
					item.Free();
				}
				ShadowTools.DestroyAllChildren(view.itemList);
			}
		}

		/// <summary>
		/// A failed request changes nothing: the current rows and overlay stay as they were.
		/// </summary>
		private void OnFailItems()
		{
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
			if (IService_Facebook.instance.isAuthenticated)
			{
				// Results arrive through OnBindItems and errors through OnFailItems.
				IService_Facebook.instance.FriendsGetList(OnBindItems, OnFailItems);
			}
			else
			{
				if (view.tweenOverlay) Debug.LogWarning(view.tweenOverlay.direction.ToString());
				if (view.tweenOverlay && view.tweenOverlay.direction==AnimationOrTween.Direction.Forward)
				view.tweenOverlay.PlayForward();
			}
		}

		private void OnClickInviteToGame()
		{
			if (view.tweenOverlay) Debug.LogWarning(view.tweenOverlay.direction.ToString());
			if (view.tweenOverlay && view.tweenOverlay.direction==AnimationOrTween.Direction.Reverse)
			view.tweenOverlay.PlayReverse();
		}

		private void OnStartAnimation(Int32 state)
		{
			// Only state 1 starts a refresh; other states are ignored.
			if (state == 1)
			{
				OnClickButtonRefresh();
				return;
			}
		}

		private void OnEndAnimation(Int32 state)
		{
			if (state == 0)
			{
				OnFreeItems();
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
	}
}
