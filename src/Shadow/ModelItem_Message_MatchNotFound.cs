/*
 * Message for a match not found. Both the header key and the description key are formatted with
 * matchShortCode as their only argument, {0}.
 */
using UnityEngine;
using GameSparks.Core;

namespace LorvoTix.Shadow
{
	public class ModelItem_Message_MatchNotFound : ModelItem_Message
	{
		public string matchShortCode;
		public override string headerText { get
		{
			return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Message_Header_MatchNotFound"), new object[]
			{
				this.matchShortCode
			});
		} }
		public override string descriptionText { get
		{
			return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Message_Description_MatchNotFound"), new object[]
			{
				this.matchShortCode
			});
		} }
	}
}
