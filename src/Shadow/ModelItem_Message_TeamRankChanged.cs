/*
 * A message comparing the player's team with another team on a leaderboard, turned into localized
 * header and description text. Both are read from keys built from the leaderboard code and
 * formatted through TryFormat, which returns a template unformatted when its placeholders don't
 * fit.
 */
namespace LorvoTix.Shadow
{
    public class ModelItem_Message_TeamRankChanged : ModelItem_Message
    {
        public string leaderboardName;
        private string _leaderboardShortCode;
        public string youTeamID;
        public string youTeamName;
        public long youValue;
        public long youRank;
        public string themTeamID;
        public string themTeamName;
        public long themValue;
        public long themRank;

        public string partition;

        public string leaderboardShortCode
        {
            get
            {
                return _leaderboardShortCode;
            }
            set
            {
                // Must not be null. Three dot-separated parts give the code from the first and
                // partition from the third: "TR.S1.EU" gives "TR" and "EU". Other counts keep the
                // whole value and leave partition as it was.
                var parts = value.Split('.');
                if (parts.Length == 3)
                {
                    _leaderboardShortCode = parts[0];
                    partition = parts[2];
                }
                else
                {
                    _leaderboardShortCode = value;
                }
            }
        }
        public override string headerText
        {
            get
            {
                // Partition, when set, fills {0} of the header.
                if (string.IsNullOrEmpty(partition))
                {
                    return ShadowTools.TryFormat
                    (
                        IServiceLocalization_Local.instance.Get("Message_Header_TeamRankChanged_" + leaderboardShortCode)
                    );
                }
                else
                {
                    return ShadowTools.TryFormat
                    (
                        IServiceLocalization_Local.instance.Get("Message_Header_TeamRankChanged_" + leaderboardShortCode),
                        partition
                    );
                }
            }
        }

        public override string descriptionText
        {
            get
            {
                // Placeholders: {0} your team name, {1} theirs, {2} your value, {3} theirs.
                return ShadowTools.TryFormat
                (
                    IServiceLocalization_Local.instance.Get("Message_Description_TeamRankChanged_" + leaderboardShortCode),
                    youTeamName,
                    themTeamName,
                    youValue,
                    themValue
                );
            }
        }
    }
}
