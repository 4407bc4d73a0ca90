/*
 * Implements the base class's ad-service members with nothing behind them. Every availability
 * property (banner, interstitial, rewarded video and offerwall) always returns false, and every
 * method only logs a warning containing its own name. The ad type passed to Show or Hide is
 * ignored, and no state is kept, so calls may come in any order.
 */
using UnityEngine;

namespace LorvoTix.Shadow
{
    public class Service_FyberFake : IService_Fyber
    {
        public Service_FyberFake()
        {
        }

        public override bool isBannerAvailable
        {
            get
            {
                return false;
            }
        }

        public override bool isInterstitialAvailable
        {
            get
            {
                return false;
            }
        }

        public override bool isRewardedVideoAvailable
        {
            get
            {
                return false;
            }
        }

        public override bool isOfferwallAvailable
        {
            get
            {
                return false;
            }
        }

        public override void Initialize()
        {
            ShadowDebug.LogWarning("Service_FyberFakeInitialize => wasn't called");
        }

        public override void Validate()
        {
            ShadowDebug.LogWarning("Service_FyberFakeValidate => wasn't called");
        }

        /// <summary>
        /// Nothing is displayed for any AdType value.
        /// </summary>
        public override void Show(IService_Fyber.AdType type)
        {
            ShadowDebug.LogWarning("Service_FyberFakeShow => wasn't called");
        }

        public override void Hide(IService_Fyber.AdType type)
        {
            ShadowDebug.LogWarning("Service_FyberFakeHide => wasn't called");
        }
    }
}
