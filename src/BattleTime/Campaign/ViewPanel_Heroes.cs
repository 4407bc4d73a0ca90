/*
 * Takes all its behaviour from View_ScrollPanel and adds no members.
 */
using UnityEngine;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime.Campaign
{
	public class ViewPanel_Heroes : View_ScrollPanel<ViewPanel_Heroes>
	{
	}
}
