/*
 * Message about a change in leaderboard rank. The header and description keys end in the
 * leaderboard short code, and the header takes the partition as {0} when one is set. The
 * description compares your short name and value with the other player's. FromJSON adds only the
 * two short names after the base fields.
 */
using System;
using UnityEngine;
using GameSparks.Core;

namespace LorvoTix.Shadow
{
	public class ModelItem_Message_GlobalRankChanged : ModelItem_Message
	{
		public string leaderboardName;
		string _leaderboardShortCode;
		/// <summary>
		/// A value with exactly three dot-separated parts, such as "A.B.C", stores "A" as the short
		/// code and "C" as the partition, and drops "B". Any other value is stored whole and leaves
		/// the partition unchanged.
		/// </summary>
		public string leaderboardShortCode { get
		{
			return this._leaderboardShortCode;
		} set
		{
			string[] parts = value.Split(new char[]
			{
				'.'
			});
			if (parts.Length == 3)
			{
				this._leaderboardShortCode = parts[0];
				this.partition = parts[2];
			}
			else
			{
				this._leaderboardShortCode = value;
			}
		} }
		public string youUserID;
		public string youUserName;
		public string youUserShortName;
		public long youValue;
		public long youRank;
		public string themUserID;
		public string themUserName;
		public string themUserShortName;
		public long themValue;
		public long themRank;
		public string partition;
		public override string headerText { get
		{
			return (!string.IsNullOrEmpty(this.partition)) ? ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Message_Header_GlobalRankChanged_" + this.leaderboardShortCode), new object[]
			{
				this.partition
			}) : ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Message_Header_GlobalRankChanged_" + this.leaderboardShortCode), new object[0]);
		} }
		/// <summary>
		/// Arguments in order: your short name, their short name, your value, their value. The
		/// ranks are not passed.
		/// </summary>
		public override string descriptionText { get
		{
			return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Message_Description_GlobalRankChanged_" + this.leaderboardShortCode), new object[]
			{
				this.youUserShortName,
				this.themUserShortName,
				this.youValue,
				this.themValue
			});
		} }
		/// <summary>
		/// The short names are derived from whatever youUserName and themUserName hold when this
		/// runs.
		/// </summary>
		public override void FromJSON(ShadowJSON jo)
		{
			base.FromJSON(jo);
			this.youUserShortName = ShadowTools.PlayerFullNameToShortName(this.youUserName);
			this.themUserShortName = ShadowTools.PlayerFullNameToShortName(this.themUserName);
		}
	}
}
