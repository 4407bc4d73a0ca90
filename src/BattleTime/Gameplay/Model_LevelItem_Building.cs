using System.Collections.Generic;
using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{
	/// <summary>
	/// A building on a map node: its owner, type, level and garrison. Owned buildings raise troops
	/// up to a cap set by type and level; a garrison above the cap shrinks back to it.
	/// </summary>
	public class Model_LevelItem_Building : Model_LevelItem
	{
		#region enums
		public enum Type
		{
			Town,
			Outpost,
			Fort,
			Cannon,
			Stable,
			Forge,
		}

		/// <summary>
		/// The nodes a march goes through, from the start node to the goal.
		/// </summary>
		public class Route
		{
			public List<Model_LevelItem_Node> trajectory = new List<Model_LevelItem_Node>();
		}
		#endregion

		#region static
		public static List<SFSpriteset> spritesetCannon;
		public static List<SFSpriteset> spritesetForge;
		public static List<SFSpriteset> spritesetFort;
		public static List<SFSpriteset> spritesetOutpost;
		public static List<SFSpriteset> spritesetStable;
		public static List<SFSpriteset> spritesetTown;

		// Per type, in the enum's order: the cap at level 1, the troops raised a second at level 1,
		// how much harder the garrison is to kill, the award counters' name for it.
		private static readonly float[] CapBase = { 20f, 10f, 30f, 10f, 20f, 20f };
		private static readonly float[] RateBase = { 0.5f, 0.5f, 0.25f, 0.25f, 0.5f, 0.4f };
		private static readonly float[] DefenceBase = { 1f, 1.25f, 2f, 1f, 1f, 1f };
		private static readonly string[] CounterNames = { "Casarm", null, "Castle", "Cannon", "Stable", "Smithy" };
		#endregion

		#region vars
		public int nodeID;
		public int playerID;
		public Type type;
		public int level = 1;
		public float currentPopulation;
		public string spriteName = string.Empty;
		/// <summary>
		/// Seconds until a cannon fires again.
		/// </summary>
		public float reload;
		#endregion

		#region init
		public Model_LevelItem_Building(Model_LevelHost level)
		{
			this._level = level;
		}
		#endregion

		#region properties
		public bool Selected { get; internal set; }

		/// <summary>
		/// Cap: 20 for a level 1 town, 10 more a level; e.g. a level 3 town holds 40.
		/// </summary>
		public float maxPopulation { get { return CapBase[(int)type] + 10f * (level - 1); } }

		/// <summary>
		/// Troops a second: half more a level; e.g. a level 3 town raises 1 a second.
		/// </summary>
		public float productionRate { get { return RateBase[(int)type] * (1f + 0.5f * (level - 1)); } }

		public float defence { get { return DefenceBase[(int)type]; } }

		public string counterName { get { return CounterNames[(int)type]; } }

		public Model_LevelItem_Army.Kind unitKind
		{
			get
			{
				switch (type)
				{
					case Type.Stable: return Model_LevelItem_Army.Kind.Light;
					case Type.Forge: return Model_LevelItem_Army.Kind.Heavy;
				}
				return Model_LevelItem_Army.Kind.Usual;
			}
		}
		#endregion

		#region methods
		/// <summary>
		/// Picks the sprite of the owner's colour and the level (frames 00 to 04) once the field
		/// has filled the sprite sets.
		/// </summary>
		public void UpdateSpriteset()
		{
			List<SFSpriteset> sets = null;
			switch (type)
			{
				case Type.Town: sets = spritesetTown; break;
				case Type.Outpost: sets = spritesetOutpost; break;
				case Type.Fort: sets = spritesetFort; break;
				case Type.Cannon: sets = spritesetCannon; break;
				case Type.Stable: sets = spritesetStable; break;
				case Type.Forge: sets = spritesetForge; break;
			}
			if (sets != null && playerID < sets.Count && sets[playerID].sprites.Count > 0)
			{
				spriteName = sets[playerID].sprites[Mathf.Clamp(level - 1, 0, sets[playerID].sprites.Count - 1)].name;
			}
		}
		#endregion
	}
}
