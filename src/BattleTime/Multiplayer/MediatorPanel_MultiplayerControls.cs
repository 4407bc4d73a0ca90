/*
 * Runs the multiplayer control bar: OnPrep binds six view buttons to handlers by name, subscribes
 * to layout switches, sound and music volume options, four wallet events and the network-status
 * signal, then fills the wallet displays and shop buttons with current values. OnFree removes each
 * of those bindings again. Every subscription is on a shared singleton, so each += or AddListener
 * in OnPrep needs a matching removal in OnFree, or those singletons keep references to this
 * mediator's handlers. Button clicks either ask the layout command to show another layout or start
 * an async load of the Campaign scene.
 */
namespace LorvoTix.BattleTime.Multiplayer
{
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using Shadow;

    public class MediatorPanel_MultiplayerControls : Mediator_Panel<ViewPanel_MultiplayerControls>
    {
        /// <summary>
        /// Set by LoadSceneAsync to the running scene-load operation.
        /// </summary>
        AsyncOperation operation;
        /// <summary>
        /// Last layout passed to OnSwitchLayout, starting as Multiplayer_FindPlayers.
        /// </summary>
        Layout_Name _currLayout = Layout_Name.Multiplayer_FindPlayers;

        public MediatorPanel_MultiplayerControls() { }

		protected override void OnPrep()
        {
            base.OnPrep();

            // listen for controls.
            SetDelegate(view.buttonBackToCampaign, "OnClickButtonBackToCampaign");
            // Handlers are given as strings, so each string must exactly match the name of a
            // method in this class.
            SetDelegate(view.buttonInfo,           "OnClickButtonInfo");
            SetDelegate(view.buttonShopOn,         "OnClickButtonShopOn");
            SetDelegate(view.buttonShopOff,        "OnClickButtonShopOff");
            SetDelegate(view.buttonOptions,        "OnClickButtonOptions");
            SetDelegate(view.buttonFight,          "OnClickButtonFight");

            // listen for whole commands.
            Command<Command_SwitchLayout>.instance.onSwitchLayout += OnSwitchLayout;

            // listen for changes of options.
            ModelHost_Options.instance.soundVolume.onChange += OnChangeOptionsSoundVolume;
            ModelHost_Options.instance.musicVolume.onChange += OnChangeOptionsMusicVolume;

            // listen for wallet changes.
            Model_Wallet.instance.sidDebitCoins.onChange += OnChangeWalletCashCoins;
            // Debit and credit of one currency share a handler, because the handler rereads the
            // total instead of using the changed amount.
            Model_Wallet.instance.sidCreditCoins.onChange += OnChangeWalletCashCoins;
            Model_Wallet.instance.sidDebitStars.onChange += OnChangeWalletCashStars;
            Model_Wallet.instance.sidCreditStars.onChange += OnChangeWalletCashStars;

            // listen for internet status.
            Signaller<Signaller_NetworkChange, bool>.instance.AddListener(OnChangeInternetStatus);

            // Update the wallet cash
            view.itemWalletCurrencyCoins.cash = Model_Wallet.instance.CashCoins;
            // Fills the displays now, since the wallet handlers above only update them when an
            // event fires.
            view.itemWalletCurrencyStars.cash = Model_Wallet.instance.CashStars;

            // Recover the audio source back
            view.audioSourceMusic = GetComponent<AudioSource>();

            // Applies the current connectivity flag once, so the shop buttons are right before any
            // network-change signal arrives.
            OnChangeInternetStatus(ContextView<ContextView_Common>.internetPossiblyAvailable);
        }

        protected override void OnFree()
        {
            base.OnFree();

            // Releases the same six buttons bound in OnPrep.
            DelDelegate(view.buttonBackToCampaign);
            DelDelegate(view.buttonInfo);
            DelDelegate(view.buttonShopOn);
            DelDelegate(view.buttonShopOff);
            DelDelegate(view.buttonOptions);
            DelDelegate(view.buttonFight);

            Command<Command_SwitchLayout>.instance.onSwitchLayout -= OnSwitchLayout;

            ModelHost_Options.instance.soundVolume.onChange -= OnChangeOptionsSoundVolume;
            ModelHost_Options.instance.musicVolume.onChange -= OnChangeOptionsMusicVolume;

            Model_Wallet.instance.sidDebitCoins.onChange -= OnChangeWalletCashCoins;
            Model_Wallet.instance.sidCreditCoins.onChange -= OnChangeWalletCashCoins;
            Model_Wallet.instance.sidDebitStars.onChange -= OnChangeWalletCashStars;
            Model_Wallet.instance.sidCreditStars.onChange -= OnChangeWalletCashStars;

            // Mirrors the AddListener in OnPrep, so the network signal stops calling into this
            // mediator.
            Signaller<Signaller_NetworkChange, bool>.instance.RemoveListener(OnChangeInternetStatus);
        }

        void OnChangeInternetStatus(bool online)
        {
            // Exactly one of the two shop buttons is active at a time; when offline, the off
            // button is shown and also marked disabled.
            if (online)
            {
                NGUITools.SetActiveSelf(view.buttonShopOn.gameObject, true); 
                NGUITools.SetActiveSelf(view.buttonShopOff.gameObject, false);
            }
            else
            {
                NGUITools.SetActiveSelf(view.buttonShopOn.gameObject, false);
                NGUITools.SetActiveSelf(view.buttonShopOff.gameObject, true);
                view.buttonShopOff.isEnabled = false;
            }
        }

        void OnChangeOptionsSoundVolume(float value)
        {
            // Sound volume sets the global AudioListener, which scales all audio, while music
            // volume only scales this panel's own AudioSource.
            AudioListener.volume = value;
        }

        void OnChangeOptionsMusicVolume(float value)
        {
            // Uses the AudioSource that OnPrep took from this object.
            view.audioSourceMusic.volume = value;
        }

        void OnChangeWalletCashCoins(int value)
        {
            // The event argument is ignored; the total is reread from the wallet, so a debit of 5
            // from 20 shows 15.
            view.itemWalletCurrencyCoins.cash = Model_Wallet.instance.CashCoins;
        }

        void OnChangeWalletCashStars(int value)
        {
            view.itemWalletCurrencyStars.cash = Model_Wallet.instance.CashStars;
        }

        void OnSwitchLayout(Layout_Name layout)
        {
            // The layout is recorded, but only Multiplayer_Navigator changes visibility; for any
            // other layout this panel is left as it is rather than hidden.
            if (_currLayout != layout)
            {
                _currLayout = layout;
            }

            if (layout != Layout_Name.Multiplayer_Navigator) return;
            view.Show();
        }

        protected void Update()
        {
        }

        void OnClickButtonBackToCampaign()
        {
            // Loads by scene name, so "Campaign" must name a scene included in the build.
            StartCoroutine(LoadSceneAsync("Campaign"));
        }

        void OnClickButtonInfo()
        {
            // These buttons go through the shared layout command instead of showing panels
            // directly, so each listening mediator decides its own visibility.
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Common_Notes);
        }

        void OnClickButtonShopOn()
        {
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Campaign_Products);
        }

        void OnClickButtonShopOff()
        {
        }

        void OnClickButtonOptions()
        {
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Common_Options);
        }

        void OnClickButtonFight()
        {
            // Leads to battle selection, which MediatorPanel_SelectBattle shows on this layout.
            Command<Command_SwitchLayout>.instance.Show(Layout_Name.Multiplayer_SelectBattle);
        }

        IEnumerator LoadSceneAsync(string levelName)
        {
            // The coroutine waits on the AsyncOperation and ends when the scene has loaded.
            operation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(levelName);
            yield return operation;
        }
    }
}
