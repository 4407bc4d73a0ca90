namespace LorvoTix.BattleTime.Campaign
{
	/// <summary>
	/// The awards panel's animator states.
	/// </summary>
	public enum PanelAwards_State
	{
		Hide = 0,
		Show = 1
	}
}
