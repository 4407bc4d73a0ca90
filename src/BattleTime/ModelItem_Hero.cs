/*
 * Describes one hero's upgradeable skill and boost. FromJSON reads a color, value ranges and enum
 * choices, caches localized headers, and registers three persisted integer levels keyed by the
 * hero name. The level getters turn those stored levels into current and next values, durations
 * and prices through the calculator methods. The UI string getters feed those numbers into
 * localized format strings on every access. FromJSON must run before any level-based getter,
 * because the sid fields stay null until it assigns them.
 */
using LorvoTix.Shadow;
using UnityEngine;

namespace LorvoTix.BattleTime
{
    public class ModelItem_Hero : ModelItem<ModelItem_Hero>
    {
        #region Static
        public enum Prefs
        {
            CurrentSkill,
            CurrentBoost,
            CurrentState,
        }

        /// <summary>
        /// Skill levels span 0 to 50, and the calculators divide by MaxSkill - MinSkill, so this
        /// range sets the step of the skill curve.
        /// </summary>
        public static int MinSkill = 0;

        public static int MaxSkill = 50;

        /// <summary>
        /// Boost levels span 0 to 8, used both as the interpolation span and as the bounds of the
        /// item sprite numbers.
        /// </summary>
        public static int MinBoost = 0;

        public static int MaxBoost = 8;
        #endregion

        #region Public Members
        /// <summary>
        /// Persisted per-hero levels assigned in FromJSON; sidCurrentState is registered there but
        /// read nowhere in this class.
        /// </summary>
        public ShadowPrefs.FieldInt sidCurrentSkill;
        public ShadowPrefs.FieldInt sidCurrentBoost;
        public ShadowPrefs.FieldInt sidCurrentState;
        #endregion

        #region Main Properties
        public Color32 color { get; private set; }
        public string title { get; private set; }
        public Enum_Skills skill { get; private set; }
        public Enum_Boosts boost { get; private set; }
        #endregion

        #region UI Strings
        public string skillHeader { get; private set; }
        public string skillSpriteName { get { return "Icon_HeroSkill_" + name; } }
        /// <summary>
        /// Shows the bonus above the base factor, so a skill value of 1.1 is passed to the format
        /// as 0.1.
        /// </summary>
        public string skillCurrParams { get { return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Skill_Params"), "HeroSkill_" + name, skillCurrValue - 1.0f); } }
        public string skillNextParams { get { return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Skill_Params"), "HeroSkill_" + name, skillNextValue - 1.0f); } }

        public string skillLevelHeader { get { return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("SkillLevel_Header"), sidCurrentSkill.value); } }
        public string skillLevelParams { get { return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("SkillLevel_Params"), sidCurrentSkill.value); } }

        public string skillPriceHeader { get; private set; }
        public string skillPriceParams { get { return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("SkillPrice_Params"), skillNextPriceCoins); } }

        public string skillTitleParams { get { return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("SkillTitle_Params"), sidCurrentSkill.value); } }

        public string boostHeader { get; private set; }
        public string boostSpriteName { get { return "Icon_HeroBoost_" + name; } }
        public string boostCurrParams { get { return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Boost_Params"), "HeroSkill_" + name, boostCurrValue, boostCurrDuration); } }
        public string boostNextParams { get { return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("Boost_Params"), "HeroSkill_" + name, boostNextValue, boostNextDuration); } }

        public string boostLevelHeader { get { return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("BoostLevel_Header"), sidCurrentBoost.value); } }
        public string boostLevelParams { get { return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("BoostLevel_Params"), sidCurrentBoost.value); } }

        public string boostPriceHeader { get; private set; }
        public string boostPriceParams { get { return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("BoostPrice_Params"), boostNextPriceCoins); } }

        public string boostTitleParams { get { return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("BoostTitle_Params"), sidCurrentBoost.value); } }
        #endregion

        #region Icon Sprites Names
        public string spriteHeadName { get; private set; }
        /// <summary>
        /// Current uses the stored boost level and next uses level + 1, so current at level 0 and
        /// next at level 8 both fall back to the shared button sprite.
        /// </summary>
        public string currSpriteItemName { get { return GetSpriteItemName(sidCurrentBoost.value); } }
        public string nextSpriteItemName { get { return GetSpriteItemName(sidCurrentBoost.value + 1); } }
        #endregion

        #region Value / Price GETTERS
        //skill
        public float skillCurrValue { get { return GetSkillValue(sidCurrentSkill.value); } }
        /// <summary>
        /// Next-level getters pass level + 1 without consulting IsSkillMax, so at level 50 they
        /// give the level-51 price and a value held at 1.5 by Lerp's clamping.
        /// </summary>
        public float skillNextValue { get { return GetSkillValue(sidCurrentSkill.value + 1); } }

        public int skillCurrPriceCoins { get { return GetSkillPriceCoins(sidCurrentSkill.value); } }
        public int skillCurrPriceStars { get { return GetSkillPriceStars(sidCurrentSkill.value); } }
        public int skillNextPriceCoins { get { return GetSkillPriceCoins(sidCurrentSkill.value + 1); } }
        public int skillNextPriceStars { get { return GetSkillPriceStars(sidCurrentSkill.value + 1); } }

        //boost
        public float boostCurrValue { get { return GetBoostValue(sidCurrentBoost.value); } }
        public float boostNextValue { get { return GetBoostValue(sidCurrentBoost.value + 1); } }

        public float boostCurrDuration { get { return GetBoostDuration(sidCurrentBoost.value); } }
        public float boostNextDuration { get { return GetBoostDuration(sidCurrentBoost.value + 1); } }

        public int boostNextPriceCoins { get { return GetBoostPriceCoins(sidCurrentBoost.value + 1); } }
        public int boostNextPriceStars { get { return GetBoostPriceStars(sidCurrentBoost.value + 1); } }
        #endregion

        #region Value / Price CALCULATORS
        /// <summary>
        /// Values beyond the range still count as max or min because the checks use &gt;= and
        /// &lt;=.
        /// </summary>
        public bool IsSkillMax() { return (sidCurrentSkill.value >= MaxSkill); }
        public bool IsSkillMin() { return (sidCurrentSkill.value <= MinSkill); }

        /// <summary>
        /// Interpolates linearly between the loaded min and max, with Mathf.Lerp clamping t to
        /// 0..1; t is the level divided by the span, with no MinSkill offset. With the defaults,
        /// level 10 gives t = 10/50 = 0.2 and 1.0 + 0.5 * 0.2 = 1.1.
        /// </summary>
        public float GetSkillValue(int level)
        {
            float t = ((float)level / (float)(MaxSkill - MinSkill));
            return (Mathf.Lerp(_minSkillValue, _maxSkillValue, t));
        }

        /// <summary>
        /// Equals 250 * level: level 3 costs 750 coins and level 0 costs 0.
        /// </summary>
        public int GetSkillPriceCoins(int level)
        {
            return ((level - 1) * 250 + 250);
        }

        /// <summary>
        /// The star price is the level number itself.
        /// </summary>
        public int GetSkillPriceStars(int level)
        {
            return (level);
        }

        public bool IsBoostMax() { return (sidCurrentBoost.value >= MaxBoost); }
        public bool IsBoostMin() { return (sidCurrentBoost.value <= MinBoost); }

        /// <summary>
        /// Same interpolation over the 0..8 boost span; with the default min and max both 2.0, the
        /// value is 2.0 at every level unless the JSON sets other bounds.
        /// </summary>
        public float GetBoostValue(int level)
        {
            float t = ((float)level / (float)(MaxBoost - MinBoost));
            return (Mathf.Lerp(_minBoostValue, _maxBoostValue, t));
        }

        /// <summary>
        /// With the default bounds 8 and 16, level 4 gives t = 4/8 = 0.5 and a duration of 12.
        /// </summary>
        public float GetBoostDuration(int level)
        {
            float t = ((float)level / (float)(MaxBoost - MinBoost));
            return (Mathf.Lerp(_minBoostDuration, _maxBoostDuration, t));
        }

        /// <summary>
        /// Doubles per level as 500 * 2^(level - 1), so level 1 costs 500 and level 4 costs 4000;
        /// boostNextPriceCoins asks for level + 1, which is at least 1 while the stored level is
        /// not negative.
        /// </summary>
        public int GetBoostPriceCoins(int level)
        {
            return (500 * (1 << (level - 1)));
        }

        public int GetBoostPriceStars(int level)
        {
            return (level);
        }
        #endregion

        #region Value Clamps
        /// <summary>
        /// These initializers hold until FromJSON reads replacements; the skill range 1.0 to 1.5
        /// means a fully upgraded skill adds half again.
        /// </summary>
        private float _minSkillValue = 1.0f;
        private float _maxSkillValue = 1.5f;

        private float _minBoostValue = 2.0f;
        private float _maxBoostValue = 2.0f;

        private float _minBoostDuration = 8.0f;
        private float _maxBoostDuration = 8.0f * 2.0f;

        /// <summary>
        /// Recharge bounds are loaded in FromJSON, but no getter in this class reads them.
        /// </summary>
        private float _minBoostRecharge = 60.0f;
        private float _maxBoostRecharge = 60.0f * 1.5f;
        #endregion

        #region Getters
        /// <summary>
        /// Accepts 1 through MaxBoost; zero, negatives and numbers above MaxBoost all map to the
        /// shared button sprite.
        /// </summary>
        public string GetSpriteItemName(int num)
        {
            if (num > MinBoost && num <= MaxBoost)
                return ("Item_" + name + "_" + num);

            return ("UI_Button_Boosts");
        }
        #endregion

        #region Main Methods
        public override void FromJSON(ShadowJSON jo)
        {
            base.FromJSON(jo);

            // Reads four numeric entries of the Color array as red, green, blue and alpha; each is
            // truncated by the byte cast, so entries are on the 0..255 scale.
            this.color = new Color32((byte)jo["Color"][0].f, (byte)jo["Color"][1].f, (byte)jo["Color"][2].f, (byte)jo["Color"][3].f);

            // Each GetField call writes into a private clamp field by reference; the calculators
            // read these fields on every call.
            jo.GetField(ref _minSkillValue, "MinSkillValue");
            jo.GetField(ref _maxSkillValue, "MaxSkillValue");

            jo.GetField(ref _minBoostValue, "MinBoostValue");
            jo.GetField(ref _maxBoostValue, "MaxBoostValue");

            jo.GetField(ref _minBoostDuration, "MinBoostDuration");
            jo.GetField(ref _maxBoostDuration, "MaxBoostDuration");

            jo.GetField(ref _minBoostRecharge, "MinBoostRecharge");
            jo.GetField(ref _maxBoostRecharge, "MaxBoostRecharge");

            // The title, headers and price headers are localized once here and cached, while the
            // Params getters look up their format on every read.
            this.title = IServiceLocalization_Local.instance.Get("HeroTitle_Header_" + name);
            
            // The skill and boost enums are parsed from JSON strings, and their names then select
            // the header localization keys.
            this.skill = ShadowTools.ToEnum(jo["Skill"].str, Enum_Skills.Count);
            this.skillHeader = IServiceLocalization_Local.instance.Get("Skill_Header_" + this.skill.ToString());
            this.skillPriceHeader = ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("SkillPrice_Header"), "HeroSkill_" + name);

            this.boost = ShadowTools.ToEnum(jo["Boost"].str, Enum_Boosts.Count);
            this.boostHeader = IServiceLocalization_Local.instance.Get("Boost_Header_" + this.boost.ToString());
            this.boostPriceHeader = ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get("BoostPrice_Header"), "HeroSkill_" + name);

            // Each key joins the hero name and the Prefs member name, as in
            // Hero_<name>.CurrentSkill, with 0 as the starting value, so name must already be set
            // at this point.
            this.sidCurrentSkill = ShadowPrefs.FieldInt.Register("Hero_" + name + "." + Prefs.CurrentSkill.ToString(), 0, ShadowPrefs.Field.ChangeType.Max, false);
            this.sidCurrentBoost = ShadowPrefs.FieldInt.Register("Hero_" + name + "." + Prefs.CurrentBoost.ToString(), 0, ShadowPrefs.Field.ChangeType.Max, false);
            this.sidCurrentState = ShadowPrefs.FieldInt.Register("Hero_" + name + "." + Prefs.CurrentState.ToString(), 0, ShadowPrefs.Field.ChangeType.Max, false);

            this.spriteHeadName = "Icon_Head_" + name;
        }
        #endregion
    }
}
