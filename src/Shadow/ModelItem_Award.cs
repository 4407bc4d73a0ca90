/*
 * Tracks one award as a persisted integer counter measured against numbered level thresholds read
 * from JSON, and turns that counter into a level, percentages, an icon and localized text.
 * FromJSON builds the ID strings and localization keys from the item name, fills _levels from
 * "Level" entries and registers sidCounter. It must run before any property that reads the counter
 * or the levels. IncCounter raises the counter, sends the summed coin and star rewards of every
 * level crossed through onRewardProgressComplete, and reports overall progress to two services
 * whenever the whole-award percentage grows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorvoTix.Shadow
{
	public class ModelItem_Award : ModelItem<ModelItem_Award>
	{
		/// <summary>
		/// Each counter has an explicit integer value, from 0 to 71.
		/// </summary>
		public enum Counters
		{
			PlayerGotCoins = 0, 
			PlayerGotStars = 1, 
			PlayerGotSkillUps_All = 2, 
			PlayerGotSkillUps_AA = 3, 
			PlayerGotSkillUps_AP = 4, 
			PlayerGotSkillUps_AS = 5, 
			PlayerGotSkillUps_BA = 6, 
			PlayerGotSkillUps_BP = 7, 
			PlayerGotSkillUps_BS = 8, 
			PlayerGotSkillUps_WE = 9, 
			PlayerGotSkillUps_WT = 10, 
			PlayerGotBoostUps_All = 11, 
			PlayerGotBoostUps_AA = 12, 
			PlayerGotBoostUps_AP = 13, 
			PlayerGotBoostUps_AS = 14, 
			PlayerGotBoostUps_BA = 15, 
			PlayerGotBoostUps_BP = 16, 
			PlayerGotBoostUps_BS = 17, 
			PlayerGotBoostUps_WE = 18, 
			PlayerGotBoostUps_WT = 19, 
			PlayerPassedMissions_All = 20, 
			PlayerPassedMissions_Simple = 21, 
			PlayerPassedMissions_Normal = 22, 
			PlayerPassedMissions_Expert = 23, 
			PlayerPassedMissions_Brutal = 24, 
			PlayerPassedMissions_Unreal = 25, 
			PlayerKilledUnits_All = 26, 
			PlayerKilledUnits_Defense = 27, 
			PlayerKilledUnits_Capture = 28, 
			PlayerKilledUnits_Crusade = 29, 
			PlayerKilledUnits_Normal = 30, 
			PlayerKilledUnits_Speedy = 31, 
			PlayerKilledUnits_Strong = 32, 
			PlayerLostUnits_All = 33, 
			PlayerLostUnits_Defense = 34, 
			PlayerLostUnits_Capture = 35, 
			PlayerLostUnits_Crusade = 36, 
			PlayerLostUnits_Normal = 37, 
			PlayerLostUnits_Speedy = 38, 
			PlayerLostUnits_Strong = 39, 
			PlayerDoneUpgrades_All = 40, 
			PlayerDoneUpgrades_Level2 = 41, 
			PlayerDoneUpgrades_Level3 = 42, 
			PlayerDoneUpgrades_Level4 = 43, 
			PlayerDoneUpgrades_Level5 = 44, 
			PlayerLostBuildings_All = 45, 
			PlayerLostBuildings_Casarm = 46, 
			PlayerLostBuildings_Castle = 47, 
			PlayerLostBuildings_Cannon = 48, 
			PlayerLostBuildings_Smithy = 49, 
			PlayerLostBuildings_Stable = 50, 
			PlayerLostBuildings_Level1 = 51, 
			PlayerLostBuildings_Level2 = 52, 
			PlayerLostBuildings_Level3 = 53, 
			PlayerLostBuildings_Level4 = 54, 
			PlayerLostBuildings_Level5 = 55, 
			PlayerCapturedBuildings_All = 56, 
			PlayerCapturedBuildings_Casarm = 57, 
			PlayerCapturedBuildings_Castle = 58, 
			PlayerCapturedBuildings_Cannon = 59, 
			PlayerCapturedBuildings_Smithy = 60, 
			PlayerCapturedBuildings_Stable = 61, 
			PlayerCapturedBuildings_Level1 = 62, 
			PlayerCapturedBuildings_Level2 = 63, 
			PlayerCapturedBuildings_Level3 = 64, 
			PlayerCapturedBuildings_Level4 = 65, 
			PlayerCapturedBuildings_Level5 = 66, 
			PlayerDoneAttacks_Success = 67, 
			PlayerDoneAttacks_Failure = 68, 
			LevelPlayed = 69, 
			LevelPassed = 70, 
			LevelFailed = 71
		}
		/// <summary>
		/// The name of Counter becomes the suffix of the preference key that FromJSON registers, as
		/// in "Award_&lt;name&gt;.Counter".
		/// </summary>
		public enum Prefs
		{
			Counter
		}
		/// <summary>
		/// MinLevel to MaxLevel is the range of level numbers that level scans and that
		/// GetRewardCoins and GetRewardStars clamp to. backLevel reads key MaxLevel, so _levels
		/// must contain it.
		/// </summary>
		public static int MaxLevel = 5;
		public static int MinLevel = 1;
		/// <summary>
		/// descriptionText shows this in place of the target once no next level remains.
		/// </summary>
		public static string AwardStatusPassed;
		/// <summary>
		/// Null until FromJSON registers it, so every property that reads the counter needs
		/// FromJSON to have run first.
		/// </summary>
		public ShadowPrefs.FieldInt sidCounter;
		/// <summary>
		/// IncCounter calls this with (1, coins) and then (2, stars). The constructor installs an
		/// empty handler, so calling it works even with no listener attached.
		/// </summary>
		public Action<int, int> onRewardProgressComplete;
		/// <summary>
		/// Keyed by Level.num. A repeated "Level" num in the JSON makes Add throw.
		/// </summary>
		Dictionary<int, ModelItem_Award.Level> _levels;
		/// <summary>
		/// Threshold of the next unreached level, or 1 once no next level exists.
		/// </summary>
		public int target { get
		{
			return (this.nextLevel != null) ? this.nextLevel.target : 1;
		}}
		/// <summary>
		/// Threshold of the MaxLevel entry, the counter value at which the whole award counts as
		/// complete.
		/// </summary>
		public int finish { get
		{
			return (this.backLevel != null) ? this.backLevel.target : 1;
		}}
		public string GCID { get; protected set; }
		public string GYID { get; protected set; }
		public string AMID { get; protected set; }
		public string GSID { get; protected set; }
		public string iconName { get; protected set; }
		public string headerKey { get; protected set; }
		public string descriptionKey { get; protected set; }
		public string headerText { get
		{
			return IServiceLocalization_Local.instance.Get(this.headerKey);
		}}
		/// <summary>
		/// Integer percentage of the next threshold. For example, counter 30 and target 40 give
		/// 3000 / 40 = 75, and the result is kept within 0 to 100.
		/// </summary>
		public int levelPercentCompleted { get
		{
			return Mathf.Clamp(this.sidCounter.value * 100 / this.target, 0, 100);
		}}
		/// <summary>
		/// Same as levelPercentCompleted but against the top threshold. For example, counter 30 and
		/// finish 200 give 15.
		/// </summary>
		public int awardPercentCompleted { get
		{
			return Mathf.Clamp(this.sidCounter.value * 100 / this.finish, 0, 100);
		}}
		public bool completed { get; private set; }
		/// <summary>
		/// For example, with level 2 reached, the next level is 3 and the icon is
		/// "Icon_White_Difficulty_3".
		/// </summary>
		public string iconDifficulty { get
		{
			return (this.nextLevel != null) ? "Icon_White_Difficulty_" + this.nextLevel.num.ToString() : "Icon_White_Check";
		}}
		/// <summary>
		/// The format gets the counter as {0} and, as {1}, either the next target or
		/// AwardStatusPassed.
		/// </summary>
		public string descriptionText { get
		{
			if (this.nextLevel != null)
			{
				return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get(this.descriptionKey), new object[]
				{
					this.sidCounter.value,
					this.target
				});
			}
			return ShadowTools.TryFormat(IServiceLocalization_Local.instance.Get(this.descriptionKey), new object[]
			{
				this.sidCounter.value,
				ModelItem_Award.AwardStatusPassed
			});
		}}
		/// <summary>
		/// Walks upward from MinLevel and stops at the first threshold not yet reached, so
		/// thresholds are expected to rise with num. For example, targets 10, 50, 100… and counter
		/// 60 give 2. A counter below the first target gives 0.
		/// </summary>
		public int level { get
		{
			int result = 0;
			for (int i = ModelItem_Award.MinLevel; i <= ModelItem_Award.MaxLevel; i++)
			{
				if (this.sidCounter.value < this._levels[i].target)
				{
					break;
				}
				result = i;
			}
			return result;
		}}
		/// <summary>
		/// Null at level 0, because no entry has key 0.
		/// </summary>
		public ModelItem_Award.Level currLevel { get
		{
			return (!this._levels.ContainsKey(this.level)) ? null : this._levels[this.level];
		}}
		/// <summary>
		/// Null once the counter has reached the top level, unless an entry numbered above MaxLevel
		/// exists.
		/// </summary>
		public ModelItem_Award.Level nextLevel { get
		{
			return (!this._levels.ContainsKey(this.level + 1)) ? null : this._levels[this.level + 1];
		}}
		public ModelItem_Award.Level backLevel { get
		{
			return this._levels[ModelItem_Award.MaxLevel];
		}}
		/// <summary>
		/// Builds markup such as "[Currency_Coins][00ff00]+50[-] [Currency_Stars][00ff00]+2[-]" for
		/// the next level. It is empty when no next level exists or both of its rewards are zero.
		/// </summary>
		public string stringCurrentReward { get
		{
			string result = string.Empty;
			if (this.nextLevel != null)
			{
				if (this.nextLevel.rewardCoins > 0)
				{
					result = result + "[Currency_Coins][00ff00]+" + this.nextLevel.rewardCoins.ToString() + "[-]";
				}
				if (this.nextLevel.rewardStars > 0)
				{
					result = result + " [Currency_Stars][00ff00]+" + this.nextLevel.rewardStars.ToString() + "[-]";
				}
			}
			return result;
		}}
		public ModelItem_Award()
		{
			this.onRewardProgressComplete = (int a, int b) => {};
			this._levels = new Dictionary<int, ModelItem_Award.Level>();
		}
		/// <summary>
		/// Out-of-range levels are clamped. For example, 0 reads level 1 and 9 reads MaxLevel.
		/// </summary>
		public int GetRewardCoins(int level)
		{
			return this._levels[Mathf.Clamp(level, ModelItem_Award.MinLevel, ModelItem_Award.MaxLevel)].rewardCoins;
		}
		public int GetRewardStars(int level)
		{
			return this._levels[Mathf.Clamp(level, ModelItem_Award.MinLevel, ModelItem_Award.MaxLevel)].rewardStars;
		}
		/// <summary>
		/// base.FromJSON runs first because name and ID, used below, come from it.
		/// </summary>
		public override void FromJSON(ShadowJSON jo)
		{
			base.FromJSON(jo);
			this.GCID = "grp." + Application.identifier + "." + this.name.ToLower();
			this.GYID = jo["GPGS"].str;
			this.AMID = this.ID;
			this.GSID = this.ID;
			this.iconName = "Award_" + this.name;
			this.headerKey = "Award_Header_" + this.name;
			this.descriptionKey = "Award_Description_" + this.name;
			// keys and list are parallel, so index i pairs each key with its value. Only entries
			// keyed "Level" are read, each as an array of num, target, coins and stars, with the
			// float values truncated to int.
			if (jo.type == ShadowJSON.Type.OBJECT)
			{
				int i = 0;
				int count = jo.list.Count;
				while (i < count)
				{
					string key = jo.keys[i];
					ShadowJSON entry = jo.list[i];
					if (key == "Level")
					{
						ModelItem_Award.Level level = new ModelItem_Award.Level();
						level.num = (int)entry[0].f;
						level.target = (int)entry[1].f;
						level.rewardCoins = (int)entry[2].f;
						level.rewardStars = (int)entry[3].f;
						this._levels.Add(level.num, level);
					}
					i++;
				}
			}
			// Registered after the levels are loaded. The key depends only on name, so two awards
			// with the same name share one counter.
			this.sidCounter = ShadowPrefs.FieldInt.Register("Award_" + this.name + "." + ModelItem_Award.Prefs.Counter.ToString(), 0, ShadowPrefs.Field.ChangeType.Max, false);
		}
		public void IncCounter(int value)
		{
			// Zero or negative values change nothing and fire no events.
			if (value > 0)
			{
				int oldLevel = this.level;
				int oldPercent = this.awardPercentCompleted;
				this.sidCounter.IncValue(value);
				int newLevel = this.level;
				int newPercent = this.awardPercentCompleted;
				// Sums the rewards of every level crossed in one call. For example, going from
				// level 1 to level 3 adds the rewards of levels 2 and 3.
				if (newLevel > oldLevel)
				{
					int coins = 0;
					int stars = 0;
					for (int i = oldLevel + 1; i <= newLevel; i++)
					{
						coins += this.GetRewardCoins(i);
						stars += this.GetRewardStars(i);
					}
					// Both calls fire even when a sum is zero.
					this.onRewardProgressComplete(1, coins);
					this.onRewardProgressComplete(2, stars);
				}
				// Reports only when the percentage rises. Because it is clamped at 100, nothing
				// further is reported after completion. completed is set only here.
				if (newPercent > oldPercent)
				{
					this.completed = (this.awardPercentCompleted >= 100);
					IService_GooglePlayGames.instance.ReportProgress(this.GYID, this.awardPercentCompleted);
					IService_GameSparks.instance.AchievementsReportProgress(this.GSID, this.awardPercentCompleted);
				}
			}
		}
		
		/// <summary>
		/// One row of the award table: level number, counter threshold and the rewards granted on
		/// reaching it.
		/// </summary>
		public class Level
		{
			public int num;
			public int target;
			public int rewardCoins;
			public int rewardStars;
		}
	}
}
