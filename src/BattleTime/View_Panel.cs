/*
 * Base view for animated panels, which takes its derived type as its own type parameter. Show and
 * Hide only set the animator's State integer to 1 or 0. Children are activated when a state-1 clip
 * starts and deactivated when a state-0 clip ends, so the content stays visible while the hide
 * animation plays. Both handlers then forward the state to onStartAnimationClip or
 * onEndAnimationClip.
 */
using System;
using LorvoTix.Shadow;
using UnityEngine;

namespace LorvoTix.BattleTime
{
    public class View_Panel<TVIEWPANEL> : View<TVIEWPANEL> where TVIEWPANEL : View_Panel<TVIEWPANEL>
    {
        /// <summary>
        /// When true, animation clips never switch the children on or off.
        /// </summary>
        public bool activeAnytime = false;
        public bool activeDefault = false;
        public bool activeCurrent = false;
        public GameObject widgetLock;
        public Animator animator;

        public Vector3 editPosition = Vector3.zero;
        public Vector3 playPosition = Vector3.zero;

        /// <summary>
        /// These default to empty lambdas, so invoking them works even with no subscribers.
        /// </summary>
        public Action<int> onStartAnimationClip = a => {};
        public Action<int> onEndAnimationClip = a => {};

        public void SetAnimatorState(int state)
        {
            if(animator)
            {
                animator.SetInteger("State", state);
            }
        }
        /// <summary>
        /// Clearing before adding leaves exactly one handler: the method of this object with the
        /// given name.
        /// </summary>
        protected void SetDelegate(UISlider slider, string name)
        {
            if(slider)
            {
                slider.onChange.Clear();
                slider.onChange.Add(new EventDelegate(this, name));
            }
        }
        protected void SetDelegate(UIButton button, string name)
        {
            if(button)
            {
                button.onClick.Clear();
                button.onClick.Add(new EventDelegate(this, name));
            }
        }
        public virtual void Hide()
        {
            SetAnimatorState(0);
        }
        public virtual void Show()
        {
            SetAnimatorState(1);
        }
        void OnStartAnimationClip(int state)
        {
            if(!activeAnytime)
            {
                switch(state)
                {
                    case 1:
                        SetActiveChildren(true);
                        break;
                }
            }
            if(onStartAnimationClip != null)
            {
                onStartAnimationClip(state);
            }
        }
        void OnEndAnimationClip(int state)
        {
            if(!activeAnytime)
            {
                switch(state)
                {
                    case 0:
                        SetActiveChildren(false);
                        break;
                }
            }
            if(onEndAnimationClip != null)
            {
                onEndAnimationClip(state);
            }
        }
        public virtual void SetActiveChildren(bool state)
        {
            activeCurrent = state;
            NGUITools.SetActiveChildren(gameObject, state);
        }
    }
}
