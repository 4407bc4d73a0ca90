/*
 * Shows one challenge row. Header, description and icon are copied from the bound
 * ModelItem_Challenge on init and on every model change, and the action button passes the model to
 * onClickButtonAction. On free the button delegate and the model subscription are removed.
 */
using System;
using UnityEngine;

using LorvoTix.Shadow;

namespace LorvoTix.BattleTime
{
	public class Item_Challenge : Item<ModelItem_Challenge>
	{
		public UILabel	labelHeader;
		public UILabel	labelDescription;
		public UISprite spriteIcon;
		public UIButton	buttonAction = null;
		public Action<ModelItem_Challenge>	onClickButtonAction = null;

		public	string	headerText
		{
			set
			{
				if (labelHeader) {
					labelHeader.text = value;
				}
			}
		}

		public	string	descriptionText
		{
			set
			{
				if (labelDescription) {
					labelDescription.text = value;
				}
			}
		}

		public	string	iconName
		{
			set
			{
				if (spriteIcon) {
					spriteIcon.spriteName = value;
				}
			}
		}
		
		protected override void OnInit()
		{
			base.OnInit();

			if (buttonAction) {
				// The action button is visible only for the "Player_MissionScore" challenge code.
				NGUITools.SetActive(buttonAction.gameObject, _model.challengeShortCode == "Player_MissionScore");
			}

			if (buttonAction) {
				// Clearing first leaves exactly one delegate if the item is initialised again;
				// NGUI finds the handler by method name, so renaming OnClickButtonAction breaks
				// the click.
				buttonAction.onClick.Clear();
				buttonAction.onClick.Add(new EventDelegate(this, "OnClickButtonAction"));
			}
			
			_model.onChange += OnChange;
			// Called once directly so the labels fill without waiting for a change.
			OnChange();
		}

		protected override void OnFree()
		{
			base.OnFree();
			
			if (buttonAction) {
				buttonAction.onClick.Clear();
			}
			
			if (_model != null) {
				_model.onChange -= OnChange;
			}
		}
		
		private	void	OnChange()
		{
			headerText = _model.headerText;
			descriptionText = _model.descriptionText;
			iconName = _model.iconName;
		}

		private	void	OnClickButtonAction()
		{
			if (onClickButtonAction != null) {
				onClickButtonAction(_model);
			}
		}
	}
}
