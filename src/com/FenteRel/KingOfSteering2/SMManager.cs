/*
 * Handles social features: capturing the screen to a texture, writing it as a PNG for NativeShare,
 * opening store and social profile pages, and paying coin rewards through DataManager for rating
 * and repeated sharing. Capture runs in coroutines that wait for the end of the frame. The
 * captured texture stays in imageToShare until WaitAndSendSharingDoneCallback destroys it.
 * Completion is signaled through static events raised after fixed three-second delays, not from
 * any result of the share or follow itself. Counters and the rated flag persist in ObscuredPrefs.
 */
using System.Collections;
using ArabicSupport;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class SMManager : MonoBehaviour
    {
        public static SMManager Instance;
        public bool isLog;
        public RawImage screenShotImage;
        /// <summary>
        /// Written by CaptureScreenShot or ShareScreenShot and read by GeneralShgare, which needs
        /// it non-null. It is destroyed and cleared three seconds after each share.
        /// </summary>
        Texture2D imageToShare;
        /// <summary>
        /// Anti-cheat obscured values, cast to int where passed to DataManager. shareRewardCount is
        /// the share count that must be exceeded before socialShareReward is paid.
        /// </summary>
        public ObscuredInt shareRewardCount = 3;
        public ObscuredInt socialShareReward = 50;
        public ObscuredInt socialFollowReward = 50;
        public ObscuredInt rateUsReward = 50;


        #region  My Events
        public delegate void OnSocialSharingDone(SocialMedia media, string message);

        public static event OnSocialSharingDone onSocialSharingDone;

        /// <summary>
        /// Does nothing when no handler is attached, and message defaults to empty. The other two
        /// raisers behave the same way.
        /// </summary>
        public static void RaiseOnSocialSharingDone(SocialMedia media, string message = "")
        {
            if (onSocialSharingDone != null)
            {
                onSocialSharingDone.Invoke(media, message);
            }
        }

        public delegate void OnSocialSharingFailed(SocialMedia media, string message);

        public static event OnSocialSharingFailed onSocialSharingFailed;

        public static void RaiseOnSocialSharingFailed(SocialMedia media, string message = "")
        {
            if (onSocialSharingFailed != null)
            {
                onSocialSharingFailed.Invoke(media, message);
            }
        }

        public delegate void OnSocialFollowDone(SocialMedia media, string message);

        public static event OnSocialFollowDone onSocialFollowDone;

        public static void RaiseOnSocialFollowDone(SocialMedia media, string message = "")
        {
            if (onSocialFollowDone != null)
            {
                onSocialFollowDone.Invoke(media, message);
            }
        }
        #endregion

        void Awake()
        {
            Instance = this;
        }

        void OnEnable()
        {
        }

        void OnDisable()
        {
        }


        public void ShareOnFacebook(string title, string url, Texture2D tex)
        {
        }

        public void ShareOnTwitter(string title, string url, Texture2D tex)
        {
        }

        public void ShareOnInstagram(string title, string url, Texture2D tex)
        {
        }

        public void OnGeneralShareText(string textToShare)
        {
        }


        /// <summary>
        /// Calls OpenURL with the Google Play page and then the App Store page, in that order.
        /// OpenCSDInStore and RateUS do the same.
        /// </summary>
        public void OpenGSTInStore()
        {
            Debug.Log("Open Store");
            Application.OpenURL("http://play.google.com/store/apps/details?id=com.quavizo.GST");
            Application.OpenURL("itunes.apple.com/app/id1286286330");
        }

        public void OpenCSDInStore()
        {
            Debug.Log("Open Store");
            Application.OpenURL("http://play.google.com/store/apps/details?id=com.quavizo.climbingsanddune3d1");
            Application.OpenURL("itunes.apple.com/app/id886998934");
        }


        public void Log(string message)
        {
            if (isLog)
            {
                Debug.Log("Social Media : " + message);
            }
        }

        /// <summary>
        /// Uses the shaped Arabic hashtag as the title and the fixed share URL.
        /// </summary>
        public void Share(SocialMedia socialMedia, Texture2D screenShot)
        {
            ShareScreenShot(socialMedia, GetArabicOfShare(), "http://share.example/app",  screenShot);
        }

        public void TakeScreenShotAndShare(SocialMedia socialMedia)
        {
            StartCoroutine(CaptureScreenShot());
        }

        IEnumerator CaptureScreenShot()
        {
            // Pixels are read only after the frame has finished rendering, so ReadPixels does not
            // capture a partly drawn screen.
            yield return new WaitForEndOfFrame();
            int width = Screen.width;
            int height = Screen.height;
            // A screen-sized RGB24 texture without mipmaps. ReadPixels copies the current render
            // target into it, and Apply commits the copied pixels.
            imageToShare = new Texture2D(width, height, TextureFormat.RGB24, false);
            imageToShare.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            imageToShare.Apply();

            // The share URL and the hashtag title are fixed here.
            GeneralShgare("http://share.example/app", " #ملك_الطارة ");
        }

        /// <summary>
        /// Share specific media with specific title.
        /// </summary>
        /// <param name="socialMedia"> Media to share on.</param>
        /// <param name="title">Title for the post.</param>
        /// <param name="url">Download / Store url for the game.</param>
        public void ShareScreenShot(SocialMedia socialMedia, string title, string url, Texture2D screenShot)
        {
            // socialMedia appears only in this log line; every medium goes through the same
            // general share.
            Log(string.Empty + socialMedia + " Sharing Requested");
            imageToShare = screenShot;
            GeneralShgare(url, title);
        }


        public string GetArabicOfShare()
        {
            return ArabicFixer.Fix("#ماكـالطاره ");
        }

        public string GetFollowUsInstrutionText()
        {
            // English returns a fixed label; any other language returns the same shaped Arabic
            // hashtag as GetArabicOfShare.
            string localizeKeyFollow = LocalizationManager.CurrentLanguage ==
                                       "English"
                ? "Follow US Text"
                : ArabicFixer.Fix("#ماكـالطاره ");
            return localizeKeyFollow;
        }

        public string GetPostInstrutionText()
        {
            string localizeKeyFollow = LocalizationManager.CurrentLanguage ==
                                       "English"
                ? "Post Text"
                : ArabicFixer.Fix("#ماكـالطاره ");
            return localizeKeyFollow;
        }


        /// <summary>
        /// Only the presence of the key is checked; the stored bool value is not read.
        /// </summary>
        public bool IsAppRated()
        {
            if (ObscuredPrefs.HasKey("IsRated"))
                return true;
            else
                return false;
        }


        /// <summary>
        /// Nothing here checks IsAppRated, so the coin reward is granted on every call. The flag is
        /// stored before the store pages open.
        /// </summary>
        public void RateUS()
        {
            Log("Rate US Request");
            ObscuredPrefs.SetBool("IsRated", true);
            DataManager.Instance.AddUserVirtualCurrency(CurrencyType.Coin, (int)rateUsReward,
                (isSuccess, updatedAmount) => { }, true);
            Application.OpenURL("http://play.google.com/store/apps/details?id=com.quavizo.KingofSteering");
            Application.OpenURL("itunes.apple.com/app/id1086977699");
        }


        public void Follow(SocialMedia media, string message = "")
        {
            Log(string.Empty + media + " Follow Requested");
            // FACEBOOK and any unlisted value open nothing, but the follow-done callback below is
            // still scheduled.
            switch (media)
            {
                case SocialMedia.FACEBOOK:
                    break;
                case SocialMedia.TWITTER:
                    OpenTwitterApp();
                    break;
                case SocialMedia.INSTAGRAM:
                    OpenInstagramApp();
                    break;
                case SocialMedia.YOUTUBE:
                    OpenYoutubeApp();
                    break;
                default:

                    break;
            }

            // The string overloads are used because StopCoroutine by name stops only coroutines
            // started by name. Stopping first means calls less than three seconds apart raise a
            // single event, for the last medium.
            StopCoroutine("WaitAndSendFollowCallBack");
            StartCoroutine("WaitAndSendFollowCallBack", media);
        }

        public void OpenYoutubeApp()
        {
            Debug.Log("Open Youtube");
            Application.OpenURL("https://www.youtube.com/c/" + DataManager.Instance.socialData.youtubeUserName);
        }

        public void OpenTwitterApp()
        {
            // If the Android app is installed, a deep link with the numeric user id opens it;
            // otherwise the web profile opens by user name.
            if (CheckIfAppIsPresentByPackageID("com.twitter.android"))
            {
                Application.OpenURL("twitter://user?user_id=" + DataManager.Instance.socialData.twitterUserID);
            }
            else
            {
                Application.OpenURL("https://twitter.com/" + DataManager.Instance.socialData.twitterUserName);
            }
        }

        public void OpenInstagramApp()
        {
            if (CheckIfAppIsPresentByPackageID("com.instagram.android"))
            {
                //Shwoing Instagram App Following
                Application.OpenURL("instagram://user?username=" + DataManager.Instance.socialData.instaGramUserName);
            }
            else
            {
                Application.OpenURL("https://www.instagram.com/" + DataManager.Instance.socialData.instaGramUserName +
                                    "/");
            }
        }

        IEnumerator WaitAndSendFollowCallBack(SocialMedia media)
        {
            // A fixed wait, not a confirmation that the user followed.
            yield return new WaitForSeconds(3f);
            RaiseOnSocialFollowDone(media);
        }


        /// <summary>
        /// Queries the Android package manager through JNI and walks the whole installed list. It
        /// returns true at the first packageName equal to the argument and false after the loop.
        /// </summary>
        public bool CheckIfAppIsPresentByPackageID(string package)
        {
            print("Checking for installed app : " + package);
            AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject packageManager = ca.Call<AndroidJavaObject>("getPackageManager");
            AndroidJavaObject appList = packageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
            int size = appList.Call<int>("size");

            for (int i = 0; i < size; i++)
            {
                AndroidJavaObject appInfo = appList.Call<AndroidJavaObject>("get", i);
                string pname = appInfo.Get<string>("packageName");
                if (pname.CompareTo(package) == 0)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// i is cast to SocialMedia without a range check. Any int still produces a share, since
        /// the medium shows only in the log.
        /// </summary>
        public void Share(int i)
        {
            StartCoroutine(WaitAndTakeScreenShot(i));
        }

        IEnumerator WaitAndTakeScreenShot(int i)
        {
            Log("Fb Sharing Styarted");
            yield return new WaitForEndOfFrame();
            int width = Screen.width;
            int height = Screen.height;
            // A local texture is built here, and ShareScreenShot then stores it in imageToShare.
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            tex.Apply();

            ShareScreenShot((SocialMedia)i, GetArabicOfShare(), "http://share.example/app",  tex);
        }

        #region General Sharing

        public void GeneralShgare(string url, string title)
        {
            // The file name in persistentDataPath is always the same, so each share overwrites the
            // previous image.
            string path = System.IO.Path.Combine(Application.persistentDataPath, "MyImage.png");
            System.IO.File.WriteAllBytes(path, imageToShare.EncodeToPNG());

            GeneralShareOnAndroid(path, url, title);    

            // The share is counted as soon as GeneralShareOnAndroid returns.
            OnGeneralSharingDone();
        }

        /// <summary>
        /// Shares the on android.
        /// </summary>
        /// <param name="imagePath">Image path.</param>
        /// <param name="title">Text.</param>
        public void GeneralShareOnAndroid(string imagePath, string url, string title)
        {
            NativeShare.Share(imagePath, true, "nativeshare.test");
        }


        /// <summary>
        /// Shares the on iOS.
        /// </summary>
        /// <param name="imagePath">Image path.</param>
        /// <param name="url">Url.</param>
        /// <param name="title">Text.</param>
        public void GeneralShareOnIOS(string imagePath, string url, string title)
        {
        }

        #endregion

        #region FB

        /// <summary>
        /// The counter persists under "_FBShareCount". With shareRewardCount 3, the stored value
        /// goes 1, 2, 3. The fourth share makes 4, which exceeds 3, so socialShareReward is paid
        /// and 0 is stored. A reward therefore comes every fourth share.
        /// </summary>
        public void OnGeneralSharingDone()
        {
            int shareCount = ObscuredPrefs.GetInt("_FBShareCount", 0);
            shareCount++;
            if (shareCount > Instance.shareRewardCount)
            {
                shareCount = 0;
                DataManager.Instance.AddUserVirtualCurrency(CurrencyType.Coin, (int)socialShareReward,
                    (isSuccess, updatedAmount) => { }, true);
            }

            ObscuredPrefs.SetInt("_FBShareCount", shareCount);
            // Restarting keeps a single pending callback, so shares close together destroy the
            // texture once and raise the done event once.
            StopCoroutine("WaitAndSendSharingDoneCallback");
            StartCoroutine("WaitAndSendSharingDoneCallback");
        }

        IEnumerator WaitAndSendSharingDoneCallback()
        {
            yield return new WaitForSeconds(3f);
            // Time.timeScale is set to 1 whatever its earlier value.
            Time.timeScale = 1f;
            // Textures are engine objects that garbage collection does not free, so the capture is
            // destroyed explicitly before unused assets are unloaded.
            Destroy(imageToShare);
            imageToShare = null;
            Resources.UnloadUnusedAssets();
            // Reported as FACEBOOK whatever medium was requested.
            RaiseOnSocialSharingDone(SocialMedia.FACEBOOK);
        }

        #endregion
    }
}
