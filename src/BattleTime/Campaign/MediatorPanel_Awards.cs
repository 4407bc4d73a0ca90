/*
 * Shows a scrolling list of award entries and keeps a scrollbar in step with the list's scroll
 * position. OnPrep builds one Item_Award per model in ModelHost_Awards, looks up the list's
 * UIWrapContent, and subscribes to the close button, the lock widget, the view's animation events
 * and the layout-switch command. OnFree undoes each of those subscriptions. Update then reads the
 * scroll view's position every frame and turns it into a scrollbar value. The panel shows itself
 * only when the layout switches to Campaign_Awards.
 */
using LorvoTix.Shadow;
using System.Collections.Generic;
using UnityEngine;

namespace LorvoTix.BattleTime.Campaign
{
	public class MediatorPanel_Awards : Mediator_Panel<ViewPanel_Awards>
	{
		protected UIWrapContent _wrapContent;
		protected int _itemListCount;


		public MediatorPanel_Awards()
		{
		}
		protected override void OnPrep()
		{
			base.OnPrep();
			OnBindItems();
			_wrapContent = view.itemList.GetComponent<UIWrapContent>();

			SetDelegate(view.buttonClose, "OnClickButtonClose");
			view.onStartAnimationClip += OnStartAnimation;
			view.onEndAnimationClip += OnEndAnimation;
			Command<Command_SwitchLayout>.instance.onSwitchLayout += OnSwitchLayout;

			view.scrollViewDragEffect = UIScrollView.DragEffect.MomentumAndSpring;
			if (view.widgetLock)
			{
				UIEventListener.Get(view.widgetLock).onClick += OnClickLock;
			}

		}
		/// <summary>
		/// Every subscription made in OnPrep is removed here. The Command_SwitchLayout singleton's
		/// delegate holds a reference to this mediator, so without this it would keep calling
		/// OnSwitchLayout after the panel is freed.
		/// </summary>
		protected override void OnFree()
		{
			base.OnFree();
			OnFreeItems();

			DelDelegate(view.buttonClose);
			view.onStartAnimationClip -= OnStartAnimation;
			view.onEndAnimationClip -= OnEndAnimation;
			Command<Command_SwitchLayout>.instance.onSwitchLayout -= OnSwitchLayout;
			if (view.widgetLock)
			{
				UIEventListener.Get(view.widgetLock).onClick -= OnClickLock;
			}

		}

		private void OnBindItems()
		{
			Dictionary<string, ModelItem_Award>.ValueCollection list = ModelHost_Awards.instance.valueCollection;
			if (view.itemList && view.itemPrefab)
			{
				ShadowTools.DestroyAllChildren(view.itemList);
				foreach (ModelItem_Award model in list)
				{
					Item_Award item = NGUITools.AddChild(view.itemList, view.itemPrefab).GetComponent<Item_Award>();
					item.Bind(model);
				}
				view.itemList.GetComponent<UIGrid>().repositionNow = true;
				// The item count is saved here because Update needs it to work out the full height
				// of the list.
				_itemListCount = list.Count;
			}
		}
		private void OnFreeItems()
		{
			if (view.itemList)
			{
				Item_Award[] items = view.itemList.GetComponentsInChildren<Item_Award>(true);
				foreach (Item_Award item in items)
				{
					item.Free();
				}
			}
		}
		private void OnClickButtonClose()
		{
			Command<Command_SwitchLayout>.instance.ShowMain();
		}
		private void OnClickLock(GameObject go)
		{
			Command<Command_SwitchLayout>.instance.ShowMain();
		}
		 
		private void OnStartAnimation(int state)
		{
			switch ((PanelAwards_State)state)
			{
				case PanelAwards_State.Show:
					{
						break;
					}
				case PanelAwards_State.Hide:
					{
						break;
					}
			}
		}
		private void OnEndAnimation(int state)
		{
			switch ((PanelAwards_State)state)
			{
				case PanelAwards_State.Show:
					{
						break;
					}
				case PanelAwards_State.Hide:
					{
						break;
					}
			}
		}
		private void OnSwitchLayout(Layout_Name layout)
		{
			switch (layout)
			{
				case Layout_Name.Campaign_Awards:
					{
						view.Show();
						break;
					}
				default:
					{
						view.Hide();
						break;
					}
			}
		}
		private void Update()
		{
			if (view.scrollView && view.scrollBar && _wrapContent)
			{
				// The scrollbar value is the scroll offset as a fraction of the whole list, with
				// only the fractional part kept, so it stays between 0 and 1 as the content
				// position repeats. For example, itemSize 100 and 5 items give itemsHeight 500. A
				// localPosition.y of -750 gives 1.5, which becomes 0.5. A y of 200 gives -0.4, and
				// 1 + (-0.4 % 1) gives 0.6, because C# % keeps the sign of the dividend.
				float itemsHeight = _wrapContent.itemSize * _itemListCount;
				float val = -view.scrollView.transform.localPosition.y / itemsHeight;
				if (val>=0)
				{
					val = val - Mathf.Floor(val);
				}
				else
				{
					val = 1 + (val% 1);
				}
				view.scrollBar.value = val;
			}
		}
	}
}
