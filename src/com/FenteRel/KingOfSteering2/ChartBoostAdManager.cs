/*
 * Wraps Chartboost availability checks, show calls and cache requests for the default location,
 * and listens to every Chartboost SDK event while the component is enabled. Each event is logged.
 * Three of them are forwarded to AdManager.Instance: interstitial close to OnInterstitialClosed,
 * rewarded close to OnAdFailed, and rewarded completion to OnVideoClosed. This means AdManager
 * must have woken before those callbacks arrive. Once the SDK reports initialization, both ad
 * kinds are cached.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2 {
    public class ChartBoostAdManager : MonoBehaviour {

        public static ChartBoostAdManager instance;

        void Awake()
        {
            // The last instance to wake replaces any earlier one, and auto-caching is switched on
            // before any cache or show request is made.
            instance = this;
            ChartboostSDK.Chartboost.setAutoCacheAds(true);
        }

        /// <summary>
        /// Subscribing in OnEnable and unsubscribing in OnDisable keeps one handler set per enabled
        /// period, so a disabled object gets no SDK callbacks.
        /// </summary>
        void OnEnable()
        {
            RegisterDelegates();
        }

        void OnDisable()
        {
            DeRegisterDelegates();
        }

        /// <summary>
        /// True only when Chartboost has an interstitial cached for the default location.
        /// </summary>
        public bool IsInterstitialAdAvailabe()
        {
            if (ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default))
            {
                return true;
            }

            return false;
        }

        public bool IsVideoAdAvailabe()
        {
            if (ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.Default))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing when nothing is cached; unlike AdManager.ShowChartboostIntertitial, it does
        /// not request one.
        /// </summary>
        public void ShowInterstitial()
        {
            if (ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default))
            {
                ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
            }
        }

        public void ShowVideoAd()
        {
            if (ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.Default))
            {
                ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.Default);
            }
        }

        /// <summary>
        /// The cache calls start a load; completion or failure arrives later in
        /// didCacheInterstitial, didCacheRewardedVideo, or the matching didFailToLoad handler.
        /// </summary>
        public void CacheInterstitialAd()
        {
            ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
        }

        public void CacheVideoAd()
        {
            ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.Default);
        }

        void RegisterDelegates()
        {
            ChartboostSDK.Chartboost.didInitialize += didInitialize;
            ChartboostSDK.Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
            ChartboostSDK.Chartboost.didDismissInterstitial += didDismissInterstitial;
            ChartboostSDK.Chartboost.didCloseInterstitial += didCloseInterstitial;
            ChartboostSDK.Chartboost.didClickInterstitial += didClickInterstitial;
            ChartboostSDK.Chartboost.didCacheInterstitial += didCacheInterstitial;
            ChartboostSDK.Chartboost.didDisplayInterstitial += didDisplayInterstitial;
            ChartboostSDK.Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
            ChartboostSDK.Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
            ChartboostSDK.Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
            ChartboostSDK.Chartboost.didClickRewardedVideo += didClickRewardedVideo;
            ChartboostSDK.Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
            ChartboostSDK.Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
            ChartboostSDK.Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
            ChartboostSDK.Chartboost.willDisplayVideo += willDisplayVideo;
        }
        /// <summary>
        /// This list must match RegisterDelegates one for one; a handler left out here stays
        /// subscribed after the object is disabled.
        /// </summary>
        void DeRegisterDelegates()
        {
            // Remove event handlers
            ChartboostSDK.Chartboost.didInitialize -= didInitialize;
            ChartboostSDK.Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
            ChartboostSDK.Chartboost.didDismissInterstitial -= didDismissInterstitial;
            ChartboostSDK.Chartboost.didCloseInterstitial -= didCloseInterstitial;
            ChartboostSDK.Chartboost.didClickInterstitial -= didClickInterstitial;
            ChartboostSDK.Chartboost.didCacheInterstitial -= didCacheInterstitial;
            ChartboostSDK.Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
            ChartboostSDK.Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
            ChartboostSDK.Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
            ChartboostSDK.Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
            ChartboostSDK.Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
            ChartboostSDK.Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
            ChartboostSDK.Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
            ChartboostSDK.Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
            ChartboostSDK.Chartboost.willDisplayVideo -= willDisplayVideo;
        }
        /// <summary>
        /// Runs whatever the status value is, so cache requests are made even when initialization
        /// reports false.
        /// </summary>
        void didInitialize(bool status)
        {
            Debug.Log(string.Format("didInitialize: {0}", status));

            CacheInterstitialAd();
            CacheVideoAd();
        }
        void didFailToLoadInterstitial(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
        {
            Debug.Log(string.Format("didFailToLoadInterstitial: {0} at location {1}", error, location));
        }
        void didDismissInterstitial(ChartboostSDK.CBLocation location)
        {
            Debug.Log("didDismissInterstitial: " + location);
        }
        void didCloseInterstitial(ChartboostSDK.CBLocation location)
        {
            Debug.Log("didCloseInterstitial: " + location);

            // Reported as a finished video only if the player accepted this interstitial in place
            // of a video.
            AdManager.Instance.OnInterstitialClosed();
        }
        void didClickInterstitial(ChartboostSDK.CBLocation location)
        {
            Debug.Log("didClickInterstitial: " + location);
        }
        void didCacheInterstitial(ChartboostSDK.CBLocation location)
        {
            Debug.Log("didCacheInterstitial: " + location);
        }
        void didDisplayInterstitial(ChartboostSDK.CBLocation location)
        {
            Debug.Log("didDisplayInterstitial: " + location);
        }
        void didFailToLoadRewardedVideo(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
        {
            Debug.Log(string.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));
        }
        void didDismissRewardedVideo(ChartboostSDK.CBLocation location)
        {
            Debug.Log("didDismissRewardedVideo: " + location);

        }
        void didCloseRewardedVideo(ChartboostSDK.CBLocation location)
        {
            Debug.Log("didCloseRewardedVideo: " + location);

            // AdManager reports any rewarded close as a failure for the last requested purpose.
            AdManager.Instance.OnAdFailed();
        }
        void didClickRewardedVideo(ChartboostSDK.CBLocation location)
        {
            Debug.Log("didClickRewardedVideo: " + location);
        }
        void didCacheRewardedVideo(ChartboostSDK.CBLocation location)
        {
            Debug.Log("didCacheRewardedVideo: " + location);
        }
        void didCompleteRewardedVideo(ChartboostSDK.CBLocation location, int reward)
        {
            Debug.Log(string.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));

            // Counts as success only while AdManager still has a video request set; a plain
            // interstitial request in between clears it.
            AdManager.Instance.OnVideoClosed();
        }
        void didDisplayRewardedVideo(ChartboostSDK.CBLocation location)
        {
            Debug.Log("didDisplayRewardedVideo: " + location);
        }
        void willDisplayVideo(ChartboostSDK.CBLocation location)
        {
            Debug.Log("willDisplayVideo: " + location);
        }
    }
}
