using System.Collections.Generic;
using UnityEngine;

namespace LorvoTix.Shadow
{
	/// <summary>
	/// A scene's composition root. When it wakes it creates the models (OnInst) and binds the views
	/// to their mediators (OnBind); on its first frame it prepares every mediator and then itself
	/// (OnPrep), then starts them and itself (OnInit); OnFree runs when the scene goes. It hands the
	/// services' results on to the OnInitializedX / OnAuthenticatedX callbacks, reads the player's
	/// input each frame and raises the application and network signals.
	/// </summary>
	public class ContextView<T> : MonoBehaviour, IPlatform where T : ContextView<T>
	{
		protected static int COUNT = 0;

		private bool _internetWasAvailable;

		public ContextView()
		{
		}

		#region Properties -/
		public static string Version
		{
			get { return Application.version; }
		}

		public static bool internetPossiblyAvailable
		{
			get { return Application.internetReachability != NetworkReachability.NotReachable; }
		}
		#endregion

		#region Lifecycle -/
		private void Awake()
		{
			_internetWasAvailable = internetPossiblyAvailable;
			OnInst();
			OnBind();
		}

		private void Start()
		{
			List<IPlatform> mediators = new List<IPlatform>();
			foreach (IPlatform platform in FindObjectsOfType<IPlatform>())
			{
				if (!ReferenceEquals(platform, this))
				{
					mediators.Add(platform);
				}
			}

			foreach (IPlatform mediator in mediators)
			{
				mediator.OnPrep();
			}
			OnPrep();

			foreach (IPlatform mediator in mediators)
			{
				mediator.OnInit();
			}
			OnInit();
		}

		private void Update()
		{
			bool available = internetPossiblyAvailable;
			if (available != _internetWasAvailable)
			{
				_internetWasAvailable = available;
				Signaller<Signaller_NetworkChange, bool>.instance.Dispatch(available);
			}

			UpdateInput();

			// The test keys (free coins, wiping the prefs, reloading the scene) work in the editor
			// only.
			if (Application.isEditor)
			{
				UpdateInputTest();
			}
		}

		private void OnApplicationFocus(bool focus)
		{
			Signaller<Signaller_ApplicationFocus, bool>.instance.Dispatch(focus);
		}

		private void OnApplicationPause(bool pause)
		{
			if (pause)
			{
				SyncPrefs();
			}
			Signaller<Signaller_ApplicationPause, bool>.instance.Dispatch(pause);
		}

		private void OnDestroy()
		{
			OnFree();
		}

		void IPlatform.OnInst() { OnInst(); }

		void IPlatform.OnBind() { OnBind(); }

		void IPlatform.OnPrep() { OnPrep(); }

		void IPlatform.OnInit() { OnInit(); }

		void IPlatform.OnFree() { OnFree(); }

		protected virtual void OnInst()
		{
			IService_GameSparks.instance.onInitialized += OnInitializedGameSparks;
			IService_GameSparks.instance.onAuthenticated += OnAuthenticatedGameSparks;
			IService_GameCenter.instance.onInitialized += OnInitializedGameCenter;
			IService_GameCenter.instance.onAuthenticated += OnAuthenticatedGameCenter;
			IService_GooglePlayGames.instance.onInitialized += OnInitializedGooglePlayGames;
			IService_GooglePlayGames.instance.onAuthenticated += OnAuthenticatedGooglePlayGames;
			IService_AmazonGameCircle.instance.onInitialized += OnInitializedAmazonGameCircle;
			IService_AmazonGameCircle.instance.onAuthenticated += OnAuthenticatedAmazonGameCircle;
			IService_Facebook.instance.onInitialized += OnInitializedFacebook;
			IService_Facebook.instance.onAuthenticated += OnAuthenticatedFacebook;
			IService_Kongregate.instance.onInitialized += OnInitializedKongregate;
			IService_Kongregate.instance.onAuthenticated += OnAuthenticatedKongregate;
			IService_Unity.instance.onInitialized += OnInitializedUnity;
		}

		protected virtual void OnBind()
		{
		}

		protected virtual void OnPrep()
		{
		}

		protected virtual void OnInit()
		{
		}

		protected virtual void OnFree()
		{
			SyncPrefs();

			IService_GameSparks.instance.onInitialized -= OnInitializedGameSparks;
			IService_GameSparks.instance.onAuthenticated -= OnAuthenticatedGameSparks;
			IService_GameCenter.instance.onInitialized -= OnInitializedGameCenter;
			IService_GameCenter.instance.onAuthenticated -= OnAuthenticatedGameCenter;
			IService_GooglePlayGames.instance.onInitialized -= OnInitializedGooglePlayGames;
			IService_GooglePlayGames.instance.onAuthenticated -= OnAuthenticatedGooglePlayGames;
			IService_AmazonGameCircle.instance.onInitialized -= OnInitializedAmazonGameCircle;
			IService_AmazonGameCircle.instance.onAuthenticated -= OnAuthenticatedAmazonGameCircle;
			IService_Facebook.instance.onInitialized -= OnInitializedFacebook;
			IService_Facebook.instance.onAuthenticated -= OnAuthenticatedFacebook;
			IService_Kongregate.instance.onInitialized -= OnInitializedKongregate;
			IService_Kongregate.instance.onAuthenticated -= OnAuthenticatedKongregate;
			IService_Unity.instance.onInitialized -= OnInitializedUnity;
		}

		protected virtual void UpdateInput()
		{
		}

		protected virtual void UpdateInputTest()
		{
		}

		/// <summary>
		/// Sends the synced prefs' changes collected since the last sync (the service waits for a
		/// signed-in player) and starts collecting anew; the values the server merged come back
		/// through onSyncedPlayerPrefs. Runs when GameSparks signs in, when the app goes to the
		/// background and when the scene ends.
		/// </summary>
		private void SyncPrefs()
		{
			IService_GameSparks.instance.PlayerPrefsSync(ShadowPrefs.maxValueList, ShadowPrefs.minValueList, ShadowPrefs.setValueList, true);
		}
		#endregion

		#region Service callbacks -/
		protected virtual void OnInitializedGameSparks(bool result, bool hasLogged)
		{
		}

		protected virtual void OnAuthenticatedGameSparks(bool result)
		{
			if (result)
			{
				SyncPrefs();
			}
		}

		protected virtual void OnInitializedGameCenter(bool result, bool hasLogged)
		{
		}

		protected virtual void OnAuthenticatedGameCenter(bool result)
		{
		}

		protected virtual void OnInitializedGooglePlayGames(bool result, bool hasLogged)
		{
		}

		protected virtual void OnAuthenticatedGooglePlayGames(bool result)
		{
		}

		protected virtual void OnInitializedAmazonGameCircle(bool result, bool hasLogged)
		{
		}

		protected virtual void OnAuthenticatedAmazonGameCircle(bool result)
		{
		}

		protected virtual void OnInitializedFacebook(bool result, bool hasLogged)
		{
		}

		protected virtual void OnAuthenticatedFacebook(bool result)
		{
		}

		protected virtual void OnInitializedKongregate(bool result, bool hasLogged)
		{
		}

		protected virtual void OnAuthenticatedKongregate(bool result)
		{
		}

		protected virtual void OnInitializedUnity(bool result)
		{
		}
		#endregion
	}
}
