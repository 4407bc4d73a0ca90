using UnityEngine;

namespace LorvoTix.BattleTime.Campaign
{
	/// <summary>
	/// The navigator's line about the current mission.
	/// </summary>
	public class Item_MissionInfo : MonoBehaviour
	{
		public UILabel labelInfo;

		public string infoText
		{
			set
			{
				if (labelInfo) labelInfo.text = value;
			}
		}
	}
}
