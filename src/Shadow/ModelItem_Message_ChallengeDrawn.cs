/*
 * Message for a drawn challenge. The partition, when set, fills {0} of
 * "Message_Header_ChallengeDrawn_<shortCode>". The description receives challenger and challenged
 * short names and then their values as {0} to {3}. The icon is its own.
 */
using UnityEngine;
using GameSparks.Core;

namespace LorvoTix.Shadow
{
	public class ModelItem_Message_ChallengeDrawn : ModelItem_Message_Challenge
	{
		public override string headerText { get
		{
			return (!string.IsNullOrEmpty(this.partition)) ? ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Message_Header_ChallengeDrawn_" + this.challengeShortCode), new object[]
			{
				this.partition
			}) : ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Message_Header_ChallengeDrawn_" + this.challengeShortCode), new object[0]);
		} }
		public override string descriptionText { get
		{
			return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Message_Description_ChallengeDrawn_" + this.challengeShortCode), new object[]
			{
				this.challengerShortName,
				this.challengedShortName,
				this.challengerValue,
				this.challengedValue
			});
		} }
		public override string iconName { get
		{
			return "Icon_Yellow_Message_ChallengeDrawn";
		} }
	}
}
