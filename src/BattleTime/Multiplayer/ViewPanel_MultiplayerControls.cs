/*
 * Holds the scene references that MediatorPanel_MultiplayerControls reads: the music source, the
 * coin and star wallet displays, and the control buttons.
 */
namespace LorvoTix.BattleTime.Multiplayer
{
    using UnityEngine;

    public class ViewPanel_MultiplayerControls : View_Panel<ViewPanel_MultiplayerControls>
    {
        /// <summary>
        /// MediatorPanel_MultiplayerControls replaces this in OnPrep with the AudioSource found on
        /// its own object.
        /// </summary>
        public AudioSource audioSourceMusic;
        public Item_WalletCurrency itemWalletCurrencyCoins;
        public Item_WalletCurrency itemWalletCurrencyStars;
        public GameObject listenerPanelHero;
        public UIButton buttonBackToCampaign;
        public UIButton buttonInfo;
        public UIButton buttonShopOn;
        public UIButton buttonShopOff;
        public UIButton buttonOptions;
        public UIButton buttonProfile;
        public UIButton buttonFight;
    }
}
