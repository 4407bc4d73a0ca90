/*
 * Holds the level-start panel's references: five difficulty toggles, header and status labels,
 * back and play buttons, and a skip-level smart button.
 */
using UnityEngine;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime.Gameplay {
	public class ViewPanel_LevelStart : View_Panel<ViewPanel_LevelStart> {
		//Fields
		public UIToggle toggleSimple;
		public UIToggle toggleNormal;
		public UIToggle toggleExpert;
		public UIToggle toggleBrutal;
		public UIToggle toggleUnreal;
		public UILabel labelHeader;
		public UILabel labelStatus;
		public UIButton buttonBack;
		public UIButton buttonPlay;
		public Item_SmartButton buttonSkipLevel;
	}
}
