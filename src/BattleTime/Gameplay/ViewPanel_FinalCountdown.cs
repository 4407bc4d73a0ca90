/*
 * Holds the header, message and counter labels of the final countdown panel.
 */
using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay {
	public class ViewPanel_FinalCountdown : View_Panel<ViewPanel_FinalCountdown> {
		//Fields
		public UILabel header;
		public UILabel message;
		public UILabel counter;
	}
}
