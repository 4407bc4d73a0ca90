/*
 * Runs the tutorial overlay panel, which is visible only while the Gameplay_Tutorial layout is
 * active. A tutorial signal marks that tutorial's sidCompleted and plays its animation state and
 * text, and the close button returns to the gameplay field.
 */
using LorvoTix.Shadow;
using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{
	public class MediatorPanel_LevelTutorial : Mediator_Panel<ViewPanel_LevelTutorial>
	{
		public MediatorPanel_LevelTutorial()
		{

		}

		protected override void OnPrep()
		{
			base.OnPrep();
			
			Command<Command_SwitchLayout>.instance.onSwitchLayout += OnSwitchLayout;
			Signal_ShowTutorial.instance.Listener += ShowTutorial;

			SetDelegate(view.buttonClose, "OnClickButtonClose");

			// Both objects must exist: the hand is shown and the cursor is hidden.
			if (view.cursor && view.hand)
			{
				NGUITools.SetActiveSelf(view.cursor.gameObject, false);
				NGUITools.SetActiveSelf(view.hand.gameObject, true);
			}
		}

		protected override void OnFree()
		{
			base.OnFree();

			Command<Command_SwitchLayout>.instance.onSwitchLayout -= OnSwitchLayout;
			Signal_ShowTutorial.instance.Listener -= ShowTutorial;

			DelDelegate(view.buttonClose);
		}

		void OnClickButtonClose()
		{
			Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Field);
		}

		/// <summary>
		/// Updates only content, not layout, so the tutorial is seen only once the
		/// Gameplay_Tutorial layout is switched on.
		/// </summary>
		void ShowTutorial(ModelItem_Tutorial tutorial)
		{
			tutorial.sidCompleted.MaxValue(1);
			view.PlayAnimatorState(tutorial.animationName);
			view.text.text = tutorial.stringText;
		}

		void OnSwitchLayout(Layout_Name layout)
		{
			if (layout == Layout_Name.Gameplay_Tutorial)
				view.Show();
			else
				view.Hide();
		}
		
		void Update()
		{

		}
	}
}
