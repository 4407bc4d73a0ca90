/*
 * Holds references for a campaign score leaderboard panel: header text, a scroll view that can be
 * swapped for a notice widget, and an item grid whose re-layout can be requested.
 */
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class ViewPanel_LeaderboardCampaignScore : View_Panel<ViewPanel_LeaderboardCampaignScore>
	{
		public GameObject itemPrefab;
		public GameObject itemList;
		public UIButton buttonRefresh;
		public UIButton buttonClose;
		public UILabel labelHeader;
		public UILabel labelFB;
		public UIButton buttonFacebook;
		public UIWidget widgetScrollView;
		public UIWidget widgetNotice;
		public UIScrollView scrollView;

		//SETTERS:
		public string headerText { set { if (labelHeader) labelHeader.text = value; } }
		public bool scrollViewSelfActive {
			// Both getters report the widget's own active flag, not whether it shows through its
			// parents, and give false for a missing widget.
			get { return widgetScrollView && widgetScrollView.gameObject.activeSelf; }
			set { if (widgetScrollView) NGUITools.SetActiveSelf (widgetScrollView.gameObject, value); }
		}
		public bool scrollNoticeActive {
			get { return widgetNotice && widgetNotice.gameObject.activeSelf; }
			set { if (widgetNotice) NGUITools.SetActiveSelf (widgetNotice.gameObject, value); }
		}
		public UIScrollView.DragEffect scrollViewDragEffect { set { if (scrollView) scrollView.dragEffect = value; } }
		/// <summary>
		/// With no itemList or no UIGrid on it, the write is dropped; otherwise keepWithinPanel is
		/// also switched on whatever value is assigned.
		/// </summary>
		public bool itemListRepositionNow { set { UIGrid iGrid = itemList != null ? itemList.GetComponent<UIGrid> () : null;
				if (itemList != null && iGrid) {
					iGrid.repositionNow = value;
					iGrid.keepWithinPanel = true;
				}
			} }
	}
}
