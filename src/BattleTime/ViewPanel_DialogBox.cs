/*
 * Holds the scene references of a dialog box panel and offers write-only properties that fill its
 * icon, texts and colour and show or hide its buttons, toggle and connect icons. Each setter first
 * tests its reference with Unity's object truth check, so an unassigned or destroyed reference
 * turns the write into a silent no-op.
 */
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class ViewPanel_DialogBox : View_Panel<ViewPanel_DialogBox>
	{
		public UISprite spriteIcon;
		public UILabel labelHeader;
		public UILabel labelMessage;
		public UIButton buttonAccept;
		public UIButton buttonReject;
		public UIButton buttonVerify;
		public UIButton buttonClose;
		public UIButton buttonConnect;
		public UIToggle toggleDontShow;
		public UISprite spriteConnectIcon1;
		public UISprite spriteConnectIcon2;

		//SETTERS:
		public Color32 mainColor { set {
				// Both labels get one colour, and a missing header does not stop the message label
				// from being recoloured.
				if (labelHeader) labelHeader.color = value;
				if (labelMessage) labelMessage.color = value;
			} }
		public string iconName { set { if (spriteIcon) spriteIcon.spriteName = value; } }
		public string header { set { if (labelHeader) labelHeader.text = value; } }
		public string message { set { if (labelMessage) labelMessage.text = value; } }
		/// <summary>
		/// These set the object's own active flag, so a button set to true still stays hidden while
		/// a parent is inactive.
		/// </summary>
		public bool accept { set { if (buttonAccept) NGUITools.SetActiveSelf (buttonAccept.gameObject, value); } }
		public bool reject { set { if (buttonReject) NGUITools.SetActiveSelf (buttonReject.gameObject, value); } }
		public bool verify { set { if (buttonVerify) NGUITools.SetActiveSelf (buttonVerify.gameObject, value); } }
		public bool close { set { if (buttonClose) NGUITools.SetActiveSelf (buttonClose.gameObject, value); } }
		public bool connect { set { if (buttonConnect) NGUITools.SetActiveSelf (buttonConnect.gameObject, value); } }
		public bool dontshow { set { if (toggleDontShow) NGUITools.SetActiveSelf (toggleDontShow.gameObject, value); } }
		public string connectIcon1Name { set { if (spriteConnectIcon1) spriteConnectIcon1.spriteName = value; } }
		public string connectIcon2Name { set { if (spriteConnectIcon2) spriteConnectIcon2.spriteName = value; } }
	}
}
