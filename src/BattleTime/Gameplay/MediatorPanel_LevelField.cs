/*
 * Runs the battle screen: it wires the level panel's widgets, input and visual effects to the
 * level, wallet, options and layout models, and turns model events back into screen updates.
 * OnPrep subscribes every handler, initialises the layers and fills the shared unit and building
 * sprite lists. OnFree undoes the subscriptions, so the two must be changed together. Once a map
 * loads, player taps, drags and presses choose and command buildings; level events trigger
 * particles, tutorials and boosts. Each frame, Update refreshes the balance bar, timer and boost
 * widgets. Victory or defeat switches layout and then folds the level's counters into the award
 * and mission progress models.
 */
using System;
using System.Collections.Generic;
using UIWidgets;
using NGUITuning;
using FacebookTest;
using LorvoTix.Shadow;
using LorvoTix;
using UnityEngine;
using Events;

namespace LorvoTix.BattleTime.Gameplay {
	/// <summary>
	/// Mediator for ViewPanel_LevelField. All game state is read from and written to singleton
	/// models through their instance properties; the only state this class holds is what it writes
	/// to the view and to static sprite lists.
	/// </summary>
	public class MediatorPanel_LevelField : Mediator_Panel<ViewPanel_LevelField> {

		public MediatorPanel_LevelField() {

		}

		/// <summary>
		/// Setup runs in a fixed order. Subscriptions come first, then the widgets get their
		/// starting values, the layers are initialised, the sprite lists are built, and last the
		/// audio sources are found. The sprite lists must be complete before any army or building
		/// item asks for its frames.
		/// </summary>
		protected override void OnPrep()	{
			base.OnPrep();

			// OnClickButtonPause is referenced only through this string, so renaming the method
			// means updating the string too.
			SetDelegate(view.buttonPause, "OnClickButtonPause");

			// All three army boost buttons share a single handler, and the handler tells them
			// apart by the Enum_Boosts value it receives. The building boost buttons below work
			// the same way.
			view.widgetWarEnergy.buttonBoostArmyArmor.onClickButtonUse	+= OnClickButtonArmyBoostUse;
			view.widgetWarEnergy.buttonBoostArmyPower.onClickButtonUse	+= OnClickButtonArmyBoostUse;
			view.widgetWarEnergy.buttonBoostArmySpeed.onClickButtonUse	+= OnClickButtonArmyBoostUse;

			view.widgetWarTrophy.buttonBoostBuildingArmor.onClickButtonUse	+= OnClickButtonBuildingBoostUse;
			view.widgetWarTrophy.buttonBoostBuildingPower.onClickButtonUse	+= OnClickButtonBuildingBoostUse;
			view.widgetWarTrophy.buttonBoostBuildingSpeed.onClickButtonUse	+= OnClickButtonBuildingBoostUse;

			// The blood switch decides whether the ground and decor overlay layers are shown;
			// OnLoadedMap applies its current value when a map loads.
			ModelHost_Options.instance.bloodSwitch.onChange	+= OnChangeOptionsBloodSwitch;

			// Debits and credits both call OnChangeWalletCashStars. That handler ignores the value
			// it is given and reads the wallet total again.
			Model_Wallet.instance.sidDebitStars.onChange	+= OnChangeWalletCashStars;
			Model_Wallet.instance.sidCreditStars.onChange	+= OnChangeWalletCashStars;

			// Every layout switch goes through OnSwitchLayout, which decides whether the battle is
			// paused.
			Command<Command_SwitchLayout>.instance.onSwitchLayout	+= OnSwitchLayout;

			// Level lifecycle and combat events. OnFree must remove each of these exactly as it is
			// added here, or the handlers would keep firing on a freed panel.
			Model_LevelHost.instance.levelLoaded.Listener	+= OnLoadedMap;
			Model_LevelHost.instance.killUnit.Listener		+= OnKillUnit;
			Model_LevelHost.instance.attkBuilding.Listener	+= OnAttkBuilding;
			Model_LevelHost.instance.lostBuilding.Listener	+= OnLostBuilding;
			Model_LevelHost.instance.grabBuilding.Listener	+= OnGrabBuilding;
			Model_LevelHost.instance.levelPassed.Listener	+= OnVictory;
			Model_LevelHost.instance.levelFailed.Listener	+= OnDefeat;

			Model_LevelHost.instance.onAddUnit		+= OnAddUnit;
			Model_LevelHost.instance.onRemoveUnit	+= OnRemoveUnit;
			Model_LevelHost.instance.onAddDecor		+= OnAddDecor;
			Model_LevelHost.instance.onRemoveDecor	+= OnRemoveDecor;

			// Every pointer and key event on the input root is routed to handlers in this class;
			// several of them are empty and exist only for symmetry with OnFree.
			UIEventListener.Get(view.rootInput).onClick			+= OnClick;
			UIEventListener.Get(view.rootInput).onDoubleClick	+= OnDoubleClick;
			UIEventListener.Get(view.rootInput).onDragStart		+= OnDragStart;
			UIEventListener.Get(view.rootInput).onDrag			+= OnDrag;
			UIEventListener.Get(view.rootInput).onDragOver		+= OnDragOver;
			UIEventListener.Get(view.rootInput).onDragOut		+= OnDragOut;
			UIEventListener.Get(view.rootInput).onDragEnd		+= OnDragEnd;
			UIEventListener.Get(view.rootInput).onKey			+= OnKey;
			UIEventListener.Get(view.rootInput).onPress			+= OnPress;

			// Each of the four balances starts at an equal 0.25 share. Update replaces these only
			// once the resources held outside player 0 are greater than zero.
			if(view.widgetBattleState) {
				view.widgetBattleState.player1Balance	= 0.25f;
				view.widgetBattleState.player2Balance	= 0.25f;
				view.widgetBattleState.player3Balance	= 0.25f;
				view.widgetBattleState.player4Balance	= 0.25f;
			}

			// Seeds the timer text right away so it is not blank before the first Update.
			if(view.widgetBattleTimer) {
				view.widgetBattleTimer.timeText	= Model_LevelHost.instance.stringLevelTime;
			}

			if(view.itemWalletCurrencyStars) {
				view.itemWalletCurrencyStars.cash	= Model_Wallet.instance.CashStars;
			}

			// The layers are initialised here and freed in OnFree; OnLoadedMap later sets their
			// textures and scales.
			view.gameLayerGround.Init();
			view.gameLayerGroundOverlay.Init();
			view.gameLayerDecorsOverlay.Init();
			view.gameLayerRoute.Init();
			view.gameLayerObjects0.Init();
			view.gameLayerObjects1.Init();
			view.gameLayerObjects2.Init();

			// These static lists are replaced with new ones on every OnPrep, so any earlier
			// contents are dropped. Index p in each list is a player colour slot.
			Model_LevelItem_Army.spritesetUsual		= new List<SFSpriteset>();
			Model_LevelItem_Army.spritesetHeavy		= new List<SFSpriteset>();
			Model_LevelItem_Army.spritesetLight		= new List<SFSpriteset>();
			Model_LevelItem_Army.spritesetUsualLeader	= new List<SFSpriteset>();
			Model_LevelItem_Army.spritesetHeavyLeader	= new List<SFSpriteset>();
			Model_LevelItem_Army.spritesetLightLeader	= new List<SFSpriteset>();

			string sprite;
			string colorName;

			// Five colour slots, from 0 to 4. Each slot gets six unit spritesets: usual, heavy and
			// light, plus a leader version of each.
			for(int p = 0; p < 5; p++) {
				// Slot 0 reuses the colour name at index 1 for units, so slots 0 and 1 share unit
				// art. The building loop below uses ColorNames[0] for slot 0.
				if(p == 0) {
					colorName	= Model_LevelItem_Player.ColorNames[1];
				} else {
					colorName	= Model_LevelItem_Player.ColorNames[p];
				}
				//
				Model_LevelItem_Army.spritesetUsual.Add(new SFSpriteset("Unit_" + colorName + "_Usual"));
				Model_LevelItem_Army.spritesetHeavy.Add(new SFSpriteset("Unit_" + colorName + "_Heavy"));
				Model_LevelItem_Army.spritesetLight.Add(new SFSpriteset("Unit_" + colorName + "_Light"));
				//
				for(int i = 0; i < 128; i++) {
					// Each spriteset gets 128 entries, but (i/2)*2 rounds i down to an even
					// number, so every even frame appears twice. For example, i=4 and i=5 both
					// load "<name>_004", and i=127 loads "<name>_126"; that makes 64 distinct
					// frames, padded to three digits.
					sprite	= string.Format("{0}_{1:000}", Model_LevelItem_Army.spritesetUsual[p].name, (i/2)*2);
					Model_LevelItem_Army.spritesetUsual[p].sprites.Add(view.atlasObjects.GetSprite(sprite));
					//
					sprite	= string.Format("{0}_{1:000}", Model_LevelItem_Army.spritesetHeavy[p].name, (i/2)*2);
					Model_LevelItem_Army.spritesetHeavy[p].sprites.Add(view.atlasObjects.GetSprite(sprite));
					//
					sprite	= string.Format("{0}_{1:000}", Model_LevelItem_Army.spritesetLight[p].name, (i/2)*2);
					Model_LevelItem_Army.spritesetLight[p].sprites.Add(view.atlasObjects.GetSprite(sprite));
				}
				//
				Model_LevelItem_Army.spritesetUsualLeader.Add(new SFSpriteset("Unit_" + colorName + "_UsualLeader"));
				Model_LevelItem_Army.spritesetHeavyLeader.Add(new SFSpriteset("Unit_" + colorName + "_HeavyLeader"));
				Model_LevelItem_Army.spritesetLightLeader.Add(new SFSpriteset("Unit_" + colorName + "_LightLeader"));
				//
				for(int i = 0; i < 128; i++) {
					// The leader spritesets are filled with the same 128-entry, even-frame-doubled
					// pattern as the plain ones.
					sprite	= string.Format("{0}_{1:000}", Model_LevelItem_Army.spritesetUsualLeader[p].name, (i/2)*2);
					Model_LevelItem_Army.spritesetUsualLeader[p].sprites.Add(view.atlasObjects.GetSprite(sprite));
					//
					sprite	= string.Format("{0}_{1:000}", Model_LevelItem_Army.spritesetHeavyLeader[p].name, (i/2)*2);
					Model_LevelItem_Army.spritesetHeavyLeader[p].sprites.Add(view.atlasObjects.GetSprite(sprite));
					//
					sprite	= string.Format("{0}_{1:000}", Model_LevelItem_Army.spritesetLightLeader[p].name, (i/2)*2);
					Model_LevelItem_Army.spritesetLightLeader[p].sprites.Add(view.atlasObjects.GetSprite(sprite));
				}
			}

			// The building spritesets are indexed by the same five colour slots, with slot 0 using
			// its own colour name here.
			Model_LevelItem_Building.spritesetCannon	= new List<SFSpriteset>();
			Model_LevelItem_Building.spritesetForge		= new List<SFSpriteset>();
			Model_LevelItem_Building.spritesetFort		= new List<SFSpriteset>();
			Model_LevelItem_Building.spritesetOutpost	= new List<SFSpriteset>();
			Model_LevelItem_Building.spritesetStable	= new List<SFSpriteset>();
			Model_LevelItem_Building.spritesetTown		= new List<SFSpriteset>();

			for(int p = 0; p < 5; p++) {
				colorName	= Model_LevelItem_Player.ColorNames[p];

				//
				Model_LevelItem_Building.spritesetOutpost.Add(new SFSpriteset("Building_" + colorName + "_UsualBunker"));
				// The list names and the sprite name parts differ: Cannon loads "UsualTurret",
				// Fort loads "UsualCastle", Stable loads "LightCasarm", Town loads "UsualCasarm"
				// and Forge loads "HeavyCasarm". Outpost, added just above, loads "UsualBunker".
				Model_LevelItem_Building.spritesetCannon.Add(new SFSpriteset("Building_" + colorName + "_UsualTurret"));
				Model_LevelItem_Building.spritesetFort.Add(new SFSpriteset("Building_" + colorName + "_UsualCastle"));
				Model_LevelItem_Building.spritesetStable.Add(new SFSpriteset("Building_" + colorName + "_LightCasarm"));
				Model_LevelItem_Building.spritesetTown.Add(new SFSpriteset("Building_" + colorName + "_UsualCasarm"));
				Model_LevelItem_Building.spritesetForge.Add(new SFSpriteset("Building_" + colorName + "_HeavyCasarm"));
				//
				for(int i = 0; i < 5; i++) {
					// Each building spriteset holds five frames named with a two-digit suffix,
					// from "_00" to "_04", one entry per frame with no doubling.
					sprite	= string.Format("{0}_{1:00}", Model_LevelItem_Building.spritesetCannon[p].name, i);
					Model_LevelItem_Building.spritesetCannon[p].sprites.Add(view.atlasObjects.GetSprite(sprite));
					//
					sprite	= string.Format("{0}_{1:00}", Model_LevelItem_Building.spritesetForge[p].name, i);
					Model_LevelItem_Building.spritesetForge[p].sprites.Add(view.atlasObjects.GetSprite(sprite));
					//
					sprite	= string.Format("{0}_{1:00}", Model_LevelItem_Building.spritesetFort[p].name, i);
					Model_LevelItem_Building.spritesetFort[p].sprites.Add(view.atlasObjects.GetSprite(sprite));
					//
					sprite	= string.Format("{0}_{1:00}", Model_LevelItem_Building.spritesetOutpost[p].name, i);
					Model_LevelItem_Building.spritesetOutpost[p].sprites.Add(view.atlasObjects.GetSprite(sprite));
					//
					sprite	= string.Format("{0}_{1:00}", Model_LevelItem_Building.spritesetStable[p].name, i);
					Model_LevelItem_Building.spritesetStable[p].sprites.Add(view.atlasObjects.GetSprite(sprite));
					//
					sprite	= string.Format("{0}_{1:00}", Model_LevelItem_Building.spritesetTown[p].name, i);
					Model_LevelItem_Building.spritesetTown[p].sprites.Add(view.atlasObjects.GetSprite(sprite));
				}
			}

			// Walks the ChannelsSet enum up to its Count member and stores the AudioSource under
			// "RootSFX.SFX_<enum name>" at that enum's index. Every value before Count therefore
			// needs a child with that exact name.
			for(ViewPanel_LevelField.ChannelsSet i = 0; i < ViewPanel_LevelField.ChannelsSet.Count; i++) {
				view.listOfDynamicAS[(int)i]	= ShadowTools.GetChildByPath(gameObject, "RootSFX.SFX_" + i.ToString()).GetComponent<AudioSource>();
			}
		}

		/// <summary>
		/// Tears down in reverse of OnPrep: building items first, then the delegates and event
		/// subscriptions, then the layers.
		/// </summary>
		protected override void OnFree() {
			base.OnFree();

			// Building items are freed while the view and its list root still exist, before the
			// layers are freed below.
			FreeItemBuildingList();

			// Releases the pause button binding made by SetDelegate in OnPrep.
			DelDelegate(view.buttonPause);

			view.widgetWarEnergy.buttonBoostArmyArmor.onClickButtonUse	-= OnClickButtonArmyBoostUse;
			view.widgetWarEnergy.buttonBoostArmyPower.onClickButtonUse	-= OnClickButtonArmyBoostUse;
			view.widgetWarEnergy.buttonBoostArmySpeed.onClickButtonUse	-= OnClickButtonArmyBoostUse;

			view.widgetWarTrophy.buttonBoostBuildingArmor.onClickButtonUse	-= OnClickButtonBuildingBoostUse;
			view.widgetWarTrophy.buttonBoostBuildingPower.onClickButtonUse	-= OnClickButtonBuildingBoostUse;
			view.widgetWarTrophy.buttonBoostBuildingSpeed.onClickButtonUse	-= OnClickButtonBuildingBoostUse;

			ModelHost_Options.instance.bloodSwitch.onChange	-= OnChangeOptionsBloodSwitch;

			Model_Wallet.instance.sidDebitStars.onChange	-= OnChangeWalletCashStars;
			Model_Wallet.instance.sidCreditStars.onChange	-= OnChangeWalletCashStars;

			Command<Command_SwitchLayout>.instance.onSwitchLayout	-= OnSwitchLayout;

			Model_LevelHost.instance.levelLoaded.Listener	-= OnLoadedMap;
			Model_LevelHost.instance.killUnit.Listener		-= OnKillUnit;
			Model_LevelHost.instance.attkBuilding.Listener	-= OnAttkBuilding;
			Model_LevelHost.instance.lostBuilding.Listener	-= OnLostBuilding;
			Model_LevelHost.instance.grabBuilding.Listener	-= OnGrabBuilding;
			Model_LevelHost.instance.levelPassed.Listener	-= OnVictory;
			Model_LevelHost.instance.levelFailed.Listener	-= OnDefeat;

			Model_LevelHost.instance.onAddUnit		-= OnAddUnit;
			Model_LevelHost.instance.onRemoveUnit	-= OnRemoveUnit;
			Model_LevelHost.instance.onAddDecor		-= OnAddDecor;
			Model_LevelHost.instance.onRemoveDecor	-= OnRemoveDecor;

			UIEventListener.Get(view.rootInput).onClick			-= OnClick;
			UIEventListener.Get(view.rootInput).onDoubleClick	-= OnDoubleClick;
			UIEventListener.Get(view.rootInput).onDragStart		-= OnDragStart;
			UIEventListener.Get(view.rootInput).onDrag			-= OnDrag;
			UIEventListener.Get(view.rootInput).onDragOver		-= OnDragOver;
			UIEventListener.Get(view.rootInput).onDragOut		-= OnDragOut;
			UIEventListener.Get(view.rootInput).onDragEnd		-= OnDragEnd;
			UIEventListener.Get(view.rootInput).onKey			-= OnKey;
			UIEventListener.Get(view.rootInput).onPress			-= OnPress;

			// Frees the same seven layers that OnPrep initialised.
			view.gameLayerGround.Free();
			view.gameLayerGroundOverlay.Free();
			view.gameLayerDecorsOverlay.Free();
			view.gameLayerRoute.Free();
			view.gameLayerObjects0.Free();
			view.gameLayerObjects1.Free();
			view.gameLayerObjects2.Free();
		}

		/// <summary>
		/// Rebuilds the building widgets from the level's current listOfBuildings. It does nothing
		/// unless both the list root and the prefab are assigned.
		/// </summary>
		void InitItemBuildingList() {
			if(view.itemBuildingList && view.itemBuildingPrefab) {
				// Clearing first stops a reloaded map from stacking new items on top of items from
				// the previous map.
				ShadowTools.DestroyAllChildren(view.itemBuildingList);

				foreach(var building in Model_LevelHost.instance.listOfBuildings) {
					// One prefab instance per model building. Each instance is bound to its
					// building and given the view's shared select, radius and attack effects.
					var itemBuilding	= NGUITools.AddChild(view.itemBuildingList, view.itemBuildingPrefab).GetComponent<Item_Building>();
					itemBuilding.Init(building);
					itemBuilding.fxBuildingSelect	= view.fxBuildingSelect;
					itemBuilding.fxBuildingRadius	= view.fxBuildingRadius;
					itemBuilding.fxBuildingAttack	= view.fxBuildingAttack;
					// The building's position is used as the local position under the list root,
					// and the scale is reset to one so the parent's scale does not carry over.
					itemBuilding.transform.localPosition	= building.position;
					itemBuilding.transform.localScale		= Vector3.one;
				}
			}
		}

		/// <summary>
		/// Calls Free on every Item_Building under the list root. It does not destroy the objects;
		/// InitItemBuildingList destroys them on the next load.
		/// </summary>
		void FreeItemBuildingList() {
			if(view.itemBuildingList) {
				// Passing true also collects items on inactive objects, so hidden buildings are
				// freed too.
				var listOfItemBuildings	= view.itemBuildingList.GetComponentsInChildren<Item_Building>(true);

				foreach(var itemBuilding in listOfItemBuildings) {
					itemBuilding.Free();
				}
			}
		}

		/// <summary>
		/// Handles levelLoaded. It resolves the decor sprites, orients and textures the map layers,
		/// applies the blood option and then creates the building widgets. The buildings come last
		/// because they need the level's building list.
		/// </summary>
		void OnLoadedMap() {
			for(int i = 0; i < Model_LevelHost.instance.listOfDecors.Count; i++) {
				// Decor models hold only a sprite name; the sprite is looked up in the decor atlas
				// by that name.
				Model_LevelHost.instance.listOfDecors[i].sprite	= view.atlasGameplayDecor.GetSprite(Model_LevelHost.instance.listOfDecors[i].spriteName);
			}

			// Horizontal flip mirrors the ground and the objects1 layer with a negative x scale,
			// and mirrors the two overlay masks through their maskTextureScale. The else branch
			// resets all of them, so a flipped map does not leave the next map mirrored.
			if(Model_LevelHost.instance.mission.flipH) {
				view.gameLayerGround.transform.localScale			= new Vector3(-1f, 1f, 1f);
				view.gameLayerObjects1.transform.localScale			= new Vector3(-1f, 1f, 1f);
				view.gameLayerGroundOverlay.maskTextureScale		= new Vector2(-1f, 1f);
				view.gameLayerDecorsOverlay.maskTextureScale		= new Vector2(-1f, 1f);
			} else {
				view.gameLayerGround.transform.localScale			= new Vector3(1f, 1f, 1f);
				view.gameLayerObjects1.transform.localScale			= new Vector3(1f, 1f, 1f);
				view.gameLayerGroundOverlay.maskTextureScale		= new Vector2(1f, 1f);
				view.gameLayerDecorsOverlay.maskTextureScale		= new Vector2(1f, 1f);
			}

			// Vertical flip does not use scaling. It loads a texture whose name is the mission
			// texture with "i" appended, and the ground and both overlay masks always use the same
			// name.
			if(Model_LevelHost.instance.mission.flipV) {
				view.gameLayerGround.levelTexture					= Model_LevelHost.instance.mission.texture + "i";
				view.gameLayerGroundOverlay.maskTexture				= Model_LevelHost.instance.mission.texture + "i";
				view.gameLayerDecorsOverlay.maskTexture				= Model_LevelHost.instance.mission.texture + "i";
			} else {
				view.gameLayerGround.levelTexture					= Model_LevelHost.instance.mission.texture;
				view.gameLayerGroundOverlay.maskTexture				= Model_LevelHost.instance.mission.texture;
				view.gameLayerDecorsOverlay.maskTexture				= Model_LevelHost.instance.mission.texture;
			}

			// The overlays are active only when the blood switch value is exactly 1; any other
			// value hides them.
			NGUITools.SetActiveSelf(view.gameLayerGroundOverlay.gameObject, ModelHost_Options.instance.bloodSwitch.value == 1);
			NGUITools.SetActiveSelf(view.gameLayerDecorsOverlay.gameObject, ModelHost_Options.instance.bloodSwitch.value == 1);

			// Runs after the textures and flips are set, so the building items are placed on a map
			// that is already configured.
			InitItemBuildingList();
		}

		/// <summary>
		/// Live version of the check in OnLoadedMap: it shows both overlays only when the new value
		/// is 1.
		/// </summary>
		void OnChangeOptionsBloodSwitch(int value) {
			NGUITools.SetActiveSelf(view.gameLayerGroundOverlay.gameObject, value == 1);
			NGUITools.SetActiveSelf(view.gameLayerDecorsOverlay.gameObject, value == 1);
		}

		/// <summary>
		/// The handler argument is not used. The displayed cash always comes from
		/// Model_Wallet.CashStars, so it stays correct whichever signal fired.
		/// </summary>
		void OnChangeWalletCashStars(int value) {
			if(view.itemWalletCurrencyStars) {
				view.itemWalletCurrencyStars.cash	= Model_Wallet.instance.CashStars;
			}
		}

		/// <summary>
		/// Applies one army boost, paid for with a full WarEnergy charge or, if the charge is not
		/// full, with one star. The full charge takes priority, so a star is only spent when the
		/// charge is below 1.
		/// </summary>
		void OnClickButtonArmyBoostUse(Enum_Boosts boost) {
			bool used	= false;
			// A WarEnergy timer value of 1 or more counts as a full charge. Update enables the use
			// buttons on the same condition, or when the player has any stars.
			if(Model_LevelHost.instance.humanPlayer.boostTimers[(int)Enum_Boosts.WarEnergy] >= 1f) {
				Model_LevelHost.instance.humanPlayer.boostTimers[(int)boost]	+= ModelHost_Heroes.instance.GetBoostDuration(boost);
				// The charge is reset to 0 after use, so a value of 1.7 is not carried over as a
				// partial charge.
				Model_LevelHost.instance.humanPlayer.boostTimers[(int)Enum_Boosts.WarEnergy]	= 0f;
				// Analytics payload: Time is the level timer truncated to whole units with a floor
				// of 1, so 0.4 is reported as 1. LastLevel is padded to three digits, so 7 becomes
				// "007".
				IService_Unity.instance.CustomEvent(Event_Name.Level_Boost_UseByEnergy.ToString(), 
					new Dictionary<string, System.Object>() {
						{ "Name", boost.ToString() },
						{ "LevelName", Model_LevelHost.instance.mission.name},
						{ "LastLevel", ModelHost_Missions.instance.lastMissionNum.ToString("D3")},
						{ "Time", Mathf.Max(1, (int)Model_LevelHost.instance.levelTimer) },
						{ "Difficulty", (int)Model_LevelHost.instance.currDifficulty }
					}
				);
				used	= true;
			} else if(Model_Wallet.instance.CashStars >= 1) {
				// The star branch leaves the WarEnergy charge untouched and adds the same duration
				// as the energy branch.
				Model_Wallet.instance.DebitStars(1);
				Model_LevelHost.instance.humanPlayer.boostTimers[(int)boost]	+= ModelHost_Heroes.instance.GetBoostDuration(boost);
				IService_Unity.instance.CustomEvent(Event_Name.Level_Boost_UseByStar.ToString(), 
					new Dictionary<string, System.Object>() {
						{ "Name", boost.ToString() },
						{ "LevelName", Model_LevelHost.instance.mission.name},
						{ "LastLevel", ModelHost_Missions.instance.lastMissionNum.ToString("D3")},
						{ "Time", Mathf.Max(1, (int)Model_LevelHost.instance.levelTimer) },
						{ "Difficulty", (int)Model_LevelHost.instance.currDifficulty }
					}
				);
				used	= true;
			}

			// After a successful use, both boost panels are hidden. When neither payment is
			// possible nothing happens, and the panels stay open.
			if(used) {
				if(view.widgetWarEnergy) {
					view.widgetWarEnergy.HideBoosts();
				}
				if(view.widgetWarTrophy) {
					view.widgetWarTrophy.HideBoosts();
				}
			}
		}

		/// <summary>
		/// Same flow as OnClickButtonArmyBoostUse, but the free charge comes from the WarTrophy
		/// timer.
		/// </summary>
		void OnClickButtonBuildingBoostUse(Enum_Boosts boost) {
			bool used	= false;
			// A WarTrophy value of 1 or more counts as full. Using it adds the boost duration and
			// resets WarTrophy to 0.
			if(Model_LevelHost.instance.humanPlayer.boostTimers[(int)Enum_Boosts.WarTrophy] >= 1f) {
				Model_LevelHost.instance.humanPlayer.boostTimers[(int)boost]	+= ModelHost_Heroes.instance.GetBoostDuration(boost);
				Model_LevelHost.instance.humanPlayer.boostTimers[(int)Enum_Boosts.WarTrophy]	= 0f;
				// The event name is Level_Boost_UseByEnergy here too, even though the charge spent
				// is WarTrophy.
				IService_Unity.instance.CustomEvent(Event_Name.Level_Boost_UseByEnergy.ToString(), 
					new Dictionary<string, System.Object>() {
						{ "Name", boost.ToString() },
						{ "LevelName", Model_LevelHost.instance.mission.name},
						{ "LastLevel", ModelHost_Missions.instance.lastMissionNum.ToString("D3")},
						{ "Time", Mathf.Max(1, (int)Model_LevelHost.instance.levelTimer) },
						{ "Difficulty", (int)Model_LevelHost.instance.currDifficulty }
					}
				);
				used	= true;
			} else if(Model_Wallet.instance.CashStars >= 1) {
				Model_Wallet.instance.DebitStars(1);
				Model_LevelHost.instance.humanPlayer.boostTimers[(int)boost]	+= ModelHost_Heroes.instance.GetBoostDuration(boost);
				IService_Unity.instance.CustomEvent(Event_Name.Level_Boost_UseByStar.ToString(), 
					new Dictionary<string, System.Object>() {
						{ "Name", boost.ToString() },
						{ "LevelName", Model_LevelHost.instance.mission.name},
						{ "LastLevel", ModelHost_Missions.instance.lastMissionNum.ToString("D3")},
						{ "Time", Mathf.Max(1, (int)Model_LevelHost.instance.levelTimer) },
						{ "Difficulty", (int)Model_LevelHost.instance.currDifficulty }
					}
				);
				used	= true;
			}

			if(used) {
				if(view.widgetWarEnergy) {
					view.widgetWarEnergy.HideBoosts();
				}
				if(view.widgetWarTrophy) {
					view.widgetWarTrophy.HideBoosts();
				}
			}
		}

		/// <summary>
		/// Sends a pause analytics event and then opens the options layout. OnSwitchLayout handles
		/// opening the layout, blurring the view and pausing the battle.
		/// </summary>
		void OnClickButtonPause() {
			IService_Unity.instance.CustomEvent(Event_Name.LevelPause.ToString(), 
				new Dictionary<string, System.Object>() {
					{ "Name", Model_LevelHost.instance.mission.name},
					{ "Time", Mathf.Max(1, (int)Model_LevelHost.instance.levelTimer) },
					{ "Difficulty", (int)Model_LevelHost.instance.currDifficulty }
				}
			);
			// Any layout other than Gameplay_Field or Gameplay_Tutorial falls into
			// OnSwitchLayout's default branch, which sets battleIsPaused to true.
			Command<Command_SwitchLayout>.instance.Show(Layout_Name.Common_Options);
		}

		/// <summary>
		/// Empty handler, subscribed so that OnPrep and OnFree stay symmetric.
		/// </summary>
		void OnAddUnit(Model_LevelItem_Unit unit) {

		}

		/// <summary>
		/// Emits one ground splat particle, in the dead unit's player colour, but only for deaths
		/// with cause Collide and only if the effect is assigned.
		/// </summary>
		void OnRemoveUnit(Model_LevelItem_Unit unit, Model_LevelItem_Unit.CauseDeath causeDeath) {
			if(view.fxUnitBloodPaddle && causeDeath == Model_LevelItem_Unit.CauseDeath.Collide) {
				var emitParams		= new ParticleSystem.EmitParams();
				emitParams.position	= unit.position;
				emitParams.startColor	= Model_LevelItem_Player.Color32Values[unit.army.playerID];
				// The direction comes from rotating Vector2.right by ShadowMath.RandomValue(360),
				// with a speed between 100 and 150. Scaling by (1, 0.5, 1) halves the vertical
				// part, so (0, 120) becomes (0, 60).
				emitParams.velocity	= Vector3.Scale(ShadowMath.Rotate(Vector2.right, ShadowMath.RandomValue(360)) * ShadowMath.RandomRange(100, 150), new Vector3(1, 0.5f, 1));
				view.fxUnitBloodPaddle.Emit(emitParams, 1);
			}
		}

		/// <summary>
		/// Emits one splat particle in the decor's player colour when a decor item appears.
		/// </summary>
		void OnAddDecor(Model_LevelItem_Decor decor) {
			if(view.fxUnitBloodPaddle) {
				var emitParams		= new ParticleSystem.EmitParams();
				emitParams.position	= decor.position;
				emitParams.startColor	= decor.playerColor;
				// The decor's start velocity is pushed down by 200, normalised to a direction and
				// given a speed of 100 to 150; then the y part is halved. For a start velocity of
				// (0, 0): (0, -200), then (0, -1), then (0, -120) at speed 120, then (0, -60).
				emitParams.velocity	= Vector3.Scale((decor.startVelocity - new Vector2(0, 200)).normalized * ShadowMath.RandomRange(100, 150), new Vector3(1, 0.5f, 1));
				view.fxUnitBloodPaddle.Emit(emitParams, 1);
			}
		}

		/// <summary>
		/// When a decor item is removed, it bursts into drops and also leaves one splat. The two
		/// emitters are checked separately, so either one can be missing.
		/// </summary>
		void OnRemoveDecor(Model_LevelItem_Decor decor) {
			if(view.fxUnitBloodDrops) {
				var emitParams		= new ParticleSystem.EmitParams();
				emitParams.position	= decor.position;
				emitParams.startColor	= decor.playerColor;
				// Three drop particles are emitted with no velocity set, in the decor's player
				// colour.
				view.fxUnitBloodDrops.Emit(emitParams, 3);
			}

			if(view.fxUnitBloodPaddle) {
				var emitParams		= new ParticleSystem.EmitParams();
				emitParams.position	= decor.position;
				emitParams.startColor	= decor.playerColor;
				emitParams.velocity	= Vector3.Scale((decor.startVelocity - new Vector2(0, 200)).normalized * ShadowMath.RandomRange(100, 150), new Vector3(1, 0.5f, 1));
				view.fxUnitBloodPaddle.Emit(emitParams, 1);
			}
		}

		/// <summary>
		/// When the playerID passed with the event is a human, one WarEnergy particle is emitted at
		/// the unit's position.
		/// </summary>
		void OnKillUnit(int playerID, Model_LevelItem_Unit unit) {
			if(Model_LevelHost.instance.IsHuman(playerID) && view.fxWarEnergy) {
				var emitParams		= new ParticleSystem.EmitParams();
				emitParams.position	= unit.position;
				view.fxWarEnergy.Emit(emitParams, 1);
			}
		}

		/// <summary>
		/// Scripted tutorials triggered by attacks, keyed by mission number and building nodeID. A
		/// tutorial item is shown only if it exists and its sidCompleted value is still 0.
		/// </summary>
		void OnAttkBuilding(int playerID, Model_LevelItem_Building building) {
			if(Model_LevelHost.instance.mission.num == 3) {
				if(Model_LevelHost.instance.IsHuman(playerID) && building.nodeID == 2) {
					var item	= ModelHost_Tutorials.instance.GetItem("Tutorial_M003_FortShow");
					// If GetItem returns null the trigger is skipped; an item whose sidCompleted
					// is already non-zero is never shown again.
					if(item != null && item.sidCompleted.value == 0) {
						// The layout switch comes before Dispatch. Switching to Gameplay_Tutorial
						// makes OnSwitchLayout pause the battle while the tutorial is shown.
						Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Tutorial);
						Signal_ShowTutorial.instance.Dispatch(item);
					}
				}
			}

			// Mission 4 has two cannon nodes, 6 and 14, and an attack on either one shows the same
			// cannon tutorial.
			if(Model_LevelHost.instance.mission.num == 4) {
				if(Model_LevelHost.instance.IsHuman(playerID)) {
					if(building.nodeID == 6 || building.nodeID == 14) {
						var item	= ModelHost_Tutorials.instance.GetItem("Tutorial_M004_CannonShow");
						if(item != null && item.sidCompleted.value == 0) {
							Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Tutorial);
							Signal_ShowTutorial.instance.Dispatch(item);
						}
					}
				}
			}

		}

		/// <summary>
		/// Empty handler, subscribed so that OnPrep and OnFree stay symmetric.
		/// </summary>
		void OnLostBuilding(int playerID, Model_LevelItem_Building building) {

		}

		/// <summary>
		/// Handles a building capture: it plays the trophy effect for human captures and then
		/// checks the per-mission tutorial triggers.
		/// </summary>
		void OnGrabBuilding(int playerID, Model_LevelItem_Building building) {
			if(Model_LevelHost.instance.IsHuman(playerID) && view.fxWarTrophy) {
				var emitParams		= new ParticleSystem.EmitParams();
				emitParams.position	= building.position;
				// A capture emits five WarTrophy particles, where a kill emits one WarEnergy
				// particle.
				view.fxWarTrophy.Emit(emitParams, 5);
			}

			// Mission 1 has a single trigger: the human capturing node 2.
			if(Model_LevelHost.instance.mission.num == 1) {
				if(Model_LevelHost.instance.IsHuman(playerID) && building.nodeID == 2) {
					var item	= ModelHost_Tutorials.instance.GetItem("Tutorial_M001_GroupAttack");
					if(item != null && item.sidCompleted.value == 0) {
						Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Tutorial);
						Signal_ShowTutorial.instance.Dispatch(item);
					}
				}
			}

			// On mission 2, nodes 0 and 2 are a pair. Capturing one shows its own tutorial, A or
			// B, and then calls MaxValue(1) on the other item's sidCompleted, which the value == 0
			// check in the other branch reads.
			if(Model_LevelHost.instance.mission.num == 2) {
				if(Model_LevelHost.instance.IsHuman(playerID) && building.nodeID == 0) {
					var item	= ModelHost_Tutorials.instance.GetItem("Tutorial_M002_MassiveAttack_A");
					if(item != null && item.sidCompleted.value == 0) {
						Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Tutorial);
						Signal_ShowTutorial.instance.Dispatch(item);
					}
					//
					item	= ModelHost_Tutorials.instance.GetItem("Tutorial_M002_MassiveAttack_B");
					item.sidCompleted.MaxValue(1);
				}
			}

			// The mirror of the branch above: node 2 shows B and calls MaxValue(1) on A.
			if(Model_LevelHost.instance.mission.num == 2) {
				if(Model_LevelHost.instance.IsHuman(playerID) && building.nodeID == 2) {
					var item	= ModelHost_Tutorials.instance.GetItem("Tutorial_M002_MassiveAttack_B");
					if(item != null && item.sidCompleted.value == 0) {
						Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Tutorial);
						Signal_ShowTutorial.instance.Dispatch(item);
					}
					//
					item	= ModelHost_Tutorials.instance.GetItem("Tutorial_M002_MassiveAttack_A");
					item.sidCompleted.MaxValue(1);
				}
			}

			// On mission 4, node 10 and node 6 each have their own capture tutorial. Node 6 is
			// checked here for captures and in OnAttkBuilding for attacks, with a different
			// tutorial for each.
			if(Model_LevelHost.instance.mission.num == 4) {
				if(Model_LevelHost.instance.IsHuman(playerID) && building.nodeID == 10) {
					var item	= ModelHost_Tutorials.instance.GetItem("Tutorial_M004_StableAccum");
					if(item != null && item.sidCompleted.value == 0) {
						Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Tutorial);
						Signal_ShowTutorial.instance.Dispatch(item);
					}
				}
				//
				if(Model_LevelHost.instance.IsHuman(playerID) && building.nodeID == 6) {
					var item	= ModelHost_Tutorials.instance.GetItem("Tutorial_M004_CannonAccum");
					if(item != null && item.sidCompleted.value == 0) {
						Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Tutorial);
						Signal_ShowTutorial.instance.Dispatch(item);
					}
				}
			}

		}

		/// <summary>
		/// The result layout is shown before the stats are updated, and both happen on the same
		/// call.
		/// </summary>
		void OnVictory() {
			Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Victory);

			UpdateStats(victory: true);
		}

		/// <summary>
		/// Defeat goes through the same UpdateStats as victory, with only the branch inside
		/// differing.
		/// </summary>
		void OnDefeat() {
			Command<Command_SwitchLayout>.instance.Show(Layout_Name.Gameplay_Defeat);

			UpdateStats(victory: false);
		}

		/// <summary>
		/// Applies the results of a finished level to the persistent models: rewards and unlocks on
		/// victory, the fail counter on defeat, and for both outcomes the offer flags and the human
		/// player's per-level counters.
		/// </summary>
		void UpdateStats(bool victory) {
			if(victory) {
				var mission		= Model_LevelHost.instance.mission;
				// Read before anything changes, so that unlocks and currMissionNum only move
				// forward the first time a mission is passed.
				var wasPassed	= mission.completed;
				int coins				= mission.GetRewardCoins(Model_LevelHost.instance.currDifficulty);
				int stars				= mission.GetRewardStars(Model_LevelHost.instance.currDifficulty);

				// Rewards go through Command_PurchaseProduct, with 1 as the first argument for
				// coins and 2 for stars.
				Command<Command_PurchaseProduct>.instance.Execute(1, coins);
				Command<Command_PurchaseProduct>.instance.Execute(2, stars);

				// The recorded difficulty only goes up: clearing on a lower difficulty than the
				// one stored leaves it as it is.
				if(mission.sidDifficulty.value < (int)Model_LevelHost.instance.currDifficulty) {
					mission.sidDifficulty.MaxValue((int)Model_LevelHost.instance.currDifficulty);
				}

				ModelItem_Mission nextPrimaryMission		= null;
				ModelItem_Mission nextSecondaryMission		= null;

				// Unlocks every neighbour that exists and is not yet completed, setting
				// sidAvailability to at least 1. The first such neighbour becomes the primary next
				// mission. With neighbours [4, 5] where 4 is completed, only 5 is unlocked and 5
				// becomes primary.
				foreach(int index in mission.neighbors) {
					nextSecondaryMission	= ModelHost_Missions.instance.GetMission(index);
					if(nextSecondaryMission == null) continue;
					if(nextSecondaryMission.completed) continue;
					nextSecondaryMission.sidAvailability.MaxValue(1);
					if(nextPrimaryMission == null)
						nextPrimaryMission	= nextSecondaryMission;
				}

				// If no neighbour qualified and this is the first pass, the mission host's
				// GetNextMission is used instead.
				if(nextPrimaryMission == null && !wasPassed) {
					nextPrimaryMission	= ModelHost_Missions.instance.GetNextMission();
				}

				// currMissionNum moves only on the first pass. Replaying a passed mission unlocks
				// neighbours but keeps the current mission.
				if(nextPrimaryMission != null && !wasPassed) {
					ModelHost_Missions.instance.currMissionNum	= nextPrimaryMission.num;
				}

				// The level-passed counter and the all-difficulties counter are incremented on
				// every victory. The switch then adds one to the counter for the difficulty
				// played, and a difficulty not listed adds nothing.
				ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.LevelPassed, 1);
				ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerPassedMissions_All, 1);
				switch(Model_LevelHost.instance.currDifficulty) {
				case ModelItem_Mission.Difficulty.Simple: {
					ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerPassedMissions_Simple, 1);
					break;
				}
				case ModelItem_Mission.Difficulty.Normal: {
					ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerPassedMissions_Normal, 1);
					break;
				}
				case ModelItem_Mission.Difficulty.Expert: {
					ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerPassedMissions_Expert, 1);
					break;
				}
				case ModelItem_Mission.Difficulty.Brutal: {
					ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerPassedMissions_Brutal, 1);
					break;
				}
				case ModelItem_Mission.Difficulty.Unreal: {
					ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerPassedMissions_Unreal, 1);
					break;
				}
				}
				// A win resets sidEventSpecialPackHelp to 0; each defeat adds 2.
				Model_Player.instance.sidEventSpecialPackHelp.SetValue(0);
			} else {
				// The defeat branch only increments the fail counter and raises the help value; no
				// rewards or unlocks happen.
				ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.LevelFailed, 1);
				Model_Player.instance.sidEventSpecialPackHelp.IncValue(2);
			}

			// These flags are checked after both win and loss. Each one is set once and never
			// cleared here: the sale flag is set from mission 5 on.
			if(Model_LevelHost.instance.mission.num >= 5 && Model_Player.instance.sidEventSpecialPackSale.value == 0) {
				Model_Player.instance.sidEventSpecialPackSale.SetValue(1);
			}

			// num % 6 == 3 matches missions 3, 9, 15 and so on, which set sidEventConnectFB. The
			// check below, num % 6 == 0, matches 6, 12 and so on (and 0), which set
			// sidEventConnectGY.
			if(Model_LevelHost.instance.mission.num % 6 == 3 && Model_Player.instance.sidEventConnectFB.value == 0) {
				Model_Player.instance.sidEventConnectFB.SetValue(1);
			}

			if(Model_LevelHost.instance.mission.num % 6 == 0 && Model_Player.instance.sidEventConnectGY.value == 0) {
				Model_Player.instance.sidEventConnectGY.SetValue(1);
			}

			// Every per-level counter of the human player is added to the matching award counter,
			// after a win or a loss alike. Each award counter is paired by name with the level
			// counter passed as its amount.
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerKilledUnits_All		, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.KilledUnits_All));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerKilledUnits_Defense	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.KilledUnits_Defense));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerKilledUnits_Capture	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.KilledUnits_Capture));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerKilledUnits_Crusade	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.KilledUnits_Crusade));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerKilledUnits_Normal		, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.KilledUnits_Normal));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerKilledUnits_Speedy		, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.KilledUnits_Speedy));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerKilledUnits_Strong		, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.KilledUnits_Strong));

			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerLostUnits_All		, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.LostUnits_All));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerLostUnits_Defense	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.LostUnits_Defense));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerLostUnits_Capture	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.LostUnits_Capture));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerLostUnits_Crusade	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.LostUnits_Crusade));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerLostUnits_Normal	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.LostUnits_Normal));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerLostUnits_Speedy	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.LostUnits_Speedy));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerLostUnits_Strong	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.LostUnits_Strong));

			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerDoneUpgrades_All	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.DoneUpgrades_All));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerDoneUpgrades_Level2	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.DoneUpgrades_Level2));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerDoneUpgrades_Level3	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.DoneUpgrades_Level3));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerDoneUpgrades_Level4	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.DoneUpgrades_Level4));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerDoneUpgrades_Level5	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.DoneUpgrades_Level5));

			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_All	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.LostBuildings_All));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_Casarm	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.LostBuildings_Casarm));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_Castle	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.LostBuildings_Castle));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_Cannon	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.LostBuildings_Cannon));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_Smithy	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.LostBuildings_Smithy));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_Stable	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.LostBuildings_Stable));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_Level1	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.LostBuildings_Level1));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_Level2	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.LostBuildings_Level2));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_Level3	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.LostBuildings_Level3));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_Level4	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.LostBuildings_Level4));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerLostBuildings_Level5	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.LostBuildings_Level5));

			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_All		, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.CapturedBuildings_All));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_Casarm	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.CapturedBuildings_Casarm));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_Castle	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.CapturedBuildings_Castle));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_Cannon	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.CapturedBuildings_Cannon));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_Smithy	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.CapturedBuildings_Smithy));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_Stable	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.CapturedBuildings_Stable));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_Level1	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.CapturedBuildings_Level1));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_Level2	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.CapturedBuildings_Level2));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_Level3	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.CapturedBuildings_Level3));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_Level4	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.CapturedBuildings_Level4));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerCapturedBuildings_Level5	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.CapturedBuildings_Level5));

			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerDoneAttacks_Success	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.DoneAttacks_Success));
			ModelHost_Awards.instance.IncCounter(ModelItem_Award.Counters.PlayerDoneAttacks_Failure	, Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.DoneAttacks_Failure));
		}

		/// <summary>
		/// Key events are received but ignored.
		/// </summary>
		void OnKey(GameObject go, KeyCode key) {
		}

		/// <summary>
		/// Handles a press going down and coming back up. A right-button press clears the
		/// selection; releasing any other press over an enemy or neutral building sends the
		/// selected buildings to attack it.
		/// </summary>
		void OnPress(GameObject go, bool state) {
			// NGUI gives the right mouse button touch ID -2, so a right press clears the selection
			// whether the button is going down or coming up.
			if(UICamera.currentTouchID == -2) {
				Model_LevelHost.instance.ClearSelectedBuildings();
			}
			else {
				Vector3 currTouchPosition		= UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
				Model_LevelItem_Building currNearestBuilding	= Model_LevelHost.instance.FindNearestBuilding(currTouchPosition);

				// Pressing down does nothing; commands are only sent on release (state false).
				if(state == true) {
				}
				else {
					// An attack order needs three things: a nearest building, one not owned by the
					// human, and a non-empty selection.
					if(currNearestBuilding != null &&
						currNearestBuilding.playerID != Model_LevelHost.instance.humanID &&
						Model_LevelHost.instance.listOfSelectedBuildings.Count > 0)
					{
						bool   result	= false;
						for(int i = 0; i < Model_LevelHost.instance.listOfSelectedBuildings.Count; i++) {
							Model_LevelItem_Building b	= Model_LevelHost.instance.listOfSelectedBuildings[i];

							// Each selected building tries Attack on its own. One success is
							// enough to clear the selection, and buildings that failed are cleared
							// along with the rest.
							if(Model_LevelHost.instance.Attack(b, currNearestBuilding)) {
								result	= true;
							}
						}

						// If every Attack failed, the selection is kept so the player can try
						// again.
						if(result) {
							Model_LevelHost.instance.ClearSelectedBuildings();
						}
					}
				}
			}
		}

		/// <summary>
		/// A double click on one of the human's own buildings sends the other selected buildings to
		/// it through Attack.
		/// </summary>
		void OnDoubleClick(GameObject go) {
			Vector3 currTouchPosition		= UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
			Model_LevelItem_Building currNearestBuilding	= Model_LevelHost.instance.FindNearestBuilding(currTouchPosition);

			if(currNearestBuilding != null &&
				currNearestBuilding.playerID == Model_LevelHost.instance.humanID &&
				Model_LevelHost.instance.listOfSelectedBuildings.Count > 0)
			{
				// If the only selected building is the one double-clicked, there is nothing to
				// send, and the method returns without changing the selection.
				if(Model_LevelHost.instance.listOfSelectedBuildings.Count == 1 && currNearestBuilding.Selected == true) {
					return;
				}

				bool   result	= false;

				for(int i = 0; i < Model_LevelHost.instance.listOfSelectedBuildings.Count; i++) {
					Model_LevelItem_Building b	= Model_LevelHost.instance.listOfSelectedBuildings[i];

					// The target is skipped as a source, so a selected target does not send to
					// itself.
					if(currNearestBuilding != b && Model_LevelHost.instance.Attack(b, currNearestBuilding)) {
						result	= true;
					}
				}

				if(result) {
					Model_LevelHost.instance.ClearSelectedBuildings();
				}
			}
		}

		/// <summary>
		/// A single click hides the boost panels, then handles the selection. Right click clears
		/// it, clicking empty ground clears it, and clicking one of the human's own buildings
		/// toggles whether that building is selected.
		/// </summary>
		void OnClick(GameObject go) {
			if(view.widgetWarEnergy) {
				view.widgetWarEnergy.HideBoosts();
			}
			if(view.widgetWarTrophy) {
				view.widgetWarTrophy.HideBoosts();
			}

			// Touch ID -2 is the right mouse button in NGUI, as in OnPress.
			if(UICamera.currentTouchID == -2) {
				Model_LevelHost.instance.ClearSelectedBuildings();
			} else {
				Vector3 currTouchPosition		= UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
				Model_LevelItem_Building currNearestBuilding	= Model_LevelHost.instance.FindNearestBuilding(currTouchPosition);

				// FindNearestBuilding returned null, so nothing is under the tap; this counts as a
				// deselect.
				if(currNearestBuilding == null) {
					Model_LevelHost.instance.ClearSelectedBuildings();
					return;
				}

				// Clicking an enemy building changes nothing here. Attacks come from the release
				// in OnPress, which runs for the same tap.
				if(currNearestBuilding != null &&
					currNearestBuilding.playerID == Model_LevelHost.instance.humanID)
				{
					if(currNearestBuilding.Selected == true) {
						Model_LevelHost.instance.RemoveSelectedBuilding(currNearestBuilding);
					} else {
						Model_LevelHost.instance.AddSelectedBuilding(currNearestBuilding);
					}
				}
			}
		}

		/// <summary>
		/// The drag start, drag out, drag over and drag end handlers are empty; they are kept only
		/// so the subscriptions match in OnPrep and OnFree.
		/// </summary>
		void OnDragStart(GameObject go) {
		}

		/// <summary>
		/// Swipe selection: every drag step adds the nearest own building that is not yet selected.
		/// Passing over an already selected building does not deselect it.
		/// </summary>
		void OnDrag(GameObject go, Vector2 delta) {
			Vector3 currTouchPosition		= UICamera.currentCamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
			Model_LevelItem_Building currNearestBuilding	= Model_LevelHost.instance.FindNearestBuilding(currTouchPosition);

			// The Selected == false check stops a building from being added more than once while
			// the pointer stays over it.
			if(currNearestBuilding != null &&
				currNearestBuilding.playerID == Model_LevelHost.instance.humanID &&
				currNearestBuilding.Selected == false)
			{
				Model_LevelHost.instance.AddSelectedBuilding(currNearestBuilding);
			}
		}

		void OnDragOut(GameObject go) {
		}

		void OnDragOver(GameObject go) {
		}

		void OnDragEnd(GameObject go) {
		}

		/// <summary>
		/// Every layout change decides whether the battle runs. Only Gameplay_Field leaves it
		/// unpaused.
		/// </summary>
		void OnSwitchLayout(Layout_Name layout) {
			switch(layout) {
				// Returning to the field shows the view clearly and resumes the battle.
				case Layout_Name.Gameplay_Field: {
					view.Show();
					Model_LevelHost.instance.battleIsPaused	= false;
					break;
				}
				// The tutorial keeps the field visible without blur but pauses the battle, so the
				// tutorials triggered in the combat handlers stop play.
				case Layout_Name.Gameplay_Tutorial: {
					view.Show();
					Model_LevelHost.instance.battleIsPaused	= true;
					break;
				}
				// Any other layout blurs the field and pauses the battle, including options,
				// victory and defeat.
				default: {
					view.Blur();
					Model_LevelHost.instance.battleIsPaused	= true;
					break;
				}
			}
			// The boost panels are hidden on every switch, so an open panel does not stay over
			// another layout.
			if(view.widgetWarEnergy) {
				view.widgetWarEnergy.HideBoosts();
			}
			if(view.widgetWarTrophy) {
				view.widgetWarTrophy.HideBoosts();
			}
		}

		/// <summary>
		/// Per-frame refresh of the balance bar, the timer text and the two boost widgets, all from
		/// model state.
		/// </summary>
		void Update() {
			if(view.widgetBattleState) {
				// The total resources minus player 0's resources gives the pool that players 1 to
				// 4 share. With allResources 100 and player 0 at 20, the pool is 80, so a player
				// with 40 shows 0.5.
				float value	= Model_LevelItem_Player.allResources - Model_LevelHost.instance.Player(0).curResources;
				// Skipping a pool of zero or less avoids dividing by zero and leaves the last
				// balances shown, which start at 0.25 each.
				if(value > 0f) {
					view.widgetBattleState.player1Balance	= Model_LevelHost.instance.Player(1).curResources / value;
					view.widgetBattleState.player2Balance	= Model_LevelHost.instance.Player(2).curResources / value;
					view.widgetBattleState.player3Balance	= Model_LevelHost.instance.Player(3).curResources / value;
					view.widgetBattleState.player4Balance	= Model_LevelHost.instance.Player(4).curResources / value;
				}
			}

			if(view.widgetBattleTimer) {
				// In the editor, the live mission score is shown after the time. It is computed
				// from kills, captures, the level time with a floor of 1, and the current
				// difficulty.
				if(Application.isEditor) {
					int levelTime	= Mathf.Max(1, (int)Model_LevelHost.instance.levelTimer);
					int kills		= Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.KilledUnits_All);
					int builds		= Model_LevelHost.instance.humanPlayer.GetCounter(Model_LevelItem_Player.Counters.CapturedBuildings_All);
					int	result		= Model_LevelHost.instance.mission.GetMissionScore(kills, builds, levelTime, Model_LevelHost.instance.currDifficulty);
					view.widgetBattleTimer.timeText	= Model_LevelHost.instance.stringLevelTime + " " + result.ToString();
				} else {
					view.widgetBattleTimer.timeText	= Model_LevelHost.instance.stringLevelTime;
				}

			}

			// The progress bar shows the raw WarEnergy timer value; a value of 1 or more means a
			// charge is ready.
			if(view.widgetWarEnergy) {
				float value		= Model_LevelHost.instance.humanPlayer.boostTimers[(int)Enum_Boosts.WarEnergy];
				view.widgetWarEnergy.progressBarValue		= value;
				// Use is enabled with any stars or a full charge, the same two ways the boost
				// handlers accept payment.
				view.widgetWarEnergy.buttonUseEnable		= Model_Wallet.instance.CashStars > 0 || value >= 1f;
			}

			if(view.widgetWarTrophy) {
				float value		= Model_LevelHost.instance.humanPlayer.boostTimers[(int)Enum_Boosts.WarTrophy];
				view.widgetWarTrophy.progressBarValue		= value;
				view.widgetWarTrophy.buttonUseEnable		= Model_Wallet.instance.CashStars > 0 || value >= 1f;
			}
		}
	}
}
