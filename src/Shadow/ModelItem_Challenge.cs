/*
 * Holds one challenge parsed from JSON and derives from it a display name, localized header and
 * description, and an icon. FromJSON copies the top-level fields, the challenger object, the first
 * entry of the challenged list and the scriptData values. It then derives short names for both
 * players and sets incoming by comparing the challenged ID with the current GameSparks user.
 */
using System;
using UnityEngine;
using GameSparks.Core;

namespace LorvoTix.Shadow
{
	public class ModelItem_Challenge : ModelItem<ModelItem_Challenge>
	{
		public Action onChange;
		public string challengeID;
		public string challengeShortCode;
		public string challengerID;
		public string challengerName;
		public string challengerShortName;
		public int challengerValue;
		public string challengedID;
		public string challengedName;
		public string challengedShortName;
		public int challengedValue;
		public string endDate;
		public string state;
		public string partition;
		public bool incoming;
		/// <summary>
		/// Built as "shortCode-challengeID". Assignments are discarded.
		/// </summary>
		public override string name { get
		{
			return this.challengeShortCode + "-" + this.challengeID;
		} set
		{
		} }
		/// <summary>
		/// The partition fills {0} of "Challenge_Header_&lt;shortCode&gt;" when present. Otherwise
		/// the text is formatted with no arguments.
		/// </summary>
		public virtual string headerText { get
		{
			return (!string.IsNullOrEmpty(this.partition)) ? ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Challenge_Header_" + this.challengeShortCode), new object[]
			{
				this.partition
			}) : ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Challenge_Header_" + this.challengeShortCode), new object[0]);
		} }
		/// <summary>
		/// Arguments in order: challenger short name, challenged short name, challenger value,
		/// challenged value.
		/// </summary>
		public virtual string descriptionText { get
		{
			return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Challenge_Description_" + this.challengeShortCode), new object[]
			{
				this.challengerShortName,
				this.challengedShortName,
				this.challengerValue,
				this.challengedValue
			});
		} }
		public virtual string iconName { get
		{
			return (!this.incoming) ? "Icon_Yellow_Challenge_Out" : "Icon_Yellow_Challenge_In";
		} }
		/// <summary>
		/// Parses the string and passes the result to the ShadowJSON overload.
		/// </summary>
		public void FromJSON(string jsonString)
		{
			this.FromJSON(new ShadowJSON(jsonString, -2, false, false));
		}
		public override void FromJSON(ShadowJSON jo)
		{
			base.FromJSON(jo);
			jo.GetField(ref this.challengeID, "challengeId", null);
			jo.GetField(ref this.challengeShortCode, "shortCode", null);
			jo.GetField(ref this.state, "state", null);
			jo.GetField(ref this.endDate, "endDate", null);
			ShadowJSON challenger = jo.GetField("challenger");
			if (challenger != null)
			{
				challenger.GetField(ref this.challengerID, "id", null);
				challenger.GetField(ref this.challengerName, "name", null);
			}
			ShadowJSON challenged = jo.GetField("challenged");
			// Only the first challenged entry is read. An empty list leaves both challenged fields
			// unchanged.
			if (challenged != null && challenged.list.Count > 0)
			{
				challenged.list[0].GetField(ref this.challengedID, "id", null);
				challenged.list[0].GetField(ref this.challengedName, "name", null);
			}
			ShadowJSON scriptData = jo.GetField("scriptData");
			if (scriptData != null)
			{
				scriptData.GetField(ref this.challengerValue, "ChallengerValue", null);
				scriptData.GetField(ref this.challengedValue, "ChallengedValue", null);
				scriptData.GetField(ref this.partition, "Partition", null);
			}
			this.challengerShortName = ShadowTools.PlayerFullNameToShortName(this.challengerName);
			this.challengedShortName = ShadowTools.PlayerFullNameToShortName(this.challengedName);
			// True only when the current user is the one being challenged. incoming selects the
			// "In" or "Out" icon.
			this.incoming = (IService_GameSparks.instance.userID == this.challengedID);
		}
	}
}
