using System;
using System.Collections;

namespace LorvoTix.Shadow
{
	/// <summary>
	/// ironSource adverts: rewarded video, interstitials and the offerwall.
	/// </summary>
	public abstract class IService_IronSource
	{
		public enum AdType
		{
			RewardedVideoAd,
			InterstitialAd,
			OfferwallAd
		}

		private static IService_IronSource _instance;

		public static IService_IronSource Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new Service_IronSource();
				}
				return _instance;
			}
		}

		public bool IsInitializationProcess { get; protected set; }

		/// <summary>The reward's name and amount, when an advert was watched to its end.</summary>
		public Action<string, int> onRewarded = (rewardName, amount) => { };

		public abstract bool IsRewardedVideoAvailable { get; }
		public abstract bool IsOfferwallAvailable { get; }

		public abstract void Initialize(string appKey, bool rewardedVideo, bool interstitial, bool offerwall, bool banner);
		public abstract void Validate();
		public abstract void Show(AdType type, string reward = null);
		public abstract IEnumerator GetterOfferwallCredits();
		public abstract IEnumerator LoaderInterstitialAd();
	}
}
