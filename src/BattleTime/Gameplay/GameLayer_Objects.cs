using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{
	/// <summary>
	/// A layer the map's objects are drawn on.
	/// </summary>
	public class GameLayer_Objects : MonoBehaviour
	{
		public void Init()
		{
		}

		public void Free()
		{
		}
	}
}
