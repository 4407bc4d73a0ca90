/*
 * Holds one leaderboard row with user, time, rank and score. Its name is the userID, and assigning
 * name has no effect.
 */
using System;

namespace LorvoTix.Shadow
{
	public class ModelItem_Leader : ModelItem<ModelItem_Leader>
	{
		public Action onChange;
		public string userID;
		public string userName;
		public string when;
		public int rank;
		public int score;
		public override string name { get
		{
			return this.userID;
		} set
		{
		} }
		public string FBID { get; set; }
	}
}
