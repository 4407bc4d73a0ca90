using System.Collections.Generic;
using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{
	/// <summary>
	/// Troops sent from one building to another along a route. Units of the same kind march in
	/// the formation of the node they are heading for.
	/// </summary>
	public class Model_LevelItem_Army : Model_LevelItem
	{
		#region enums
		/// <summary>
		/// Usual troops come from towns and most buildings, light ones from stables, heavy ones
		/// from forges.
		/// </summary>
		public enum Kind
		{
			Usual,
			Heavy,
			Light,
		}
		#endregion

		#region static
		public static List<SFSpriteset> spritesetUsual;
		public static List<SFSpriteset> spritesetHeavy;
		public static List<SFSpriteset> spritesetLight;
		public static List<SFSpriteset> spritesetUsualLeader;
		public static List<SFSpriteset> spritesetHeavyLeader;
		public static List<SFSpriteset> spritesetLightLeader;

		// Per kind, in the enum's order: pixels a second, and how hard a unit hits and is hit.
		private static readonly float[] SpeedBase = { 80f, 60f, 110f };
		private static readonly float[] PowerBase = { 1f, 1.5f, 0.8f };
		private static readonly float[] ArmorBase = { 1f, 1.5f, 0.8f };
		private static readonly string[] CounterNames = { "Normal", "Strong", "Speedy" };
		#endregion

		#region vars
		public int playerID;
		public Model_LevelItem_Building target;
		public List<Model_LevelItem_Unit> units = new List<Model_LevelItem_Unit>();
		public Vector2 direction = Vector2.right;
		/// <summary>
		/// The army it is fighting in the field, if any.
		/// </summary>
		public Model_LevelItem_Army enemy;
		public bool sieging;
		/// <summary>
		/// Hits taken and not yet worth a whole unit.
		/// </summary>
		public float damage;
		private Kind _kind;
		private Model_LevelItem_Building.Route _route;
		/// <summary>
		/// Index in the route of the node the army is heading for.
		/// </summary>
		private int _leg = 1;
		#endregion

		#region init
		public Model_LevelItem_Army(Model_LevelHost level, Model_LevelItem_Building from, Model_LevelItem_Building to, Model_LevelItem_Building.Route route, int count)
		{
			this._level = level;
			this.playerID = from.playerID;
			this._kind = from.unitKind;
			this.target = to;
			this._route = route;
			this.position = from.position;
			for (int i = 0; i < count; i++)
			{
				units.Add(new Model_LevelItem_Unit(this));
			}
		}
		#endregion

		#region properties
		public float speed { get { return SpeedBase[(int)_kind] * _level.Player(playerID).Factor(Enum_Skills.ArmySpeed); } }
		public float power { get { return PowerBase[(int)_kind] * _level.Player(playerID).Factor(Enum_Skills.ArmyPower); } }
		public float armor { get { return ArmorBase[(int)_kind] * _level.Player(playerID).Factor(Enum_Skills.ArmyArmor); } }
		public string counterName { get { return CounterName(_kind); } }
		public bool arrived { get { return _leg >= _route.trajectory.Count; } }
		#endregion

		#region methods
		/// <summary>
		/// The award counters' name for units of a kind: Normal, Strong or Speedy.
		/// </summary>
		public static string CounterName(Kind kind)
		{
			return CounterNames[(int)kind];
		}

		/// <summary>
		/// Walks the route; returns once the step is used up or the goal is reached.
		/// </summary>
		public void March(float dt)
		{
			float step = dt * speed;
			while (step > 0f && !arrived)
			{
				Vector2 delta = _route.trajectory[_leg].position - position;
				float distance = delta.magnitude;
				if (distance <= step)
				{
					position = _route.trajectory[_leg].position;
					step -= distance;
					_leg++;
				}
				else
				{
					direction = delta / distance;
					position += direction * step;
					step = 0f;
				}
			}
			PlaceUnits();
		}

		/// <summary>
		/// Ranks of four in the GoEven formation of the next node, turned to the marching
		/// direction, each rank one formation height behind the one before.
		/// </summary>
		public void PlaceUnits()
		{
			Model_LevelItem_Node node = _route.trajectory[Mathf.Min(_leg, _route.trajectory.Count - 1)];
			List<Vector2> formation = node.formations[(int)Model_LevelItem_Node.FormationSet.GoEven];
			float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f;
			for (int i = 0; i < units.Count; i++)
			{
				Vector2 slot = formation[i % formation.Count] - new Vector2(0f, (i / formation.Count) * node.size.x * 2f);
				units[i].position = position + ShadowMath.Rotate(slot, angle);
			}
		}
		#endregion
	}
}
