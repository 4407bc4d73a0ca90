/*
 * Holds the map's item prefab, item list and scroll view, and exposes a write-only drag-effect
 * setter and a Blur call for its mediator.
 */
using UnityEngine;

namespace LorvoTix.BattleTime.Campaign
{
	public class ViewPanel_Map : View_Panel<ViewPanel_Map>
	{
		public GameObject	itemPrefab = null;
		public GameObject	itemList = null;
		public UIScrollView scrollView;

		public	UIScrollView.DragEffect	scrollViewDragEffect
		{
			set
			{
				if (scrollView) {
					scrollView.dragEffect = value;
				}
			}
		}

		public virtual	void	Blur()
		{
			// Blur only sets an animator state.
			SetAnimatorState(2);
		}
	}
}
