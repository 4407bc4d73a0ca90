/*
 * A message row. Init wires the dismiss button so that it passes the model to
 * onClickButtonDismiss, subscribes to the model's change and remove events, and fills in the
 * header, description and icon. The change handler is removed on free, but the remove handler is
 * removed only on destroy, because OnRemove itself calls Free before it destroys the object.
 */
using LorvoTix.Shadow;
using System;
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class Item_Message : Item<ModelItem_Message>
	{
		public UILabel labelHeader;
		public UILabel labelDescription;
		public UISprite spriteIcon;
		public UIButton buttonDismiss;
		public Action<ModelItem_Message> onClickButtonDismiss;

		public string headerText
		{
			set
			{
				if (labelHeader) labelHeader.text = value;
			}
		}

		public string descriptionText
		{
			set
			{
				if (labelDescription) labelDescription.text = value;
			}
		}

		public string iconName
		{
			set
			{
				if (spriteIcon) spriteIcon.spriteName = value;
			}
		}

		protected override void OnInit()
		{
			base.OnInit();

			if (buttonDismiss)
			{
				buttonDismiss.onClick.Clear();
				// Clearing first means a reused row can't invoke the handler twice. The delegate
				// is bound by method name, so renaming OnClickButtonDismiss silently breaks the
				// button.
				buttonDismiss.onClick.Add(new EventDelegate(this, "OnClickButtonDismiss"));
			}

			_model.onChange += OnChange;
			// The service raises onRemove once the server has dismissed the message; the row goes
			// with it.
			_model.onRemove += OnRemove;
			OnChange();
		}

		protected override void OnFree()
		{
			base.OnFree();

			if (buttonDismiss) buttonDismiss.onClick.Clear();
			if (_model != null) _model.onChange -= OnChange;
		}

		private void OnDestroy()
		{
			if (_model != null) _model.onRemove -= OnRemove;
		}

		private void OnChange()
		{
			headerText = _model.headerText;
			descriptionText = _model.descriptionText;
			iconName = _model.iconName;
		}

		private void OnRemove()
		{
			Free();
			Destroy(gameObject);
		}

		private void OnClickButtonDismiss()
		{
			if (onClickButtonDismiss != null) onClickButtonDismiss(_model);
		}
	}
}
