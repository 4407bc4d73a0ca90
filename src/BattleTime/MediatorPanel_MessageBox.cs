/*
 * Shows queued messages one at a time in a pop-up box. LoopMessage checks once a second, and when
 * no message is held it dequeues the next one, shows its header and description on two lines, and
 * starts HideMessage to hide the view four seconds later. The held message is cleared only when
 * the end-animation callback reports state 0, so the next message waits for that.
 */
using LorvoTix.Shadow;
using System.Collections;
using UnityEngine;


namespace LorvoTix.BattleTime {
	public class MediatorPanel_MessageBox : Mediator_Panel<ViewPanel_MessageBox> {

		/// <summary>
		/// Non-null while a message is held; LoopMessage skips dequeuing until it is cleared.
		/// </summary>
		private ModelItem_Message _currentMessage;

		public MediatorPanel_MessageBox() {
		}


		protected override void OnPrep() {
			base.OnPrep();

			view.onStartAnimationClip += OnStartAnimation;
			view.onEndAnimationClip += OnEndAnimation;

			if (view.widgetLock) {
				UIEventListener.Get(view.widgetMain).onClick += OnClickWidgetMain;
			}
		}

		protected override void OnInit() {
			base.OnInit();

			StartCoroutine(LoopMessage());
		}

		protected override void OnFree() {
			base.OnFree();

			view.onStartAnimationClip -= OnStartAnimation;
			view.onEndAnimationClip -= OnEndAnimation;

			if (view.widgetLock) {
				UIEventListener.Get(view.widgetMain).onClick -= OnClickWidgetMain;
			}
		}

		private void OnClickWidgetMain(GameObject go) {
		}

		private void OnStartAnimation(int state) {
			if (state == 1) {
			}
		}

		private void OnEndAnimation(int state) {
			switch (state) {
				case 0:
					_currentMessage = null;
					break;
				case 1:
					break;
			}
		}

		private void OnSwitchLayout(Layout_Name layout) {
		}

		private void Update() {
		}

		private IEnumerator HideMessage() {
			yield return new WaitForSeconds(4);
			view.Hide();
		}

		private IEnumerator LoopMessage() {
			while(true) {
				yield return new WaitForSeconds(1);
				if (_currentMessage == null) {
					// Dequeuing may return null, in which case nothing is shown and the loop tries
					// again a second later.
					_currentMessage = ModelHost<ModelHost_Messages, ModelItem_Message>.instance.DequeueMessage();
					if (_currentMessage != null) {
						view.text = _currentMessage.headerText + "\n" + _currentMessage.descriptionText;
						view.Show();

						StartCoroutine(HideMessage());
					}
				}
			}

		}

	}
}
