using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{
	/// <summary>
	/// One soldier of an army; it walks in its army's formation.
	/// </summary>
	public class Model_LevelItem_Unit : Model_LevelItem
	{
		#region enums
		/// <summary>
		/// Collide: killed in a fight; Shot: killed by a cannon; Enter: went into a friendly
		/// building.
		/// </summary>
		public enum CauseDeath
		{
			Collide,
			Shot,
			Enter,
		}
		#endregion

		#region vars
		public Model_LevelItem_Army army;
		#endregion

		#region init
		public Model_LevelItem_Unit(Model_LevelItem_Army army)
		{
			this.army = army;
			this.position = army.position;
		}
		#endregion
	}
}
