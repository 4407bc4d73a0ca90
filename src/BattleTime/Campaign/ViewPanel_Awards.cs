using UnityEngine;

namespace LorvoTix.BattleTime.Campaign
{
	/// <summary>
	/// A user interface for display of awards achieved.
	/// </summary>
	public class ViewPanel_Awards : View_Panel<ViewPanel_Awards>
	{
		public GameObject	itemPrefab = null;
		public GameObject	itemList = null;
		public UIButton		buttonClose = null;
		public UIScrollView scrollView;
		public UIScrollBar	scrollBar = null;

		/// <summary>
		/// Write-only, and ignored when no scroll view is assigned.
		/// </summary>
		public	UIScrollView.DragEffect	scrollViewDragEffect
		{
			set
			{
				if (scrollView) {
					scrollView.dragEffect = value;
				}
			}
		}
	}
}
