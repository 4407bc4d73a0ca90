// Stand-in for the ironSource mediation SDK for Unity (global namespace: IronSource.Agent,
// IronSourceEvents, IronSourcePlacement, IronSourceError, IronSourceAdUnits). init completes on a
// later frame (onSdkInitializationCompletedEvent); the ad units it was given are then available
// while the engine reports a network, and IronSourceEvents reports each change. Adverts play at
// once: showRewardedVideo raises onRewardedVideoAdRewardedEvent with the placement's reward from
// the stand-in's placement table (the dashboard configuration, which is not code):
// DefaultRewardedVideo gives "Coins" 500 (the navigator's free video), and the game's placements
// AfterDefeat_SkipLevel, AfterVictory_GetBonus and AfterRestart_SkipLevel give a reward of their
// own name, amount 1; an unknown placement falls back to the default one. The setting
// IRONSOURCE_PLACEMENTS changes the table, e.g. "DefaultRewardedVideo=Chance:1" (the navigator's
// video then gives a spin of the slots). Interstitials load and show at once. A shown offerwall
// counts as completed: it earns the amount of the table's DefaultOfferwall entry (100 credits
// unless the setting changes it), which the next getOfferwallCredits pays out once, on a later
// frame, through onOfferwallAdCreditedEvent.
// The game checks availability before each show, so the show calls raise no failure events.
// Tests read what was shown from IronSource.Agent.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IronSourceAdUnits
{
	public const string REWARDED_VIDEO = "rewardedvideo";
	public const string INTERSTITIAL = "interstitial";
	public const string OFFERWALL = "offerwall";
	public const string BANNER = "banner";
}

public class IronSourcePlacement
{
	readonly string _placementName;
	readonly string _rewardName;
	readonly int _rewardAmount;

	public IronSourcePlacement(string placementName, string rewardName, int rewardAmount)
	{
		_placementName = placementName;
		_rewardName = rewardName;
		_rewardAmount = rewardAmount;
	}

	public string getPlacementName()
	{
		return _placementName;
	}

	public string getRewardName()
	{
		return _rewardName;
	}

	public int getRewardAmount()
	{
		return _rewardAmount;
	}

	public override string ToString()
	{
		return _placementName + " : " + _rewardName + " : " + _rewardAmount;
	}
}

public class IronSourceError
{
	readonly int _code;
	readonly string _description;

	public IronSourceError(int errorCode, string errorDescription)
	{
		_code = errorCode;
		_description = errorDescription;
	}

	public override string ToString()
	{
		return _code + " : " + _description;
	}
}

/// <summary>The SDK's events, raised on the main thread from the hidden "IronSourceEvents" object.</summary>
public class IronSourceEvents : MonoBehaviour
{
	public static event Action onSdkInitializationCompletedEvent;
	public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static event Action onInterstitialAdReadyEvent;
	public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
	public static event Action onInterstitialAdShowSucceededEvent;
	public static event Action onInterstitialAdClosedEvent;
	public static event Action<bool> onOfferwallAvailableEvent;
	public static event Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;

	static IronSourceEvents _instance;

	/// <summary>Raises an event on a later frame; the hidden object then follows the network for the ads' availability.</summary>
	internal static void Later(Action action)
	{
		if (_instance == null)
		{
			GameObject go = new GameObject("IronSourceEvents");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<IronSourceEvents>();
		}
		Engine.Later(action);
	}

	void Update()
	{
		IronSource.Agent.UpdateAvailability();
	}

	internal static void SdkInitializationCompleted() { onSdkInitializationCompletedEvent?.Invoke(); }
	internal static void RewardedVideoAvailabilityChanged(bool available) { onRewardedVideoAvailabilityChangedEvent?.Invoke(available); }
	internal static void RewardedVideoAdRewarded(IronSourcePlacement placement) { onRewardedVideoAdRewardedEvent?.Invoke(placement); }
	internal static void InterstitialAdReady() { onInterstitialAdReadyEvent?.Invoke(); }
	internal static void InterstitialAdLoadFailed(IronSourceError error) { onInterstitialAdLoadFailedEvent?.Invoke(error); }
	internal static void InterstitialAdShowSucceeded() { onInterstitialAdShowSucceededEvent?.Invoke(); }
	internal static void InterstitialAdClosed() { onInterstitialAdClosedEvent?.Invoke(); }
	internal static void OfferwallAvailable(bool available) { onOfferwallAvailableEvent?.Invoke(available); }
	internal static void OfferwallAdCredited(Dictionary<string, object> credits) { onOfferwallAdCreditedEvent?.Invoke(credits); }
}

public class IronSource
{
	const string DefaultPlacement = "DefaultRewardedVideo";
	const string OfferwallPlacement = "DefaultOfferwall";

	static IronSource _agent;

	readonly Dictionary<string, IronSourcePlacement> _placements = new Dictionary<string, IronSourcePlacement>();
	readonly List<string> _adUnits = new List<string>();
	readonly List<string> _rewardedVideosShown = new List<string>();
	string _appKey;
	bool _initialized;
	bool _interstitialReady;
	bool _rewardedVideoAvailable;
	bool _offerwallAvailable;
	int _unpaidCredits;

	IronSource()
	{
		SetPlacement(DefaultPlacement, "Coins", 500);
		SetPlacement("AfterDefeat_SkipLevel", "AfterDefeat_SkipLevel", 1);
		SetPlacement("AfterVictory_GetBonus", "AfterVictory_GetBonus", 1);
		SetPlacement("AfterRestart_SkipLevel", "AfterRestart_SkipLevel", 1);
		SetPlacement(OfferwallPlacement, "Credits", 100);
		foreach (string entry in (Environment.GetEnvironmentVariable("IRONSOURCE_PLACEMENTS") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] parts = entry.Split('=', ':');
			SetPlacement(parts[0].Trim(), parts[1].Trim(), int.Parse(parts[2]));
		}
	}

	public static IronSource Agent
	{
		get
		{
			if (_agent == null)
			{
				_agent = new IronSource();
			}
			return _agent;
		}
	}

	public void init(string appKey, params string[] adUnits)
	{
		_appKey = appKey;
		_adUnits.AddRange(adUnits);
		IronSourceEvents.Later(() =>
		{
			_initialized = true;
			IronSourceEvents.SdkInitializationCompleted();
			UpdateAvailability();
		});
	}

	public void validateIntegration()
	{
		Debug.Log("IronSource: --------------- IronSource Stand-in --------------");
		Debug.Log("IronSource: app key: " + (_appKey ?? "(init not called)"));
		Debug.Log("IronSource: ad units: " + (_adUnits.Count > 0 ? string.Join(", ", _adUnits) : "(none)"));
		Debug.Log("IronSource: initialized: " + _initialized + "; network: " + !Offline);
		Debug.Log("IronSource: placements: " + string.Join(", ", _placements.Values));
	}

	public void onApplicationPause(bool isPaused)
	{
	}

	#region Rewarded video -/
	public bool isRewardedVideoAvailable()
	{
		return Available(IronSourceAdUnits.REWARDED_VIDEO);
	}

	public void showRewardedVideo()
	{
		showRewardedVideo(DefaultPlacement);
	}

	public void showRewardedVideo(string placementName)
	{
		IronSourcePlacement placement;
		if (!_placements.TryGetValue(placementName, out placement))
		{
			Debug.LogWarning("IronSource: placement '" + placementName + "' is not configured; the default placement is used");
			placement = _placements[DefaultPlacement];
		}
		_rewardedVideosShown.Add(placement.getPlacementName());
		IronSourceEvents.RewardedVideoAdRewarded(placement);
	}
	#endregion

	#region Interstitial -/
	public void loadInterstitial()
	{
		if (!Available(IronSourceAdUnits.INTERSTITIAL))
		{
			IronSourceEvents.InterstitialAdLoadFailed(Offline ? new IronSourceError(520, "Load Fail - No internet connection") : new IronSourceError(510, "Load Fail - Interstitial is not initialized"));
			return;
		}
		_interstitialReady = true;
		IronSourceEvents.InterstitialAdReady();
	}

	public bool isInterstitialReady()
	{
		return _interstitialReady && Available(IronSourceAdUnits.INTERSTITIAL);
	}

	public void showInterstitial()
	{
		_interstitialReady = false;
		InterstitialsShown++;
		IronSourceEvents.InterstitialAdShowSucceeded();
		IronSourceEvents.InterstitialAdClosed();
	}
	#endregion

	#region Offerwall -/
	public bool isOfferwallAvailable()
	{
		return Available(IronSourceAdUnits.OFFERWALL);
	}

	public void showOfferwall()
	{
		OfferwallsShown++;
		_unpaidCredits += _placements[OfferwallPlacement].getRewardAmount();
	}

	public void getOfferwallCredits()
	{
		if (_unpaidCredits <= 0)
		{
			return;
		}
		Dictionary<string, object> credits = new Dictionary<string, object> { { "credits", _unpaidCredits } };
		_unpaidCredits = 0;
		IronSourceEvents.Later(() => IronSourceEvents.OfferwallAdCredited(credits));
	}
	#endregion

	#region Test-facing -/
	/// <summary>Sets a placement's reward in the stand-in's placement table.</summary>
	public void SetPlacement(string placementName, string rewardName, int rewardAmount)
	{
		_placements[placementName] = new IronSourcePlacement(placementName, rewardName, rewardAmount);
	}

	/// <summary>The placements of the rewarded videos watched, oldest first.</summary>
	public IReadOnlyList<string> RewardedVideosShown
	{
		get { return _rewardedVideosShown; }
	}

	public int InterstitialsShown { get; private set; }

	public int OfferwallsShown { get; private set; }

	#endregion

	static bool Offline
	{
		get { return Application.internetReachability == NetworkReachability.NotReachable; }
	}

	bool Available(string adUnit)
	{
		return _initialized && _adUnits.Contains(adUnit) && !Offline;
	}

	/// <summary>Reports the availability changes (the network coming and going) once a frame.</summary>
	internal void UpdateAvailability()
	{
		bool rewardedVideo = isRewardedVideoAvailable();
		if (rewardedVideo != _rewardedVideoAvailable)
		{
			_rewardedVideoAvailable = rewardedVideo;
			IronSourceEvents.RewardedVideoAvailabilityChanged(rewardedVideo);
		}
		bool offerwall = isOfferwallAvailable();
		if (offerwall != _offerwallAvailable)
		{
			_offerwallAvailable = offerwall;
			IronSourceEvents.OfferwallAvailable(offerwall);
		}
	}
}
