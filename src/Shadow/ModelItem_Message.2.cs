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
                // Only a code with exactly three dot-separated parts is split: the first part
                // becomes the short code, the third becomes the partition, and the middle part is
                // dropped. For example, "Weekly.X.North" gives the short code "Weekly" and the
                // partition "North". Any other count, including a plain code with no dots, is
                // stored whole and leaves partition as it was. A null value throws on Split.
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
                // The localization key always uses the short code only. The partition is supplied
                // as format argument {0} only when it is set, so one string serves every
                // partition.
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
                // The argument order is fixed: rank is {0} and value is {1} in the localized
                // description string.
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
                // This uses the same three-part split as the new high score message. The first
                // part becomes the short code, the third part becomes the partition, and any other
                // shape is kept whole.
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
                // The rank is {0} and the team's value is {1} in the localized string.
                return ShadowTools.TryFormat
                (
                    IServiceLocalization_Local.instance.Get("Message_Description_NewTeamScore_" + leaderboardShortCode),
                    youRank,
                    youValue
                );
            }
        }
    }
    public class ModelItem_Message_Script : ModelItem_Message
    {
        public string extCode;

        public override string headerText
        {
            get
            {
                // The localization key is chosen by extCode, and summary fills {0}.
                return ShadowTools.TryFormat
                (
                    IServiceLocalization_Local.instance.Get("Message_Header_Script_" + extCode),
                    summary
                );
            }
        }
        public override string descriptionText
        {
            get
            {
                return ShadowTools.TryFormat
                (
                    IServiceLocalization_Local.instance.Get("Message_Description_Script_" + extCode),
                    summary
                );
            }
        }
    }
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
                // This uses the same three-part split. The partition feeds the header only.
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
                // The format slots are: {0} is your short name, {1} is their short name, {2} is
                // your value and {3} is their value. The localized string must keep this order.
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
                // This uses the same three-part split. The partition feeds the header only.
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
                // The format slots are: {0} is your team name, {1} is their team name, {2} is your
                // value and {3} is their value.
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
