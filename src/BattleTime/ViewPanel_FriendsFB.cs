/*
 * Holds references for a friends list panel; its one setter passes a drag effect to the scroll
 * view and does nothing if none is assigned.
 */
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class ViewPanel_FriendsFB : View_Panel<ViewPanel_FriendsFB>
	{
		public GameObject itemPrefab;
		public GameObject itemList;
		public UIButton buttonInviteToGame;
		public UIButton buttonRefresh;
		public UIButton buttonClose;
		public UITweener tweenOverlay;
		public UIScrollView scrollView;

		//SETTERS:
		public UIScrollView.DragEffect scrollViewDragEffect { set { if (scrollView) scrollView.dragEffect = value; } }
	}
}
