/*
 * Message from a friend. The header formats senderName as {0}, and the description formats
 * senderName and then message. The parsing and the icon are inherited unchanged from the base
 * message.
 */
using UnityEngine;
using GameSparks.Core;

namespace LorvoTix.Shadow
{
	public class ModelItem_Message_Friend : ModelItem_Message
	{
		public string senderID;
		public string senderName;
		public string message;
		public override string headerText { get
		{
			return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Message_Header_Friend"), new object[]
			{
				this.senderName
			});
		} }
		public override string descriptionText { get
		{
			return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Message_Description_Friend"), new object[]
			{
				this.senderName,
				this.message
			});
		} }
	}
}
