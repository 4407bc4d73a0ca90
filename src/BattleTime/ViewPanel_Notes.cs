/*
 * Holds references for a notes list panel; its one setter passes a drag effect to an assigned
 * scroll view.
 */
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class ViewPanel_Notes : View_Panel<ViewPanel_Notes>
	{
		public GameObject itemPrefab;
		public GameObject itemList;
		public UIButton buttonClose;
		public UIScrollView scrollView;

		//SETTERS:
		public UIScrollView.DragEffect scrollViewDragEffect { set { if (scrollView) scrollView.dragEffect = value; } }
	}
}
