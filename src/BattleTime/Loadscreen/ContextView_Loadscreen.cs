/*
 * Sets up the load-screen context: after the common binding it binds the splash view to the splash
 * mediator, which then drives that panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime.Loadscreen {
	public class ContextView_Loadscreen : ContextView_Common {
		//Constructors
		public ContextView_Loadscreen() {
		}
		//Methods
		protected override void OnInst() {
			base.OnInst();
		}
		protected override void OnBind() {
			base.OnBind();
			//Views
			View<ViewPanel_Splash>.Bind<MediatorPanel_Splash>();
		}
	}
}
