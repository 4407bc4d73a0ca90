using System;
using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{
	/// <summary>
	/// One boost of the energy or trophy widget: a click asks for the boost it is set to.
	/// </summary>
	public class Button_Boost : MonoBehaviour
	{
		#region fields
		public Enum_Boosts boost;
		public UIButton button;
		public UITweener tweener;
		public Action<Enum_Boosts> onClickButtonUse;
		#endregion

		#region methods
		void Awake()
		{
			if (button)
			{
				button.onClick.Clear();
				button.onClick.Add(new EventDelegate(this, "OnClickButton"));
			}
		}

		void OnClickButton()
		{
			if (onClickButtonUse != null)
			{
				onClickButtonUse(boost);
			}
		}
		#endregion
	}
}
