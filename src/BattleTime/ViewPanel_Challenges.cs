/*
 * Holds the challenges panel's widget references and exposes properties that toggle or configure
 * them. Each setter does nothing when its widget is unassigned, and each getter then returns
 * false, so callers need no null checks of their own.
 */
using System;
using LorvoTix.Shadow;
using UnityEngine;

namespace LorvoTix.BattleTime
{
    public class ViewPanel_Challenges : View_Panel<ViewPanel_Challenges>
    {
        /// <summary>
        /// Reads the widget's own active flag, not whether it is visible through its parents.
        /// </summary>
        public bool scrollViewSelfActive
        {
            get
            {
                return widgetScrollView && widgetScrollView.gameObject.activeSelf;
            }
            set
            {
                if(widgetScrollView)
                {
                    NGUITools.SetActiveSelf(widgetScrollView.gameObject, value);
                }
            }
        }
        public bool scrollNoticeActive
        {
            get
            {
                return widgetNotice && widgetNotice.gameObject.activeSelf;
            }
            set
            {
                if(widgetNotice)
                {
                    NGUITools.SetActiveSelf(widgetNotice.gameObject, value);
                }
            }
        }
        public UIScrollView.DragEffect scrollViewDragEffect
        {
            set
            {
                if(scrollView)
                {
                    scrollView.dragEffect = value;
                }
            }
        }
        /// <summary>
        /// Needs a UIGrid on itemList. Besides setting the requested reposition flag, it always
        /// turns keepWithinPanel on.
        /// </summary>
        public bool itemListRepositionNow
        {
            set
            {
                UIGrid grid = itemList != null ? itemList.GetComponent<UIGrid>() : null;
                if(itemList != null && grid)
                {
                    grid.repositionNow = value;
                    grid.keepWithinPanel = true;
                }
            }
        }
        /// <summary>
        /// Sort used by the same UIGrid when it repositions; nothing is set if itemList has no
        /// UIGrid.
        /// </summary>
        public Comparison<Transform> itemListCustomSort
        {
            set
            {
                UIGrid grid = itemList != null ? itemList.GetComponent<UIGrid>() : null;
                if(itemList != null && grid)
                {
                    grid.onCustomSort = value;
                }
            }
        }
        public GameObject itemPrefab;
        public GameObject itemList;
        public UIButton buttonClose;
        public UIButton buttonRefresh;
        public UILabel labelFB;
        public UIButton buttonFacebook;
        public UIWidget widgetScrollView;
        public UIWidget widgetNotice;
        public UIScrollView scrollView;
    }
}
