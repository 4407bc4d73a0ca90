using LorvoTix.BattleTime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LorvoTix.Shadow
{
    /// <summary>
    /// Adverts through the ironSource SDK: rewarded video, interstitials and the offerwall. Rewards
    /// reach onRewarded as the placement's reward name and amount; offerwall credits reach it as
    /// "Coins". A player who bought any pack (adverts off) never gets an interstitial.
    /// </summary>
    public class Service_IronSource : IService_IronSource
    {
        /// <summary>
        /// Seconds between two requests for offerwall credits.
        /// </summary>
        private const float OFFERWALL_CREDITS_PERIOD = 10f;

        /// <summary>
        /// Seconds of play between two interstitials, and between two checks of the loader.
        /// </summary>
        private const float INTERSTITIAL_PERIOD = 180f;
        private const float INTERSTITIAL_CHECK_PERIOD = 5f;

        private bool _isInitialized;
        private bool _rewardedVideo;
        private bool _interstitial;
        private bool _offerwall;
        private bool _isInterstitialLoading;

        /// <summary>
        /// Game time when the next interstitial may be shown; kept here so scene loads, which
        /// restart the loader coroutine, do not restart the wait.
        /// </summary>
        private float _nextInterstitialTime = -1f;

        public Service_IronSource()
        {
        }

        public override bool IsRewardedVideoAvailable
        {
            get
            {
                return _isInitialized && _rewardedVideo && IronSource.Agent.isRewardedVideoAvailable();
            }
        }

        public override bool IsOfferwallAvailable
        {
            get
            {
                return _isInitialized && _offerwall && IronSource.Agent.isOfferwallAvailable();
            }
        }

        public override void Initialize(string appKey, bool rewardedVideo, bool interstitial, bool offerwall, bool banner)
        {
            if (_isInitialized || IsInitializationProcess)
            {
                ShadowDebug.LogWarning("Service_IronSource::Initialize isInitialized:" + _isInitialized.ToString() + " IsInitializationProcess:" + IsInitializationProcess.ToString());
                return;
            }

            ShadowDebug.Log("Service_IronSource::Initialize");
            IsInitializationProcess = true;

            _rewardedVideo = rewardedVideo;
            _interstitial = interstitial;
            _offerwall = offerwall;

            IronSourceEvents.onSdkInitializationCompletedEvent += OnSdkInitializationCompleted;
            IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += OnRewardedVideoAvailabilityChanged;
            IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewardedVideoAdRewarded;
            IronSourceEvents.onInterstitialAdReadyEvent += OnInterstitialAdReady;
            IronSourceEvents.onInterstitialAdLoadFailedEvent += OnInterstitialAdLoadFailed;
            IronSourceEvents.onInterstitialAdShowSucceededEvent += OnInterstitialAdShowSucceeded;
            IronSourceEvents.onInterstitialAdClosedEvent += OnInterstitialAdClosed;
            IronSourceEvents.onOfferwallAvailableEvent += OnOfferwallAvailable;
            IronSourceEvents.onOfferwallAdCreditedEvent += OnOfferwallAdCredited;

            // The SDK must hear when the application is paused and resumed.
            Signaller<Signaller_ApplicationPause, bool>.instance.AddListener(OnApplicationPause);

            List<string> adUnits = new List<string>();
            if (rewardedVideo)
            {
                adUnits.Add(IronSourceAdUnits.REWARDED_VIDEO);
            }
            if (interstitial)
            {
                adUnits.Add(IronSourceAdUnits.INTERSTITIAL);
            }
            if (offerwall)
            {
                adUnits.Add(IronSourceAdUnits.OFFERWALL);
            }
            if (banner)
            {
                adUnits.Add(IronSourceAdUnits.BANNER);
            }

            IronSource.Agent.init(appKey, adUnits.ToArray());
        }

        public override void Validate()
        {
            ShadowDebug.Log("Service_IronSource::Validate");
            IronSource.Agent.validateIntegration();
        }

        public override void Show(AdType type, string reward = null)
        {
            switch (type)
            {
                case AdType.RewardedVideoAd:
                    if (!IsRewardedVideoAvailable)
                    {
                        ShadowDebug.LogWarning("Service_IronSource::Show RewardedVideoAd IsRewardedVideoAvailable:false");
                        return;
                    }

                    ShadowDebug.Log("Service_IronSource::Show RewardedVideoAd reward:" + (reward ?? "default"));

                    // Without a placement the SDK plays its default placement and rewards with
                    // that placement's reward.
                    if (string.IsNullOrEmpty(reward))
                    {
                        IronSource.Agent.showRewardedVideo();
                    }
                    else
                    {
                        IronSource.Agent.showRewardedVideo(reward);
                    }
                    break;

                case AdType.InterstitialAd:
                    ShowInterstitial();
                    break;

                case AdType.OfferwallAd:
                    if (!IsOfferwallAvailable)
                    {
                        ShadowDebug.LogWarning("Service_IronSource::Show OfferwallAd IsOfferwallAvailable:false");
                        return;
                    }

                    ShadowDebug.Log("Service_IronSource::Show OfferwallAd");
                    IronSource.Agent.showOfferwall();
                    break;
            }
        }

        /// <summary>
        /// Asks the SDK every few seconds for the credits the player earned on the offerwall; they
        /// arrive through OnOfferwallAdCredited. Runs until the object that started it goes.
        /// </summary>
        public override IEnumerator GetterOfferwallCredits()
        {
            while (true)
            {
                yield return new WaitForSeconds(OFFERWALL_CREDITS_PERIOD);

                if (_isInitialized && _offerwall && Application.internetReachability != NetworkReachability.NotReachable)
                {
                    IronSource.Agent.getOfferwallCredits();
                }
            }
        }

        /// <summary>
        /// Keeps an interstitial loaded and shows one after every few minutes of play, only while
        /// the network is up and never to a player with adverts off.
        /// </summary>
        public override IEnumerator LoaderInterstitialAd()
        {
            if (_nextInterstitialTime < 0f)
            {
                _nextInterstitialTime = Time.time + INTERSTITIAL_PERIOD;
            }

            while (true)
            {
                yield return new WaitForSeconds(INTERSTITIAL_CHECK_PERIOD);

                if (!_isInitialized || !_interstitial || IsAdvertsOff || Application.internetReachability == NetworkReachability.NotReachable)
                {
                    continue;
                }

                if (!IronSource.Agent.isInterstitialReady())
                {
                    if (!_isInterstitialLoading)
                    {
                        _isInterstitialLoading = true;
                        IronSource.Agent.loadInterstitial();
                    }
                    continue;
                }

                if (Time.time >= _nextInterstitialTime)
                {
                    _nextInterstitialTime = Time.time + INTERSTITIAL_PERIOD;
                    ShadowDebug.Log("Service_IronSource::LoaderInterstitialAd showInterstitial");
                    IronSource.Agent.showInterstitial();
                }
            }
        }

        /// <summary>
        /// Every paid pack raises the wallet's adverts-off flag.
        /// </summary>
        private bool IsAdvertsOff
        {
            get
            {
                return Model_Wallet.instance.sidAdvertsOff.value != 0;
            }
        }

        private void ShowInterstitial()
        {
            if (!_isInitialized || !_interstitial)
            {
                ShadowDebug.LogWarning("Service_IronSource::Show InterstitialAd isInitialized:" + _isInitialized.ToString() + " interstitial:" + _interstitial.ToString());
                return;
            }

            if (IsAdvertsOff)
            {
                ShadowDebug.Log("Service_IronSource::Show InterstitialAd advertsOff:true");
                return;
            }

            if (IronSource.Agent.isInterstitialReady())
            {
                ShadowDebug.Log("Service_IronSource::Show InterstitialAd");
                IronSource.Agent.showInterstitial();
            }
            else if (!_isInterstitialLoading)
            {
                // Not loaded yet: it is loaded now and shown on a later request.
                ShadowDebug.LogWarning("Service_IronSource::Show InterstitialAd isInterstitialReady:false");
                _isInterstitialLoading = true;
                IronSource.Agent.loadInterstitial();
            }
        }

        private void OnApplicationPause(bool pause)
        {
            IronSource.Agent.onApplicationPause(pause);
        }

        private void OnSdkInitializationCompleted()
        {
            _isInitialized = true;
            IsInitializationProcess = false;

            ShadowDebug.Log("Service_IronSource::OnSdkInitializationCompleted");
        }

        private void OnRewardedVideoAvailabilityChanged(bool available)
        {
            ShadowDebug.Log("Service_IronSource::OnRewardedVideoAvailabilityChanged available:" + available.ToString());
        }

        private void OnRewardedVideoAdRewarded(IronSourcePlacement placement)
        {
            ShadowDebug.Log("Service_IronSource::OnRewardedVideoAdRewarded placement:" + placement.ToString());

            onRewarded(placement.getRewardName(), placement.getRewardAmount());
        }

        private void OnInterstitialAdReady()
        {
            _isInterstitialLoading = false;

            ShadowDebug.Log("Service_IronSource::OnInterstitialAdReady");
        }

        private void OnInterstitialAdLoadFailed(IronSourceError error)
        {
            _isInterstitialLoading = false;

            ShadowDebug.LogWarning("Service_IronSource::OnInterstitialAdLoadFailed error:" + error.ToString());
        }

        private void OnInterstitialAdShowSucceeded()
        {
            ShadowDebug.Log("Service_IronSource::OnInterstitialAdShowSucceeded");
        }

        private void OnInterstitialAdClosed()
        {
            ShadowDebug.Log("Service_IronSource::OnInterstitialAdClosed");
        }

        private void OnOfferwallAvailable(bool available)
        {
            ShadowDebug.Log("Service_IronSource::OnOfferwallAvailable available:" + available.ToString());
        }

        /// <summary>
        /// The credits the player earned since the last request, handed on as coins.
        /// </summary>
        private void OnOfferwallAdCredited(Dictionary<string, object> dict)
        {
            object value;
            int credits = dict != null && dict.TryGetValue("credits", out value) ? Convert.ToInt32(value) : 0;

            ShadowDebug.Log("Service_IronSource::OnOfferwallAdCredited credits:" + credits.ToString());

            if (credits > 0)
            {
                onRewarded("Coins", credits);
            }
        }
    }
}
