/*
 * A new-high-score message turned into localized header and description text. Setting
 * leaderboardShortCode can also fill partition, and the header formats that partition into its
 * template when it is set. Each text comes from a localization key built from the leaderboard code
 * and passes through TryFormat, so a template whose placeholders don't match the arguments shows
 * as raw text.
 */
namespace LorvoTix.Shadow
{
    public class ModelItem_Message_NewHighScore : ModelItem_Message
    {
        public string leaderboardName;
        private string _leaderboardShortCode;
        public string youUserID;
        public string youUserName;
        public string youUserShortName;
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
                // The value must not be null. Exactly three dot-separated parts keep the first as
                // the code and the third as partition, dropping the middle: "SCORE.WEEK.EU" gives
                // code "SCORE" and partition "EU". Any other count keeps the whole value and
                // leaves partition as it was.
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
                if (string.IsNullOrEmpty(partition))
                {
                    return ShadowTools.TryFormat
                    (
                        IServiceLocalization_Local.instance.Get("Message_Header_NewHighScore_" + leaderboardShortCode)
                    );
                }
                else
                {
                    return ShadowTools.TryFormat
                    (
                        IServiceLocalization_Local.instance.Get("Message_Header_NewHighScore_" + leaderboardShortCode),
                        partition
                    );
                }
            }
        }
        public override string descriptionText
        {
            get
            {
                return ShadowTools.TryFormat
                (
                    IServiceLocalization_Local.instance.Get("Message_Description_NewHighScore_" + leaderboardShortCode),
                    youRank,
                    youValue
                );
            }
        }
        public override string iconName
        {
            get
            {
                return "Icon_Yellow_Message_NewHighScore";
            }
        }

        public override void FromJSON(ShadowJSON jo)
        {
            base.FromJSON(jo);            
        }
    }
}
