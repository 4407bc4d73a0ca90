/*
 * Mirrors a model building on screen. Init stores the model, subscribes to the host's attack
 * signal and draws once. Update then refreshes the population label and sprite every frame while a
 * model is held. Free unsubscribes and drops the model. The select effect plays when selection
 * turns on, and the attack effect plays when the signal names this building. Each particle appears
 * at the building in its owner's colour.
 */
using UnityEngine;

namespace LorvoTix.BattleTime.Gameplay
{
	/// <summary>
	/// A building on the field: its sprite for owner, type and level, its garrison, and the select,
	/// cannon range and attack effects of the field played at its place.
	/// </summary>
	public class Item_Building : MonoBehaviour
	{
		#region fields
		public UILabel labelPopulation;
		public UISprite spriteBuilding;
		public ParticleSystem fxBuildingSelect;
		public ParticleSystem fxBuildingRadius;
		public ParticleSystem fxBuildingAttack;
		private Model_LevelItem_Building _building;
		private bool _selected;
		#endregion

		#region methods
		public void Init(Model_LevelItem_Building b)
		{
			_building = b;
			_selected = false;
			Model_LevelHost.instance.attkBuilding.Listener += OnAttkBuilding;
			Refresh();
		}

		public void Free()
		{
			Model_LevelHost.instance.attkBuilding.Listener -= OnAttkBuilding;
			_building = null;
		}

		void Update()
		{
			if (_building != null)
			{
				Refresh();
			}
		}

		void Refresh()
		{
			if (labelPopulation)
			{
				labelPopulation.text = ((int)_building.currentPopulation).ToString();
			}
			if (spriteBuilding)
			{
				spriteBuilding.spriteName = _building.spriteName;
			}
			if (_building.Selected && !_selected)
			{
				Emit(fxBuildingSelect);
				if (_building.type == Model_LevelItem_Building.Type.Cannon)
				{
					Emit(fxBuildingRadius);
				}
			}
			// Keeping the previous state means the select and range effects fire once, when
			// selection turns on, rather than every frame it stays on.
			_selected = _building.Selected;
		}

		void OnAttkBuilding(int playerID, Model_LevelItem_Building b)
		{
			if (b == _building)
			{
				Emit(fxBuildingAttack);
			}
		}

		void Emit(ParticleSystem fx)
		{
			if (fx)
			{
				var emitParams = new ParticleSystem.EmitParams();
				emitParams.position = _building.position;
				// The colour table is indexed by the owner's player id, so the effect takes the
				// building's current owner's colour.
				emitParams.startColor = Model_LevelItem_Player.Color32Values[_building.playerID];
				fx.Emit(emitParams, 1);
			}
		}
		#endregion
	}
}
