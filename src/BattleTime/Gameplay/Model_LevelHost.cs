using System;
using System.Collections.Generic;
using UnityEngine;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime.Gameplay
{
	/// <summary>
	/// The battle: loads the current mission's map ("Levels/Level_nnn", a "Node" list that
	/// Model_LevelItem_Node reads), and while the battle runs raises troops, marches the armies
	/// along the shortest routes, fights them and hands captured buildings over. The enemy sides
	/// (2 to 4) order attacks on a timer; the human is player 1. The win and the loss each fire
	/// once.
	/// </summary>
	public class Model_LevelHost
	{
		#region constants
		/// <summary>
		/// An order sends this share of a building's garrison.
		/// </summary>
		private const float AttackShare = 0.5f;
		/// <summary>
		/// Units an army kills a second in the field, and troops each side kills a second at a
		/// building, at factors 1.
		/// </summary>
		private const float FightRate = 5f;
		private const float SiegeRate = 8f;
		private const float MeetDistance = 32f;
		private const float PickRadius = 80f;
		private const float OverflowDecay = 1f;
		private const float CannonRange = 160f;
		private const float CannonReload = 1.5f;
		/// <summary>
		/// Meter filled by a kill (energy) and by a capture (trophy).
		/// </summary>
		private const float KillEnergy = 0.04f;
		private const float GrabTrophy = 0.34f;
		/// <summary>
		/// An enemy side thinks every AiPeriod seconds and attacks the building that needs the
		/// fewest troops once its sendable troops reach garrison x defence x AiMargin + 2.
		/// </summary>
		private const float AiPeriod = 3f;
		private const float AiMargin = 1.25f;
		private const float DecorLifetime = 5f;
		#endregion

		#region static
		private static Model_LevelHost _instance;

		public static Model_LevelHost instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Model_LevelHost();
				}
				return _instance;
			}
		}
		#endregion

		#region signals
		public Signal levelLoaded = new Signal();
		public Signal levelPassed = new Signal();
		public Signal levelFailed = new Signal();
		/// <summary>
		/// The killer's id and the unit; attkBuilding the attacker's, lostBuilding the former
		/// owner's, grabBuilding the new owner's.
		/// </summary>
		public Signal<int, Model_LevelItem_Unit> killUnit = new Signal<int, Model_LevelItem_Unit>();
		public Signal<int, Model_LevelItem_Building> attkBuilding = new Signal<int, Model_LevelItem_Building>();
		public Signal<int, Model_LevelItem_Building> lostBuilding = new Signal<int, Model_LevelItem_Building>();
		public Signal<int, Model_LevelItem_Building> grabBuilding = new Signal<int, Model_LevelItem_Building>();
		public Action<Model_LevelItem_Unit> onAddUnit;
		public Action<Model_LevelItem_Unit, Model_LevelItem_Unit.CauseDeath> onRemoveUnit;
		public Action<Model_LevelItem_Decor> onAddDecor;
		public Action<Model_LevelItem_Decor> onRemoveDecor;
		#endregion

		#region vars
		public ModelItem_Mission mission;
		public ModelItem_Mission.Difficulty currDifficulty;
		public bool battleIsPaused = true;
		public float levelTimer;
		public int humanID = (int)Model_LevelItem_Player.Id.Green;
		/// <summary>
		/// Where the fighting is (the centre of the fighting units) and how loud it is.
		/// </summary>
		public float distanceFactor;
		public float panFactor;
		public float volumeFactor;
		public List<Model_LevelItem_Building> listOfBuildings = new List<Model_LevelItem_Building>();
		public List<Model_LevelItem_Building> listOfSelectedBuildings = new List<Model_LevelItem_Building>();
		public List<Model_LevelItem_Army> listOfArmies = new List<Model_LevelItem_Army>();
		public List<Model_LevelItem_Decor> listOfDecors = new List<Model_LevelItem_Decor>();
		private Dictionary<int, Model_LevelItem_Node> _nodes = new Dictionary<int, Model_LevelItem_Node>();
		private Model_LevelItem_Player[] _players;
		private bool _finished;
		#endregion

		#region init&load
		public Model_LevelHost()
		{
			NewPlayers();
		}

		/// <summary>
		/// Reads the mission's map, preselects the next difficulty as the briefing does, and
		/// raises levelLoaded. The battle stays paused until the field is shown.
		/// </summary>
		public void Load(ModelItem_Mission mission)
		{
			this.mission = mission;
			this.currDifficulty = (ModelItem_Mission.Difficulty)Mathf.Clamp(mission.sidDifficulty.value + 1, ModelItem_Mission.MinDifficulty, ModelItem_Mission.MaxDifficulty);
			this.battleIsPaused = true;
			this.levelTimer = 0f;
			this._finished = false;
			NewPlayers();
			listOfBuildings.Clear();
			listOfSelectedBuildings.Clear();
			listOfArmies.Clear();
			listOfDecors.Clear();
			_nodes.Clear();

			TextAsset data = Resources.Load<TextAsset>("Levels/" + mission.scheme);
			if (data != null)
			{
				ShadowJSON map = new ShadowJSON(data.text);
				foreach (ShadowJSON item in map["Node"].list)
				{
					Model_LevelItem_Node node = new Model_LevelItem_Node(this);
					node.Parse(item);
					_nodes[node.ID] = node;
					if (node.building != null)
					{
						listOfBuildings.Add(node.building);
					}
				}
				Resources.UnloadAsset(data);
			}
			LinkNodes();
			UpdateResources();

			ShadowDebug.Log("Model_LevelHost::Load " + mission.scheme + " nodes = " + _nodes.Count + ", buildings = " + listOfBuildings.Count);
			levelLoaded.Dispatch();
		}

		private void NewPlayers()
		{
			_players = new Model_LevelItem_Player[Model_LevelItem_Player.ColorNames.Length];
			for (int i = 0; i < _players.Length; i++)
			{
				_players[i] = new Model_LevelItem_Player(this, i);
			}
		}

		/// <summary>
		/// Edges run both ways whichever end lists them; their lengths are measured here.
		/// </summary>
		private void LinkNodes()
		{
			foreach (Model_LevelItem_Node node in _nodes.Values)
			{
				foreach (int id in node.edgeList)
				{
					if (!_nodes[id].edgeList.Contains(node.ID))
					{
						_nodes[id].edgeList.Add(node.ID);
					}
				}
			}
			foreach (Model_LevelItem_Node node in _nodes.Values)
			{
				foreach (int id in node.edgeList)
				{
					node.edgeLengthList.Add(Vector2.Distance(_nodes[id].position, node.position));
				}
			}
		}
		#endregion

		#region properties
		public string stringLevelTime
		{
			get { return string.Format("{0:00}:{1:00}", (int)levelTimer / 60, (int)levelTimer % 60); }
		}

		public Model_LevelItem_Player humanPlayer
		{
			get { return _players[humanID]; }
		}

		public Model_LevelItem_Player Player(int id)
		{
			return _players[id];
		}

		public Model_LevelItem_Player Player(Model_LevelItem_Player.Id id)
		{
			return _players[(int)id];
		}

		public bool IsHuman(int playerID)
		{
			return playerID == humanID;
		}
		#endregion

		#region orders
		public void AddSelectedBuilding(Model_LevelItem_Building b)
		{
			if (b != null && b.playerID == humanID && !b.Selected)
			{
				b.Selected = true;
				listOfSelectedBuildings.Add(b);
			}
		}

		public void RemoveSelectedBuilding(Model_LevelItem_Building b)
		{
			if (b != null && b.Selected)
			{
				b.Selected = false;
				listOfSelectedBuildings.Remove(b);
			}
		}

		public void ClearSelectedBuildings()
		{
			foreach (Model_LevelItem_Building b in listOfSelectedBuildings)
			{
				b.Selected = false;
			}
			listOfSelectedBuildings.Clear();
		}

		/// <summary>
		/// The building nearest to a point of the map, if one is within reach of a finger.
		/// </summary>
		public Model_LevelItem_Building FindNearestBuilding(Vector3 pos)
		{
			Model_LevelItem_Building nearest = null;
			float best = PickRadius;
			foreach (Model_LevelItem_Building b in listOfBuildings)
			{
				float distance = Vector2.Distance(b.position, pos);
				if (distance <= best)
				{
					best = distance;
					nearest = b;
				}
			}
			return nearest;
		}

		/// <summary>
		/// Sends half the garrison (rounded down) along the shortest route; false when there is
		/// nothing to send, no route, or the battle is over.
		/// </summary>
		public bool Attack(Model_LevelItem_Building from, Model_LevelItem_Building to)
		{
			if (_finished || from == null || to == null || from == to || from.playerID == 0)
			{
				return false;
			}
			int count = Mathf.FloorToInt(from.currentPopulation * AttackShare);
			Model_LevelItem_Building.Route route = count > 0 ? FindRoute(_nodes[from.nodeID], _nodes[to.nodeID]) : null;
			if (route == null)
			{
				return false;
			}
			from.currentPopulation -= count;
			Model_LevelItem_Army army = new Model_LevelItem_Army(this, from, to, route, count);
			army.PlaceUnits();
			listOfArmies.Add(army);
			foreach (Model_LevelItem_Unit unit in army.units)
			{
				onAddUnit?.Invoke(unit);
			}
			ShadowDebug.Log("Model_LevelHost::Attack player " + from.playerID + " sends " + count + " from node " + from.nodeID + " to node " + to.nodeID);
			return true;
		}

		/// <summary>
		/// Dijkstra over the node graph: distance and prevNode of every node are reset, then
		/// settled nearest first until the goal is reached.
		/// </summary>
		private Model_LevelItem_Building.Route FindRoute(Model_LevelItem_Node from, Model_LevelItem_Node to)
		{
			foreach (Model_LevelItem_Node node in _nodes.Values)
			{
				node.visited = false;
				node.prevNode = null;
				node.distance = float.PositiveInfinity;
			}
			from.distance = 0f;
			while (true)
			{
				Model_LevelItem_Node current = null;
				foreach (Model_LevelItem_Node node in _nodes.Values)
				{
					if (!node.visited && node.distance < float.PositiveInfinity && (current == null || node.distance < current.distance))
					{
						current = node;
					}
				}
				if (current == null || current == to)
				{
					break;
				}
				current.visited = true;
				for (int i = 0; i < current.edgeList.Count; i++)
				{
					Model_LevelItem_Node next = _nodes[current.edgeList[i]];
					float distance = current.distance + current.edgeLengthList[i];
					if (distance < next.distance)
					{
						next.distance = distance;
						next.prevNode = current;
					}
				}
			}
			if (float.IsPositiveInfinity(to.distance))
			{
				return null;
			}
			Model_LevelItem_Building.Route route = new Model_LevelItem_Building.Route();
			for (Model_LevelItem_Node node = to; node != null; node = node.prevNode)
			{
				route.trajectory.Insert(0, node);
			}
			return route;
		}
		#endregion

		#region simulation
		/// <summary>
		/// One frame of the battle, while it runs: boosts count down, buildings raise troops and
		/// cannons fire, armies march, fight and besiege, blood dries, the enemy sides think, and
		/// the end is checked.
		/// </summary>
		public void Update()
		{
			if (battleIsPaused || _finished || mission == null)
			{
				return;
			}
			float dt = Time.deltaTime;
			levelTimer += dt;

			foreach (Model_LevelItem_Player player in _players)
			{
				for (int i = 0; i < (int)Enum_Boosts.WarEnergy; i++)
				{
					player.boostTimers[i] = Mathf.Max(0f, player.boostTimers[i] - dt);
				}
			}
			UpdateBuildings(dt);
			UpdateArmies(dt);
			UpdateDecors(dt);
			UpdateEnemies(dt);
			UpdateResources();
			CheckEnd();
		}

		private void UpdateBuildings(float dt)
		{
			foreach (Model_LevelItem_Building b in listOfBuildings)
			{
				if (b.playerID == 0)
				{
					continue;
				}
				Model_LevelItem_Player owner = _players[b.playerID];
				if (b.currentPopulation < b.maxPopulation)
				{
					b.currentPopulation = Mathf.Min(b.maxPopulation, b.currentPopulation + dt * b.productionRate * owner.Factor(Enum_Skills.BuildingSpeed));
				}
				else
				{
					b.currentPopulation = Mathf.Max(b.maxPopulation, b.currentPopulation - dt * OverflowDecay);
				}
				if (b.type == Model_LevelItem_Building.Type.Cannon)
				{
					Fire(b, owner, dt);
				}
			}
		}

		/// <summary>
		/// A manned cannon shoots the nearest foreign unit in range, once a reload.
		/// </summary>
		private void Fire(Model_LevelItem_Building cannon, Model_LevelItem_Player owner, float dt)
		{
			cannon.reload -= dt * owner.Factor(Enum_Skills.BuildingPower);
			if (cannon.reload > 0f || cannon.currentPopulation < 1f)
			{
				return;
			}
			Model_LevelItem_Unit target = null;
			float best = CannonRange;
			foreach (Model_LevelItem_Army army in listOfArmies)
			{
				if (army.playerID == cannon.playerID)
				{
					continue;
				}
				foreach (Model_LevelItem_Unit unit in army.units)
				{
					float distance = Vector2.Distance(unit.position, cannon.position);
					if (distance < best)
					{
						best = distance;
						target = unit;
					}
				}
			}
			if (target != null)
			{
				cannon.reload = CannonReload;
				Kill(target, cannon.playerID, "Defense", "Crusade", Model_LevelItem_Unit.CauseDeath.Shot);
			}
		}

		private void UpdateArmies(float dt)
		{
			foreach (Model_LevelItem_Army army in listOfArmies.ToArray())
			{
				if (army.units.Count == 0)
				{
					continue;
				}
				if (army.enemy != null)
				{
					// Each pair fights once a frame, from the side listed first.
					if (listOfArmies.IndexOf(army) < listOfArmies.IndexOf(army.enemy))
					{
						Fight(army, army.enemy, dt);
					}
				}
				else if (army.sieging)
				{
					Siege(army, dt);
				}
				else
				{
					army.March(dt);
					if (army.arrived)
					{
						Arrive(army);
					}
					else
					{
						Meet(army);
					}
				}
			}
			foreach (Model_LevelItem_Army army in listOfArmies)
			{
				if (army.units.Count == 0)
				{
					if (army.enemy != null)
					{
						army.enemy.enemy = null;
					}
					if (army.target.playerID != army.playerID)
					{
						_players[army.playerID].IncCounter(Model_LevelItem_Player.Counters.DoneAttacks_Failure);
					}
				}
			}
			listOfArmies.RemoveAll(a => a.units.Count == 0);
		}

		/// <summary>
		/// A marching army stops to fight the first free foreign army within reach.
		/// </summary>
		private void Meet(Model_LevelItem_Army army)
		{
			foreach (Model_LevelItem_Army other in listOfArmies)
			{
				if (other.playerID != army.playerID && other.enemy == null && !other.sieging && other.units.Count > 0 &&
					Vector2.Distance(other.position, army.position) < MeetDistance)
				{
					army.enemy = other;
					other.enemy = army;
					return;
				}
			}
		}

		/// <summary>
		/// Both armies kill FightRate units a second, times their power over the other's armor,
		/// so the bigger one lives on with the difference.
		/// </summary>
		private void Fight(Model_LevelItem_Army a, Model_LevelItem_Army b, float dt)
		{
			float hitA = dt * FightRate * b.power / a.armor;
			float hitB = dt * FightRate * a.power / b.armor;
			Hurt(a, hitA, b.playerID, "Crusade", "Crusade");
			Hurt(b, hitB, a.playerID, "Crusade", "Crusade");
			if (a.units.Count == 0 || b.units.Count == 0)
			{
				a.enemy = null;
				b.enemy = null;
			}
		}

		/// <summary>
		/// Friendly ground is entered; foreign ground is besieged.
		/// </summary>
		private void Arrive(Model_LevelItem_Army army)
		{
			if (army.target.playerID == army.playerID)
			{
				Enter(army);
			}
			else
			{
				army.sieging = true;
				attkBuilding.Dispatch(army.playerID, army.target);
			}
		}

		/// <summary>
		/// The army and the garrison kill SiegeRate troops a second each, the army times its power
		/// over the building's defence, the garrison times its side's building power over the
		/// army's armor. When the garrison falls the building changes hands and the survivors
		/// move in.
		/// </summary>
		private void Siege(Model_LevelItem_Army army, float dt)
		{
			Model_LevelItem_Building b = army.target;
			if (b.playerID == army.playerID)
			{
				Enter(army);
				return;
			}
			Model_LevelItem_Player defender = _players[b.playerID];
			int before = Mathf.CeilToInt(b.currentPopulation);
			b.currentPopulation = Mathf.Max(0f, b.currentPopulation - dt * SiegeRate * army.power / (b.defence * defender.Factor(Enum_Skills.BuildingArmor)));
			for (int i = before - Mathf.CeilToInt(b.currentPopulation); i > 0; i--)
			{
				Count(army.playerID, b.playerID, "Capture", "Defense", Model_LevelItem_Army.CounterName(b.unitKind));
			}
			Hurt(army, dt * SiegeRate * defender.Factor(Enum_Skills.BuildingPower) / army.armor, b.playerID, "Defense", "Capture");
			if (army.units.Count > 0 && b.currentPopulation <= 0f)
			{
				Capture(b, army);
			}
		}

		private void Capture(Model_LevelItem_Building b, Model_LevelItem_Army army)
		{
			int loserID = b.playerID;
			Model_LevelItem_Player loser = _players[loserID];
			Model_LevelItem_Player winner = _players[army.playerID];
			loser.IncCounter(Model_LevelItem_Player.Counters.LostBuildings_All);
			loser.IncCounter("LostBuildings_", b.counterName);
			loser.IncCounter("LostBuildings_", "Level" + b.level);
			winner.IncCounter(Model_LevelItem_Player.Counters.CapturedBuildings_All);
			winner.IncCounter("CapturedBuildings_", b.counterName);
			winner.IncCounter("CapturedBuildings_", "Level" + b.level);
			winner.IncCounter(Model_LevelItem_Player.Counters.DoneAttacks_Success);
			winner.FillMeter(Enum_Boosts.WarTrophy, GrabTrophy);

			RemoveSelectedBuilding(b);
			b.playerID = army.playerID;
			b.currentPopulation = 0f;
			b.UpdateSpriteset();
			Enter(army);

			lostBuilding.Dispatch(loserID, b);
			grabBuilding.Dispatch(army.playerID, b);
		}

		private void Enter(Model_LevelItem_Army army)
		{
			army.target.currentPopulation += army.units.Count;
			foreach (Model_LevelItem_Unit unit in army.units)
			{
				onRemoveUnit?.Invoke(unit, Model_LevelItem_Unit.CauseDeath.Enter);
			}
			army.units.Clear();
		}

		/// <summary>
		/// Hits add up on the army; each whole one kills its last unit.
		/// </summary>
		private void Hurt(Model_LevelItem_Army army, float hit, int killerID, string killerContext, string victimContext)
		{
			army.damage += hit;
			while (army.damage >= 1f && army.units.Count > 0)
			{
				army.damage -= 1f;
				Kill(army.units[army.units.Count - 1], killerID, killerContext, victimContext, Model_LevelItem_Unit.CauseDeath.Collide);
			}
		}

		/// <summary>
		/// A unit dies: counted for both sides, the killer's energy fills, and blood is left
		/// behind.
		/// </summary>
		private void Kill(Model_LevelItem_Unit unit, int killerID, string killerContext, string victimContext, Model_LevelItem_Unit.CauseDeath cause)
		{
			Model_LevelItem_Army army = unit.army;
			army.units.Remove(unit);
			Count(killerID, army.playerID, killerContext, victimContext, army.counterName);
			killUnit.Dispatch(killerID, unit);
			onRemoveUnit?.Invoke(unit, cause);

			Model_LevelItem_Decor decor = new Model_LevelItem_Decor();
			decor.position = unit.position;
			decor.playerColor = Model_LevelItem_Player.Color32Values[army.playerID];
			decor.startVelocity = army.direction * army.speed;
			decor.lifetime = DecorLifetime;
			listOfDecors.Add(decor);
			onAddDecor?.Invoke(decor);
		}

		private void Count(int killerID, int victimID, string killerContext, string victimContext, string kind)
		{
			Model_LevelItem_Player killer = _players[killerID];
			Model_LevelItem_Player victim = _players[victimID];
			killer.IncCounter(Model_LevelItem_Player.Counters.KilledUnits_All);
			killer.IncCounter("KilledUnits_", killerContext);
			killer.IncCounter("KilledUnits_", kind);
			killer.FillMeter(Enum_Boosts.WarEnergy, KillEnergy);
			victim.IncCounter(Model_LevelItem_Player.Counters.LostUnits_All);
			victim.IncCounter("LostUnits_", victimContext);
			victim.IncCounter("LostUnits_", kind);
		}

		private void UpdateDecors(float dt)
		{
			foreach (Model_LevelItem_Decor decor in listOfDecors.ToArray())
			{
				decor.lifetime -= dt;
				if (decor.lifetime <= 0f)
				{
					listOfDecors.Remove(decor);
					onRemoveDecor?.Invoke(decor);
				}
			}
		}

		/// <summary>
		/// Each enemy side, every AiPeriod seconds, picks the foreign building that needs the
		/// fewest troops and, if half of all its garrisons times its army power is enough, sends
		/// half of every garrison there.
		/// </summary>
		private void UpdateEnemies(float dt)
		{
			for (int id = 1; id < _players.Length; id++)
			{
				Model_LevelItem_Player player = _players[id];
				if (IsHuman(id))
				{
					continue;
				}
				player.aiTimer += dt;
				if (player.aiTimer < AiPeriod)
				{
					continue;
				}
				player.aiTimer = 0f;
				List<Model_LevelItem_Building> own = listOfBuildings.FindAll(b => b.playerID == id);
				float troops = 0f;
				foreach (Model_LevelItem_Building b in own)
				{
					troops += Mathf.Floor(b.currentPopulation * AttackShare);
				}
				Model_LevelItem_Building target = null;
				float need = float.MaxValue;
				foreach (Model_LevelItem_Building b in listOfBuildings)
				{
					float n = b.currentPopulation * b.defence * _players[b.playerID].Factor(Enum_Skills.BuildingArmor) * AiMargin + 2f;
					if (b.playerID != id && n < need)
					{
						need = n;
						target = b;
					}
				}
				if (target != null && troops * player.Factor(Enum_Skills.ArmyPower) >= need)
				{
					foreach (Model_LevelItem_Building b in own)
					{
						Attack(b, target);
					}
				}
			}
		}

		private void UpdateResources()
		{
			foreach (Model_LevelItem_Player player in _players)
			{
				player.curResources = 0f;
			}
			foreach (Model_LevelItem_Building b in listOfBuildings)
			{
				_players[b.playerID].curResources += b.currentPopulation;
			}
			Vector2 sum = Vector2.zero;
			int fighting = 0;
			foreach (Model_LevelItem_Army army in listOfArmies)
			{
				_players[army.playerID].curResources += army.units.Count;
				if (army.enemy != null || army.sieging)
				{
					foreach (Model_LevelItem_Unit unit in army.units)
					{
						sum += unit.position;
						fighting++;
					}
				}
			}
			Model_LevelItem_Player.allResources = 0f;
			foreach (Model_LevelItem_Player player in _players)
			{
				Model_LevelItem_Player.allResources += player.curResources;
			}
			volumeFactor = Mathf.Clamp01(fighting / 40f);
			if (fighting > 0)
			{
				panFactor = sum.x / fighting;
				distanceFactor = sum.y / fighting;
			}
		}

		/// <summary>
		/// Lost when the human holds no building and no army; won when no enemy side does.
		/// </summary>
		private void CheckEnd()
		{
			bool enemies = false;
			for (int id = 1; id < _players.Length; id++)
			{
				if (!IsHuman(id) && Holds(id))
				{
					enemies = true;
				}
			}
			if (!Holds(humanID))
			{
				Finish(levelFailed);
			}
			else if (!enemies)
			{
				Finish(levelPassed);
			}
		}

		public bool Holds(int playerID)
		{
			return listOfBuildings.Exists(b => b.playerID == playerID) || listOfArmies.Exists(a => a.playerID == playerID);
		}

		private void Finish(Signal end)
		{
			_finished = true;
			ClearSelectedBuildings();
			ShadowDebug.Log("Model_LevelHost::Finish " + (end == levelPassed ? "victory" : "defeat") + " at " + stringLevelTime);
			end.Dispatch();
		}
		#endregion
	}
}
