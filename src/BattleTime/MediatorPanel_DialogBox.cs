/*
 * Drives one dialog panel from two shared signals: one shows a dialog with any mix of accept,
 * reject and verify, the other a connect dialog with close, connect and a don't-show toggle.
 * Header, message, colour and icon are read from ModelHost_Dialogs when the signal arrives, so the
 * model must be filled before the signal is raised. Each closing button hides the view, switches
 * to ModelHost_Dialogs.nextLayout unless it is Undefine, and then passes the pressed button to the
 * stored onButton callback. Subscriptions added in OnPrep are removed one for one in OnFree, so
 * the two lists must stay paired.
 */
using System;
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class MediatorPanel_DialogBox : Mediator_Panel<ViewPanel_DialogBox>
	{
		public MediatorPanel_DialogBox() : base()
		{
		}

		protected override void OnPrep()
		{
			base.OnPrep();
			// The strings name the private handlers below and must match those method names
			// exactly.
			base.SetDelegate(base.view.buttonAccept,   "OnClickButtonAccept");
			base.SetDelegate(base.view.buttonReject,   "OnClickButtonReject");
			base.SetDelegate(base.view.buttonVerify,   "OnClickButtonVerify");
			base.SetDelegate(base.view.buttonClose,    "OnClickButtonClose");
			base.SetDelegate(base.view.buttonConnect,  "OnClickButtonConnect");
			base.SetDelegate(base.view.toggleDontShow, "OnChangeToggleDontShow");
			// The signals are shared instances, so any code that raises them shows this panel.
			Signal_ShowDialog .instance.Listener += this.ShowDialog;
			Signal_ShowConnect.instance.Listener += this.ShowDialogConnect;
		}
		
		protected override void OnFree()
		{
			base.OnFree();
			base.DelDelegate(base.view.buttonAccept);
			base.DelDelegate(base.view.buttonReject);
			base.DelDelegate(base.view.buttonVerify);
			base.DelDelegate(base.view.buttonClose);
			base.DelDelegate(base.view.buttonConnect);
			base.DelDelegate(base.view.toggleDontShow);
			Signal_ShowDialog .instance.Listener -= this.ShowDialog;
			Signal_ShowConnect.instance.Listener -= this.ShowDialogConnect;
		}

		private void OnClickButtonAccept()
		{
			// Hiding comes before the layout switch and the callback, so a dialog the callback
			// shows again is not hidden by this same click.
			view.Hide();
			if (ModelHost_Dialogs.instance.nextLayout != Layout_Name.Undefine)
			{
				LorvoTix.Shadow.Command<Command_SwitchLayout>.instance.Show(ModelHost_Dialogs.instance.nextLayout);
			}
			// The callback is cleared before it runs, so a later dialog never fires a previous
			// caller's handler, and one the callback sets for a follow-up dialog stays; the same
			// holds for every closing button.
			var onButton = ModelHost_Dialogs.instance.onButton;
			ModelHost_Dialogs.instance.onButton = null;
			onButton?.Invoke(ModelHost_Dialogs.Buttons.Accept);
		}
		
		private void OnClickButtonReject()
		{
			view.Hide();
			if (ModelHost_Dialogs.instance.nextLayout != Layout_Name.Undefine)
			{
				LorvoTix.Shadow.Command<Command_SwitchLayout>.instance.Show(ModelHost_Dialogs.instance.nextLayout);
			}
			var onButton = ModelHost_Dialogs.instance.onButton;
			ModelHost_Dialogs.instance.onButton = null;
			onButton?.Invoke(ModelHost_Dialogs.Buttons.Reject);
		}
		
		private void OnClickButtonVerify()
		{
			view.Hide();
			if (ModelHost_Dialogs.instance.nextLayout != Layout_Name.Undefine)
			{
				LorvoTix.Shadow.Command<Command_SwitchLayout>.instance.Show(ModelHost_Dialogs.instance.nextLayout);
			}
			var onButton = ModelHost_Dialogs.instance.onButton;
			ModelHost_Dialogs.instance.onButton = null;
			onButton?.Invoke(ModelHost_Dialogs.Buttons.Verify);
		}

		private void OnClickButtonClose()
		{
			view.Hide();
			if (ModelHost_Dialogs.instance.nextLayout != Layout_Name.Undefine)
			{
				LorvoTix.Shadow.Command<Command_SwitchLayout>.instance.Show(ModelHost_Dialogs.instance.nextLayout);
			}
			var onButton = ModelHost_Dialogs.instance.onButton;
			ModelHost_Dialogs.instance.onButton = null;
			onButton?.Invoke(ModelHost_Dialogs.Buttons.Close);
		}

		private void OnClickButtonConnect()
		{
			view.Hide();
			if (ModelHost_Dialogs.instance.nextLayout != Layout_Name.Undefine)
			{
				LorvoTix.Shadow.Command<Command_SwitchLayout>.instance.Show(ModelHost_Dialogs.instance.nextLayout);
			}
			var onButton = ModelHost_Dialogs.instance.onButton;
			ModelHost_Dialogs.instance.onButton = null;
			onButton?.Invoke(ModelHost_Dialogs.Buttons.Connect);
		}

		private void OnChangeToggleDontShow()
		{
			// Unlike the closing buttons, the toggle leaves the view open and does not clear
			// onButton, so the same callback still receives the later Close or Connect press. It
			// reports only DontShow and not the toggle's new state.
			ModelHost_Dialogs.instance.onButton?.Invoke(ModelHost_Dialogs.Buttons.DontShow);
		}

		private void ShowDialogConnect(String connectIcon1Name, String connectIcon2Name)
		{
			// Connect layout: the three answer buttons are off, while close, connect and the
			// toggle are on, and two extra icon names come from the signal.
			base.view.accept            = false;
			base.view.reject            = false;
			base.view.verify            = false;
			base.view.close             = true;
			base.view.connect           = true;
			base.view.dontshow          = true;
			base.view.connectIcon1Name  = connectIcon1Name;
			base.view.connectIcon2Name  = connectIcon2Name;
			base.view.header            = ModelHost_Dialogs.instance.header;
			base.view.message           = ModelHost_Dialogs.instance.message;
			base.view.mainColor         = ModelHost_Dialogs.instance.mainColor;
			base.view.iconName          = ModelHost_Dialogs.instance.iconName;
			base.view.Show ();
		}

		private void ShowDialog(Boolean accept, Boolean reject, Boolean verify)
		{
			base.view.accept   = accept;
			base.view.reject   = reject;
			base.view.verify   = verify;
			// The plain layout always turns off close, connect and the toggle. If a caller passes
			// false for all three arguments, every button flag ends up false.
			base.view.close    = false;
			base.view.connect  = false;
			base.view.dontshow = false;
			base.view.header   = ModelHost_Dialogs.instance.header;
			base.view.message  = ModelHost_Dialogs.instance.message;
			base.view.mainColor= ModelHost_Dialogs.instance.mainColor;
			base.view.iconName = ModelHost_Dialogs.instance.iconName;
			base.view.Show ();
		}
	}
}
