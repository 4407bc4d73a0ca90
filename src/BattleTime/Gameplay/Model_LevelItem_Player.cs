using System;
using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{
	/// <summary>
	/// One side of a battle: slot 0 holds the neutral buildings, 1 to 4 are the four colours. It
	/// keeps the side's troops, counters, boost timers and the energy and trophy meters.
	/// </summary>
	public class Model_LevelItem_Player
	{
		#region enums
		public enum Id
		{
			Green = 1,
			Orange = 2,
			Red = 3,
			Blue = 4,
		}

		/// <summary>
		/// The same names as the player's ModelItem_Award.Counters, which the level end adds them
		/// to.
		/// </summary>
		public enum Counters
		{
			KilledUnits_All, KilledUnits_Defense, KilledUnits_Capture, KilledUnits_Crusade,
			KilledUnits_Normal, KilledUnits_Speedy, KilledUnits_Strong,
			LostUnits_All, LostUnits_Defense, LostUnits_Capture, LostUnits_Crusade,
			LostUnits_Normal, LostUnits_Speedy, LostUnits_Strong,
			DoneUpgrades_All, DoneUpgrades_Level2, DoneUpgrades_Level3, DoneUpgrades_Level4, DoneUpgrades_Level5,
			LostBuildings_All, LostBuildings_Casarm, LostBuildings_Castle, LostBuildings_Cannon, LostBuildings_Smithy, LostBuildings_Stable,
			LostBuildings_Level1, LostBuildings_Level2, LostBuildings_Level3, LostBuildings_Level4, LostBuildings_Level5,
			CapturedBuildings_All, CapturedBuildings_Casarm, CapturedBuildings_Castle, CapturedBuildings_Cannon, CapturedBuildings_Smithy, CapturedBuildings_Stable,
			CapturedBuildings_Level1, CapturedBuildings_Level2, CapturedBuildings_Level3, CapturedBuildings_Level4, CapturedBuildings_Level5,
			DoneAttacks_Success, DoneAttacks_Failure,
			Count,
		}
		#endregion

		#region static
		public static string[] ColorNames = { "Gray", "Green", "Orange", "Red", "Blue" };
		public static Color32[] Color32Values =
		{
			new Color32(160, 160, 160, 255),
			new Color32(90, 200, 70, 255),
			new Color32(250, 150, 40, 255),
			new Color32(230, 60, 50, 255),
			new Color32(64, 128, 255, 255),
		};
		/// <summary>
		/// The troops of every side together, neutral ones included.
		/// </summary>
		public static float allResources;
		#endregion

		#region vars
		/// <summary>
		/// Troops in the side's buildings and armies.
		/// </summary>
		public float curResources;
		/// <summary>
		/// Seconds left of each army and building boost, indexed by Enum_Boosts; WarEnergy and
		/// WarTrophy are the meters, from 0 to 1.
		/// </summary>
		public float[] boostTimers = new float[(int)Enum_Boosts.Count];
		public float aiTimer;
		private int[] _counters = new int[(int)Counters.Count];
		private Model_LevelHost _level;
		private int _id;
		#endregion

		#region init
		public Model_LevelItem_Player(Model_LevelHost level, int id)
		{
			this._level = level;
			this._id = id;
		}
		#endregion

		#region counters
		public int GetCounter(Counters c)
		{
			return _counters[(int)c];
		}

		public void IncCounter(Counters c)
		{
			_counters[(int)c]++;
		}

		/// <summary>
		/// Adds to the counter named prefix + suffix, e.g. "LostBuildings_" + "Level2".
		/// </summary>
		public void IncCounter(string prefix, string suffix)
		{
			Counters c;
			if (suffix != null && Enum.TryParse(prefix + suffix, out c))
			{
				IncCounter(c);
			}
		}
		#endregion

		#region factors
		/// <summary>
		/// How strong the side is in a skill: the mission's base value for its handler (1 for the
		/// neutral side), times the heroes' skill for the human, times the heroes' boost while its
		/// timer runs. E.g. a fresh human with ArmyPower boosted by 1.5 gives 1.5.
		/// </summary>
		public float Factor(Enum_Skills skill)
		{
			float factor = 1f;
			if (_id != 0 && _level.mission != null)
			{
				ModelItem_Mission.Handler handler = _level.IsHuman(_id) ? ModelItem_Mission.Handler.Player : ModelItem_Mission.Handler.Enemy0 + (_id - 2);
				factor = _level.mission.GetBaseSkillValue(_level.currDifficulty, handler);
			}
			if (_level.IsHuman(_id))
			{
				factor *= NotZero(ModelHost_Heroes.instance.GetSkillValue(skill));
			}
			if (skill < Enum_Skills.WarEnergy && boostTimers[(int)skill] > 0f)
			{
				factor *= NotZero(ModelHost_Heroes.instance.GetBoostValue((Enum_Boosts)skill));
			}
			return factor;
		}

		/// <summary>
		/// Fills a meter (WarEnergy or WarTrophy) by the amount times the side's skill in it, up
		/// to 1.
		/// </summary>
		public void FillMeter(Enum_Boosts meter, float amount)
		{
			boostTimers[(int)meter] = Mathf.Min(1f, boostTimers[(int)meter] + amount * Factor((Enum_Skills)meter));
		}

		/// <summary>
		/// A skill or boost no hero has counts as 1.
		/// </summary>
		private static float NotZero(float value)
		{
			return value > 0f ? value : 1f;
		}
		#endregion
	}
}
