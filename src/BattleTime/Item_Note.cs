/*
 * A note row that is filled once at init from the model's icon and text; nothing subscribes to
 * changes, so later model edits are not shown.
 */
using LorvoTix.Shadow;
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class Item_Note : Item<ModelItem_Note>
	{
		public UISprite spriteIcon;
		public UILabel labelText;

		protected override void OnInit()
		{
			base.OnInit();

			SetIcon(spriteIcon, _model.icon);
			SetText(labelText, _model.descText);
		}

		private void SetIcon(UISprite sprite, string icon)
		{
			if (sprite) sprite.spriteName = icon;
		}

		private void SetText(UILabel label, string text)
		{
			if (label) label.text = text;
		}
	}
}
