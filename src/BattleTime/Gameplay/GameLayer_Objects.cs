using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{
	/// <summary>
	/// A layer the map's objects are drawn on. The stand-in engine draws nothing, so there is
	/// nothing to build or release.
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
