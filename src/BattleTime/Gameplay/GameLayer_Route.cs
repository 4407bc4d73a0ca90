using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{
	/// <summary>
	/// The layer the marching routes are drawn on. The stand-in engine draws nothing, so there is
	/// nothing to build or release.
	/// </summary>
	public class GameLayer_Route : MonoBehaviour
	{
		public void Init()
		{
		}

		public void Free()
		{
		}
	}
}
