using UnityEngine;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime.Gameplay
{
	/// <summary>
	/// Battle scene context: binds the battle panels, loads the current mission once every panel
	/// has subscribed to the level, and opens on the briefing.
	/// </summary>
	public class ContextView_Gameplay : ContextView_Common
	{
		public ContextView_Gameplay()
		{
		}

		protected override void OnBind()
		{
			base.OnBind();

			View<ViewPanel_LevelField>.Bind<MediatorPanel_LevelField>();
			View<ViewPanel_LevelStart>.Bind<MediatorPanel_LevelStart>();
			View<ViewPanel_LevelEnd>.Bind<MediatorPanel_LevelEnd>();
			View<ViewPanel_LevelPause>.Bind<MediatorPanel_LevelPause>();
			View<ViewPanel_LevelTutorial>.Bind<MediatorPanel_LevelTutorial>();
			View<ViewPanel_Navigator>.Bind<MediatorPanel_Navigator>();
			View<ViewPanel_Notes>.Bind<MediatorPanel_Notes>();
		}

		/// <summary>
		/// Runs after every mediator's OnPrep, so levelLoaded reaches all of them.
		/// </summary>
		protected override void OnPrep()
		{
			base.OnPrep();

			// The notes and the pause menu go back to the field.
			Command<Command_SwitchLayout>.instance.mainLayout = Layout_Name.Gameplay_Field;

			Model_LevelHost.instance.Load(ModelHost_Missions.instance.currentMission);

			Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Start);
		}
	}
}
