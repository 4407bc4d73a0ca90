/*
 * Message for an earned achievement. It reads achievementShortCode after the base fields and
 * inserts into its description the localized text of "Award_Header_<shortCode>", the same key
 * pattern ModelItem_Award uses for its header. The header takes no arguments.
 */
using UnityEngine;
using GameSparks.Core;

namespace LorvoTix.Shadow
{
	public class ModelItem_Message_AchievementEarned : ModelItem_Message
	{
		public string achievementShortCode;
		public override string headerText { get
		{
			return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Message_Header_AchievementEarned"), new object[0]);
		} }
		public override string descriptionText { get
		{
			return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Message_Description_AchievementEarned"), new object[]
			{
				IServiceLocalization_Local.instance.Get("Award_Header_" + this.achievementShortCode)
			});
		} }
		public override string iconName { get
		{
			return "Icon_Yellow_Message_AchievementEarned";
		} }
		public override void FromJSON(ShadowJSON jo)
		{
			base.FromJSON(jo);
			jo.GetField(ref this.achievementShortCode, "achievementShortCode", null);
		}
	}
}
