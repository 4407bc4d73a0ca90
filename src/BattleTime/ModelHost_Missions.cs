/*
 * Hosts the missions and the campaign progress kept in saved prefs. Parsing fills shared localized
 * strings, builds a list from the parsed items, and registers the current mission number, score
 * and time. Missions are looked up by number through list index num-1, neighbor numbers drive
 * availability, and campaign totals add up score and time over completed missions only. Setting
 * the current number clamps it and raises onChangeCurrentMission.
 */
using LorvoTix.Shadow;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class ModelHost_Missions : ModelHost<ModelHost_Missions, ModelItem_Mission>
	{
		public enum Prefs
		{
			CurrentMissionNum,
			PlayerScore,
			PlayerTime
		}

		public Action<ModelItem_Mission> onChangeCurrentMission;

		public ShadowPrefs.FieldInt sidCurrentMissionNum;
		public ShadowPrefs.FieldInt sidPlayerScore;
		public ShadowPrefs.FieldInt sidPlayerTime;

		private List<ModelItem_Mission> _list = new List<ModelItem_Mission>();
		private int _defaultMissionNum = 1;

		//-- Hosting --

		public ModelHost_Missions()
		{
		}

		protected override void Parse(ShadowJSON jo)
		{
			// These are filled before base.Parse so they are already in place while the items are
			// parsed.
			ModelItem_Mission.DifficultyTitleSimple = IServiceLocalization_Local.instance.Get("DifficultyTitle_Simple");
			ModelItem_Mission.DifficultyTitleNormal = IServiceLocalization_Local.instance.Get("DifficultyTitle_Normal");
			ModelItem_Mission.DifficultyTitleExpert = IServiceLocalization_Local.instance.Get("DifficultyTitle_Expert");
			ModelItem_Mission.DifficultyTitleBrutal = IServiceLocalization_Local.instance.Get("DifficultyTitle_Brutal");
			ModelItem_Mission.DifficultyTitleUnreal = IServiceLocalization_Local.instance.Get("DifficultyTitle_Unreal");

			ModelItem_Mission.MissionStatusActive = IServiceLocalization_Local.instance.Get("MissionStatus_Active");
			ModelItem_Mission.MissionStatusPassed = IServiceLocalization_Local.instance.Get("MissionStatus_Passed");

			ModelItem_Mission.FormatItemMissionHeader = IServiceLocalization_Local.instance.Get("FormatItemMission_Header");
			ModelItem_Mission.FormatItemMissionReward = IServiceLocalization_Local.instance.Get("FormatItemMission_Reward");
			ModelItem_Mission.FormatItemMissionDetail = IServiceLocalization_Local.instance.Get("FormatItemMission_Detail");

			base.Parse(jo);

			// The index num-1 lookups below assume this list is in mission-number order, with
			// numbers 1 to Count.
			this._list = _dictionary.Values.ToList<ModelItem_Mission>();

			// Keys are "Missions." plus the enum name, so renaming a member loses stored progress.
			this.sidCurrentMissionNum = ShadowPrefs.FieldInt.Register("Missions." + Prefs.CurrentMissionNum.ToString(),
				this._defaultMissionNum, ShadowPrefs.Field.ChangeType.Set, true);

			this.sidPlayerScore = ShadowPrefs.FieldInt.Register("Missions." + Prefs.PlayerScore.ToString(),
				0, ShadowPrefs.Field.ChangeType.Max, false);

			// The score starts at 0 with ChangeType.Max, and the time starts at int.MaxValue with
			// ChangeType.Min.
			this.sidPlayerTime = ShadowPrefs.FieldInt.Register("Missions." + Prefs.PlayerTime.ToString(),
				int.MaxValue, ShadowPrefs.Field.ChangeType.Min, false);
		}

		//-- Accessors --

		public List<ModelItem_Mission> list
		{
			get { return this._list; }
		}

		public int currMissionNum
		{
			get { return this.sidCurrentMissionNum.value; }
			set
			{
				// The value is clamped to 1..Count before the listener sees the new current
				// mission; with 20 missions, 0 becomes 1 and 25 becomes 20.
				this.sidCurrentMissionNum.SetValue(Mathf.Clamp(value, 1, this._list.Count));

				if (this.onChangeCurrentMission != null)
				{
					this.onChangeCurrentMission(this.currentMission);
				}
			}
		}

		public int lastMissionNum
		{
			get
			{
				// Gives the number of the last completed mission in list order, or 1 when no
				// mission is completed.
				int num = 1;

				foreach (ModelItem_Mission mission in this._list)
				{
					if (mission.completed)
					{
						num = mission.num;
					}
				}

				return num;
			}
		}

		public ModelItem_Mission currentMission
		{
			get { return this._list[this.currMissionNum - 1]; }
		}

		public ModelItem_Mission GetMission(int num)
		{
			// An out-of-range number returns null rather than throwing, which the neighbor loops
			// below rely on to skip bad numbers.
			if (num > 0 && num <= this._list.Count)
			{
				return this._list[num - 1];
			}

			return null;
		}

		public ModelItem_Mission GetNextMission()
		{
			foreach (ModelItem_Mission mission in this._list)
			{
				// Picks the first mission whose availability value is positive and whose
				// difficulty value is negative, or null if there is none.
				if (mission.sidAvailability.value > 0 && mission.sidDifficulty.value < 0)
				{
					return mission;
				}
			}

			return null;
		}

		public bool IsSkippable(ModelItem_Mission mission)
		{
			// Returns true as soon as one existing neighbor is unavailable; neighbors that can't
			// be found are skipped.
			foreach (int num in mission.neighbors)
			{
				ModelItem_Mission neighborMission = GetMission(num);
				if (neighborMission == null) continue;

				if (!neighborMission.availability)
				{
					return true;
				}
			}

			return false;
		}

		public void RecheckAvailability()
		{
			// Calls MaxValue(1) on each completed mission and its direct neighbors. A neighbor
			// opened here does not open its own neighbors unless it is completed itself.
			foreach (ModelItem_Mission mission in this._list)
			{
				if (mission.completed)
				{
					if (!mission.availability)
					{
						mission.sidAvailability.MaxValue(1);
					}

					foreach (int num in mission.neighbors)
					{
						ModelItem_Mission neighborMission = GetMission(num);
						if (neighborMission == null) continue;

						if (!neighborMission.availability)
						{
							neighborMission.sidAvailability.MaxValue(1);
						}
					}
				}
			}
		}

		public int GetCampaignScore()
		{
			int summ = 0;

			foreach (ModelItem_Mission mission in this._list)
			{
				// Only completed missions add to the total.
				if (mission.completed)
				{
					summ += mission.sidPlayerScore.value;
				}
			}

			return summ;
		}

		public int GetCampaignTime()
		{
			int summ = 0;

			foreach (ModelItem_Mission mission in this._list)
			{
				if (mission.completed)
				{
					summ += mission.sidPlayerTime.value;
				}
			}

			return summ;
		}
	}
}
