/*
 * Extends the panel mediator for scroll panels with prev and next buttons, centering and a scroll
 * bar. On prep it caches the centering and wrap components, hides the prev and next buttons while
 * still wiring them, hooks the momentum and layout events, and calls OnBindItems, which subclasses
 * override; OnFree reverses these steps. Prev and next move the centered child one step along the
 * grid, wrapping at the ends, and Update maps the scroll position to a scroll bar value that
 * repeats for each full run of items.
 */
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime
{
	public class Mediator_ScrollPanel<TVIEWSCROLLPANEL> : Mediator_Panel<TVIEWSCROLLPANEL>
where TVIEWSCROLLPANEL : View_ScrollPanel<TVIEWSCROLLPANEL>
	{
		protected UICenterOnChild _centerOnChild ;
		protected UIWrapContent   _wrapContent   ;
		/// <summary>
		/// Update leaves the scroll bar untouched while this count is zero.
		/// </summary>
		protected int             _itemListCount ;

		#region Override Methods

		// Init

		protected override void OnPrep()
		{
			base.OnPrep();

			_centerOnChild = view.itemList.GetComponent<UICenterOnChild>();
			_wrapContent   = view.itemList.GetComponent<UIWrapContent  >();

			NGUITools.SetActiveSelf(view.buttonPrev.gameObject, false);
			NGUITools.SetActiveSelf(view.buttonNext.gameObject, false);

			view.scrollViewDragEffect = UIScrollView.DragEffect.MomentumAndSpring;

			SetDelegate(view.buttonPrev, "OnClickButtonPrev");
			SetDelegate(view.buttonNext, "OnClickButtonNext");

			view.scrollView.onMomentumMove += OnMomentumMove;

			Command<Command_SwitchLayout>.instance.onSwitchLayout += OnSwitchLayout;

			OnBindItems();
		}

		protected override void OnFree()
		{
			base.OnFree();

			DelDelegate(view.buttonPrev);
			DelDelegate(view.buttonNext);

			view.scrollView.onMomentumMove -= OnMomentumMove;

			Command<Command_SwitchLayout>.instance.onSwitchLayout -= OnSwitchLayout;

			OnFreeItems();
		}

		protected virtual void OnBindItems() { }
		protected virtual void OnFreeItems() { }

		protected void OnMomentumMove()
		{
			// Once the momentum magnitude drops below 0.5, the view snaps to the nearest child
			// instead of drifting further.
			if(view.scrollViewCurrentMomentum.magnitude < 0.5f)
			{
				view.CenterOnChildRecenter();
			}
		}

		protected void OnClickButtonPrev()
		{
			if(view.itemList == null || view.scrollView == null || view.scrollView.centerOnChild == null) return;

			var itemListUIGrid = view.itemList.GetComponent<UIGrid>();

			if(itemListUIGrid != null)
			{
				UnityEngine.Transform transform_New = null;
				UnityEngine.GameObject centeredObject = view.scrollView.centerOnChild.centeredObject;
				UnityEngine.Transform transform_Cen = centeredObject != null ? centeredObject.transform : null;
				System.Collections.Generic.List<UnityEngine.Transform> itemListChildTransformList = itemListUIGrid.GetChildList();

				// A centered child and at least two items are required; otherwise nothing moves.
				if(transform_Cen != null && itemListChildTransformList.Count > 1)
				{
					for(int i = 0; i < itemListChildTransformList.Count; i++)
					{
						UnityEngine.Transform transform_Child = itemListChildTransformList[i];

						if(transform_Child == transform_Cen)
						{
							// Wraps to the end: with 4 items and index 0 centered, prev picks
							// index 3.
							if(i == 0)
							{
								transform_New = itemListChildTransformList[itemListChildTransformList.Count - 1];
							} else
							{
								transform_New = itemListChildTransformList[i - 1];
							}
						}
					}
				}

				if(transform_New != null)
				{
					view.scrollView.centerOnChild.CenterOn(transform_New);
				}
			}
		}

		protected void OnClickButtonNext()
		{
			if(view.itemList == null || view.scrollView == null || view.scrollView.centerOnChild == null) return;

			var itemListUIGrid = view.itemList.GetComponent<UIGrid>();

			if(itemListUIGrid != null)
			{
				UnityEngine.Transform transform_New = null;
				UnityEngine.GameObject centeredObject = view.scrollView.centerOnChild.centeredObject;
				UnityEngine.Transform transform_Cen = centeredObject != null ? centeredObject.transform : null;
				System.Collections.Generic.List<UnityEngine.Transform> itemListChildTransformList = itemListUIGrid.GetChildList();

				if(transform_Cen != null && itemListChildTransformList.Count > 1)
				{
					for(int i = 0; i < itemListChildTransformList.Count; i++)
					{
						UnityEngine.Transform transform_Child = itemListChildTransformList[i];

						if(transform_Child == transform_Cen)
						{
							// Wraps to the start: with 4 items and index 3 centered, next picks
							// index 0.
							if(i == itemListChildTransformList.Count - 1)
							{
								transform_New = itemListChildTransformList[0];
							} else
							{
								transform_New = itemListChildTransformList[i + 1];
							}
						}
					}
				}

				if(transform_New != null)
				{
					view.scrollView.centerOnChild.CenterOn(transform_New);
				}
			}
		}

		// Callbacks

		protected virtual void OnSwitchLayout(Layout_Name layout)
		{
		}

		#endregion

		#region Override MonoBehaviour

		protected virtual void Update()
		{
			if(view.scrollView && view.scrollBar && _wrapContent && _itemListCount > 0)
			{
				// For example, itemSize 100 and 5 items give a size of 500. An x of -1200 gives
				// 2.4, which becomes 0.4; an x of 200 gives -0.4, and because % keeps the sign,
				// this becomes 1 - 0.4 = 0.6.
				float size  = _wrapContent.itemSize * _itemListCount;
				float value = -view.scrollView.transform.localPosition.x / size;

				if(value >= 0f) value %= 1f;
				else            value  = 1f + value % 1f;

				view.scrollBar.value = value;
			}
		}

		#endregion
	}
}
