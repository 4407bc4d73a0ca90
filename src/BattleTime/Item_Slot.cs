/*
 * One slot cell that holds its slot type, pushes the type's sprite and coin reward to its widgets,
 * and carries a stop flag that StopOnThisSlot sets and Reset clears.
 */
using LorvoTix.Shadow;
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class Item_Slot : MonoBehaviour
	{
		private bool _needsStop = false;
		private Model_Slots.SlotType _model;

		public UISprite spriteIcon;
		public UILabel labelReward;

		public string icon
		{
			set
			{
				if (spriteIcon) spriteIcon.spriteName = value;
			}
		}

		public int reward
		{
			set
			{
				if (labelReward) labelReward.text = string.Format("[Currency_Coins]{0}", value);
			}
		}

		public Model_Slots.SlotType model
		{
			get
			{
				return _model;
			}
			set
			{
				// The value must not be null, because its fields are read straight away.
				_model = value;

				icon = value.spriteName;
				reward = value.reward;
			}
		}

		public bool NeedsStop()
		{
			return _needsStop;
		}

		public void StopOnThisSlot()
		{
			_needsStop = true;
		}

		/// <summary>
		/// Unity also calls a method with this name in the editor when the component is added or
		/// reset.
		/// </summary>
		public void Reset()
		{
			_needsStop = false;
		}
	}
}
