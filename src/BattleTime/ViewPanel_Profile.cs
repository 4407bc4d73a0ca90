/*
 * Holds references for a profile panel: player name and ID labels, an avatar texture, and a label
 * and button for each linked account; the two setters fill the name and ID and skip any missing
 * label.
 */
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class ViewPanel_Profile : View_Panel<ViewPanel_Profile>
	{
		public UILabel labelPlayerName;
		public UILabel labelPlayerID;
		public UIButton buttonClose;
		public UIButton buttonReset;
		public UILabel labelFB;
		public UILabel labelGC;
		public UILabel labelGY;
		public UILabel labelKO;
		public UILabel labelAM;
		public UIButton buttonFB;
		public UIButton buttonGC;
		public UIButton buttonGY;
		public UIButton buttonKO;
		public UIButton buttonAM;
		public UITexture textureAvatar;

		//SETTERS:
		public string playerName { set { if (labelPlayerName) labelPlayerName.text = value; } }
		public string playerID { set { if (labelPlayerID) labelPlayerID.text = value; } }
	}
}
