/*
 * Hosts the hero items. Parsing reads the default hero name and registers a saved current-hero
 * name that starts from it. The display helpers sum skill or boost figures over every hero whose
 * skill or boost matches. Parse must run before currentHero is read, because Parse creates the
 * saved field.
 */
using LorvoTix.Shadow;
using System.Xml;
using UnityEngine;

#pragma warning disable 414, 162

namespace LorvoTix.BattleTime
{
	public class ModelHost_Heroes : ModelHost<ModelHost_Heroes, ModelItem_Hero>
	{
		public enum Prefs
		{
			CurrentHeroName
		}

		private string _defaultHeroName;

		public ShadowPrefs.FieldString ssdCurrentHeroName;

		//-- Hosting --

		public ModelHost_Heroes()
		{

		}

		protected override void Parse(ShadowJSON jo)
		{
			base.Parse(jo);

			this._defaultHeroName = jo["DefaultHeroName"].str;

			// The key is "Heroes.CurrentHeroName"; renaming the enum member changes the key and
			// loses the saved choice.
			this.ssdCurrentHeroName = ShadowPrefs.FieldString.Register("Heroes." + Prefs.CurrentHeroName.ToString(),
				_defaultHeroName, ShadowPrefs.Field.ChangeType.Set, false);
		}

		//-- Accessors --

		public ModelItem_Hero currentHero
		{
			get
			{
				// Returns null when the saved name matches no loaded hero.
				if (_dictionary.ContainsKey(ssdCurrentHeroName.value))
					return _dictionary[ssdCurrentHeroName.value];

				return null;
			}
		}

		//-- Formatting --

		public Color32 GetLevelColor(int level)
		{
			// Bands of ten are checked from the top down: 35 gives CC3, 70 and above give CC7, and
			// negative levels fall through to White.
			if (level >= 70) return ShadowPalette.CC7;
			if (level >= 60) return ShadowPalette.CC6;
			if (level >= 50) return ShadowPalette.CC5;
			if (level >= 40) return ShadowPalette.CC4;
			if (level >= 30) return ShadowPalette.CC3;
			if (level >= 20) return ShadowPalette.CC2;
			if (level >= 10) return ShadowPalette.CC1;
			if (level >= 00) return ShadowPalette.CC0;

			return ShadowPalette.White;
		}

		public string GetSkillHeader(Enum_Skills skill)
		{
			return Shadow.IServiceLocalization_Local.instance.Get("Skill_Header_" + skill.ToString());
		}

		public string GetSkillParams(Enum_Skills skill)
		{
			// The summed value minus 1 is what gets shown: a sum of 1.25 shows 0.25, and no
			// matching hero shows -1.
			float value = GetSkillValue(skill) - 1f;

			return ShadowTools.TryFormat(Shadow.IServiceLocalization_Local.instance.Get("Skill_Params"), new object[]
			{
				skill, // Skill Name                        --> {0}
				value  // Skill Value                       --> {1}
			});
		}

		public float GetSkillValue(Enum_Skills skill)
		{
			float summ = 0;

			// Every hero in the host counts, not only the current one.
			foreach (ModelItem_Hero hero in this.valueCollection)
			{
				if (hero.skill == skill)
				{
					summ += hero.skillCurrValue;
				}
			}

			return summ;
		}

		public string GetBoostHeader(Enum_Boosts boost)
		{
			return Shadow.IServiceLocalization_Local.instance.Get("Boost_Header_" + boost.ToString());
		}

		public string GetBoostParams(Enum_Boosts boost)
		{
			// The same minus 1 applies as for skills, while the duration is shown as the plain
			// sum.
			float valueBoost = GetBoostValue(boost) - 1f;
			float durationBoost = GetBoostDuration(boost);

			return ShadowTools.TryFormat(Shadow.IServiceLocalization_Local.instance.Get("Boost_Params"), new object[]
			{
				boost.ToString(),   // Boost Name                        --> {0}
				valueBoost,         // Boost Value                       --> {1}
				durationBoost       // Boost Duration                    --> {2}
			});
		}

		public float GetBoostValue(Enum_Boosts boost)
		{
			float summ = 0;

			foreach (ModelItem_Hero hero in this.valueCollection)
			{
				if (hero.boost == boost)
				{
					summ += hero.boostCurrValue;
				}
			}

			return summ;
		}

		public float GetBoostDuration(Enum_Boosts boost)
		{
			float summ = 0;

			foreach (ModelItem_Hero hero in this.valueCollection)
			{
				if (hero.boost == boost)
				{
					summ += hero.boostCurrDuration;
				}
			}

			return summ;
		}
	}
}
