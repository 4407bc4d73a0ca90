using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{
	/// <summary>
	/// Base of the things on a level map: the level they belong to, their place, size and layer.
	/// </summary>
	public class Model_LevelItem
	{
		#region vars
		protected Model_LevelHost _level;
		public int layer;
		public Vector2 position;
		public Vector2 size;
		#endregion
	}
}
