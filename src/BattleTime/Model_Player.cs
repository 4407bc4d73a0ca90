/*
 * A lazily created singleton that holds the player's saved event flags, connection flags, usage
 * counters, email and nickname. Its private constructor registers every field under a "Player."
 * key built from the Prefs enum name, so all fields exist as soon as instance is first read.
 */
using LorvoTix.Shadow;
using System;
using UnityEngine;

namespace LorvoTix.BattleTime
{
	public class Model_Player : Model
	{
		/// <summary>
		/// Member names become storage keys, so renaming one, including the underscored
		/// Event_FirstLaunch, points its field at a new, empty key.
		/// </summary>
		public enum Prefs
		{
			Event_FirstLaunch,
			EventSkipMission,
			EventSpecialPackSale,
			EventSpecialPackHelp,
			EventConnectFB,
			EventConnectGC,
			EventConnectGY,
			EventConnectAM,

			AppStateBattleTime1,
			AppStateBattleTime2,
			AppStateBattleTime3,

			EventPlayerEmail,
			EventPlayerNickname
		}

		/// <summary>
		/// Set once by the instance getter and never cleared.
		/// </summary>
		private static Model_Player _instance;

		public ShadowPrefs.FieldInt sidEventFirstLaunch;
		public ShadowPrefs.FieldInt sidEventSkipMission;
		public ShadowPrefs.FieldInt sidEventSpecialPackSale;
		public ShadowPrefs.FieldInt sidEventSpecialPackHelp;
		public ShadowPrefs.FieldInt sidEventConnectFB;
		public ShadowPrefs.FieldInt sidEventConnectGC;
		public ShadowPrefs.FieldInt sidEventConnectGY;
		public ShadowPrefs.FieldInt sidEventConnectAM;

		public ShadowPrefs.FieldString ssdPlayerEmail;
		public ShadowPrefs.FieldString ssdPlayerNickname;

		public ShadowPrefs.FieldInt appStateBattleTime1;
		public ShadowPrefs.FieldInt appStateBattleTime2;
		public ShadowPrefs.FieldInt appStateBattleTime3;


		/// <summary>
		/// The constructor is private, so instance is the only way to get a Model_Player.
		/// </summary>
		private Model_Player()
		{
			//-- Внешние события
			this.sidEventFirstLaunch = ShadowPrefs.FieldInt.Register("Player." + Prefs.Event_FirstLaunch.ToString(),
				0, ShadowPrefs.Field.ChangeType.Set, true);

			// Every int field starts at 0 with ChangeType.Set and true as its last argument; the
			// two string fields below pass false.
			this.sidEventSkipMission = ShadowPrefs.FieldInt.Register("Player." + Prefs.EventSkipMission.ToString(),
				0, ShadowPrefs.Field.ChangeType.Set, true);

			this.sidEventSpecialPackSale = ShadowPrefs.FieldInt.Register("Player." + Prefs.EventSpecialPackSale.ToString(),
				0, ShadowPrefs.Field.ChangeType.Set, true);

			this.sidEventSpecialPackHelp = ShadowPrefs.FieldInt.Register("Player." + Prefs.EventSpecialPackHelp.ToString(),
				0, ShadowPrefs.Field.ChangeType.Set, true);

			//-- Connect service
			this.sidEventConnectFB = ShadowPrefs.FieldInt.Register("Player." + Prefs.EventConnectFB.ToString(),
				0, ShadowPrefs.Field.ChangeType.Set, true);

			this.sidEventConnectGC = ShadowPrefs.FieldInt.Register("Player." + Prefs.EventConnectGC.ToString(),
				0, ShadowPrefs.Field.ChangeType.Set, true);

			this.sidEventConnectGY = ShadowPrefs.FieldInt.Register("Player." + Prefs.EventConnectGY.ToString(),
				0, ShadowPrefs.Field.ChangeType.Set, true);

			this.sidEventConnectAM = ShadowPrefs.FieldInt.Register("Player." + Prefs.EventConnectAM.ToString(),
				0, ShadowPrefs.Field.ChangeType.Set, true);

			//-- Статистика использования приложения
			this.appStateBattleTime1 = ShadowPrefs.FieldInt.Register("Player." + Prefs.AppStateBattleTime1.ToString(),
				0, ShadowPrefs.Field.ChangeType.Set, true);

			this.appStateBattleTime2 = ShadowPrefs.FieldInt.Register("Player." + Prefs.AppStateBattleTime2.ToString(),
				0, ShadowPrefs.Field.ChangeType.Set, true);

			this.appStateBattleTime3 = ShadowPrefs.FieldInt.Register("Player." + Prefs.AppStateBattleTime3.ToString(),
				0, ShadowPrefs.Field.ChangeType.Set, true);

			//-- Player
			this.ssdPlayerEmail = ShadowPrefs.FieldString.Register("Player." + Prefs.EventPlayerEmail.ToString(),
				String.Empty, ShadowPrefs.Field.ChangeType.Set, false);
			
			this.ssdPlayerNickname = ShadowPrefs.FieldString.Register("Player." + Prefs.EventPlayerNickname.ToString(),
				String.Empty, ShadowPrefs.Field.ChangeType.Set, false);
		}

		/// <summary>
		/// It only reads instance, so calling it early forces all fields to be registered.
		/// </summary>
		public static Model_Player Instantiate()
		{
			return instance;
		}

		public static Model_Player instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Model_Player();
					ShadowDebug.Log("Model_Player::instance was created");
				}
				return _instance;
			}
		}
	}
}
