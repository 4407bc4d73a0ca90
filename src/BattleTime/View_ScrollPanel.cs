/*
 * Extends the animated panel with a scroll view, a scroll bar, previous and next buttons, and an
 * item template. Its helpers do nothing, or return Vector3.zero, when no scroll view is assigned.
 */
using LorvoTix.Shadow;
using UnityEngine;

namespace LorvoTix.BattleTime
{
    public class View_ScrollPanel<TVIEWSCROLLPANEL> : View_Panel<TVIEWSCROLLPANEL> where TVIEWSCROLLPANEL : View_ScrollPanel<TVIEWSCROLLPANEL>
    {
        public UIButton buttonPrev;
        public UIButton buttonNext;
        public GameObject itemPrefab;
        public GameObject itemList;
        public UIScrollView scrollView;
        public UIScrollBar scrollBar;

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
        public Vector3 scrollViewCurrentMomentum
        {
            get
            {
                if(scrollView)
                {
                    return scrollView.currentMomentum;
                }
                return Vector3.zero;
            }
        }
        /// <summary>
        /// Recenters only when the scroll view has a centerOnChild component.
        /// </summary>
        public void CenterOnChildRecenter()
        {
            if(scrollView && scrollView.centerOnChild)
            {
                scrollView.centerOnChild.Recenter();
            }
        }
    }
}
