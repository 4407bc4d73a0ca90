/*
 * Only holds inspector-assigned references for the level-end panel: standings items for killed
 * units and captured buildings, a score item, header and status labels, four navigation buttons,
 * two smart buttons, and a bonus particle effect with its sound.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime.Gameplay {
	public class ViewPanel_LevelEnd : View_Panel<ViewPanel_LevelEnd> {
		//Fields
		public Item_StandingsPlayers itemKilledUnits;
		public Item_StandingsPlayers itemCapturedBuildings;
		public Item_LevelEnd_Score itemLevelEndScore;
		public UILabel labelHeader;
		public UILabel labelStatus;
		public UIButton buttonReplayL;
		public UIButton buttonReplayR;
		public UIButton buttonNext;
		public UIButton buttonBack;
		public Item_SmartButton buttonDoubleReward;
		public Item_SmartButton buttonSkipLevel;
		public ParticleSystem vfxBonus;
		public AudioSource sfxBonus;
	}
}
