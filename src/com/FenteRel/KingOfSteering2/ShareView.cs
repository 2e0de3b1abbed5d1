/*
 * Offers sharing to Facebook, Twitter and Instagram and pays coins for the first few successful
 * shares on each network. Share counts live in ObscuredPrefs under one key per network and are
 * capped at SMManager's shareRewardCount. The title shows a reward or no-reward instruction
 * depending on whether all three counts have reached that cap. While enabled it listens to
 * SMManager's sharing events; disabling removes the handlers and clears screenshot memory in the
 * main and capture views.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using CodeStage.AntiCheat.ObscuredTypes;

namespace com.FenteRel.KingOfSteering2
{
    public partial class ShareView : MonoBehaviour
    {
        public UIScaleTween viewTween;
        private Texture2D screenToShare;
        public Text sharingTextTitle;
        [SerializeField] private GameObject facebookButton;

        void Start()
        {
            // The Facebook button is hidden on start.
            facebookButton.SetActive(false);
        }

        void OnEnable()
        {
            SMManager.onSocialSharingDone += SMManager_onSocialSharingDone;
            SMManager.onSocialSharingFailed += SMManager_onSocialSharingFailed;
            SetSharingInstruction();
        }

        private void SetSharingInstruction()
        {
            // Rebuilt on enable and after each share, so the text switches once the last reward is
            // used up.
            sharingTextTitle.text = LocalizationManager.GetTermTranslation(IsAllPostRewarded() ? "SHARE_NOREWARD_INSTRUCTION" : "SHARE_REWARD_INSTRUCTION");
        }

        private bool IsAllPostRewarded()
        {
            int maxShareCount = (int)SMManager.Instance.shareRewardCount;

            // Returns true only when all three counts equal the cap exactly; with a cap of 3,
            // counts of 3, 3 and 2 still give false.
            if (ObscuredPrefs.GetInt("_FBShareCount") != maxShareCount || ObscuredPrefs.GetInt("_TWITTERShareCount") != maxShareCount || ObscuredPrefs.GetInt("_INSTAShareCount") != maxShareCount) {
                return false;
            }
            return true;
        }

        void SMManager_onSocialSharingFailed(SocialMedia media, string message)
        {
            AdditiveUIManager.instance.loadingPopup.HideView();
        }

        void OnDisable()
        {
            SMManager.onSocialSharingDone -= SMManager_onSocialSharingDone;
            SMManager.onSocialSharingFailed -= SMManager_onSocialSharingFailed;
            ClearMemory();
        }

        void SMManager_onSocialSharingDone(SocialMedia media, string message)
        {
            int sharingReward = 0;
            AdditiveUIManager.instance.loadingPopup.HideView();

            // For each network it reads the count, and only below the cap does it increment, save
            // and set the reward. With cap 3, a count of 2 becomes 3 and pays socialShareReward; a
            // later share at 3 pays nothing.
            switch (media) {
                case SocialMedia.FACEBOOK:
                    int fbShareCount = ObscuredPrefs.GetInt("_FBShareCount");
                    if (fbShareCount < (int)SMManager.Instance.shareRewardCount) {
                        fbShareCount++;
                        ObscuredPrefs.SetInt("_FBShareCount", fbShareCount);
                        sharingReward = (int)SMManager.Instance.socialShareReward;
                    }
                    break;
                case SocialMedia.TWITTER:
                    int twitterShareCount = ObscuredPrefs.GetInt("_TWITTERShareCount");
                    if (twitterShareCount < (int)SMManager.Instance.shareRewardCount) {
                        twitterShareCount++;
                        ObscuredPrefs.SetInt("_TWITTERShareCount", twitterShareCount);
                        sharingReward = (int)SMManager.Instance.socialShareReward;
                    }
                    break;
                case SocialMedia.INSTAGRAM:
                    int instaShareCount = ObscuredPrefs.GetInt("_INSTAShareCount");
                    if (instaShareCount < (int)SMManager.Instance.shareRewardCount) {
                        instaShareCount++;
                        ObscuredPrefs.SetInt("_INSTAShareCount", instaShareCount);
                        sharingReward = (int)SMManager.Instance.socialShareReward;
                    }
                    break;
            }

            // Coins are added only when a reward was set; the callback ignores its result.
            if (sharingReward > 0) {
                DataManager.Instance.AddUserVirtualCurrency(CurrencyType.Coin, sharingReward, (isSuccess, updatedAmount) => {

                }, true);
            }


            // Refreshes the title so the instruction reflects the updated count.
            SetSharingInstruction();
        }

        public void ShowView(Texture2D screenShot) {
            screenToShare = screenShot;
            gameObject.SetActive(true);
            viewTween.AnimatePanelIn();
        }

        public void HideView()
        {
            // Resets Time.timeScale to normal speed on hide.
            Time.timeScale = 1.0f;
            viewTween.AnimatePanelOut();
        }

        private void ClearMemory()
        {
            UIManager.Instance.mainView.ClearMemory();

            // InGameUIManager may be absent, so its capture view is cleared only when an instance
            // exists.
            if (InGameUIManager.Instance != null) {
                InGameUIManager.Instance.captureView.ClearMemory();
            }
        }

        #region UIButton
        public void OnFaceBook()
        {
            // Capture and sharing start before the loading popup shows; the done or failed handler
            // hides the popup.
            SMManager.Instance.TakeScreenShotAndShare(SocialMedia.FACEBOOK);
            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("SHARING"), false, 1.5f);
        }

        public void OnTwitter()
        {
            SMManager.Instance.TakeScreenShotAndShare(SocialMedia.TWITTER);
            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("SHARING"), false, 1.5f);
        }

        public void OnInsta()
        {
            SMManager.Instance.TakeScreenShotAndShare(SocialMedia.INSTAGRAM);
            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("SHARING"), false, 1.5f);
        }
        #endregion
    }
}
