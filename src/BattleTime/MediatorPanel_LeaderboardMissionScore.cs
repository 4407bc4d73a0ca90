/*
 * Drives the leaderboard panel for the current mission's score. The panel is shown or hidden on
 * layout switches. When the view's start-animation callback reports state 1, it requests the
 * ranking around the player and starts a half-second poll. Replies arrive through OnSuccessedItems
 * or OnFailedItems, which rebuild or clear the item grid and set _leadersCount, and the poll reads
 * that count to choose between the scroll list and the empty notice. Update checks the Facebook
 * and GameSparks connection every frame to relabel and enable the Facebook button, and OnFree
 * removes each subscription made in OnPrep.
 */
using LorvoTix.Shadow;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorvoTix.BattleTime {
	public class MediatorPanel_LeaderboardMissionScore : Mediator_Panel<ViewPanel_LeaderboardMissionScore> {


		protected bool _isConnectFB = false;
		protected bool _isConnectGC = false;
		protected bool _isConnectGY = false;
		protected bool _isConnectKO = false;

		/// <summary>
		/// Row count from the last leaderboard reply: set on success, zeroed on failure and at end
		/// state 0, and read by CheckItemCount.
		/// </summary>
		private int _leadersCount;

		/// <summary>
		/// Handle of the running CheckItemCount loop so a new start can stop the previous one; null
		/// when none runs.
		/// </summary>
		private Coroutine _checkItemCount;

		public MediatorPanel_LeaderboardMissionScore() {
		}


		protected override void OnPrep() {
			base.OnPrep();

			NGUITools.SetActiveSelf(view.buttonFacebook.gameObject, true);

			// The cached flag is false on a first prep, so the label reads Connect until Update
			// sees both services connected.
			view.labelFB.text = _isConnectFB ? IServiceLocalization_Local.instance.Get("Label_InviteFriends") : IServiceLocalization_Local.instance.Get("Label_Connect");

			SetDelegate(view.buttonClose, "OnClickButtonClose");
			SetDelegate(view.buttonRefresh, "OnClickButtonRefresh");
			SetDelegate(view.buttonFacebook, "OnClickButtonFacebook");

			view.onStartAnimationClip += OnStartAnimation;
			view.onEndAnimationClip += OnEndAnimation;

			Command<Command_SwitchLayout>.instance.onSwitchLayout += OnSwitchLayout;

			view.scrollViewDragEffect = UIScrollView.DragEffect.MomentumAndSpring;

			if (view.widgetLock) {
				UIEventListener.Get(view.widgetLock).onClick += OnClickLock;
			}
			
		}

		protected override void OnFree() {
			base.OnFree();

			DelDelegate(view.buttonClose);
			DelDelegate(view.buttonRefresh);
			DelDelegate(view.buttonFacebook);

            view.onStartAnimationClip -= OnStartAnimation;
			view.onEndAnimationClip -= OnEndAnimation;

			Command<Command_SwitchLayout>.instance.onSwitchLayout -= OnSwitchLayout;

			if (view.widgetLock) {
				UIEventListener.Get(view.widgetLock).onClick -= OnClickLock;
			}
		}

		private void OnSuccessedItems(List<ModelItem_Leader> leaders) {
			// If the list or prefab is missing, nothing is rebuilt and _leadersCount keeps its
			// earlier value.
			if (view.itemList && view.itemPrefab) {
				ShadowTools.DestroyAllChildren(view.itemList);

				_leadersCount = leaders.Count;
				for (int i = 0; i < leaders.Count; i++) {
					var model = leaders[i];
					var item = NGUITools.AddChild(view.itemList, view.itemPrefab).GetComponent<Item_LeaderDetail>();
					item.Bind(model);
				}

				// Rows were just added, so the grid is told to lay them out again.
				view.itemList.GetComponent<UIGrid>().repositionNow = true;
			}
		}

		private void OnFailedItems() {
			_leadersCount = 0;
			if (view.itemList) {
				// The true argument includes inactive children, so hidden rows are freed too
				// before everything is destroyed.
				var items = view.itemList.GetComponentsInChildren<Item_LeaderDetail>(true);
				foreach (var item in items) {
					item.Free();
				}
				ShadowTools.DestroyAllChildren(view.itemList);
			}
		}



		private void OnClickLock(GameObject go) {
			Command<Command_SwitchLayout>.instance.ShowMain();
		}

		private void OnClickButtonClose() {
			Command<Command_SwitchLayout>.instance.ShowMain();
		}

		private void OnClickButtonRefresh() {
			UpdateInfo();
		}

		private void OnClickButtonFacebook() {
			// Steps depend on service state: authenticate with Facebook first, then link the
			// account to GameSparks, and only once linked open the friend invite; each click
			// performs at most one step.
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
				UpdateInfo();
				// Stopping any earlier loop keeps a single poller running if the start animation
				// fires more than once.
				if (_checkItemCount != null) StopCoroutine(_checkItemCount);
				_checkItemCount = StartCoroutine(CheckItemCount());
			}
		}

		private void OnEndAnimation(int state) {
			if (state == 0) {
				// Clears the rows and zeroes the count, so the next poll starts from an empty
				// list.
				OnFailedItems();
				if (_checkItemCount != null) {
					StopCoroutine(_checkItemCount);
					_checkItemCount = null;
				}
			}
		}

		private void OnSwitchLayout(Layout_Name layout) {
			if (layout == Layout_Name.Common_LeaderboardMissionRank) {
				view.Show();
			} else {
				view.Hide();
			}
		}

		private void UpdateInfo() {
			var mission = ModelHost_Missions.instance.currentMission;
			// With no current mission nothing is requested, and the list keeps its last content.
			if (mission != null) {
				view.headerText = ShadowTools.TryFormat(
					IServiceLocalization_Local.instance.Get("Label_LeaderboardMissionScore"),
					mission.num
				);

				// The same mission number that fills the header is passed as text alongside the
				// Player_MissionScore key, with the two callbacks that fill or clear the grid.
				IService_GameSparks.instance.LeaderboardsAroundMe(
					"Player_MissionScore",
					mission.num.ToString(),
					OnSuccessedItems,
					OnFailedItems
				);
			}
		}

		private void Update() {
			// Compared against the live state each frame; the label is only rewritten when the
			// combined Facebook-plus-GameSparks flag changes.
			if (_isConnectFB != (IService_Facebook.instance.isAuthenticated && IService_GameSparks.instance.isConnectedFB)) {
				_isConnectFB = IService_Facebook.instance.isAuthenticated && IService_GameSparks.instance.isConnectedFB;
				view.labelFB.text = _isConnectFB ? IServiceLocalization_Local.instance.Get("Label_InviteFriends") : IServiceLocalization_Local.instance.Get("Label_Connect");
			}
			if (view.buttonFacebook.isEnabled != IService_Facebook.instance.isInitialized) {
				view.buttonFacebook.isEnabled = IService_Facebook.instance.isInitialized;
			}
		}

		/// <summary>
		/// Runs until stopped. Every 0.5 s it shows the scroll view when at least one row exists
		/// and the notice otherwise, writing each property only when it differs; a reply of 0 rows
		/// hides the list and shows the notice.
		/// </summary>
		private IEnumerator CheckItemCount() {
			while (true) {
				bool exists = _leadersCount > 0;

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
