/*
 * Drives the splash panel: OnPrep subscribes to layout switches and the view's hide callback, sets
 * the version text and the view's animator, and OnFree removes both subscriptions. The splash
 * layout shows the panel and any other layout hides it, and once the view reports the hide
 * finished, the scene to load depends on the player's first-launch value.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine; using UnityEngine.SceneManagement; using LorvoTix.Shadow;

namespace LorvoTix.BattleTime.Loadscreen {
	public class MediatorPanel_Splash : Mediator_Panel<ViewPanel_Splash> {
		//Methods
		protected override void OnPrep() {
			base.OnPrep();
			Command<Command_SwitchLayout>.instance.onSwitchLayout += new System.Action<Layout_Name>(OnSwitchLayout);
			view.onHide += OnHidePanel;
			view.version = string.Format("Version {0}", ContextView_Common.Version);
			view.animator = GetComponent<Animator>();
		}
		protected override void OnFree() {
			base.OnFree();
			Command<Command_SwitchLayout>.instance.onSwitchLayout -= new System.Action<Layout_Name>(OnSwitchLayout);
			view.onHide -= OnHidePanel;
		}
		/// <summary>
		/// A first-launch value of 1 loads Campaign; any other value loads Gameplay.
		/// </summary>
		private void OnHidePanel() {
			if(Model_Player.instance.sidEventFirstLaunch.value == 1) {
				SceneManager.LoadScene("Campaign");
			} else {
				SceneManager.LoadScene("Gameplay");
			}
		}
		private void OnDialogSteamNotRunning(ModelHost_Dialogs.Buttons button) {
			switch(button) {
				case ModelHost_Dialogs.Buttons.Verify:
					Application.Quit();
					break;
			}
		}
		private void OnSwitchLayout(Layout_Name layout) {
			switch(layout) {
				case Layout_Name.Loadscreen_Splash:
					view.Show();
					break;
				default:
					view.Hide();
					break;
			}
		}
	}
}
