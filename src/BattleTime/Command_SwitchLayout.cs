/*
 * Keeps the current layout plus one step of back and forward history, and broadcasts every change
 * through onSwitchLayout to listening panels. Each Show method ignores an Undefine target, so
 * nothing changes and no listener fires.
 */
using System;
using UnityEngine;
using LorvoTix.BattleTime.Campaign;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime
{
	public class Command_SwitchLayout : Command<Command_SwitchLayout> {
		
		public	Action<Layout_Name>	onSwitchLayout = null;
		public	Layout_Name	mainLayout = Layout_Name.Undefine;
		public	Layout_Name	currLayout = Layout_Name.Undefine;
		public	Layout_Name	prevLayout = Layout_Name.Undefine;
		public	Layout_Name	nextLayout = Layout_Name.Undefine;
		
		protected override void OnInstance()
		{
			base.OnInstance();
		}

		public	void	Show(Layout_Name layout)
		{
			if (layout != Layout_Name.Undefine) {
				nextLayout = Layout_Name.Undefine;
				// Showing a new layout drops any forward step. For example, Map then Products
				// gives curr Products and prev Map; ShowPrev then gives curr Map, next Products,
				// prev Undefine; ShowNext restores Products with prev Map.
				prevLayout = currLayout;
				currLayout = layout;
				// Listeners are called even when the target equals the current layout.
				if (onSwitchLayout != null) {
					onSwitchLayout(currLayout);
				}
			}
		}
		public	void	ShowMain()
		{
			// Does nothing until mainLayout is set to something other than Undefine.
			if (mainLayout != Layout_Name.Undefine) {
				nextLayout = Layout_Name.Undefine;
				prevLayout = currLayout;
				currLayout = mainLayout;
				if (onSwitchLayout != null) {
					onSwitchLayout(currLayout);
				}
			}
		}
		public	void	ShowPrev()
		{
			if (prevLayout != Layout_Name.Undefine) {
				nextLayout = currLayout;
				currLayout = prevLayout;
				// History is one step deep, so a second ShowPrev straight after does nothing.
				prevLayout = Layout_Name.Undefine;
				if (onSwitchLayout != null) {
					onSwitchLayout(currLayout);
				}
			}
		}
		public	void	ShowNext()
		{
			if (nextLayout != Layout_Name.Undefine) {
				prevLayout = currLayout;
				currLayout = nextLayout;
				nextLayout = Layout_Name.Undefine;
				if (onSwitchLayout != null) {
					onSwitchLayout(currLayout);
				}
			}
		}
	}
}
