/*
 * Base mediator for panel views. OnPrep sets the children's active state and the animator state
 * from the view's activeDefault and activeAnytime flags, then places the panel at its play or edit
 * position. The helpers manage NGUI event delegates on sliders, buttons and toggles: Set replaces
 * all handlers with one, Add appends one, Del clears them all, and each helper ignores a null
 * control.
 */
using UnityEngine;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime
{
	public class Mediator_Panel<TVIEWPANEL> : Mediator<TVIEWPANEL>
			where TVIEWPANEL : View_Panel<TVIEWPANEL>
	{
		public Mediator_Panel() : base() { }

		protected override void OnPrep()
		{
			base.OnPrep();

			// A panel that is active by default or at any time starts shown with animator state 1;
			// otherwise its children are hidden and the state is 0.
			view.SetActiveChildren(view.activeDefault || view.activeAnytime);
			view.animator = gameObject.GetComponent<Animator>();

			if(view.animator != null)
				view.SetAnimatorState( (view.activeDefault || view.activeAnytime) ? 1 : 0);

			// The play position is used at run time and the edit position in the editor.
			if(Application.isPlaying)
				transform.localPosition = view.playPosition;
			else
				transform.localPosition = view.editPosition;
		}

		protected override void OnFree()
		{
			base.OnFree();
		}

		protected void SetDelegate(UISlider slider, string name)
		{
			if(slider != null)
			{
				slider.onChange.Clear();
				// EventDelegate(this, name) looks the method up by name on this mediator, so the
				// string must match a method on the subclass, such as "OnClickButtonClose".
				slider.onChange.Add(new EventDelegate(this, name));
			}
		}

		protected void SetDelegate(UIButton button, string name)
		{
			if(button != null)
			{
				button.onClick.Clear();
				button.onClick.Add(new EventDelegate(this, name));
			}
		}

		protected void SetDelegate(UIToggle toggle, string name)
		{
			if(toggle != null)
			{
				toggle.onChange.Clear();
				toggle.onChange.Add(new EventDelegate(this, name));
			}
		}

		protected void AddDelegate(UISlider slider, string name)
		{
			if(slider != null)
			{
				slider.onChange.Add(new EventDelegate(this, name));
			}
		}

		protected void AddDelegate(UIButton button, string name)
		{
			if(button != null)
			{
				button.onClick.Add(new EventDelegate(this, name));
			}
		}

		protected void AddDelegate(UIToggle toggle, string name)
		{
			if(toggle != null)
			{
				toggle.onChange.Add(new EventDelegate(this, name));
			}
		}

		/// <summary>
		/// Clears every delegate on the control, including any added elsewhere.
		/// </summary>
		protected void DelDelegate(UISlider slider)
		{
			if(slider != null)
			{
				slider.onChange.Clear();
			}
		}

		protected void DelDelegate(UIButton button)
		{
			if(button != null)
			{
				button.onClick.Clear();
			}
		}

		protected void DelDelegate(UIToggle toggle)
		{
			if(toggle != null)
			{
				toggle.onChange.Clear();
			}
		}
	}
}
