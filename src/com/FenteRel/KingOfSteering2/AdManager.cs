/*
 * Routes rewarded-video and interstitial requests to the Unity Ads, Chartboost or AdMob networks.
 * It picks the network order from per-placement entries in gameAdPriority, falling back to a fixed
 * default order. When no video is ready, it asks the player whether to watch an interstitial
 * instead. If the player agrees, that interstitial's close is reported as a finished video.
 * Network callbacks end in three static events (finish, failed, none available), each tagged with
 * the purpose stored in adRequestPurpose when the request was made, so a request has to go through
 * ShowVideoAd or ShowInterstitialAd before the callbacks arrive.
 */
using UnityEngine;
using System.Collections.Generic;

namespace com.FenteRel.KingOfSteering2 {
    public class AdManager : MonoBehaviour {

        /// <summary>
        /// Lookup keys for gameAdPriority: ShowVideoAdByPurpose and ShowInterstitialAd1 turn each
        /// enum value into one of these strings before looking up its priority entry.
        /// </summary>
        private string PLAY_BUTTON = "Play_Button";
        private string CREATE_JOIN = "Create_Join";
        private string DRIFT_MODE = "Drift_Mode";
        private string GOLD_REWARD = "Gold_Reward";
        private string FUEL_REFILL = "Fuel_Refill";
        private string POLICE_INVADE = "Police_Invade";
        private string WRONGSIDE_CHECKPOINT = "Wrong_Side_Checkpoint";
        private string WATCH_AND_DRIVE = "Watch_And_Drive";
        private string COIN_REWARD_FOR_BUILDING_PLACEMENT = "Coin_Reward_For_Building_Placement";

        /// <summary>
        /// Priority entries per placement or purpose, filled outside this class; a key missing here
        /// makes the lookup fall back to the default network order.
        /// </summary>
        public Dictionary<string, AdPriority> gameAdPriority = new Dictionary<string, AdPriority>();

        public int freeAdReward = 50;
        
        /// <summary>
        /// Set only when the player accepts an interstitial in place of a missing video, and
        /// cleared by ShowInterstitialAd; while set, interstitial-close callbacks raise
        /// onVideoAdFinish instead of doing nothing.
        /// </summary>
        bool isInterstitialInstedVideo;

        /// <summary>
        /// Set when a video is asked for and cleared by the next interstitial, so a rewarded video
        /// that AdMob shows in place of an interstitial grants nothing.
        /// </summary>
        bool isVideoRequested;

        /// <summary>
        /// When false, LogAd drops every message, but the direct Debug.Log calls in this class
        /// still print.
        /// </summary>
        public bool logAd;

        /// <summary>
        /// When true, ShowInterstitialAd returns before touching the flags or any network, so
        /// placement interstitials never show.
        /// </summary>
        public bool isDevelopmentBuild;

        public bool isRemoveAdActive;

        /// <summary>
        /// Assigned in Awake, so with more than one AdManager in the scene the last one to wake is
        /// the one other classes reach.
        /// </summary>
        public static AdManager Instance;

        public delegate void OnVideoAdFinish(VideoAdPurpose adPurpose);
        public static event OnVideoAdFinish onVideoAdFinish;
        /// <summary>
        /// Static raisers so any class can report a result without a reference to the instance;
        /// subscribers receive the purpose they asked for.
        /// </summary>
        public static void RaiseOnVideoAdFinish(VideoAdPurpose adPurpose)
        {
            // Frees unused assets and forces a collection before listeners resume the game, each
            // time any of the three events is raised.
            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            // A static event with no subscribers is null, so invoking it without this check would
            // throw.
            if (onVideoAdFinish != null)
            {
                onVideoAdFinish(adPurpose);
            }
        }

        public delegate void OnNoVideoAdAvailable();
        public static event OnNoVideoAdAvailable onNoVideoAdAvailable;
        /// <summary>
        /// Raised when the player declines the interstitial offer, or when an accepted interstitial
        /// substitute also finds no ad.
        /// </summary>
        public static void RaiseOnNoVideoAdAvailable()
        {
            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            if (onNoVideoAdAvailable != null)
            {
                onNoVideoAdAvailable();
            }
        }


        public delegate void OnFaileToFinishVideoAd(VideoAdPurpose adPurpose);
        public static event OnFaileToFinishVideoAd onFaileToFinishVideoAd;
        /// <summary>
        /// Raised for skipped or failed Unity ads, a closed Chartboost rewarded video, and
        /// OnAdFailed; listeners should grant nothing.
        /// </summary>
        public static void RaiseOnFaileToFinishVideoAd(VideoAdPurpose adPurpose)
        {
            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            if (onFaileToFinishVideoAd != null)
            {
                onFaileToFinishVideoAd(adPurpose);
            }
        }

        /// <summary>
        /// Purpose of the latest video request; every finish or failure event reports this value,
        /// so a second request before the first ends changes what the first one reports.
        /// </summary>
        public VideoAdPurpose adRequestPurpose;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Yes leads to OnConfirmShowInterstitialAd and an interstitial in the default order; No
        /// leads to OnCancelShowInterstitialAd and the no-video event.
        /// </summary>
        void ShowConfirmationForInterstitialAd()
        {
            AdditiveUIManager.instance.confirmationView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("NO_VIDEO_AD_SHOW_INTERSTITIAL"), OnConfirmShowInterstitialAd, OnCancelShowInterstitialAd, ConfirmationDialogType.YesNo);
        }

        public void OnConfirmShowInterstitialAd()
        {
            // Set before showing so that whichever network closes the interstitial, its close
            // callback sees the flag and reports the video as finished.
            isInterstitialInstedVideo = true;
            ShowInterstitialByDefaultPriority();
        }

        public void OnCancelShowInterstitialAd()
        {
            RaiseOnNoVideoAdAvailable();
        }

        /// <summary>
        /// These three handlers only forward to the matching static raisers, with the no-video case
        /// going through the same player prompt as the default video path.
        /// </summary>
        void AppodealAdManager_OnNoVideoAdAvailable()
        {
            ShowConfirmationForInterstitialAd();
        }

        void AppodealAdManager_OnFaileToFinishVideoAd(VideoAdPurpose adPurpose)
        {
            RaiseOnFaileToFinishVideoAd(adPurpose);
        }

        void AppodealAdManager_OnVideoAdFinish(VideoAdPurpose adPurpose)
        {
            RaiseOnVideoAdFinish(adPurpose);
        }

        /// <summary>
        /// The interstitial close callbacks below all act only when the interstitial stood in for a
        /// video; a plain placement interstitial raises nothing.
        /// </summary>
        public void OnGoogleInterstitialClosed()
        {
            if (isInterstitialInstedVideo)
            {
                RaiseOnVideoAdFinish(adRequestPurpose);
            }
        }

        public void OnGoogleVideoAdClosed()
        {
            if (isInterstitialInstedVideo)
            {
                RaiseOnVideoAdFinish(adRequestPurpose);
            }
        }

        public void OnAppodealInterstitialClosed()
        {
            if (isInterstitialInstedVideo)
            {
                RaiseOnVideoAdFinish(adRequestPurpose);
            }
        }

        /// <summary>
        /// With no interstitial to substitute, the player gets the no-video event rather than being
        /// left waiting.
        /// </summary>
        public void OnNoAppodealInterstitialAd()
        {
            if (isInterstitialInstedVideo)
            {
                RaiseOnNoVideoAdAvailable();
            }
        }
        /// <summary>
        /// Cleared by ShowInterstitialAd, so a close arriving after a plain interstitial request
        /// grants nothing.
        /// </summary>
        public void OnVideoClosed()
        {
            if (isVideoRequested)
            {
                RaiseOnVideoAdFinish(adRequestPurpose);
            }
        }

        /// <summary>
        /// Reports failure unconditionally, using whatever purpose was last requested.
        /// </summary>
        public void OnAdFailed()
        {
            RaiseOnFaileToFinishVideoAd(adRequestPurpose);
        }

        public void OnInterstitialClosed()
        {
            if (isInterstitialInstedVideo)
            {
                RaiseOnVideoAdFinish(adRequestPurpose);
            }
        }

        #region GOOGLE_BANNER_AD

        /// <summary>
        /// Shows the google banner ad.
        /// </summary>
        public void ShowGoogleBannerAd()
        {
            GoogleAdmobManager.instance.ShowBannerAd();
        }

        /// <summary>
        /// Closes the google banner ad.
        /// </summary>
        public void CloseGoogleBannerAd()
        {
            GoogleAdmobManager.instance.HideBannerAd();
        }

        #endregion

        #region VIDEO_AD

        /// <summary>
        /// Shows the video ad.
        /// </summary>
        public void ShowVideoAd(VideoAdPurpose adPurpose)
        {
            Debug.Log("Show Video Ad");

            ShowVideoAdByPurpose(adPurpose);
        }

        void ShowVideoAdByPurpose(VideoAdPurpose adPurpose)
        {
            // Both values are stored before any network is touched because the result callbacks,
            // which may run later, read them.
            adRequestPurpose = adPurpose;
            isVideoRequested = true;

            switch (adPurpose)
            {
                case VideoAdPurpose.GOLD_REWARD:
                    {
                        ShowVideoAdForPurpose(GOLD_REWARD);
                    }

                    break;
                case VideoAdPurpose.FUEL_REFILL:
                    {
                        ShowVideoAdForPurpose(FUEL_REFILL);
                    }

                    break;
                case VideoAdPurpose.POLICE_INVADE:
                    {
                        ShowVideoAdForPurpose(POLICE_INVADE);
                    }

                    break;
                case VideoAdPurpose.WRONGSIDE_CHECKPOINT:
                    {
                        ShowVideoAdForPurpose(WRONGSIDE_CHECKPOINT);
                    }

                    break;
                case VideoAdPurpose.WATCH_AND_DRIVE:
                    {
                        ShowVideoAdForPurpose(WATCH_AND_DRIVE);
                    }

                    break;
                case VideoAdPurpose.COIN_REWARD_FROM_BUILDING_PLACEMENT:
                    {
                        ShowVideoAdForPurpose(COIN_REWARD_FOR_BUILDING_PLACEMENT);
                    }

                    break;
                // Any purpose without its own case is treated as a gold reward for the priority
                // lookup only; adRequestPurpose still keeps the real value.
                default:
                    {
                        ShowVideoAdForPurpose(GOLD_REWARD);
                    }


                    break;
            }
        }

        /// <summary>
        /// Lower number wins. For example, Unity 1 and ChartBoost 2 tries Unity, then Chartboost.
        /// Equal values, or Unity 3 and ChartBoost 2, try Chartboost first. If neither network is
        /// ready, it goes to the default order, which retries both and then AdMob.
        /// </summary>
        void ShowVideoAdForPurpose(string adPurpose)
        {
            if (gameAdPriority.ContainsKey(adPurpose))
            {
                // An AccessPriority of 0 switches off the per-purpose order and uses the default
                // order instead.
                if (gameAdPriority[adPurpose].AccessPriority !=0 )
                {
                    if (gameAdPriority[adPurpose].Unity < gameAdPriority[adPurpose].ChartBoost)
                    {
                        if (UnityEngine.Advertisements.Advertisement.IsReady())
                        {
                            UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions
                            {
                                resultCallback = HandleShowResult
                            };
                            // The result arrives later in HandleShowResult, not as a return value
                            // here.
                            UnityEngine.Advertisements.Advertisement.Show(options);
                            LogAd("Unity Video Ad Show");
                        }
                        else if (ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.Default))
                        {
                            ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.Default);
                            LogAd("Chartboost Video Ad Show");
                        }
                        else
                        {
                            // The default order also covers AdMob video, which this per-purpose
                            // branch never tries.
                            ShowVideoAdByDefaultPriority();
                        }
                    }
                    else
                    {
                        if (ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.Default))
                        {
                            ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.Default);
                            LogAd("Chartboost Video Ad Show");
                        }
                        else if (UnityEngine.Advertisements.Advertisement.IsReady())
                        {
                            UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions
                            {
                                resultCallback = HandleShowResult
                            };
                            UnityEngine.Advertisements.Advertisement.Show(options);
                            LogAd("Unity Video Ad Show");
                        }
                        else
                        {
                            ShowVideoAdByDefaultPriority();
                        }
                    }
                }
                else
                {
                    ShowVideoAdByDefaultPriority();
                }
            }
            else
            {
                ShowVideoAdByDefaultPriority();
            }
        }

        /// <summary>
        /// Fixed order Unity, then Chartboost, then AdMob video; only when all three are empty does
        /// the player get the interstitial offer.
        /// </summary>
        void ShowVideoAdByDefaultPriority()
        {
            if (UnityEngine.Advertisements.Advertisement.IsReady())
            {
                UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions
                {
                    resultCallback = HandleShowResult
                };
                UnityEngine.Advertisements.Advertisement.Show(options);
                LogAd("Unity Video Ad Show");
            }
            else if (ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.Default))
            {
                ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.Default);
                LogAd("Chartboost Video Ad Show");
            }
            else if (GoogleAdmobManager.instance.IsGoogleAdmobVideoAdReady())
            {
                GoogleAdmobManager.instance.ShowGoogleAdmobVideoAd();
            }
            else
            {
                // Requests a Chartboost rewarded video so a retry has a better chance, then offers
                // the interstitial substitute.
                ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.Default);
                ShowConfirmationForInterstitialAd();
                LogAd("No Video Ad Available");
            }
        }

        #endregion

        #region INTERSTITIAL_AD

        /// <summary>
        /// Shows the interstitial ad.
        /// </summary>
        public void ShowInterstitialAd(AdPlacementView adPlacementView)
        {
            if (isDevelopmentBuild)
            {
                return;
            }

            // Clearing both flags here keeps a plain placement interstitial from being reported as
            // a finished or closed video.
            isInterstitialInstedVideo = false;
            isVideoRequested = false;
            ShowInterstitialAd1(adPlacementView);
        }

        void ShowInterstitialAd1(AdPlacementView adPlacementView)
        {
            switch (adPlacementView)
            {
                case AdPlacementView.PLAY_BUTTON:
                    {
                        ShowInterstitialByAdPlacement(PLAY_BUTTON);
                    }
                    break;
                case AdPlacementView.CREATE_JOIN:
                    {
                        ShowInterstitialByAdPlacement(CREATE_JOIN);
                    }
                    break;
                case AdPlacementView.DRIFT_MODE:
                    {
                        ShowInterstitialByAdPlacement(DRIFT_MODE);
                    }
                    break;
                // Placements without their own case use the CREATE_JOIN priority entry.
                default:
                    {
                        ShowInterstitialByAdPlacement(CREATE_JOIN);
                    }
                    break;
            }
        }

        /// <summary>
        /// With AdMob 1 and ChartBoost 2 it tries AdMob, then Chartboost; otherwise only Chartboost
        /// is tried here before the default order, which then tries Chartboost again and AdMob.
        /// </summary>
        void ShowInterstitialByAdPlacement(string adPlacementViewName)
        {
            if (gameAdPriority.ContainsKey(adPlacementViewName))
            {
                if (gameAdPriority[adPlacementViewName].AccessPriority != 0)
                {
                    if (gameAdPriority[adPlacementViewName].AdMob < gameAdPriority[adPlacementViewName].ChartBoost)
                    {
                        if (GoogleAdmobManager.instance.IsGoogleAdReady())
                        {
                            GoogleAdmobManager.instance.ShowGoogleAd();
                        }
                        else if (ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default))
                        {
                            ShowChartboostIntertitial();
                        }
                        else
                        {
                            ShowInterstitialByDefaultPriority();
                        }
                    }
                    else
                    {
                        if (ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default))
                        {
                            ShowChartboostIntertitial();
                        }
                        else
                        {
                            ShowInterstitialByDefaultPriority();
                        }
                    }
                }
                else
                {
                    ShowInterstitialByDefaultPriority();
                }
            }
            else
            {
                ShowInterstitialByDefaultPriority();
            }
        }

        /// <summary>
        /// Used both for placement fallbacks and for an interstitial the player accepted in place
        /// of a video.
        /// </summary>
        void ShowInterstitialByDefaultPriority()
        {
            // Chartboost
            if (ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default))
            {
                LogAd("Showing Chartboost");
                ShowChartboostIntertitial();
                LogAd("Showing Chartboost1");
            }

            else if (GoogleAdmobManager.instance.IsGoogleAdReady())
            {
                LogAd("Showing Google Ad");
                // Fall back to Admob
                GoogleAdmobManager.instance.ShowGoogleAd();
                // Requests a Chartboost interstitial after showing AdMob, so Chartboost may have
                // one ready the next time.
                ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
            }
            else
            {

                LogAd("Cashing Ads");
                // Cache More Ad
                ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);

                // Only the video-substitute path reports the miss; a placement interstitial with
                // no ad fails silently.
                if (isInterstitialInstedVideo)
                {
                    RaiseOnNoVideoAdAvailable();
                }
            }
        }
        #endregion

        public void LogAd(string message)
        {
            if (logAd)
            {
                Debug.Log(message);
            }
        }

        public void InitGoogleAd()
        {
        }

        #region UnityAd

        /// <summary>
        /// Finished counts as a completed video; Skipped and Failed each count as a failed one.
        /// </summary>
        void HandleShowResult(UnityEngine.Advertisements.ShowResult result)
        {
            // Any result other than these three cases raises no event, so listeners would keep
            // waiting.
            switch (result)
            {
                case UnityEngine.Advertisements.ShowResult.Finished:
                    RaiseOnVideoAdFinish(adRequestPurpose);
                    LogAd("The ad was successfully shown.");
                    break;
                case UnityEngine.Advertisements.ShowResult.Skipped:
                    RaiseOnFaileToFinishVideoAd(adRequestPurpose);
                    LogAd("The ad was skipped before reaching the end.");
                    break;
                case UnityEngine.Advertisements.ShowResult.Failed:
                    RaiseOnFaileToFinishVideoAd(adRequestPurpose);
                    LogAd("The ad failed to be shown.");
                    break;
            }
        }
        #endregion

        #region ChartBoost
        public void InitChartBoost()
        {
            // Auto-caching is switched on and both ad kinds are requested at once, so ads can load
            // before the first show.
            ChartboostSDK.Chartboost.setAutoCacheAds(true);
            ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.Default);
            ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
        }

        public void ShowChartboostIntertitial()
        {
            // Checked again here because callers such as OnChartboostInt call this without
            // checking availability first.
            if (ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.Default))
            {
                ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
            }
            else
            {
                LogAd("Chartboost Interstitial not available");
                ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
            }
        }

        public void ShowChartboostRewardVideoAd()
        {
            if (ChartboostSDK.Chartboost.hasRewardedVideo(ChartboostSDK.CBLocation.Default))
            {
                ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.Default);
            }
            else
            {
                LogAd("Chartboost Interstitial not available");
                ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.Default);
            }
        }

        /// <summary>
        /// Calls must pair with DeResiterChartBoostEvents: registering twice adds each handler
        /// twice, and every Chartboost callback then raises its event twice.
        /// </summary>
        public void RegisterChartBoostEvents()
        {
            ChartboostSDK.Chartboost.didCloseRewardedVideo += Chartboost_didCloseRewardedVideo;
            ChartboostSDK.Chartboost.didCompleteRewardedVideo += Chartboost_didCompleteRewardedVideo;
            ChartboostSDK.Chartboost.didCloseInterstitial += Chartboost_didCloseInterstitial;
        }

        public void DeResiterChartBoostEvents()
        {
            ChartboostSDK.Chartboost.didCloseRewardedVideo -= Chartboost_didCloseRewardedVideo;
            ChartboostSDK.Chartboost.didCompleteRewardedVideo -= Chartboost_didCompleteRewardedVideo;
            ChartboostSDK.Chartboost.didCloseInterstitial -= Chartboost_didCloseInterstitial;
        }

        /// <summary>
        /// Any Chartboost rewarded close reports failure, even when the completion handler below
        /// has already reported success.
        /// </summary>
        private void Chartboost_didCloseRewardedVideo(ChartboostSDK.CBLocation obj)
        {
            LogAd("CharrtBoost Video Ad Close");
            RaiseOnFaileToFinishVideoAd(adRequestPurpose);
        }

        private void Chartboost_didCompleteRewardedVideo(ChartboostSDK.CBLocation arg1, int arg2)
        {
            LogAd("ChartBoost Video Completed");

            RaiseOnVideoAdFinish(adRequestPurpose);
        }

        private void Chartboost_didCloseInterstitial(ChartboostSDK.CBLocation obj)
        {
            LogAd("Chartboost Interstitial closed");

            // Same rule as the other interstitial closes: only an accepted video substitute counts
            // as a finished video.
            if (isInterstitialInstedVideo)
            {
                RaiseOnVideoAdFinish(adRequestPurpose);
            }
        }
        #endregion

        #region TEST_METHOD

        /// <summary>
        /// Test hooks that call one network directly, bypassing the priority lookup; they neither
        /// set adRequestPurpose nor change the flags, so results carry the previous purpose.
        /// </summary>
        public void OnUnityAd()
        {
            if (UnityEngine.Advertisements.Advertisement.IsReady())
            {
                UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions
                {
                    resultCallback = HandleShowResult
                };
                UnityEngine.Advertisements.Advertisement.Show(options);
                LogAd("Unity Video Ad Show");
            }
        }
        public void OnAdmobInt()
        {
            GoogleAdmobManager.instance.ShowInterstitial();
            LogAd("OnAdmobInt");
        }

        public void OnAdmobVideo()
        {
            GoogleAdmobManager.instance.ShowGoogleAdmobVideoAd();
            LogAd("OnAdmobVideo");
        }

        public void OnChartboostInt()
        {
            ShowChartboostIntertitial();
            LogAd("OnChartboostInt");
        }

        public void OnChartboostVideo()
        {
            ShowChartboostRewardVideoAd();
            LogAd("OnChartboostVideo");
        }

        #endregion


    }
}
