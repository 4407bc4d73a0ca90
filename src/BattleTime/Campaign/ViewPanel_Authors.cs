/*
 * Holds inspector-set show, play and hide durations plus a scroll view reference; it has no
 * behaviour of its own.
 */
using UnityEngine;

using LorvoTix.BattleTime;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime.Campaign
{
	public class ViewPanel_Authors : View_Panel<ViewPanel_Authors>
	{
		public UIScrollView panelScrollView = null;
		public float authorsShowTime = 2f;
		public float authorsPlayTime = 20f;
		public float authorsHideTime = 2f;
	}
}
