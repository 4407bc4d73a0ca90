namespace LorvoTix.BattleTime
{
	/// <summary>
	/// What the player's device holds.
	/// </summary>
	public class ModelItem_Player
	{
		/// <summary>
		/// Whether a sibling game is on the device; stored in Model_Player.appStateBattleTime1..3.
		/// </summary>
		public enum AppState
		{
			Missing = 0,
			Installed = 1,
			Uninstalled = 2
		}
	}
}
