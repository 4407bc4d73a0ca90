/*
 * Holds the references that MediatorPanel_Products fills and wires: row prefab, row parent, close
 * button and scroll view.
 */
using UnityEngine;

using LorvoTix.BattleTime;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime.Campaign
{
	public class ViewPanel_Products : View_Panel<ViewPanel_Products>
	{
		public GameObject		itemPrefab = null;
		public GameObject		itemList = null;
		public UIButton			buttonClose = null;
		public UIScrollView		scrollView;

		/// <summary>
		/// This is write-only; with no scroll view assigned the value is dropped.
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
