using LorvoTix.Shadow;
using UnityEngine;

namespace LorvoTix.BattleTime.Campaign
{
	/// <summary>
	/// An award's row: its icon, title, counter against the next target, progress and the next
	/// tier's reward. It follows the award's counter.
	/// </summary>
	public class Item_Award : Item<ModelItem_Award>
	{
		public UISprite spriteIcon;
		public UISprite spriteDifficulty;
		public UILabel labelHeader;
		public UILabel labelDescription;
		public UILabel labelReward;
		public UIProgressBar progressBar;

		protected override void OnInit()
		{
			base.OnInit();

			_model.sidCounter.onChange += OnChangeCounter;
			UpdateState();
		}

		protected override void OnFree()
		{
			_model.sidCounter.onChange -= OnChangeCounter;

			base.OnFree();
		}

		private void OnChangeCounter(int value)
		{
			UpdateState();
		}

		private void UpdateState()
		{
			if (spriteIcon) spriteIcon.spriteName = _model.iconName;
			if (spriteDifficulty) spriteDifficulty.spriteName = _model.iconDifficulty;
			if (labelHeader) labelHeader.text = _model.headerText;
			if (labelDescription) labelDescription.text = _model.descriptionText;
			if (labelReward) labelReward.text = _model.stringCurrentReward;
			if (progressBar) progressBar.value = _model.levelPercentCompleted / 100f;
		}
	}
}
