/*
 * Runs the battlefield view's per-frame work and holds its scene references. Update mixes nine
 * ambient audio channels from the level host's distance, pan and volume factors and then advances
 * the level host, while LateUpdate drags war-energy and war-trophy particles toward their widgets'
 * thumb positions. The remaining fields are inspector references to layers, weather, effects and
 * widgets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime.Gameplay {
	/// <summary>
	/// Pairs a name with a sprite data list that starts empty.
	/// </summary>
	public class SFSpriteset {
		public string name;
		public List<UISpriteData> sprites = new List<UISpriteData>();
		public SFSpriteset(string name) {
			this.name = name;
		}
	}
	public class ViewPanel_LevelField : View_Panel<ViewPanel_LevelField> {
		//Enums
		public enum ChannelsSet {
			FarLeft, FarCenter, FarRight,
			MiddleLeft, MiddleCenter, MiddleRight,
			NearLeft, NearCenter, NearRight,
			Count,
		}
		//Fields
		public GameObject rootInput;
		[Range(1, 120)] public int missionNum;
		public UIAtlas atlasObjects;
		public UIAtlas atlasGameplayDecor;
		public GameObject itemBuildingPrefab;
		public GameObject itemBuildingList;
		public UIButton buttonPause;
		public Item_WalletCurrency itemWalletCurrencyStars;
		public Widget_BattleState widgetBattleState;
		public Widget_BattleTimer widgetBattleTimer;
		public Widget_WarEnergy widgetWarEnergy;
		public Widget_WarTrophy widgetWarTrophy;
		public ParticleSystem fxWarEnergy;
		public ParticleSystem fxWarTrophy;
		private ParticleSystem.Particle[] _fxWarEnergyParticles = null;
		private ParticleSystem.Particle[] _fxWarTrophyParticles = null;
		private Vector3 _fxWarEnergyAttractor = Vector3.zero;
		private Vector3 _fxWarTrophyAttractor = Vector3.zero;
		public ParticleSystem fxUnitBloodDrops;
		public ParticleSystem fxUnitBloodPaddle;
		public ParticleSystem fxBuildingSelect;
		public ParticleSystem fxBuildingRadius;
		public ParticleSystem fxBuildingAttack;
		public GameLayer_Weather fxWeather_RainEasy;
		public GameLayer_Weather fxWeather_RainMiddle;
		public GameLayer_Weather fxWeather_RainHeavy;
		public GameLayer_Weather fxWeather_SnowfallEasy;
		public GameLayer_Weather fxWeather_SnowfallMiddle;
		public GameLayer_Weather fxWeather_SnowfallHeavy;
		public GameLayer_Weather fxWeather_WindGustEasy;
		public GameLayer_Weather fxWeather_WindGustMiddle;
		public GameLayer_Weather fxWeather_WindGustHeavy;
		public GameLayer_Ground gameLayerGround;
		public GameLayer_GroundOverlay gameLayerGroundOverlay;
		public GameLayer_ObjectsOverlay gameLayerDecorsOverlay;
		public GameLayer_Route gameLayerRoute;
		public GameLayer_Objects gameLayerObjectsG;
		public GameLayer_Objects gameLayerObjects0;
		public GameLayer_Objects gameLayerObjects1;
		public GameLayer_Objects gameLayerObjects2;
		public AudioSource[] listOfDynamicAS = new AudioSource[(int)ChannelsSet.Count];
		//Methods
		public virtual void Blur() {
			SetAnimatorState(2);
		}
		/// <summary>
		/// A null channel is skipped; otherwise a stopped channel starts after the delay, and the
		/// volume is set on every call, so a channel at volume 0 keeps playing silently.
		/// </summary>
		private void UpdateChannel(AudioSource channel, float volume, float delay) {
			if(channel) {
				if(!channel.isPlaying) {
					channel.PlayDelayed(delay);
				}
				channel.volume = volume;
			}
		}
		private void UpdateSFX() {
			// Each weight is a triangle that peaks at 1 at its centre and reaches 0 at 200 units
			// away for distance or 350 for pan; for example distanceFactor 140 gives near 0.35,
			// middle 0.5 and far 0, and panFactor 0 gives centre 1 with left and right 0.
			float fNEAR = Mathf.Clamp(1f - Mathf.Abs(Model_LevelHost.instance.distanceFactor - 270) / 200, 0f, 1f);
			float fMIDDLE = Mathf.Clamp(1f - Mathf.Abs(Model_LevelHost.instance.distanceFactor - 40) / 200, 0f, 1f);
			float fFAR = Mathf.Clamp(1f - Mathf.Abs(Model_LevelHost.instance.distanceFactor + 230) / 200, 0f, 1f);
			float lLEFT = Mathf.Clamp(1f - Mathf.Abs(Model_LevelHost.instance.panFactor + 350) / 350, 0f, 1f);
			float lCENTER = Mathf.Clamp(1f - Mathf.Abs(Model_LevelHost.instance.panFactor) / 350, 0f, 1f);
			float lRIGHT = Mathf.Clamp(1f - Mathf.Abs(Model_LevelHost.instance.panFactor - 350) / 350, 0f, 1f);
			UpdateChannel(listOfDynamicAS[(int)ChannelsSet.FarLeft], Model_LevelHost.instance.volumeFactor * lLEFT * fNEAR, 0f);
			UpdateChannel(listOfDynamicAS[(int)ChannelsSet.MiddleLeft], Model_LevelHost.instance.volumeFactor * lLEFT * fMIDDLE, 0f);
			UpdateChannel(listOfDynamicAS[(int)ChannelsSet.NearLeft], Model_LevelHost.instance.volumeFactor * lLEFT * fFAR, 0f);
			// Left channels start at once, centre ones after 0.5 s and right ones after 1 s; the
			// delay only matters on first start, since later calls find them already playing.
			UpdateChannel(listOfDynamicAS[(int)ChannelsSet.FarCenter], Model_LevelHost.instance.volumeFactor * lCENTER * fNEAR, 0.5f);
			UpdateChannel(listOfDynamicAS[(int)ChannelsSet.MiddleCenter], Model_LevelHost.instance.volumeFactor * lCENTER * fMIDDLE, 0.5f);
			UpdateChannel(listOfDynamicAS[(int)ChannelsSet.NearCenter], Model_LevelHost.instance.volumeFactor * lCENTER * fFAR, 0.5f);
			UpdateChannel(listOfDynamicAS[(int)ChannelsSet.FarRight], Model_LevelHost.instance.volumeFactor * lRIGHT * fNEAR, 1f);
			UpdateChannel(listOfDynamicAS[(int)ChannelsSet.MiddleRight], Model_LevelHost.instance.volumeFactor * lRIGHT * fMIDDLE, 1f);
			UpdateChannel(listOfDynamicAS[(int)ChannelsSet.NearRight], Model_LevelHost.instance.volumeFactor * lRIGHT * fFAR, 1f);
		}
		/// <summary>
		/// Audio reads the level host's factors before the host's own Update runs this frame.
		/// </summary>
		private void Update() {
			UpdateSFX();
			Model_LevelHost.instance.Update();
		}
		/// <summary>
		/// Attractors follow the widget thumbs; a missing widget leaves its attractor at its last
		/// value, the origin at first.
		/// </summary>
		private void LateUpdate() {
			//widgetWarEnergy
			if(widgetWarEnergy) {
				_fxWarEnergyAttractor = widgetWarEnergy.thumbPosition;
			}
			//widgetWarTrophy
			if(widgetWarTrophy) {
				_fxWarTrophyAttractor = widgetWarTrophy.thumbPosition;
			}
			if(fxWarEnergy) {
				// The buffer grows only when it is smaller than maxParticles, so most frames reuse
				// it without allocating.
				if(_fxWarEnergyParticles == null || _fxWarEnergyParticles.Length < fxWarEnergy.main.maxParticles) {
					_fxWarEnergyParticles = new ParticleSystem.Particle[fxWarEnergy.main.maxParticles];
				}
				int particles = fxWarEnergy.GetParticles(_fxWarEnergyParticles);
				for(int i = 0; i < particles; i++) {
					// The blend fraction is the particle's age share of its lifetime: a new
					// particle stays put, one halfway through moves half the remaining gap this
					// frame, and one at the end lands on the attractor; repeating this every frame
					// pulls particles in faster than linearly.
					_fxWarEnergyParticles[i].position = Vector3.Lerp(
						_fxWarEnergyParticles[i].position,
						_fxWarEnergyAttractor,
						1f - (_fxWarEnergyParticles[i].remainingLifetime / _fxWarEnergyParticles[i].startLifetime)
					);
				}
				// Only the count read back is written, leaving unused buffer slots out.
				fxWarEnergy.SetParticles(_fxWarEnergyParticles, particles);
			}
			if(fxWarTrophy) {
				if(_fxWarTrophyParticles == null || _fxWarTrophyParticles.Length < fxWarTrophy.main.maxParticles) {
					_fxWarTrophyParticles = new ParticleSystem.Particle[fxWarTrophy.main.maxParticles];
				}
				int particles = fxWarTrophy.GetParticles(_fxWarTrophyParticles);
				for(int i = 0; i < particles; i++) {
					_fxWarTrophyParticles[i].position = Vector3.Lerp(
						_fxWarTrophyParticles[i].position,
						_fxWarTrophyAttractor,
						1f - (_fxWarTrophyParticles[i].remainingLifetime / _fxWarTrophyParticles[i].startLifetime)
					);
				}
				fxWarTrophy.SetParticles(_fxWarTrophyParticles, particles);
			}
		}
		/// <summary>
		/// Labels each trajectory point with its index; screen y is flipped because GUI rectangles
		/// start at the top, and GUI calls only work inside OnGUI. A null route draws nothing.
		/// </summary>
		private void DrawRoute(Model_LevelItem_Building.Route route, Color color) {
			if(route == null) {
				return;
			}
			for(int n = 0; n < route.trajectory.Count; n++) {
				Vector3 pos = Camera.main.WorldToScreenPoint(new Vector3(route.trajectory[n].position.x, route.trajectory[n].position.y, 0));
				GUI.color = color;
				GUI.Label(new Rect(pos.x, Camera.main.pixelHeight - pos.y, 24, 24), n.ToString());
			}
		}
	}
}
