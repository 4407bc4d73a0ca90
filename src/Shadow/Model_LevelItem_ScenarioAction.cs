namespace LorvoTix.Shadow
{
	/// <summary>
	/// What a scenario event does when it fires; an element of Model_LevelItem_ScenarioEvent.actions.
	/// </summary>
	[System.Serializable]
	public class Model_LevelItem_ScenarioAction
	{
	}
}
