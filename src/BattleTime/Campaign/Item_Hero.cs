/*
 * Shows one hero's skill and boost and forwards clicks on the page to its owner. OnInit wires the
 * three buttons to the private handlers by name, subscribes to the hero's skill and boost levels
 * and draws the page. OnFree removes those handlers and clears the buttons before the base
 * cleanup. Each click hands the model to a public callback, and any widget that is missing is
 * skipped.
 */
using System;
using LorvoTix.Shadow;
using UnityEngine;

namespace LorvoTix.BattleTime.Campaign
{
	/// <summary>
	/// A hero's page: the skill and the boost with their levels, values and the price of the next
	/// level, and the buttons to upgrade them (disabled at the top level). It follows the hero's
	/// levels.
	/// </summary>
	public class Item_Hero : Item<ModelItem_Hero>
	{
		public UISprite spriteHead;
		public UILabel labelTitle;
		public UISprite spriteSkill;
		public UILabel labelSkillHeader;
		public UILabel labelSkillLevel;
		public UILabel labelSkillParams;
		public UILabel labelSkillPrice;
		public UISprite spriteBoost;
		public UILabel labelBoostHeader;
		public UILabel labelBoostLevel;
		public UILabel labelBoostParams;
		public UILabel labelBoostPrice;
		public UIButton buttonClose;
		public UIButton buttonSkillUp;
		public UIButton buttonBoostUp;

		/// <summary>
		/// Set by whoever shows the page; while one is null, its click does nothing.
		/// </summary>
		public Action onClickButtonClose;
		public Action<ModelItem_Hero> onClickButtonSkillUp;
		public Action<ModelItem_Hero> onClickButtonBoostUp;

		protected override void OnInit()
		{
			base.OnInit();

			// The names must match the private handler methods below, since EventDelegate finds
			// them by name.
			SetDelegate(buttonClose, "OnClickButtonClose");
			SetDelegate(buttonSkillUp, "OnClickButtonSkillUp");
			SetDelegate(buttonBoostUp, "OnClickButtonBoostUp");
			// Both levels share one handler, so a change in either redraws the whole page.
			_model.sidCurrentSkill.onChange += OnChangeLevel;
			_model.sidCurrentBoost.onChange += OnChangeLevel;
			UpdateState();
		}

		protected override void OnFree()
		{
			// These remove the same handlers OnInit added, so a freed page stops following the
			// hero.
			_model.sidCurrentSkill.onChange -= OnChangeLevel;
			_model.sidCurrentBoost.onChange -= OnChangeLevel;
			if (buttonClose) buttonClose.onClick.Clear();
			if (buttonSkillUp) buttonSkillUp.onClick.Clear();
			if (buttonBoostUp) buttonBoostUp.onClick.Clear();

			base.OnFree();
		}

		private void SetDelegate(UIButton button, string name)
		{
			if (button)
			{
				// Clearing first keeps a page that is initialised again from calling its handler
				// twice per click.
				button.onClick.Clear();
				button.onClick.Add(new EventDelegate(this, name));
			}
		}

		private void OnChangeLevel(int value)
		{
			UpdateState();
		}

		private void UpdateState()
		{
			if (spriteHead) spriteHead.spriteName = _model.spriteHeadName;
			if (labelTitle) labelTitle.text = _model.title;
			if (spriteSkill) spriteSkill.spriteName = _model.skillSpriteName;
			if (labelSkillHeader) labelSkillHeader.text = _model.skillHeader;
			if (labelSkillLevel) labelSkillLevel.text = _model.skillLevelParams;
			if (labelSkillParams) labelSkillParams.text = _model.skillCurrParams;
			// At the top level the price is blank and the upgrade button is disabled.
			if (labelSkillPrice) labelSkillPrice.text = _model.IsSkillMax() ? string.Empty : _model.skillPriceParams;
			if (buttonSkillUp) buttonSkillUp.isEnabled = !_model.IsSkillMax();
			if (spriteBoost) spriteBoost.spriteName = _model.boostSpriteName;
			if (labelBoostHeader) labelBoostHeader.text = _model.boostHeader;
			if (labelBoostLevel) labelBoostLevel.text = _model.boostLevelParams;
			if (labelBoostParams) labelBoostParams.text = _model.boostCurrParams;
			if (labelBoostPrice) labelBoostPrice.text = _model.IsBoostMax() ? string.Empty : _model.boostPriceParams;
			if (buttonBoostUp) buttonBoostUp.isEnabled = !_model.IsBoostMax();
		}

		private void OnClickButtonClose()
		{
			if (onClickButtonClose != null) onClickButtonClose();
		}

		private void OnClickButtonSkillUp()
		{
			if (onClickButtonSkillUp != null) onClickButtonSkillUp(_model);
		}

		private void OnClickButtonBoostUp()
		{
			if (onClickButtonBoostUp != null) onClickButtonBoostUp(_model);
		}
	}
}
