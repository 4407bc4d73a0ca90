/*
 * Builds one level node from parsed JSON: its ID, layer, flags, position, size, edge indices and
 * an optional building, then precomputes unit-formation offsets. The constructor only stores the
 * level host, and Parse fills everything else, so Parse must run before any of those fields are
 * read. Parse uses the host's mission flip flags to mirror the position. It calls GetFormation
 * once per FormationSet value, so formations[i] holds the offsets for set i. The non-serialized
 * fields carry runtime state kept apart from the saved data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{
	public class Model_LevelItem_Node : Model_LevelItem
	{
		#region enums
		/// <summary>
		/// Count is not a formation; it is the number of sets and bounds the loop in Parse that
		/// fills formations.
		/// </summary>
		public enum FormationSet
		{
			GoEven = 0,
			GoOdd,
			OutEven,
			OutOdd,
			InEven,
			InOdd,
			RoundEven,
			RoundOdd,
			Count
		}
		#endregion

		#region datafields
		public List<float> edgeLengthList = new List<float>();
		public List<float> edgeAngleList = new List<float>();
		public List<int> edgeList = new List<int>();
		public List<List<Vector2>> formations;
		public int ID;
		public bool safe;
		public bool hidden;
		#endregion
		#region vars
		/// <summary>
		/// visited, prevNode and distance are excluded from serialization; distance starts at
		/// positive infinity.
		/// </summary>
		[NonSerialized]
		public bool visited;
		[NonSerialized]
		public Model_LevelItem_Node prevNode;
		[NonSerialized]
		public float distance = float.PositiveInfinity;
		[NonSerialized]
		public Model_LevelItem_Building building;
		#endregion
		#region init&load
		public Model_LevelItem_Node(Model_LevelHost level)
		{
			// Parse reads _level.mission and hands _level to any building it creates, so level
			// must not be null.
			this._level = level;
		}
		public void Parse(ShadowJSON jo)
		{
			this.ID = (int)jo["ID"].f;
			this.layer = (int)jo["Layer"].f;
			this.safe = jo["Safe"].b;
			this.hidden = jo["Hidden"].b;

			// Each axis is mirrored by its own flag, and y also gets an offset: a JSON y of 100
			// becomes 148 unflipped, or -116 when flipV is set.
			this.position = new Vector2((!_level.mission.flipH) ? (jo["Position"][0].f) : (-jo["Position"][0].f), (!_level.mission.flipV) ? (jo["Position"][1].f + 48f) : (-jo["Position"][1].f - 16f));
			this.size = new Vector2(jo["Size"][0].f, jo["Size"][1].f);

			ShadowJSON edges = jo["Edges"];
			// Edge entries are stored as integer indices in file order.
			for (int i = 0; i < edges.list.Count; i++)
			{
				this.edgeList.Add((int)edges[i].f);
			}

			ShadowJSON buildingData = jo["Building"];
			// A building is created only when the node JSON has a "Building" entry, read
			// positionally as player, type name, level and population.
			if (buildingData)
			{
				this.building = new Model_LevelItem_Building(this._level);
				this.building.nodeID = this.ID;
				this.building.layer = this.layer;
				this.building.position = this.position;
				this.building.playerID = (int)buildingData[0].f;
				// Town is passed as the fallback argument when the type string is read.
				this.building.type = ShadowTools.ToEnum<Model_LevelItem_Building.Type>(buildingData[1].str, Model_LevelItem_Building.Type.Town);
				this.building.level = (int)buildingData[2].f;
				this.building.currentPopulation = (int)buildingData[3].f;
				// UpdateSpriteset runs only after type, level and population are assigned.
				this.building.UpdateSpriteset();
			}

			this.formations = new List<List<Vector2>>();
			// Width is twice size.x, so a size.x of 10 gives width 20, and InEven then yields
			// (-10,10), (10,10), (-10,0) and (10,0).
			for (int i = 0; i < (int)FormationSet.Count; i++)
			{
				this.formations.Add(this.GetFormation((FormationSet)i, this.size.x * 2));
			}
		}
		private List<Vector2> GetFormation(FormationSet type, float width)
		{
			List<Vector2> formation = new List<Vector2>();

			// Height equals width, so the grid is square; Even sets have four offsets and Odd sets
			// have five.
			float height = width;

			switch (type)
			{
				case FormationSet.InEven:
					formation.Add(new Vector2((-0.5f) * width, 0.5f * height));
					formation.Add(new Vector2((0.5f) * width, 0.5f * height));
					formation.Add(new Vector2((-0.5f) * width, 0f));
					formation.Add(new Vector2((0.5f) * width, 0f));
					break;
				case FormationSet.InOdd:
					formation.Add(new Vector2((0) * width, 0f));
					formation.Add(new Vector2((-0.5f) * width, 0.5f * height));
					formation.Add(new Vector2((0.5f) * width, 0.5f * height));
					formation.Add(new Vector2((-0.5f) * width, 0f));
					formation.Add(new Vector2((0.5f) * width, 0f));
					break;
				case FormationSet.GoEven:
					formation.Add(new Vector2((-0.5f) * width, 0.5f * height));
					formation.Add(new Vector2((0.5f) * width, 0.5f * height));
					formation.Add(new Vector2((-1f) * width, -0.5f * height));
					formation.Add(new Vector2((1f) * width, -0.5f * height));
					break;
				case FormationSet.GoOdd:
					formation.Add(new Vector2((0) * width, -0.5f * height));
					formation.Add(new Vector2((-0.5f) * width, 0.5f * height));
					formation.Add(new Vector2((0.5f) * width, 0.5f * height));
					formation.Add(new Vector2((-1f) * width, -0.5f * height));
					formation.Add(new Vector2((1f) * width, -0.5f * height));
					break;
				// Out sets ignore width and repeat the fixed offset (24, 8).
				case FormationSet.OutEven:
					formation.Add(new Vector2(24f, 8f));
					formation.Add(new Vector2(24f, 8f));
					formation.Add(new Vector2(24f, 8f));
					formation.Add(new Vector2(24f, 8f));
					break;
				case FormationSet.OutOdd:
					formation.Add(new Vector2(24f, 8f));
					formation.Add(new Vector2(24f, 8f));
					formation.Add(new Vector2(24f, 8f));
					formation.Add(new Vector2(24f, 8f));
					formation.Add(new Vector2(24f, 8f));
					break;
				// Round sets produce the same offsets as the matching Go sets.
				case FormationSet.RoundEven:
					formation.Add(new Vector2((-0.5f) * width, 0.5f * height));
					formation.Add(new Vector2((0.5f) * width, 0.5f * height));
					formation.Add(new Vector2((-1f) * width, -0.5f * height));
					formation.Add(new Vector2((1f) * width, -0.5f * height));
					break;
				case FormationSet.RoundOdd:
					formation.Add(new Vector2((0) * width, -0.5f * height));
					formation.Add(new Vector2((-0.5f) * width, 0.5f * height));
					formation.Add(new Vector2((0.5f) * width, 0.5f * height));
					formation.Add(new Vector2((-1f) * width, -0.5f * height));
					formation.Add(new Vector2((1f) * width, -0.5f * height));
					break;
			}

			return formation;
		}
		#endregion
	}
}
