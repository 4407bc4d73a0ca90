namespace LorvoTix.BattleTime.Multiplayer
{
	using LorvoTix.BattleTime.Campaign;
	using Shadow;

	/// <summary>
	/// Composition root of the multiplayer scene: the hub, the battle-size picker, and the notes,
	/// options and shop that the hub's buttons open; the hub is the main layout.
	/// </summary>
	public class ContextView_Multiplayer : ContextView_Common
	{
		public ContextView_Multiplayer()
		{
		}

		protected override void OnBind()
		{
			base.OnBind();

			View<ViewPanel_MultiplayerControls>.Bind<MediatorPanel_MultiplayerControls>();
			View<ViewPanel_SelectBattle>.Bind<MediatorPanel_SelectBattle>();
			View<ViewPanel_Notes>.Bind<MediatorPanel_Notes>();
			View<ViewPanel_Options>.Bind<MediatorPanel_Options>();
			View<ViewPanel_Products>.Bind<MediatorPanel_Products>();
		}

		protected override void OnPrep()
		{
			base.OnPrep();

			Command<Command_SwitchLayout>.instance.mainLayout = Layout_Name.Multiplayer_Navigator;
			Command<Command_SwitchLayout>.instance.ShowMain();
		}
	}
}
