/*
 * Holds the tutorial overlay's widgets and effects and offers three hooks: play a named animator
 * state, emit one tap particle with its sound, and start the move effect; each hook skips missing
 * references.
 */
using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay {
	public class ViewPanel_LevelTutorial : View_Panel<ViewPanel_LevelTutorial> {
		//Fields
		public UIPanel panelFill;
		public UISprite cursor;
		public UISprite hand;
		public UISprite head;
		public UILabel text;
		public UIButton buttonClose;
		public ParticleSystem fxTap;
		public ParticleSystem fxMove;
		public AudioClip acTap;
		//Methods
		public void PlayAnimatorState(string state) {
			if(animator) {
				animator.Play(state);
			}
		}
		private void Update() {
		}
		public void OnTap() {
			if(fxTap) {
				fxTap.Emit(1);
			}
			if(acTap) {
				AudioSource.PlayClipAtPoint(acTap, Vector3.zero);
			}
		}
		public void OnMove() {
			if(fxMove) {
				fxMove.Play();
			}
		}
	}
}
