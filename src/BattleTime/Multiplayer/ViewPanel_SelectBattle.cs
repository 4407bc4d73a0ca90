/*
 * Holds three battle-size buttons and their labels, which MediatorPanel_SelectBattle binds and
 * fills from localization.
 */
namespace LorvoTix.BattleTime.Multiplayer
{
    using UnityEngine;

    public class ViewPanel_SelectBattle : View_Panel<ViewPanel_SelectBattle>
    {
        public UIButton buttonBattleOneVSOne;
        public UIButton buttonBattleOneVSTwo;
        public UIButton buttonBattleOneVSThree;
        /// <summary>
        /// Text is set at runtime in OnPrep.
        /// </summary>
        public UILabel labelBattleOneVSOne;
        public UILabel labelBattleOneVSTwo;
        public UILabel labelBattleOneVSThree;
    }
}
