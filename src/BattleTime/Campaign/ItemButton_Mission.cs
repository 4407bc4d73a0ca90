/*
 * Binds one mission model to a map pointer. OnInit places it, wires the button and toggle to
 * private handlers and subscribes to the mission's availability and difficulty, which UpdateState
 * mirrors. OnFree must undo each subscription, so the two calls pair.
 */
using System;
using LorvoTix.Shadow;
using UnityEngine;

namespace LorvoTix.BattleTime.Campaign
{
	/// <summary>
	/// A mission's pointer on the campaign map, at the mission's point. Its toggle chooses the
	/// mission; its button, enabled only while the mission is available, plays it.
	/// </summary>
	public class ItemButton_Mission : Item<ModelItem_Mission>
	{
		public UIButton button;
		public UIToggle toggle;
		public UISprite spritePointer;
		public UILabel labelNum;
		public UILabel labelStatus;

		public Action<ModelItem_Mission> onClickButton;
		public Action<ModelItem_Mission, bool> onChangeToggle;

		protected override void OnInit()
		{
			base.OnInit();

			transform.localPosition = _model.point;
			if (labelNum) labelNum.text = _model.num.ToString();
			if (button)
			{
				// Clearing first means a repeated OnInit leaves only one handler on the button.
				button.onClick.Clear();
				button.onClick.Add(new EventDelegate(this, "OnClickButton"));
			}
			if (toggle)
			{
				toggle.onChange.Clear();
				// Set before the handler is added, so marking the current mission does not fire
				// onChangeToggle.
				toggle.value = ModelHost_Missions.instance.currMissionNum == _model.num;
				toggle.onChange.Add(new EventDelegate(this, "OnChangeToggle"));
			}
			_model.sidAvailability.onChange += OnChangeMission;
			_model.sidDifficulty.onChange += OnChangeMission;
			UpdateState();
		}

		protected override void OnFree()
		{
			_model.sidAvailability.onChange -= OnChangeMission;
			_model.sidDifficulty.onChange -= OnChangeMission;
			if (button) button.onClick.Clear();
			if (toggle) toggle.onChange.Clear();

			base.OnFree();
		}

		private void OnChangeMission(int value)
		{
			UpdateState();
		}

		/// <summary>
		/// A locked mission can neither be chosen nor played.
		/// </summary>
		private void UpdateState()
		{
			if (button) button.isEnabled = _model.availability;
			if (toggle) toggle.enabled = _model.availability;
			if (spritePointer) spritePointer.spriteName = _model.nextSpriteDifficultyName;
			// Uncompleted missions get an empty status.
			if (labelStatus) labelStatus.text = _model.completed ? _model.lastMissionStatus : string.Empty;
		}

		private void OnClickButton()
		{
			// Clicks are dropped while the mission is unavailable, whatever the button's state.
			if (onClickButton != null && _model.availability)
			{
				onClickButton(_model);
			}
		}

		private void OnChangeToggle()
		{
			if (onChangeToggle != null && _model.availability)
			{
				// UIToggle.current is the toggle now raising onChange, so this passes its new
				// value.
				onChangeToggle(_model, UIToggle.current.value);
			}
		}
	}
}
