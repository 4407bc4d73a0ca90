/*
 * Holds the navigator panel's music source, three map tracks plus victory and defeat tracks, and
 * its five menu buttons, all driven by the navigator mediator.
 */
using UnityEngine;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime.Gameplay {
	public class ViewPanel_Navigator : View_Panel<ViewPanel_Navigator> {
		//Fields
		public AudioSource audioSourceMusic;
		public AudioClip musicMap1;
		public AudioClip musicMap2;
		public AudioClip musicMap3;
		public AudioClip musicVictory;
		public AudioClip musicDefeat;
		public UIButton buttonCampaign;
		public UIButton buttonManual;
		public UIButton buttonOptions;
		public UIButton buttonRestart;
		public UIButton buttonPlay;
	}
}
