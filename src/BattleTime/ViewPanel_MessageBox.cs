/*
 * Holds a message box panel's references; its setters fill the icon, header and text and recolour
 * both labels, each skipping a target that is not assigned.
 */
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class ViewPanel_MessageBox : View_Panel<ViewPanel_MessageBox>
	{
		public GameObject widgetMain;
		public UISprite spriteIcon;
		public UILabel labelHeader;
		public UILabel labelText;

		//SETTERS:
		public Color32 mainColor { set {
				if (labelHeader) labelHeader.color = value;
				if (labelText) labelText.color = value;
			} }
		public string iconName { set { if (spriteIcon) spriteIcon.spriteName = value; } }
		public string header { set { if (labelHeader) labelHeader.text = value; } }
		public string text { set { if (labelText) labelText.text = value; } }
	}
}
