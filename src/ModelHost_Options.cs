/*
 * Holds user options as persisted preference fields, each registered with ShadowPrefs when the
 * single lazily created instance is built. Keys are "Options." plus a Prefs member name, so the
 * first read of instance registers all eight fields at once.
 */
using UnityEngine;
using RUSShadow;

namespace LorvoTix
{
	namespace Shadow
	{
		public class ModelHost_Options : Model
		{
			#region Preferences -/
			/// <summary>
			/// Each member name forms part of a storage key, so renaming one registers that option
			/// under a different key string.
			/// </summary>
			public enum Prefs
			{
				VolumeMusic,
				VolumeSound,
				BloodSwitch,
                DontShowConnectFacebook,
                DontShowConnectGameCenter,
                DontShowConnectGooglePlayGames,
                DontShowConnectKongregate,
                DontShowConnectAmazonGameCircle,
            }

			private static ModelHost_Options _instance = null;

			/// <summary>
			/// Both volumes are registered with a default of 1f.
			/// </summary>
			public ShadowPrefs.FieldFloat musicVolume;
			public ShadowPrefs.FieldFloat soundVolume;
			public ShadowPrefs.FieldInt bloodSwitch;

            /// <summary>
            /// The five dontShowConnect flags default to 0, while bloodSwitch defaults to 1.
            /// </summary>
            public ShadowPrefs.FieldInt dontShowConnectFacebook;
            public ShadowPrefs.FieldInt dontShowConnectGameCenter;
            public ShadowPrefs.FieldInt dontShowConnectGooglePlayGames;
            public ShadowPrefs.FieldInt dontShowConnectKongregate;
            public ShadowPrefs.FieldInt dontShowConnectAmazonGameCircle;


            #endregion
            #region Constructors -/
            public ModelHost_Options() : base()
			{
				// Example: VolumeMusic gives the key "Options.VolumeMusic". Every registration
				// passes the same change type and flag; only the key, default and field type
				// differ.
				this.musicVolume = ShadowPrefs.FieldFloat.Register( "Options." + ModelHost_Options.Prefs.VolumeMusic.ToString(), 1f, ShadowPrefs.Field.ChangeType.Set, true);
				this.soundVolume = ShadowPrefs.FieldFloat.Register( "Options." + ModelHost_Options.Prefs.VolumeSound.ToString(), 1f, ShadowPrefs.Field.ChangeType.Set, true);
				this.bloodSwitch = ShadowPrefs.FieldInt.Register( "Options." + ModelHost_Options.Prefs.BloodSwitch.ToString(), 1, ShadowPrefs.Field.ChangeType.Set, true);

                this.dontShowConnectFacebook = ShadowPrefs.FieldInt.Register("Options." + ModelHost_Options.Prefs.DontShowConnectFacebook.ToString(), 0, ShadowPrefs.Field.ChangeType.Set, true);
                this.dontShowConnectGameCenter = ShadowPrefs.FieldInt.Register("Options." + ModelHost_Options.Prefs.DontShowConnectGameCenter.ToString(), 0, ShadowPrefs.Field.ChangeType.Set, true);
                this.dontShowConnectGooglePlayGames = ShadowPrefs.FieldInt.Register("Options." + ModelHost_Options.Prefs.DontShowConnectGooglePlayGames.ToString(), 0, ShadowPrefs.Field.ChangeType.Set, true);
                this.dontShowConnectKongregate = ShadowPrefs.FieldInt.Register("Options." + ModelHost_Options.Prefs.DontShowConnectKongregate.ToString(), 0, ShadowPrefs.Field.ChangeType.Set, true);
                this.dontShowConnectAmazonGameCircle = ShadowPrefs.FieldInt.Register("Options." + ModelHost_Options.Prefs.DontShowConnectAmazonGameCircle.ToString(), 0, ShadowPrefs.Field.ChangeType.Set, true);
            }

			/// <summary>
			/// Calling this forces creation and registration up front, the same as reading
			/// instance.
			/// </summary>
			public static ModelHost_Options Instantiate()
			{
				return instance;
			}
            #endregion

            #region Properties -/
            public static ModelHost_Options instance
			{
				get
				{
					// Created on first access only; later reads reuse the same registered fields.
					if( _instance == null )
					{
						_instance = new ModelHost_Options();
						ShadowDebug.Log( "ModelHost_Options::instance was created" );
					}

					return _instance;
				}
			}	
            #endregion
		}
	}
}
