using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{
	/// <summary>
	/// A blood mark left where a unit fell; it dries up after a few seconds.
	/// </summary>
	public class Model_LevelItem_Decor : Model_LevelItem
	{
		#region vars
		public Color32 playerColor;
		public Vector2 startVelocity;
		public UISpriteData sprite;
		public string spriteName = "Decor_Blood";
		public float lifetime;
		#endregion
	}
}
