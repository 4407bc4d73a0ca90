/*
 * A team's new leaderboard score as localized header and description text, both read from keys
 * built from the leaderboard code and formatted through TryFormat.
 */
namespace LorvoTix.Shadow
{
    public class ModelItem_Message_NewTeamScore : ModelItem_Message
    {
        public string leaderboardName;
        private string _leaderboardShortCode;
        public string youTeamID;
        public string youTeamName;
        public long youValue;
        public long youRank;
        public string partition;

        public string leaderboardShortCode
        {
            get
            {
                return _leaderboardShortCode;
            }
            set
            {
                // Needs a non-null value. With exactly three dot-separated parts, the first
                // becomes the code and the third the partition ("TEAM.X.ASIA" gives "TEAM" and
                // "ASIA"); otherwise the whole value is the code and partition is untouched.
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
                // With no partition the template is formatted without arguments; otherwise
                // partition fills {0}.
                if (string.IsNullOrEmpty(partition))
                {
                    return ShadowTools.TryFormat
                    (
                        IServiceLocalization_Local.instance.Get("Message_Header_NewTeamScore_" + leaderboardShortCode)
                    );
                }
                else
                {
                    return ShadowTools.TryFormat
                    (
                        IServiceLocalization_Local.instance.Get("Message_Header_NewTeamScore_" + leaderboardShortCode),
                        partition
                    );
                }
            }
        }

        public override string descriptionText
        {
            get
            {
                // {0} is the team's rank and {1} its score value.
                return ShadowTools.TryFormat
                (
                    IServiceLocalization_Local.instance.Get("Message_Description_NewTeamScore_" + leaderboardShortCode),
                    youRank,
                    youValue
                );
            }
        }
    }
}
