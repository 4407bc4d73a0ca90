namespace LorvoTix.BattleTime.Gameplay
{
	/// <summary>
	/// The blood drawn over the decors, cut out by the level's mask texture as on the ground.
	/// </summary>
	public class GameLayer_ObjectsOverlay : GameLayer_GroundOverlay
	{
	}
}
