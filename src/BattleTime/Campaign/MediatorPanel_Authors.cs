/*
 * Drives the authors panel by showing or hiding the view as the layout changes. Between a
 * start-animation callback with state 1 and an end-animation callback with state 0, it plays a
 * looping sequence that fades the scroll panel in, drags it vertically from 0 to 1, fades it out
 * and starts over. Update advances the sequence each frame, and a click on the lock widget returns
 * to the main layout.
 */
using UnityEngine;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime.Campaign
{
	public class MediatorPanel_Authors : Mediator_Panel<ViewPanel_Authors>
	{
		/// <summary>
		/// True while the sequence runs; authorsTimer counts seconds into the current loop.
		/// </summary>
		protected bool authors = false;
		protected float authorsTimer = 0.0f;

		protected override void OnPrep()
		{
			base.OnPrep();

			Command<Command_SwitchLayout>.instance.onSwitchLayout += OnSwitchLayout;

			view.onStartAnimationClip += OnStartAnimation;
			view.onEndAnimationClip += OnEndAnimation;

			// The lock widget is optional, so the listener is added only when one is assigned.
			if (view.widgetLock)
			{
				UIEventListener.Get(view.widgetLock).onClick += OnClickLock;
			}
		}

		protected override void OnFree()
		{
			base.OnFree();

			Command<Command_SwitchLayout>.instance.onSwitchLayout -= OnSwitchLayout;

			view.onStartAnimationClip -= OnStartAnimation;
			view.onEndAnimationClip -= OnEndAnimation;

			if (view.widgetLock)
			{
				UIEventListener.Get(view.widgetLock).onClick -= OnClickLock;
			}
		}

		private void OnClickLock(GameObject go)
		{
			Command<Command_SwitchLayout>.instance.ShowMain();
		}

		private void OnStartAnimation(int state)
		{
			// Resets alpha and scroll, so each run begins hidden at the start position.
			if (state != 1) return;

			authors = true;
			authorsTimer = 0;
			view.panelScrollView.panel.alpha = 0.0f;
			view.panelScrollView.SetDragAmount(0, 0, false);
		}

		private void OnEndAnimation(int state)
		{
			if (state != 0) return;

			authors = false;
			authorsTimer = 0;
			view.panelScrollView.panel.alpha = 0.0f;
			view.panelScrollView.SetDragAmount(0, 0, false);
		}

		private void Update()
		{
			if (!authors) return;

			authorsTimer += Time.deltaTime;

			// Three phases and then a reset: with show 1, play 10 and hide 1 seconds, t = 6 gives
			// drag (6 - 1) / 10 = 0.5, and t = 11.5 gives alpha (12 - 11.5) / 1 = 0.5; past 12 the
			// timer returns to 0 and the loop repeats.
			if (authorsTimer < view.authorsShowTime)
			{
				float alpha = Mathf.Clamp(authorsTimer / view.authorsShowTime, 0, 1);

				view.panelScrollView.panel.alpha = alpha;
				view.panelScrollView.SetDragAmount(0, 0, false);
			}
			else if (authorsTimer < view.authorsShowTime + view.authorsPlayTime)
			{
				float dragAmount = Mathf.Clamp((authorsTimer - view.authorsShowTime) / view.authorsPlayTime, 0, 1);

				view.panelScrollView.panel.alpha = 1;
				view.panelScrollView.SetDragAmount(0, dragAmount, false);
			}
			else if (authorsTimer < view.authorsShowTime + view.authorsPlayTime + view.authorsHideTime)
			{
				float alpha = Mathf.Clamp((view.authorsShowTime + view.authorsPlayTime + view.authorsHideTime - authorsTimer) / view.authorsHideTime, 0, 1);

				view.panelScrollView.panel.alpha = alpha;
			}
			else
			{
				view.panelScrollView.panel.alpha = 0;

				authorsTimer = 0;
				view.panelScrollView.SetDragAmount(0, 0, false);
			}
		}

		private void OnSwitchLayout(Layout_Name layout)
		{
			// Any layout other than the authors layout hides the panel.
			if (layout == Layout_Name.Campaign_Authors)
			{
				view.Show();
			}
			else
			{
				view.Hide();
			}
		}
	}
}
