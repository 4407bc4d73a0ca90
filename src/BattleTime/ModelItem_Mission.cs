/*
 * Models one map mission. FromJSON reads a positional JSON array holding the number, scene scheme,
 * texture, flips, map point and neighbor numbers, then registers four persisted values keyed by
 * the zero-padded mission number. The stored difficulty is the highest tier cleared, with -1
 * before any clear. The getters derive the next tier from it, clamped into 0..4, to pick titles,
 * rewards, stars and map pointer sprites. The static title, status and format strings are shared
 * by all missions and are not assigned in this file.
 */
using System.Collections.Generic;
using LorvoTix.Shadow;
using UnityEngine;

namespace LorvoTix.BattleTime
{
    public class ModelItem_Mission : ModelItem<ModelItem_Mission>
    {
        #region Static
        public enum Prefs
        {
            Availability,
            Difficulty,
            PlayerScore,
            PlayerTime,
        }

        public enum Difficulty
        {
            Simple,
            Normal,
            Expert,
            Brutal,
            Unreal,
        }

        /// <summary>
        /// Tier bounds matching the Difficulty indexes, from Simple = 0 to Unreal = 4.
        /// </summary>
        public static int MinDifficulty = 0;

        public static int MaxDifficulty = 4;

        public enum Handler
        {
            Player,
            Enemy0,
            Enemy1,
            Enemy2,
            Enemy3,
            Enemy4,
        }

        /// <summary>
        /// Shared by every mission; GetDifficultyTitle, GetMissionStatus and the format getters use
        /// them as given.
        /// </summary>
        public static string DifficultyTitleSimple;
        public static string DifficultyTitleNormal;
        public static string DifficultyTitleExpert;
        public static string DifficultyTitleBrutal;
        public static string DifficultyTitleUnreal;

        public static string MissionStatusActive;
        public static string MissionStatusPassed;

        public static string FormatItemMissionHeader;
        public static string FormatItemMissionReward;
        public static string FormatItemMissionDetail;
        #endregion


        #region Meta
        public bool flipH { get; private set; }
        public bool flipV { get; private set; }

        public string scheme { get; private set; }
        public string texture { get; private set; }
        public Vector2 point { get; private set; }
        #endregion


        #region Pref
        public ShadowPrefs.FieldInt sidAvailability;
        public ShadowPrefs.FieldInt sidDifficulty;
        public ShadowPrefs.FieldInt sidPlayerScore;
        public ShadowPrefs.FieldInt sidPlayerTime;
        #endregion


        #region Main Properties
        /// <summary>
        /// Mission numbers of adjacent map points, filled from the seventh JSON entry.
        /// </summary>
        public List<int> neighbors;
        public int num { get; private set; }
        #endregion


        #region UI Strings
        /// <summary>
        /// Measured against the top tier: one star marker per tier still above the stored
        /// difficulty, or the passed text once Unreal is stored.
        /// </summary>
        public string lastMissionStatus { get { return (GetMissionStatus(Difficulty.Unreal)); } }
        /// <summary>
        /// Clamping keeps the enum cast inside 0..4, so a stored -1 shows Simple for both current
        /// and next, and a stored 4 shows Unreal for next.
        /// </summary>
        public string currDifficultyTitle { get { return (GetDifficultyTitle((Difficulty)Mathf.Clamp(sidDifficulty.value + 0, MinDifficulty, MaxDifficulty))); } }
        public string nextDifficultyTitle { get { return (GetDifficultyTitle((Difficulty)Mathf.Clamp(sidDifficulty.value + 1, MinDifficulty, MaxDifficulty))); } }

        public int nextRewardCoins { get { return GetRewardCoins((Difficulty)Mathf.Clamp(sidDifficulty.value + 1, MinDifficulty, MaxDifficulty)); } }
        public int nextRewardStars { get { return GetRewardStars((Difficulty)Mathf.Clamp(sidDifficulty.value + 1, MinDifficulty, MaxDifficulty)); } }

        /// <summary>
        /// Arguments are the next tier title, the mission number and the status, in that order, so
        /// the shared format uses placeholders 0 to 2.
        /// </summary>
        public string formatItemMissionHeader { get { return (string.Format(FormatItemMissionHeader, nextDifficultyTitle, num, lastMissionStatus)); } }
        public string formatItemMissionReward { get { return (string.Format(FormatItemMissionReward, nextRewardCoins, nextRewardStars)); } }
        #endregion


        #region Difficulty
        //for mission pointer
        public string nextSpriteDifficultyName
        {
            get
            {
                // Stored 1 gives 2 and MapPointer_Difficulty_3; stored -1 gives 0 and the
                // available pointer; stored 4 gives 5 and the completed pointer.
                int difficulty = (sidDifficulty.value + 1);
                if(difficulty > MinDifficulty && difficulty <= MaxDifficulty)
                    return (GetSpriteDifficultyName((Difficulty)difficulty));

                if(difficulty <= MinDifficulty)
                    return ("MapPointer_Available");

                if(difficulty >= MaxDifficulty)
                    return ("MapPointer_Completed");

                return ("MapPointer_Available");
            }
        }

        public bool isMinDifficulty { get { return (sidDifficulty.value <= MinDifficulty); } }
        public bool isMaxDifficulty { get { return (sidDifficulty.value >= MaxDifficulty); } }
        #endregion

        #region Predicates
        public bool availability { get { return (sidAvailability.value > 0); } }
        /// <summary>
        /// True once any tier, including Simple, has been stored; the -1 default keeps it false.
        /// </summary>
        public bool completed { get { return (sidDifficulty.value >= MinDifficulty); } }
        #endregion


        #region Score Functions
        /// <summary>
        /// Score grows with killedUnits, capturedBuildings weighted by mission number and tier, and
        /// falls with time, e.g. killedUnits 10, capturedBuildings 2, num 5, Normal, time 20 gives
        /// 20*2*1000/20 = 2000; time 0 throws a divide-by-zero exception.
        /// </summary>
        public int GetMissionScore(int killedUnits, int capturedBuildings, int time, Difficulty difficulty)
        {
            return ((killedUnits + capturedBuildings * num) * ((int)difficulty + 1) * 1000 / time);
        }

        /// <summary>
        /// Builds one [Currency_Stars] marker per star that clearing the given tier would earn, so
        /// stored 1 with Unreal gives 3 markers; with no stars left it returns MissionStatusPassed.
        /// </summary>
        public string GetMissionStatus(Difficulty difficulty)
        {
            int stars = GetRewardStars(difficulty);
            string status = string.Empty;
            for(int i = 0; i < stars; i++)
            {
                status += ("[Currency_Stars]");
            }

            return (stars > 0 ? status : MissionStatusPassed);
        }
        #endregion


        #region Getters
        /// <summary>
        /// Values outside the five named tiers fall through to the enum's ToString.
        /// </summary>
        public string GetDifficultyTitle(Difficulty difficulty)
        {
            switch(difficulty)
            {
                case (Difficulty.Simple) : return (DifficultyTitleSimple);
                case (Difficulty.Normal) : return (DifficultyTitleNormal);
                case (Difficulty.Expert) : return (DifficultyTitleExpert);
                case (Difficulty.Brutal) : return (DifficultyTitleBrutal);
                case (Difficulty.Unreal) : return (DifficultyTitleUnreal);
            }

            return (difficulty.ToString());
        }

        /// <summary>
        /// The base reward grows by 10 per mission number and scales with tier: mission 5 at Expert
        /// gives (100 + 40) * 3 = 420 coins.
        /// </summary>
        public int GetRewardCoins(Difficulty difficulty)
        {
            int reward = 0;
            int diff = (int)difficulty;
            reward = (100 + (num - 1) * 10) * (diff + 1);

            return (reward);
        }

        /// <summary>
        /// Counts the tiers between the stored difficulty and the given one: stored -1 with Brutal
        /// (3) gives 4, and a tier at or below the stored one gives 0.
        /// </summary>
        public int GetRewardStars(Difficulty difficulty)
        {
            int stars = 0;
            int diff = (int)difficulty;

            if(sidDifficulty.value >= diff)
                return (0);

            for(int i = diff; i > sidDifficulty.value; i--)
            {
                stars++;
            }

            return (stars);
        }

        /// <summary>
        /// Sprite numbers start at 1, so Simple maps to MapPointer_Difficulty_1.
        /// </summary>
        public string GetSpriteDifficultyName(Difficulty difficulty)
        {
            return (string.Format("MapPointer_Difficulty_{0}", (int)difficulty + 1));
        }

        /// <summary>
        /// For an enemy on mission 40 at Brutal this gives 1 + 0.5 * 0.1 + 3 * 0.1 = 1.35, while
        /// the player always gets 1.0.
        /// </summary>
        public float GetBaseSkillValue(Difficulty difficulty, Handler handler)
        {
            //'num' uses just for correction each mission difficulty
            switch(handler)
            {
                case (Handler.Player) : return (1.0f);
                case (Handler.Enemy0) :
                case (Handler.Enemy1) :
                case (Handler.Enemy2) :
                case (Handler.Enemy3) :
                case (Handler.Enemy4) : return (1.0f + (num / 80.0f) * 0.1f + (int)difficulty * 0.1f);
            }

            return (1.0f);
        }
        #endregion


        #region Main Methods
        public override void FromJSON(ShadowJSON jo)
        {
            // Reads positional entries rather than named fields and sets name itself instead of
            // calling base.FromJSON, so mission 7 is named 007.
            num = (int)jo[0].f;
            name = num.ToString("D3");
            scheme = "Level_" + jo[1].str;
            texture = jo[2].str;
            flipH = (int)jo[3].f == 1;
            flipV = (int)jo[4].f == 1;
            // Shifts the raw map coordinates by fixed offsets, so (3100, 400) becomes (28, 46).
            point = new Vector2(jo[5][0].f - 3 * 1024.0f, jo[5][1].f - 1 * 384.0f + 30.0f);

            neighbors = new List<int>();

            foreach (var item in jo[6].list)
            {
                neighbors.Add((int)item.f);
            }

            // Only mission 1 starts available, and difficulty starts at -1 so no tier counts as
            // cleared. The time value starts at int.MaxValue and uses the Min change type, while
            // the other three use Max.
            sidAvailability = ShadowPrefs.FieldInt.Register("Mission_" + name + "." + Prefs.Availability.ToString(), num == 1 ? 1 : 0, ShadowPrefs.Field.ChangeType.Max, false);
            sidDifficulty = ShadowPrefs.FieldInt.Register("Mission_" + name + "." + Prefs.Difficulty.ToString(), -1, ShadowPrefs.Field.ChangeType.Max, false);
            sidPlayerScore = ShadowPrefs.FieldInt.Register("Mission_" + name + "." + Prefs.PlayerScore.ToString(), 0, ShadowPrefs.Field.ChangeType.Max, false);
            sidPlayerTime = ShadowPrefs.FieldInt.Register("Mission_" + name + "." + Prefs.PlayerTime.ToString(), int.MaxValue, ShadowPrefs.Field.ChangeType.Min, false);
        }

        /// <summary>
        /// Returns the base result unchanged.
        /// </summary>
        public override ShadowJSON ToJSON()
        {
            return (base.ToJSON());
        }
        #endregion
    }
}
