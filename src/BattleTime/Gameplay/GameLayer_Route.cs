namespace LorvoTix.BattleTime.Gameplay
{
	/// <summary>
	/// The layer the marching routes are drawn on, as bare as the objects' layers.
	/// </summary>
	public class GameLayer_Route : GameLayer_Objects
	{
	}
}
