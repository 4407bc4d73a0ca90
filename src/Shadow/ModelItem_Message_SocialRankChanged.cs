/*
 * A message comparing the player ("you") with another player ("them") on a leaderboard, rendered
 * as localized header and description text. The leaderboard code setter may fill partition, which
 * the header formats in when present; the description formats both players' short names and
 * values. All templates go through TryFormat, so a mismatched template shows unformatted.
 */
namespace LorvoTix.Shadow
{
    public class ModelItem_Message_SocialRankChanged : ModelItem_Message
    {
        public string leaderboardName;
        private string _leaderboardShortCode;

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

        public string leaderboardShortCode
        {
            get
            {
                return _leaderboardShortCode;
            }
            set
            {
                // The value must not be null; "CODE.X.P" splits into code "CODE" and partition
                // "P". Any count of parts other than three keeps the whole string as the code and
                // leaves partition unchanged.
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
                // An empty or null partition formats the header with no arguments.
                if (string.IsNullOrEmpty(partition))
                {
                    return ShadowTools.TryFormat
                    (
                        IServiceLocalization_Local.instance.Get("Message_Header_SocialRankChanged_" + leaderboardShortCode)
                    );
                }
                else
                {
                    return ShadowTools.TryFormat
                    (
                        IServiceLocalization_Local.instance.Get("Message_Header_SocialRankChanged_" + leaderboardShortCode),
                        partition
                    );
                }
            }
        }

        public override string descriptionText
        {
            get
            {
                // Placeholders: {0} your short name, {1} theirs, {2} your value, {3} theirs.
                return ShadowTools.TryFormat
                (
                    IServiceLocalization_Local.instance.Get("Message_Description_SocialRankChanged_" + leaderboardShortCode),
                    youUserShortName,
                    themUserShortName,
                    youValue,
                    themValue                    
                );
            }
        }

        public override string iconName
        {
            get
            {
                return "Icon_Yellow_Message_SocialRankChanged";
            }
        }

        public override void FromJSON(ShadowJSON jo)
        {
            base.FromJSON(jo);
        }
    }
}
