/*
 * Sets up AdMob banner, interstitial and rewarded-video ads for the game, answers whether a
 * full-screen ad is ready, and shows the one that is. Awake stores the component in the static
 * instance, wires the rewarded-video handlers to the shared RewardBasedVideoAd singleton, then
 * starts the first interstitial and video loads. Each request method rotates a per-format index
 * through 0, 1 and 2 to pick one of three ad unit IDs, so back-to-back requests use different
 * units. Closing an interstitial or video notifies AdManager.Instance and then immediately loads
 * the next one. A banner exists only between ShowBannerAd and HideBannerAd.
 */
using GoogleMobileAds.Api;
using System;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2{
    public class GoogleAdmobManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in every Awake, so if two of these components exist, the one that woke last is
        /// the one callers reach.
        /// </summary>
        public static GoogleAdmobManager instance;

        /// <summary>
        /// Stays null until ShowBannerAd requests one, and is set back to null by HideBannerAd.
        /// </summary>
        BannerView bannerView;
        /// <summary>
        /// Replaced with a new object on each RequestInterstitial, so handlers are attached again
        /// on every request.
        /// </summary>
        InterstitialAd interstitial;
        /// <summary>
        /// Refers to the library singleton, which is reused for every load, so its handlers are
        /// attached only once, in InitGoogleAd.
        /// </summary>
        RewardBasedVideoAd rewardBasedVideo;

        /// <summary>
        /// Index of the ad unit the next request will use, always kept in 0..2 by the wrap in each
        /// request method.
        /// </summary>
        int bannerAdIdIndex = 0;
        int interstitialAdIdIndex = 0;
        int videoAdIdIndex = 0;

        void Awake()
        {
            instance = this;
            // The interstitial and video are only created and loaded here, so the readiness and
            // show methods that dereference interstitial depend on Awake having run.
            InitGoogleAd();
        }

        // Use this for initialization
        void InitGoogleAd()
        {

            #region For REWARD BASED VIDEO
            // Get singleton reward based video ad reference.
            this.rewardBasedVideo = RewardBasedVideoAd.Instance;

            // Called when an ad request has successfully loaded.
            rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            // Called when an ad request failed to load.
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            // Called when an ad is shown.
            rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
            // Called when the ad starts to play.
            rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
            // Called when the user should be rewarded for watching a video.
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            // Called when the ad is closed.
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            // Called when the ad click caused the user to leave the application.
            rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

            #endregion

            // Creates the interstitial and attaches its handlers on that new object; the video
            // handlers above are already attached to the singleton before its load starts.
            RequestInterstitial();
            RequestRewardBasedVideo();
        }

        /// <summary>
        /// Checks the video first and then the interstitial, the same order ShowGoogleAd uses, so a
        /// true result means ShowGoogleAd has something to show.
        /// </summary>
        public bool IsGoogleAdReady()
        {
            if (rewardBasedVideo.IsLoaded())
            {
                return true;
            }
            else if (interstitial.IsLoaded())
            {
                return true;
            }

            return false;
        }

        public bool IsGoogleAdmobVideoAdReady()
        {
            if (rewardBasedVideo.IsLoaded())
            {
                return true;
            }

            return false;
        }

        #region Banner Methods
        /// <summary>
        /// If no banner exists, the first call only starts a load with the next rotated unit and
        /// does not call Show.
        /// </summary>
        public void ShowBannerAd()
        {
            if (bannerView != null)
            {
                bannerView.Show();
            }
            else
            {
                RequestBanner();
            }
        }

        public void HideBannerAd()
        {
            if (bannerView != null)
            {
                bannerView.Hide();
                // The banner is destroyed, not kept hidden, so the next ShowBannerAd builds and
                // loads a fresh one.
                bannerView.Destroy();
                bannerView = null;
            }
        }

        #endregion

        #region Interstitial & Reward Methods

        /// <summary>
        /// Prefers the rewarded video over the interstitial, and does nothing when neither has
        /// loaded.
        /// </summary>
        public void ShowGoogleAd()
        {
            if (rewardBasedVideo.IsLoaded())
            {
                ShowGoogleAdmobVideoAd();
            }
            else if (interstitial.IsLoaded())
            {
                ShowInterstitial();
            }
        }

        public void ShowInterstitial()
        {
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
            }
        }

        public void ShowGoogleAdmobVideoAd()
        {
            if (rewardBasedVideo.IsLoaded())
            {
                rewardBasedVideo.Show();
            }
        }

        /// <summary>
        /// Every banner, interstitial and video request is built the same way, with the same test
        /// devices, keyword, targeting values and extra key-value pair.
        /// </summary>
        private AdRequest CreateAdRequest()
        {
            return new AdRequest.Builder()
                    .AddTestDevice(AdRequest.TestDeviceSimulator)
                    .AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
                    .AddKeyword("game")
                    .SetGender(Gender.Male)
                    .SetBirthday(new DateTime(1985, 1, 1))
                    .TagForChildDirectedTreatment(false)
                    .AddExtra("color_bg", "9B30FF")
                    .Build();
        }

        /// <summary>
        /// Calling this while an interstitial is still loaded but unshown throws it away, because
        /// RequestInterstitial destroys the previous instance before loading a new one.
        /// </summary>
        public void LoadGoogleAd()
        {
            RequestRewardBasedVideo();
            RequestInterstitial();
        }

        private void RequestBanner()
        {
            string placementId = "";
            // Example: with the index at 0, unit 1 is chosen and the index moves to 1. After unit
            // 3 is chosen at index 2, the increment reaches 3 and wraps to 0. Because of that
            // wrap, the default branch is never reached.
            switch (bannerAdIdIndex)
            {
                case 0:
                    placementId = "YOUR_ADMOB_BANNER_AD_UNIT_ID_1";
                    break;
                case 1:
                    placementId = "YOUR_ADMOB_BANNER_AD_UNIT_ID_2";

                    break;
                case 2:
                    placementId = "YOUR_ADMOB_BANNER_AD_UNIT_ID_3";
                    break;

                default:
                    placementId = "YOUR_ADMOB_BANNER_AD_UNIT_ID_1";
                    break;
            }
            
            bannerAdIdIndex++;
            if (bannerAdIdIndex >= 3)
            {
                bannerAdIdIndex = 0;
            }

            // The old banner is destroyed before it is replaced, so it does not stay alive with
            // handlers still attached.
            if (bannerView != null)
            {
                bannerView.Destroy();
            }
            bannerView = new BannerView(placementId, AdSize.Banner, AdPosition.Top);
            bannerView.OnAdLoaded += HandleAdLoaded;
            bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
            bannerView.OnAdOpening += HandleAdOpened;
            bannerView.OnAdClosed += HandleAdClosed;
            bannerView.OnAdLeavingApplication += HandleAdLeftApplication;

            bannerView.LoadAd(CreateAdRequest());
        }

        /// <summary>
        /// Works like RequestBanner: it picks the next rotated unit, destroys the previous
        /// interstitial, and attaches handlers to the new one before loading.
        /// </summary>
        public void RequestInterstitial()
        {
            string placementId = "";
            switch (interstitialAdIdIndex)
            {
                case 0:
                    placementId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID_1";
                    break;
                case 1:
                    placementId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID_2";

                    break;
                case 2:
                    placementId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID_3";
                    break;

                default:
                    placementId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID_1";
                    break;
            }

            interstitialAdIdIndex++;
            if (interstitialAdIdIndex >= 3)
            {
                interstitialAdIdIndex = 0;
            }

            if (interstitial != null)
            {
                interstitial.Destroy();
            }

            interstitial = new InterstitialAd(placementId);
            interstitial.OnAdLoaded += HandleInterstitialLoaded;
            interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
            interstitial.OnAdOpening += HandleInterstitialOpened;
            interstitial.OnAdClosed += HandleInterstitialClosed;
            interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;

            interstitial.LoadAd(CreateAdRequest());
        }

        public void RequestRewardBasedVideo()
        {
            string placementId = "";
            switch (videoAdIdIndex)
            {
                case 0:
                    placementId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID_1";
                    break;
                case 1:
                    placementId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID_2";

                    break;
                case 2:
                    placementId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID_3";
                    break;

                default:
                    placementId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID_1";
                    break;
            }

            videoAdIdIndex++;
            if (videoAdIdIndex >= 3)
            {
                videoAdIdIndex = 0;
            }

            // Loads into the shared singleton; the outcome arrives through the handlers attached
            // in InitGoogleAd.
            this.rewardBasedVideo.LoadAd(CreateAdRequest(), placementId);

        }
        #endregion

        #region Banner callback handlers

        public void HandleAdLoaded(object sender, EventArgs args)
        {
            MonoBehaviour.print("HandleAdLoaded event received");
        }

        /// <summary>
        /// Failures are only logged, and none of the failure handlers retries, so a failed ad stays
        /// unloaded until a request method or LoadGoogleAd runs again.
        /// </summary>
        public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);
        }

        public void HandleAdOpened(object sender, EventArgs args)
        {
            MonoBehaviour.print("HandleAdOpened event received");
        }

        public void HandleAdClosed(object sender, EventArgs args)
        {
            MonoBehaviour.print("HandleAdClosed event received");
        }

        public void HandleAdLeftApplication(object sender, EventArgs args)
        {
            MonoBehaviour.print("HandleAdLeftApplication event received");
        }
        #endregion

        #region Interstitial callback handlers

        public void HandleInterstitialLoaded(object sender, EventArgs args)
        {
            MonoBehaviour.print("HandleInterstitialLoaded event received");
        }

        public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            MonoBehaviour.print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
        }

        public void HandleInterstitialOpened(object sender, EventArgs args)
        {
            MonoBehaviour.print("HandleInterstitialOpened event received");
        }

        /// <summary>
        /// AdManager is notified first, then the next interstitial is requested, so the following
        /// ad comes from the next unit in the rotation.
        /// </summary>
        public void HandleInterstitialClosed(object sender, EventArgs args)
        {
            MonoBehaviour.print("HandleInterstitialClosed event received");
            AdManager.Instance.OnInterstitialClosed();
            RequestInterstitial();
        }

        public void HandleInterstitialLeftApplication(object sender, EventArgs args)
        {
            MonoBehaviour.print("HandleInterstitialLeftApplication event received");
        }
        #endregion

        #region RewardBasedVideo callback handlers

        public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
        {
            MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
        }

        public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            MonoBehaviour.print("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
        }

        public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
        {
            MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
        }

        public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
        {
            MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
        }

        /// <summary>
        /// Like the interstitial close, this tells AdManager the video closed and then loads the
        /// next video from the next rotated unit.
        /// </summary>
        public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
        {
            MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
            AdManager.Instance.OnVideoClosed();
            RequestRewardBasedVideo();
        }

        /// <summary>
        /// The reward type and amount are only logged; the game's reaction comes from the close
        /// path through AdManager.Instance.OnVideoClosed.
        /// </summary>
        public void HandleRewardBasedVideoRewarded(object sender, GoogleMobileAds.Api.Reward args)
        {
            string type = args.Type;
            double amount = args.Amount;
            MonoBehaviour.print(
                $"{String.Format("HandleRewardBasedVideoRewarded event received for {0} {1}", amount.ToString(), type)}");
        }

        public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
        {
            MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
        }
        #endregion
    }
}
