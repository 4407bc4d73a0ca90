/*
 * Drives the profile panel: it wires the buttons, shows or hides the view when the layout
 * switches, and lets the player sign in to an external service or link it to the
 * IService_GameSparks account. OnPrep subscribes to view, layout and GameSparks events, and OnFree
 * removes the same subscriptions. The connected flags cache the last state seen, and Update polls
 * IService_GameSparks every frame against them, changing a label only when a flag changes. Player
 * name and ID are refreshed when the show animation starts and after a successful GameSparks
 * authentication.
 */
using LorvoTix.Shadow;
using UnityEngine;

namespace LorvoTix.BattleTime
{
    public class MediatorPanel_Profile : Mediator_Panel<ViewPanel_Profile>
    {
        /// <summary>
        /// Last connection state seen by Update for each button. They start false, so the labels
        /// first read Label_Profile until Update sees a live connection. Only the FB and GY flags
        /// are ever compared or updated; the others stay false.
        /// </summary>
        protected bool _isConnectedFB;
        protected bool _isConnectedGC;
        protected bool _isConnectedGY;
        protected bool _isConnectedKO;
        protected bool _isConnectedAM;

        protected override void OnPrep()
        {
            base.OnPrep ();

            // Each string matches the name of a handler method in this class, so renaming a
            // handler means changing its string here too.
            SetDelegate(view.buttonClose, "OnClickButtonClose");
            SetDelegate(view.buttonReset, "OnClickButtonReset");
            SetDelegate(view.buttonFB, "OnClickButtonFB");
            SetDelegate(view.buttonGC, "OnClickButtonGC");
            SetDelegate(view.buttonGY, "OnClickButtonGY");
            SetDelegate(view.buttonKO, "OnClickButtonKO");
            SetDelegate(view.buttonAM, "OnClickButtonAM");

            // Only the FB and GY buttons are shown, and only their labels are set, here and in
            // Update; the KO, GC and AM buttons are hidden.
            NGUITools.SetActiveSelf(view.buttonFB.gameObject, true);
            view.labelFB.text = !_isConnectedFB ? IServiceLocalization_Local.instance.Get("Label_Profile") : IServiceLocalization_Local.instance.Get("Label_Active");
            NGUITools.SetActiveSelf(view.buttonKO.gameObject, false);
            NGUITools.SetActiveSelf(view.buttonGC.gameObject, false);
            NGUITools.SetActiveSelf(view.buttonGY.gameObject, true);
            view.labelGY.text = !_isConnectedGY ? IServiceLocalization_Local.instance.Get("Label_Profile") : IServiceLocalization_Local.instance.Get("Label_Active");
            NGUITools.SetActiveSelf(view.buttonAM.gameObject, false);

            // The view reports state 1 here when the show clip starts, which refreshes the player
            // name and ID.
            view.onStartAnimationClip += OnStartAnimation;

            Command_SwitchLayout.instance.onSwitchLayout += OnSwitchLayout;
            // These are shared singletons, so OnFree must remove each subscription or they keep
            // calling into a freed panel.
            IService_GameSparks.instance.onAuthenticated += OnAuthenticatedGameSparks;

            // widgetLock is optional; clicking it returns to the main layout, the same as the
            // close button.
            if(view.widgetLock != null)
            {
                UIEventListener.Get(view.widgetLock).onClick += OnClickLock;
            }
        }

        protected override void OnFree ()
        {
            base.OnFree ();

            // Mirrors OnPrep one for one; any subscription added there needs a matching removal
            // here.
            DelDelegate(view.buttonClose);
            DelDelegate(view.buttonReset);
            DelDelegate(view.buttonFB);
            DelDelegate(view.buttonGC);
            DelDelegate(view.buttonGY);
            DelDelegate(view.buttonKO);
            DelDelegate(view.buttonAM);

            view.onStartAnimationClip -= OnStartAnimation;

            Command_SwitchLayout.instance.onSwitchLayout -= OnSwitchLayout;
            IService_GameSparks.instance.onAuthenticated -= OnAuthenticatedGameSparks;

            if(view.widgetLock != null)
            {
                UIEventListener.Get(view.widgetLock).onClick -= OnClickLock;
            }
        }

        /// <summary>
        /// A failed authentication leaves the shown name and ID unchanged.
        /// </summary>
        void OnAuthenticatedGameSparks(bool result)
        {
            if(result)
            {
                UpdatePlayerInfo();
            }
        }

        void OnClickLock (GameObject go)
        {
            Command_SwitchLayout.instance.ShowMain();
        }

        /// <summary>
        /// The first click starts the service's own sign-in. A later click asks GameSparks to link
        /// the account only when both sign-ins are done and no link exists yet; if the account is
        /// already linked, the click does nothing.
        /// </summary>
        void OnClickButtonFB()
        {
            if(!IService_Facebook.instance.isAuthenticated)
            {
                IService_Facebook.instance.Authenticate();
            }
            else
            if(IService_Facebook.instance.isAuthenticated && IService_GameSparks.instance.isAuthenticated && !IService_GameSparks.instance.isConnectedFB)
            {
                IService_GameSparks.instance.ConnectFacebook(true);
            }
        }

        /// <summary>
        /// Same two-step flow as the FB button, for the KO link.
        /// </summary>
        void OnClickButtonKO()
        {
            if(!IService_Kongregate.instance.isAuthenticated)
            {
                IService_Kongregate.instance.Authenticate();
            }
            else
            if(IService_Kongregate.instance.isAuthenticated && IService_GameSparks.instance.isAuthenticated && !IService_GameSparks.instance.isConnectedKO)
            {
                IService_GameSparks.instance.ConnectKongregate(true);
            }
        }

        /// <summary>
        /// Same two-step flow as the FB button, for the GC link.
        /// </summary>
        void OnClickButtonGC()
        {
            if(!IService_GameCenter.instance.isAuthenticated)
            {
                IService_GameCenter.instance.Authenticate();
            }
            else
            if(IService_GameCenter.instance.isAuthenticated && IService_GameSparks.instance.isAuthenticated && !IService_GameSparks.instance.isConnectedGC)
            {
                IService_GameSparks.instance.ConnectGameCenter(true);
            }
        }

        /// <summary>
        /// Same two-step flow as the FB button, for the GY link.
        /// </summary>
        void OnClickButtonGY()
        {
            if(!IService_GooglePlayGames.instance.isAuthenticated)
            {
                IService_GooglePlayGames.instance.Authenticate();
            }
            else
            if(IService_GooglePlayGames.instance.isAuthenticated && IService_GameSparks.instance.isAuthenticated && !IService_GameSparks.instance.isConnectedGY)
            {
                IService_GameSparks.instance.ConnectGooglePlayGames(true);
            }
        }

        /// <summary>
        /// Calls ConnectAmazon when IService_GooglePlayGames and GameSparks are both authenticated
        /// and the AM link is missing; otherwise it starts IService_GooglePlayGames sign-in.
        /// </summary>
        void OnClickButtonAM()
        {
            if(!IService_GooglePlayGames.instance.isAuthenticated)
            {
                IService_GooglePlayGames.instance.Authenticate();
            }
            else
            if(IService_GooglePlayGames.instance.isAuthenticated && IService_GameSparks.instance.isAuthenticated && !IService_GameSparks.instance.isConnectedAM)
            {
                IService_GameSparks.instance.ConnectAmazon(true);
            }
        }

        void OnClickButtonClose()
        {
            Command_SwitchLayout.instance.ShowMain();
        }

        /// <summary>
        /// Asks for confirmation instead of resetting at once. It fills the shared dialog model,
        /// shows the dialog and hides this panel; the reset itself runs only in
        /// OnCallbackDialogGameReset.
        /// </summary>
        void OnClickButtonReset()
        {
            ModelHost_Dialogs.instance.header = IServiceLocalization_Local.instance.Get("DialogBox_Header_GameProgressReset");
            ModelHost_Dialogs.instance.message = IServiceLocalization_Local.instance.Get("DialogBox_Message_GameProgressReset");
            ModelHost_Dialogs.instance.mainColor = ShadowPalette.White;
            ModelHost_Dialogs.instance.iconName = "Button_Restart";
            ModelHost_Dialogs.instance.onButton = OnCallbackDialogGameReset;
            ModelHost_Dialogs.instance.nextLayout = Layout_Name.Campaign_Map;
            Signal_ShowDialog.instance.Dispatch(true, true, false);
            view.Hide();
        }

        /// <summary>
        /// Accept sends ShadowPrefs.Field.nilValueList through PlayerPrefsSend. Reject, and any
        /// other button value, does nothing.
        /// </summary>
        void OnCallbackDialogGameReset(ModelHost_Dialogs.Buttons button)
        {
            switch(button)
            {
                case ModelHost_Dialogs.Buttons.Accept:
                    IService_GameSparks.instance.PlayerPrefsSend(ShadowPrefs.Field.nilValueList);
                    break;
                case ModelHost_Dialogs.Buttons.Reject:
                    break;
            }
        }

        /// <summary>
        /// Only state 1, the show clip, refreshes player info; every other state is ignored.
        /// </summary>
        void OnStartAnimation(int state)
        {
            switch(state)
            {
                case 1:
                    UpdatePlayerInfo ();
                    break;
            }
        }

        /// <summary>
        /// Every layout other than Common_Profile hides the panel, so it is open only while that
        /// layout is current.
        /// </summary>
        void OnSwitchLayout(Layout_Name layout)
        {
            switch(layout)
            {
                case Layout_Name.Common_Profile:
                    view.Show();
                    break;
                default:
                    view.Hide();
                    break;
            }
        }

        /// <summary>
        /// Each write is guarded by a comparison, so labels and buttons are only touched on the
        /// frame their source value changes.
        /// </summary>
        void Update()
        {
            if(_isConnectedFB != IService_GameSparks.instance.isConnectedFB)
            {
                _isConnectedFB = IService_GameSparks.instance.isConnectedFB;
                view.labelFB.text = !_isConnectedFB ? IServiceLocalization_Local.instance.Get("Label_Profile") : IServiceLocalization_Local.instance.Get("Label_Active");
            }

            // The FB button is enabled only while the service is initialized, GameSparks is signed
            // in and no link exists yet. Once linked, it is disabled and its label reads
            // Label_Active.
            if(view.buttonFB.isEnabled != (IService_Facebook.instance.isInitialized && IService_GameSparks.instance.isAuthenticated && !IService_GameSparks.instance.isConnectedFB))
            {
                view.buttonFB.isEnabled = IService_Facebook.instance.isInitialized && IService_GameSparks.instance.isAuthenticated && !IService_GameSparks.instance.isConnectedFB;
            }

            if(_isConnectedGY != IService_GameSparks.instance.isConnectedGY)
            {
                _isConnectedGY = IService_GameSparks.instance.isConnectedGY;
                view.labelGY.text = !_isConnectedGY ? IServiceLocalization_Local.instance.Get("Label_Profile") : IServiceLocalization_Local.instance.Get("Label_Active");
            }

            // Same rule for the GY button, based on IService_GooglePlayGames being initialized.
            if(view.buttonGY.isEnabled != (IService_GooglePlayGames.instance.isInitialized && IService_GameSparks.instance.isAuthenticated && !IService_GameSparks.instance.isConnectedGY))
            {
                view.buttonGY.isEnabled = IService_GooglePlayGames.instance.isInitialized && IService_GameSparks.instance.isAuthenticated && !IService_GameSparks.instance.isConnectedGY;
            }

            // Reset needs a GameSparks session, because its accept path sends through GameSparks.
            if(view.buttonReset.isEnabled != IService_GameSparks.instance.isAuthenticated)
            {
                view.buttonReset.isEnabled = IService_GameSparks.instance.isAuthenticated;
            }

            // A null user image never replaces the current avatar, so the last loaded picture
            // stays until a new one arrives.
            if(view.textureAvatar.mainTexture != IService_Facebook.instance.userImage && IService_Facebook.instance.userImage != null)
            {
                view.textureAvatar.mainTexture = IService_Facebook.instance.userImage;
            }
        }
        /// <summary>
        /// Example: a userID of 42 shows as "ID: 42".
        /// </summary>
        void UpdatePlayerInfo()
        {
            view.playerName = IService_GameSparks.instance.userName;
            view.playerID = "ID: " + IService_GameSparks.instance.userID;
        }
    }
}
