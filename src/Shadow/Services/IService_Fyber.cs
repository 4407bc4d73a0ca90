/*
 * Abstract advert API without a shared instance accessor: availability flags per ad kind, plus
 * Show and Hide taking the kind as an AdType.
 */
namespace LorvoTix.Shadow
{
	/// <summary>
	/// Fyber adverts; only its fake exists.
	/// </summary>
	public abstract class IService_Fyber
	{
		public enum AdType
		{
			Banner,
			Interstitial,
			RewardedVideo,
			Offerwall
		}

		public abstract bool isBannerAvailable { get; }
		public abstract bool isInterstitialAvailable { get; }
		public abstract bool isRewardedVideoAvailable { get; }
		public abstract bool isOfferwallAvailable { get; }

		public abstract void Initialize();
		public abstract void Validate();
		public abstract void Show(AdType type);
		public abstract void Hide(AdType type);
	}
}
