// Stand-in for the Chartboost SDK: interstitials and rewarded videos are always cached; a shown ad displays, completes and closes on a later frame.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public sealed class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        readonly string name;
        CBLocation(string name) { this.name = name; }
        public override string ToString() => name;
    }

    public enum CBImpressionError { Internal, NoAdFound }

    public static class Chartboost
    {
        public static event Action<bool> didInitialize;
        /// <summary>
        /// This stub raises neither load-failure event, so a failed load never reaches the game.
        /// </summary>
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial, didFailToLoadRewardedVideo;
        public static event Action<CBLocation> didDismissInterstitial, didCloseInterstitial, didClickInterstitial, didCacheInterstitial, didDisplayInterstitial;
        public static event Action<CBLocation> didDismissRewardedVideo, didCloseRewardedVideo, didClickRewardedVideo, didCacheRewardedVideo, didDisplayRewardedVideo, willDisplayVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;

        public static bool autoCache { get; private set; }

        public static void setAutoCacheAds(bool value) => autoCache = value;
        public static bool hasInterstitial(CBLocation location) => true;
        public static bool hasRewardedVideo(CBLocation location) => true;
        public static void cacheInterstitial(CBLocation location) => EngineHost.Later(() => didCacheInterstitial?.Invoke(location));
        public static void cacheRewardedVideo(CBLocation location) => EngineHost.Later(() => didCacheRewardedVideo?.Invoke(location));

        public static void showInterstitial(CBLocation location)
        {
            Debug.Log("Chartboost interstitial at " + location);
            EngineHost.Later(() =>
            {
                didDisplayInterstitial?.Invoke(location);
                didDismissInterstitial?.Invoke(location);
                didCloseInterstitial?.Invoke(location);
            });
        }

        public static void showRewardedVideo(CBLocation location)
        {
            Debug.Log("Chartboost rewarded video at " + location);
            EngineHost.Later(() =>
            {
                willDisplayVideo?.Invoke(location);
                didDisplayRewardedVideo?.Invoke(location);
                // The reward argument is always 0 here, while the SDK passes the reward amount set
                // for the location.
                didCompleteRewardedVideo?.Invoke(location, 0);
                didDismissRewardedVideo?.Invoke(location);
                didCloseRewardedVideo?.Invoke(location);
            });
        }
    }
}
