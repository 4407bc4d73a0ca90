/*
 * Host for note items; it adds nothing to the base ModelHost.
 */
using LorvoTix.Shadow;
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class ModelHost_Notes : ModelHost<ModelHost_Notes, ModelItem_Note>
	{
		public ModelHost_Notes()
		{

		}
	}
}
