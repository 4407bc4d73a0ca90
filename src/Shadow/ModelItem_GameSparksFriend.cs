/*
 * Holds a friend's player ID and name plus four further ID strings. name is built as
 * "playerName-playerID", and assignments to it are discarded.
 */
using System;

namespace LorvoTix.Shadow
{
	public class ModelItem_GameSparksFriend : ModelItem<ModelItem_GameSparksFriend>
	{
		public Action onChange;
		public override string name { get
		{
			return this.playerName + "-" + this.playerID;
		} set
		{
		} }
		public string playerID { get; set; }
		public string playerName { get; set; }
		public string FBID { get; set; }
		public string GCID { get; set; }
		public string GYID { get; set; }
		public string KOID { get; set; }
	}
}
