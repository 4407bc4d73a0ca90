/*
 * Holds references for a message list panel and wraps toggling between its scroll view and notice
 * widget, re-laying out its item grid and setting how the grid orders its children.
 */
using UnityEngine;
using System;

namespace LorvoTix.BattleTime
{
	public class ViewPanel_Messages : View_Panel<ViewPanel_Messages>
	{
		public GameObject itemPrefab;
		public GameObject itemList;
		public UIButton buttonClose;
		public UIButton buttonRefresh;
		public UIButton buttonClear;
		public UILabel labelFB;
		public UIButton buttonFacebook;
		public UIWidget widgetScrollView;
		public UIWidget widgetNotice;
		public UIScrollView scrollView;

		//SETTERS:
		public bool scrollViewSelfActive {
			// False when the widget is missing or destroyed; otherwise the widget's own active
			// flag, whatever the state of its parents.
			get { return widgetScrollView && widgetScrollView.gameObject.activeSelf; }
			set { if (widgetScrollView) NGUITools.SetActiveSelf (widgetScrollView.gameObject, value); }
		}
		public bool scrollNoticeActive {
			get { return widgetNotice && widgetNotice.gameObject.activeSelf; }
			set { if (widgetNotice) NGUITools.SetActiveSelf (widgetNotice.gameObject, value); }
		}
		public UIScrollView.DragEffect scrollViewDragEffect { set { if (scrollView) scrollView.dragEffect = value; } }
		/// <summary>
		/// Asks the grid on itemList to reposition and also forces keepWithinPanel on for either
		/// value; without a UIGrid nothing changes.
		/// </summary>
		public bool itemListRepositionNow { set { UIGrid iGrid = itemList != null ? itemList.GetComponent<UIGrid> () : null;
				if (itemList != null && iGrid) {
					iGrid.repositionNow = value;
					iGrid.keepWithinPanel = true;
				}
			} }
		/// <summary>
		/// The comparison is handed to the grid's onCustomSort on each assignment and replaces any
		/// earlier one, null included; with no UIGrid on itemList it is dropped.
		/// </summary>
		public Comparison<Transform> itemListCustomSort { set { UIGrid iGrid = itemList != null ? itemList.GetComponent<UIGrid> () : null;
				if (itemList != null && iGrid) iGrid.onCustomSort = value; } }
	}
}
