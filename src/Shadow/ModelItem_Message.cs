/*
 * Base for messages parsed from JSON. FromJSON reads the message ID, type, notification flag and
 * summary. The virtual header, description and icon give plain defaults, which subclasses replace
 * with localized text built from their own fields.
 */
using System;
using UnityEngine;
using GameSparks.Core;

namespace LorvoTix.Shadow
{
	public class ModelItem_Message : ModelItem<ModelItem_Message>
	{
		public Action onChange;
		public string messageID;
		public string messageType;
		public bool notification;
		public string summary;
		/// <summary>
		/// The message ID serves as the item name. Assignments are discarded.
		/// </summary>
		public override string name { get
		{
			return this.messageID;
		} set
		{
		} }
		public virtual string headerText { get
		{
			return this.messageType;
		} }
		public virtual string descriptionText { get
		{
			// For example, summary "Hi" and ID "m1" give "Hi (m1)".
			return this.summary + " (" + this.messageID + ")";
		} }
		public virtual string iconName { get
		{
			return "Icon_Yellow_Message";
		} }
		public void FromJSON(string jsonString)
		{
			this.FromJSON(new ShadowJSON(jsonString, -2, false, false));
		}
		public override void FromJSON(ShadowJSON jo)
		{
			base.FromJSON(jo);
			jo.GetField(ref this.messageID, "messageId", null);
			// The JSON "@class" value is stored as the type and shown unchanged by the default
			// headerText.
			jo.GetField(ref this.messageType, "@class", null);
			jo.GetField(ref this.notification, "notification", null);
			jo.GetField(ref this.summary, "summary", null);
		}
	}
}
