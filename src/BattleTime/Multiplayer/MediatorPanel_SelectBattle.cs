/*
 * Runs the battle-selection panel: OnPrep binds three buttons, sets their labels from localization
 * keys, and subscribes to layout switches and, if present, to clicks on a lock widget; OnFree
 * removes these again. Each battle button stores a battle size on the service singleton and then
 * shows Multiplayer_FindPlayers, so the size is set before that layout appears. The panel is
 * visible only for Multiplayer_SelectBattle.
 */
namespace LorvoTix.BattleTime.Multiplayer
{
    using UnityEngine;
    using Shadow;

    public class MediatorPanel_SelectBattle : Mediator_Panel<ViewPanel_SelectBattle>
    {
        public MediatorPanel_SelectBattle() { }

		protected override void OnPrep()
        {
            base.OnPrep();

            Command<Command_SwitchLayout>.instance.onSwitchLayout += OnSwitchLayout;

            SetDelegate(view.buttonBattleOneVSOne, "OnClickButtonBattleOneVSOne");
            SetDelegate(view.buttonBattleOneVSTwo, "OnClickButtonBattleOneVSTwo");
            SetDelegate(view.buttonBattleOneVSThree, "OnClickButtonBattleOneVSThree");

            // Localize 
            view.labelBattleOneVSOne.text = IServiceLocalization_Local.instance.Get("SelectBattleViewPanel_BattleOneVSOne");
            view.labelBattleOneVSTwo.text = IServiceLocalization_Local.instance.Get("SelectBattleViewPanel_BattleOneVSTwo");
            view.labelBattleOneVSThree.text = IServiceLocalization_Local.instance.Get("SelectBattleViewPanel_BattleOneVSThree");

            // The lock widget is optional; Unity's object check skips binding when it is
            // unassigned.
            if (view.widgetLock)
            {
                UIEventListener.Get(view.widgetLock).onClick += OnClickLock;
            }
        }

        protected override void OnFree()
        {
            base.OnFree();

            Command<Command_SwitchLayout>.instance.onSwitchLayout -= OnSwitchLayout;

            DelDelegate(view.buttonBattleOneVSOne);
            DelDelegate(view.buttonBattleOneVSTwo);
            DelDelegate(view.buttonBattleOneVSThree);

            // Same check as in OnPrep, so the removal only happens if a listener could have been
            // added.
            if (view.widgetLock)
            {
                UIEventListener.Get(view.widgetLock).onClick -= OnClickLock;
            }
        }

        void OnClickLock(GameObject go)
        {
            // Clicking the lock sends the player back to the navigator layout.
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Multiplayer_Navigator);
        }

        void OnClickButtonBattleOneVSOne()
        {
            // Sets the battle size before Show, so whatever reacts to Multiplayer_FindPlayers
            // finds it already set.
            IService_GameSparks.instance.battleType = IService_GameSparks.MultiplayerBattleType.OneVsOne;
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Multiplayer_FindPlayers);
        }

        void OnClickButtonBattleOneVSTwo()
        {
            IService_GameSparks.instance.battleType = IService_GameSparks.MultiplayerBattleType.OneVsTwo;
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Multiplayer_FindPlayers);
        }

        void OnClickButtonBattleOneVSThree()
        {
            IService_GameSparks.instance.battleType = IService_GameSparks.MultiplayerBattleType.OneVsThree;
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Multiplayer_FindPlayers);
        }

        void OnSwitchLayout(Layout_Name layout)
        {
            // Any other layout hides the panel, including Multiplayer_FindPlayers opened by the
            // buttons above.
            if (layout != Layout_Name.Multiplayer_SelectBattle)
            {
                view.Hide();
                return;
            }
            view.Show();

        }
    }
}
