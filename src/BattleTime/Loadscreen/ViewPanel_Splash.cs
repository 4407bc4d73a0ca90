/*
 * Shows a version label through a write-only property and forwards AfterHide_PanelMain to the
 * onHide callback when one is set; AfterShow_PanelMain does nothing.
 */
using UnityEngine;

namespace LorvoTix.BattleTime.Loadscreen {
	public class ViewPanel_Splash : View_Panel<ViewPanel_Splash> {
		//Fields
		public UILabel labelVersion;
		public System.Action onHide;
		//Properties
		public string version {
			set {
				if(labelVersion) {
					labelVersion.text = value;
				}
			}
		}
		//Methods
		public void AfterShow_PanelMain() {
		}
		public void AfterHide_PanelMain() {
			if(onHide != null) {
				onHide();
			}
		}
	}
}
