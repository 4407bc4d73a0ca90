/*
 * Holds references for a second friends list panel and wraps switching between its scroll view and
 * notice widget and re-laying out its item grid.
 */
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class ViewPanel_FriendsGS : View_Panel<ViewPanel_FriendsGS>
	{
		public GameObject itemPrefab;
		public GameObject itemList;
		public UIButton buttonClose;
		public UIButton buttonRefresh;
		public UIButton buttonInvite;
		public UILabel labelFB;
		public UIButton buttonFacebook;
		public UIWidget widgetScrollView;
		public UIWidget widgetNotice;
		public UIScrollView scrollView;

		//SETTERS:
		public bool scrollViewSelfActive {
			// Reads the widget's own active flag, and returns false instead of throwing when the
			// widget is unassigned or destroyed.
			get { return widgetScrollView && widgetScrollView.gameObject.activeSelf; }
			set { if (widgetScrollView) NGUITools.SetActiveSelf (widgetScrollView.gameObject, value); }
		}
		public bool scrollNoticeActive {
			get { return widgetNotice && widgetNotice.gameObject.activeSelf; }
			set { if (widgetNotice) NGUITools.SetActiveSelf (widgetNotice.gameObject, value); }
		}
		public UIScrollView.DragEffect scrollViewDragEffect { set { if (scrollView) scrollView.dragEffect = value; } }
		/// <summary>
		/// The grid is looked up again on each assignment, and nothing happens if itemList is
		/// missing or has no UIGrid.
		/// </summary>
		public bool itemListRepositionNow { set { UIGrid iGrid = itemList != null ? itemList.GetComponent<UIGrid> () : null;
				if (itemList != null && iGrid) {
					iGrid.repositionNow = value;
					// keepWithinPanel is forced true on every assignment, even when false is
					// assigned, as long as a grid is found.
					iGrid.keepWithinPanel = true;
				}
			} }
	}
}
