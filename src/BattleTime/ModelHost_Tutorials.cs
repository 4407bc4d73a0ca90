/*
 * Host for tutorial items; it adds nothing to the base ModelHost.
 */
using LorvoTix.Shadow;
using UnityEngine;

#pragma warning disable 414, 162

namespace LorvoTix.BattleTime
{
	public class ModelHost_Tutorials : ModelHost<ModelHost_Tutorials, ModelItem_Tutorial>
	{
		public ModelHost_Tutorials()
		{

		}
	}
}
