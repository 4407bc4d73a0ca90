using System;
using LorvoTix.Shadow;
using UnityEngine;

namespace LorvoTix.BattleTime.Campaign
{
	/// <summary>
	/// A product's row in the shop: its icon, the store's title and description with the price,
	/// and the Buy button, which an owned one-time product no longer has.
	/// </summary>
	public class Item_Product : Item<ModelItem_Product>
	{
		public UISprite spriteIcon;
		public UILabel labelHeader;
		public UILabel labelDescription;
		public UIButton buttonBuy;

		public Action<ModelItem_Product> onClickButtonBuy;

		protected override void OnInit()
		{
			base.OnInit();

			if (buttonBuy)
			{
				buttonBuy.onClick.Clear();
				buttonBuy.onClick.Add(new EventDelegate(this, "OnClickButtonBuy"));
			}
			_model.onInitialized += UpdateState;
			_model.sidCounter.onChange += OnChangeCounter;
			UpdateState();
		}

		protected override void OnFree()
		{
			_model.onInitialized -= UpdateState;
			_model.sidCounter.onChange -= OnChangeCounter;
			if (buttonBuy) buttonBuy.onClick.Clear();

			base.OnFree();
		}

		private void OnChangeCounter(int value)
		{
			UpdateState();
		}

		private void UpdateState()
		{
			if (spriteIcon) spriteIcon.spriteName = _model.spriteIconName;
			if (labelHeader) labelHeader.text = _model.headerText;
			if (labelDescription) labelDescription.text = _model.descriptionText;
			if (buttonBuy) buttonBuy.isEnabled = !_model.purchased;
		}

		private void OnClickButtonBuy()
		{
			if (onClickButtonBuy != null) onClickButtonBuy(_model);
		}
	}
}
