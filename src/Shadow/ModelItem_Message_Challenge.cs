/*
 * Shared base for the challenge messages. FromJSON reads the nested "challenge" object: its short
 * code, the challenger, the first challenged entry, and the scriptData values and partition. It
 * then derives short names for both players. Each subclass builds its localization keys by
 * appending challengeShortCode.
 */
using UnityEngine;
using GameSparks.Core;

namespace LorvoTix.Shadow
{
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
		public override string iconName { get
		{
			return "Icon_Yellow_Message_Challenge";
		} }
		public override void FromJSON(ShadowJSON jo)
		{
			base.FromJSON(jo);
			ShadowJSON challenge = jo.GetField("challenge");
			// When "challenge" is absent, every challenge field keeps its previous value. The
			// short names below are still derived from whatever names were already set.
			if (challenge != null)
			{
				challenge.GetField(ref this.challengeShortCode, "shortCode", null);
				ShadowJSON challenger = challenge.GetField("challenger");
				if (challenger != null)
				{
					challenger.GetField(ref this.challengerID, "id", null);
					challenger.GetField(ref this.challengerName, "name", null);
				}
				ShadowJSON challenged = challenge.GetField("challenged");
				// Only the first challenged entry is read.
				if (challenged != null && challenged.list.Count > 0)
				{
					challenged.list[0].GetField(ref this.challengedID, "id", null);
					challenged.list[0].GetField(ref this.challengedName, "name", null);
				}
				// The scriptData values and partition feed the description arguments and the
				// optional header argument in the subclasses.
				ShadowJSON scriptData = challenge.GetField("scriptData");
				if (scriptData != null)
				{
					scriptData.GetField(ref this.challengerValue, "ChallengerValue", null);
					scriptData.GetField(ref this.challengedValue, "ChallengedValue", null);
					scriptData.GetField(ref this.partition, "Partition", null);
				}
			}
			this.challengerShortName = ShadowTools.PlayerFullNameToShortName(this.challengerName);
			this.challengedShortName = ShadowTools.PlayerFullNameToShortName(this.challengedName);
		}
	}
}
