/*
 * Holds a Facebook friend's ID and name. name is built as "socialName-socialID", and assignments
 * to it are ignored.
 */
using System;
using Facebook.Unity;

namespace LorvoTix.Shadow
{
	public class ModelItem_FacebookFriend : ModelItem<ModelItem_FacebookFriend>
	{
		public Action onChange;
		public override string name { get
		{
			return this.socialName + "-" + this.socialID;
		} set
		{
		} }
		public string socialID { get; set; }
		public string socialName { get; set; }
	}
}
