using UnityEngine;
using GameSparks.Core;

namespace LorvoTix.Shadow
{
	/// <summary>
	/// The base class for challenge messages. The challenge data is nested under "challenge".
	/// </summary>
	public class ModelItem_Message_Challenge : ModelItem_Message
	{
		public string challengeShortCode;
		public string challengerID;
		public string challengerName;
		public string challengerShortName;
		public int challengerValue;
		public string challengedID;
		public string challengedName;
		public string challengedShortName;
		public int challengedValue;
		public string partition;
		/// <summary>
		/// Subclasses that do not override this property keep this icon.
		/// </summary>
		public override string iconName { get
		{
			return "Icon_Yellow_Message_Challenge";
		} }
		public override void FromJSON(ShadowJSON jo)
		{
			base.FromJSON(jo);
			ShadowJSON field = jo.GetField("challenge");
			if (field != null)
			{
				field.GetField(ref this.challengeShortCode, "shortCode", null);
				ShadowJSON field2 = field.GetField("challenger");
				if (field2 != null)
				{
					field2.GetField(ref this.challengerID, "id", null);
					field2.GetField(ref this.challengerName, "name", null);
				}
				ShadowJSON field3 = field.GetField("challenged");
				if (field3 != null && field3.list.Count > 0)
				{
					// Only the first challenged player is read.
					field3.list[0].GetField(ref this.challengedID, "id", null);
					field3.list[0].GetField(ref this.challengedName, "name", null);
				}
				ShadowJSON field4 = field.GetField("scriptData");
				if (field4 != null)
				{
					field4.GetField(ref this.challengerValue, "ChallengerValue", null);
					field4.GetField(ref this.challengedValue, "ChallengedValue", null);
					field4.GetField(ref this.partition, "Partition", null);
				}
			}
			// Short names are derived after parsing and stay null-derived when the challenge block
			// is absent.
			this.challengerShortName = ShadowTools.PlayerFullNameToShortName(this.challengerName);
			this.challengedShortName = ShadowTools.PlayerFullNameToShortName(this.challengedName);
		}
	}
}
