/*
 * Sets up the shared game context. On instantiation it creates the player, wallet, dialog and
 * item-host models, the purchase and layout commands, and the tutorial, dialog and connect
 * signals, then binds the dialog and message box views to their mediators. On init, one coroutine
 * brings the platform services up in sequence, waiting on each service's initialization flag where
 * needed, while a second coroutine loads interstitial ads alongside it and is stopped on free. The
 * override callbacks then chain the services together. When GameSparks initializes without a prior
 * login, it authenticates through Google Play Games or by device ID, and each successful
 * authentication links accounts in GameSparks and reports the campaign score when that score is
 * above zero.
 */
using System.Collections;
using UnityEngine;
using LorvoTix.Shadow;

namespace LorvoTix.BattleTime
{
	public class ContextView_Common : ContextView<ContextView_Common>
	{
		/// <summary>
		/// Handle of the interstitial ad loader coroutine, kept so OnFree can stop it.
		/// </summary>
		private Coroutine _loaderInterstitialAd;

		public ContextView_Common() : base() { }

		protected override void OnInst()
		{
			base.OnInst();

			// Each Instantiate call creates a shared instance that later code reaches through
			// instance or Instance, as the callbacks below do with the missions host.
			Model_Player.Instantiate();
			Model_Wallet.Instantiate();

			ModelHost_Dialogs.Instantiate();

			ModelHost<ModelHost_Heroes,    ModelItem_Hero   >.Instantiate();
			ModelHost<ModelHost_Notes,     ModelItem_Note   >.Instantiate();
			ModelHost<ModelHost_Missions,  ModelItem_Mission>.Instantiate();
			ModelHost<ModelHost_Tutorials, ModelItem_Tutorial>.Instantiate();

			Command<Command_PurchaseProduct>.Instantiate();
			Command<Command_SwitchLayout>.Instantiate();

			Signal_ShowTutorial.Instantiate();
			Signal_ShowDialog.Instantiate();
			Signal_ShowConnect.Instantiate();
		}

		protected override void OnBind()
		{
			base.OnBind();

			// Pairs each dialog panel view type with the mediator that drives it.
			View<ViewPanel_DialogBox>.Bind<MediatorPanel_DialogBox>();
			View<ViewPanel_MessageBox>.Bind<MediatorPanel_MessageBox>();
		}

		protected override void OnPrep()
		{
			base.OnPrep();
		}

		protected override void OnInit()
		{
			base.OnInit();

			// ProcessInit and the ad loader start together, but only the loader's handle is kept,
			// so only the loader is stopped in OnFree.
			StartCoroutine(ProcessInit());
			_loaderInterstitialAd = StartCoroutine(IService_IronSource.Instance.LoaderInterstitialAd());
		}

		/// <summary>
		/// Facebook and then Kongregate are each awaited until their isInitializationProcess flag
		/// clears. Game Center, Google Play Games and Amazon GameCircle are started together
		/// without waiting. IronSource and Firebase are then awaited in turn, and GameSparks comes
		/// last.
		/// </summary>
		IEnumerator ProcessInit()
		{
			IService_Facebook.instance.Initialize();

			// WaitWhile resumes on the first frame the predicate returns false; if a flag never
			// clears, no later service in the chain is initialized.
			yield return new WaitWhile(()=> IService_Facebook.instance.isInitializationProcess);

			IService_Kongregate.instance.Initialize();

			yield return new WaitWhile(()=> IService_Kongregate.instance.isInitializationProcess);

			IService_GameCenter.instance.Initialize();
			IService_GooglePlayGames.instance.Initialize();
			IService_AmazonGameCircle.instance.Initialize();

			// The four boolean arguments are passed as they stand; their meaning is defined by
			// IService_IronSource.
			IService_IronSource.Instance.Initialize("YOUR_IRONSOURCE_APP_KEY", true, true, true, false);

			yield return new WaitWhile(()=> IService_IronSource.Instance.IsInitializationProcess);

			IService_Firebase.Instance.Initialize();

			yield return new WaitWhile(()=> IService_Firebase.Instance.IsInitializationProcess);

			IService_GameSparks.instance.Initialize();
		}

		protected override void OnFree()
		{
			// The ad loader is stopped before base.OnFree runs.
			StopCoroutine(_loaderInterstitialAd);

			base.OnFree();
		}

		/// <summary>
		/// Debug keys checked every frame: Space reloads the active scene and Backspace wipes
		/// stored ShadowPrefs.
		/// </summary>
		protected override void UpdateInputTest()
		{
			base.UpdateInputTest();

			#region TEST

			if(Input.GetKeyDown(KeyCode.Space))
			{
				// With COUNT set to 200, the loop below calls LoadScene 400 times within one key
				// press.
				COUNT = 200;

				for(int i = 0; i < COUNT * 2; i++)
				{
					UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
				}
			}

			if(Input.GetKeyDown(KeyCode.Backspace))
			{
				// Save is called right after DeleteAll to commit the cleared state.
				ShadowPrefs.DeleteAll();
				ShadowPrefs.Save();
			}

			#endregion
		}

		protected override void UpdateInput()
		{
			base.UpdateInput();
		}

		// Callbacks

		protected override void OnInitializedGameSparks(bool result, bool hasLogged)
		{
			// When a login already exists (hasLogged), nothing is authenticated here. Otherwise an
			// already authenticated Google Play Games account is preferred, with device ID as the
			// fallback.
			if(result)
			{
				if(!hasLogged)
				{
					if(IService_GooglePlayGames.instance.isAuthenticated)
						IService_GameSparks.instance.ConnectGooglePlayGames(switchIfPossible:false);
					else
						IService_GameSparks.instance.AuthenticateByDeviceID();
				}
			}

			// The base handler runs after the local logic, as in every callback below.
			base.OnInitializedGameSparks(result, hasLogged);
		}

		protected override void OnAuthenticatedGameSparks(bool result)
		{
			if(result)
			{
				// The store is initialized only after a successful GameSparks login and receives
				// the values of the product host.
				IService_Unity.instance.Initialize(ModelHost<ModelHost_Products, ModelItem_Product>.instance.valueCollection);

				// Links Facebook and Google Play Games accounts that authenticated before
				// GameSparks did; the isConnected flags stop a second link request.
				if(IService_Facebook.instance.isAuthenticated  && !IService_GameSparks.instance.isConnectedFB)
					IService_GameSparks.instance.ConnectFacebook    (switchIfPossible:false);

				if(IService_GooglePlayGames.instance.isAuthenticated && !IService_GameSparks.instance.isConnectedGY)
					IService_GameSparks.instance.ConnectGooglePlayGames(switchIfPossible:false);

				// The campaign score goes to its leaderboard only when it is positive; a score of
				// 0 sends nothing.
				int score = ModelHost<ModelHost_Missions, ModelItem_Mission>.instance.GetCampaignScore();

				if(score > 0)
				{
					IService_GameSparks.instance.LeaderboardsUpdateByName("Leaderboards_UpdateCampaignScore", score);
				}

				// Each mission with a positive sidPlayerScore value sends its own update, tagged
				// with its num as a string. For example, mission 3 with score 1200 sends 1200 with
				// "3".
				foreach(var model in ModelHost<ModelHost_Missions, ModelItem_Mission>.instance.valueCollection)
				{
					int missionScore = model.sidPlayerScore.value;
					if(missionScore > 0)
					{
						IService_GameSparks.instance.LeaderboardsUpdateByName("Leaderboards_UpdateMissionScore", missionScore, model.num.ToString());
					}
				}
			}

			base.OnAuthenticatedGameSparks(result);
		}

		protected override void OnInitializedGameCenter(bool result, bool hasLogged)
		{
			if(result)
			{

			}

			base.OnInitializedGameCenter(result, hasLogged);
		}

		protected override void OnAuthenticatedGameCenter(bool result)
		{
			if(result)
			{
				// Same rule as for GameSparks: the score is reported only when it is above zero.
				int score = ModelHost<ModelHost_Missions, ModelItem_Mission>.instance.GetCampaignScore();

				if(score > 0)
				{
					IService_GameCenter.instance.ReportScore("grp.com.garvilin.battletimeconquest.leaderboard.player_campaignscore", score);
				}

				// This is the only place in this class that links Game Center to GameSparks, and
				// it is skipped when GameSparks is not yet initialized.
				if(IService_GameSparks.instance.isInitialized && !IService_GameSparks.instance.isConnectedGC)
					IService_GameSparks.instance.ConnectGameCenter(switchIfPossible:false);
			}

			base.OnAuthenticatedGameCenter(result);
		}

		protected override void OnInitializedGooglePlayGames(bool result, bool hasLogged)
		{
			if(result)
			{
				// Authentication starts right after a successful init, which then leads to
				// OnAuthenticatedGooglePlayGames.
				IService_GooglePlayGames.instance.Authenticate();
			}

			base.OnInitializedGooglePlayGames(result, hasLogged);
		}

		protected override void OnAuthenticatedGooglePlayGames(bool result)
		{
			if(result)
			{
				int score = ModelHost<ModelHost_Missions, ModelItem_Mission>.instance.GetCampaignScore();

				if(score > 0)
				{
					IService_GooglePlayGames.instance.ReportScore("CgkI0PL00o4HEAIQPA", score);
				}

				// Google Play Games linking is also requested from both GameSparks callbacks; here
				// and in OnAuthenticatedGameSparks the isConnectedGY flag guards the request.
				if(IService_GameSparks.instance.isInitialized && !IService_GameSparks.instance.isConnectedGY)
					IService_GameSparks.instance.ConnectGooglePlayGames(switchIfPossible:false);
			}

			base.OnAuthenticatedGooglePlayGames(result);
		}

		protected override void OnInitializedAmazonGameCircle(bool result, bool hasLogged)
		{
			if(result)
			{

			}

			base.OnInitializedAmazonGameCircle(result, hasLogged);
		}

		protected override void OnAuthenticatedAmazonGameCircle(bool result)
		{
			if(result)
			{
				int score = ModelHost<ModelHost_Missions, ModelItem_Mission>.instance.GetCampaignScore();

				if(score > 0)
				{
					IService_AmazonGameCircle.instance.ReportScore("Player_CampaignScore", score);
				}

				// This is the only place in this class that links Amazon to GameSparks, so the
				// link is skipped if GameSparks is not initialized at this moment.
				if(IService_GameSparks.instance.isInitialized && !IService_GameSparks.instance.isConnectedAM)
					IService_GameSparks.instance.ConnectAmazon(switchIfPossible:false);
			}

			base.OnAuthenticatedAmazonGameCircle(result);
		}

		protected override void OnInitializedFacebook(bool result, bool hasLogged)
		{
			if(result)
			{
				if(!hasLogged)
				{
				}
			}

			base.OnInitializedFacebook(result, hasLogged);
		}

		protected override void OnAuthenticatedFacebook(bool result)
		{
			if(result)
			{
				// If GameSparks is not ready yet, OnAuthenticatedGameSparks requests the Facebook
				// link once the GameSparks login succeeds.
				if(IService_GameSparks.instance.isInitialized && !IService_GameSparks.instance.isConnectedFB)
					IService_GameSparks.instance.ConnectFacebook(switchIfPossible:false);
			}

			base.OnAuthenticatedFacebook(result);
		}

		protected override void OnInitializedKongregate(bool result, bool hasLogged)
		{
			if(result)
			{
				if(!hasLogged)
				{
				}
			}

			base.OnInitializedKongregate(result, hasLogged);
		}

		protected override void OnAuthenticatedKongregate(bool result)
		{
			if(result)
			{
				// Kongregate linking is requested only here, so it is skipped if GameSparks is not
				// yet initialized when Kongregate authenticates.
				if(IService_GameSparks.instance.isInitialized && !IService_GameSparks.instance.isConnectedKO)
				{
					Debug.Log("ConnectKongregate - OnAuthenticatedKongregate");
					
					IService_GameSparks.instance.ConnectKongregate(switchIfPossible:false);
				}
			}

			base.OnAuthenticatedKongregate(result);
		}

		protected override void OnInitializedUnity(bool result)
		{
			if(result)
			{

			}

			base.OnInitializedUnity(result);
		}
	}
}
