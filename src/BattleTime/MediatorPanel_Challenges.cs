/*
 * Drives the challenges panel. On prep it wires the buttons, animation events, layout switching
 * and GameSparks challenge events, then fills the item list from the GameSparks challenge list; on
 * free it unhooks the same handlers and releases the items. Items are rebuilt in full whenever a
 * whole list arrives and appended one at a time for each received challenge. Clicking an item's
 * action with a partition sets the current mission and loads the gameplay scene. Update polls
 * Facebook and GameSparks state to switch the Facebook button between connect and invite, and
 * while the panel opens, a coroutine toggles between the scroll view and an empty-list notice
 * every half second.
 */
using System.Collections;
using UnityEngine;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime
{
	public class MediatorPanel_Challenges : Mediator_Panel<ViewPanel_Challenges>
	{
		/// <summary>
		/// Cached Facebook-linked state; Update compares it with the live state so the label is
		/// rewritten only when the state changes.
		/// </summary>
		protected bool _isConnectFB;
		protected bool _isConnectGC;
		protected bool _isConnectGY;
		protected bool _isConnectKO;

		/// <summary>
		/// Handle of the CheckItemCount loop, kept so a restart or a close can stop it.
		/// </summary>
		Coroutine _checkItemCount;

		public MediatorPanel_Challenges() : base() { }

		protected override void OnPrep()
		{
			base.OnPrep();

			NGUITools.SetActiveSelf(view.buttonFacebook.gameObject, true);
			// Update rewrites this label on the first frame the live linked state differs from the
			// cached one.
			view.labelFB.text = !_isConnectFB ? IServiceLocalization_Local.instance.Get("Label_Connect") : IServiceLocalization_Local.instance.Get("Label_InviteFriends");

			OnBindItems();

			SetDelegate(view.buttonClose        , "OnClickButtonClose"        );
			SetDelegate(view.buttonRefresh      , "OnClickButtonRefresh"      );

			SetDelegate(view.buttonFacebook     , "OnClickButtonFacebook"     );

			view.onStartAnimationClip += OnStartAnimation;
			view.onEndAnimationClip   += OnEndAnimation;

			Command<Command_SwitchLayout>.instance.onSwitchLayout += OnSwitchLayout;

			IService_GameSparks.instance.onReceivedChallenge     += OnReceivedChallenge    ;
			// A full list event reuses OnBindItems, which clears and rebuilds every item.
			IService_GameSparks.instance.onReceivedChallengeList += OnBindItems            ;

			view.scrollViewDragEffect = UIScrollView.DragEffect.MomentumAndSpring;

			if(view.widgetLock)
			{
				UIEventListener.Get(view.widgetLock).onClick += OnClickLock;
			}

			view.itemListCustomSort = ShadowTools.SortByNameInverse;
		}

		protected override void OnFree()
		{
			base.OnFree();

			DelDelegate(view.buttonClose        );
			DelDelegate(view.buttonRefresh      );

			DelDelegate(view.buttonFacebook     );

			view.onStartAnimationClip -= OnStartAnimation;
			view.onEndAnimationClip   -= OnEndAnimation;

			Command<Command_SwitchLayout>.instance.onSwitchLayout -= OnSwitchLayout;

			IService_GameSparks.instance.onReceivedChallenge     -= OnReceivedChallenge    ;
			IService_GameSparks.instance.onReceivedChallengeList -= OnBindItems            ;

			if(view.widgetLock)
			{
				UIEventListener.Get(view.widgetLock).onClick -= OnClickLock;
			}

			OnFreeItems();
		}

		// Events

		void OnBindItems()
		{
			var models = IService_GameSparks.instance.challengeList;

			if(view.itemList != null && view.itemPrefab != null)
			{
				// Old children are destroyed first, so repeated list events do not duplicate
				// items; if itemList or itemPrefab is missing, nothing is built.
				ShadowTools.DestroyAllChildren(view.itemList);

				foreach(var model in models)
				{
					var item = NGUITools.AddChild(view.itemList, view.itemPrefab).GetComponent<Item_Challenge>();

					item.Bind(model);
					// Each item's handler added here is removed again in OnFreeItems.
					item.onClickButtonAction += OnClickButtonAction;
				}

				view.itemListRepositionNow = true;
			}
		}

		void OnReceivedChallenge(ModelItem_Challenge model)
		{
			// Appends a single item without touching the existing ones.
			var item = NGUITools.AddChild(view.itemList, view.itemPrefab).GetComponent<Item_Challenge>();
			item.Bind(model);
			item.onClickButtonAction += OnClickButtonAction;
			view.itemListRepositionNow = true;
		}

		void OnFreeItems()
		{
			if(view.itemList != null)
			{
				// Passing true includes inactive children, so hidden items are unhooked and freed
				// too.
				var items = view.itemList.GetComponentsInChildren<Item_Challenge>(true);

				foreach(var item in items)
				{
					item.onClickButtonAction -= OnClickButtonAction;
					item.Free();
				}
			}
		}

		void OnClickButtonAction(ModelItem_Challenge model)
		{
			// The partition holds the mission number as text: "5" sets currMissionNum to 5, while
			// a null or empty value does nothing. A non-numeric value makes int.Parse throw.
			if(!string.IsNullOrEmpty(model.partition))
			{
				ModelHost_Missions.instance.currMissionNum = int.Parse(model.partition);

				UnityEngine.SceneManagement.SceneManager.LoadScene("Gameplay");
			}
		}

		void OnClickLock(GameObject go)
		{
			Command_SwitchLayout.instance.ShowMain();
		}

		void OnClickButtonClose()
		{
			Command_SwitchLayout.instance.ShowMain();
		}

		void OnClickButtonRefresh()
		{
			IService_GameSparks.instance.ChallengesGetList();
		}

		void OnClickButtonFacebook()
		{
			// The button steps through three stages: authenticate Facebook, link it in GameSparks,
			// then invite friends. Each click performs only the first stage that applies.
			if(IService_Facebook.instance.isInitialized && !IService_Facebook.instance.isAuthenticated)
			{
				IService_Facebook.instance.Authenticate();
			}else
			if(IService_Facebook.instance.isAuthenticated && !IService_GameSparks.instance.isConnectedFB)
			{
				IService_GameSparks.instance.ConnectFacebook(switchIfPossible:false);
			}else
			if(IService_GameSparks.instance.isConnectedFB)
			{
				IService_Facebook.instance.FriendsInvite();
			}
		}

		void OnClickButtonGameCenter()
		{
		
		}

		void OnClickButtonGooglePlayGames()
		{
			
		}
		
		void OnStartAnimation(int state)
		{
			// State 1 at animation start restarts the count check, stopping any running loop first
			// so that only one loop runs.
			switch(state)
			{
				case 1:
					if(_checkItemCount != null) StopCoroutine(_checkItemCount);
					_checkItemCount = StartCoroutine(CheckItemCount());
					break;
			}
		}

		void OnEndAnimation(int state)
		{
			switch(state)
			{
				// State 0 at animation end stops the loop and clears the handle.
				case 0:
					if(_checkItemCount != null) StopCoroutine(_checkItemCount);
					_checkItemCount = null;
					break;
			}
		}

		void OnSwitchLayout(Layout_Name layout)
		{
			if(layout == Layout_Name.Common_Challenges) view.Show();
			else                                        view.Hide();
		}

		void Update()
		{
			if(_isConnectFB != (IService_Facebook.instance.isAuthenticated && IService_GameSparks.instance.isConnectedFB))
			{
				_isConnectFB = (IService_Facebook.instance.isAuthenticated && IService_GameSparks.instance.isConnectedFB);
				view.labelFB.text = !_isConnectFB ? IServiceLocalization_Local.instance.Get("Label_Connect") : IServiceLocalization_Local.instance.Get("Label_InviteFriends");
			}

			// Keeps the button enabled only while Facebook is initialized, writing the value only
			// when it differs.
			if(view.buttonFacebook.isEnabled != IService_Facebook.instance.isInitialized)
			{
				view.buttonFacebook.isEnabled = IService_Facebook.instance.isInitialized;
			}
		}

		IEnumerator CheckItemCount()
		{
			while(true)
			{
				// With a count of 0, the scroll view is hidden and the notice shown. Each property
				// is written only when it differs, and the check repeats every 0.5 seconds.
				bool exists = IService_GameSparks.instance.challengeListCount > 0;

				if(view.scrollViewSelfActive != exists) view.scrollViewSelfActive = exists;
				if(view.scrollNoticeActive == exists) view.scrollNoticeActive = !exists;

				yield return new WaitForSeconds(0.5f);
			}
		}
	}
}
