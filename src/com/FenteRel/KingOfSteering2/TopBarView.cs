/*
 * Drives the top bar, which shows coin and key counts, the account ID and name, a badge counting
 * free gold gifts, and buttons for the shop, settings, profile and a rewarded video ad. Currency
 * updates are subscribed once in Start and removed in OnDestroy. Ad and PlayFab events are
 * subscribed in OnEnable and removed in OnDisable, so they reach the bar only while it is enabled.
 * The account info and the badge are refreshed on enable and again whenever login or user data
 * events arrive.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using I2.Loc;
using PlayFab.ServerModels;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using Assets.Scripts.MainUI.Data.DataModels;

namespace com.FenteRel.KingOfSteering2
{
    public partial class TopBarView : MonoBehaviour
    {
        public UIMotionTween viewTween;
        public Text coinCountText;
        public Text keyCountText;
        public Text accountIDText;
        public Text playerNameText;
        public Text profileBadgeCountText;
        [SerializeField] private GameObject accountInfoRect, profileBadgeGo;

        private void Start()
        {
            // Fills the counts from the current currency before subscribing, so they are correct
            // even before any update event fires.
            OnCurrencyChangedUpdated(DataManager.Instance.GameCurrency);
            DataManager.onCurrencyDataUpdated += OnCurrencyChangedUpdated;
        }

        void OnDestroy()
        {
            DataManager.onCurrencyDataUpdated -= OnCurrencyChangedUpdated;
        }


        private void OnEnable()
        {
            AdManager.onNoVideoAdAvailable += AdManager_onNoVideoAdAvailable;
            AdManager.onVideoAdFinish += AdManager_onVideoAdFinish;
            PlayfabManager.onPlayfabLoginDone += PlayfabManagerOnOnPlayfabLoginDone;
            SetAccountID();
            // Closes the banner ad each time the bar becomes enabled, not just the first time.
            AdManager.Instance.CloseGoogleBannerAd();
            UpdateProfileBadgeData();
            PlayfabManager.onUserDataUpdated += PlayfabManagerOnOnUserDataUpdated;

        }

        private void AdManager_onVideoAdFinish(VideoAdPurpose adPurpose)
        {
            // Only the GOLD_REWARD purpose grants coins here; ad completions for other purposes
            // are ignored by this handler.
            if (adPurpose == VideoAdPurpose.GOLD_REWARD)
            {
                // The reward is cast to int, which truncates it, so 10.9 becomes 10; the
                // congratulation message is shown without checking isSuccess.
                DataManager.Instance.AddUserVirtualCurrency(CurrencyType.Coin, (int) AdManager.Instance.freeAdReward,
                    (isSuccess, updatedAmount) =>
                    {
                        AdditiveUIManager.instance.messageView.ShowView(
                            LocalizationManager.GetTermTranslation("CONGRATES_FREEREWARD"),true,1.5f,null);
                    }, true);
            }
        }

        private void AdManager_onNoVideoAdAvailable()
        { 
            AdditiveUIManager.instance.messageView.ShowView(
                LocalizationManager.GetTermTranslation("SORRY_NO_VIDEO_AD"),true,1.5f,null);
        }

        private void PlayfabManagerOnOnPlayfabLoginDone(bool issuccess, bool isnewlycreated)
        {
            SetAccountID();
        }

        private void PlayfabManagerOnOnUserDataUpdated()
        {
            UpdateProfileBadgeData();
        }

        void OnDisable()
        {
            AdManager.onNoVideoAdAvailable -= AdManager_onNoVideoAdAvailable;
            AdManager.onVideoAdFinish -= AdManager_onVideoAdFinish;
            PlayfabManager.onPlayfabLoginDone -= PlayfabManagerOnOnPlayfabLoginDone;
            PlayfabManager.onUserDataUpdated -= PlayfabManagerOnOnUserDataUpdated;
            
        }

        public void ShowPanel()
        {
            // The check uses Unity's overloaded equality, so a destroyed GameObject counts as
            // false.
            if (gameObject)
            {
                gameObject.SetActive(true);
                viewTween.AnimatePanelIn();
            }
        }

        public void HidePanel()
        {
            // Unity's overloaded equality makes this false once the component has been destroyed,
            // which skips the tween.
            if (this != null)
            {
                viewTween.AnimatePanelOut();
            }
        }

        public void ToggleLanguage()
        {
            // Switches between English and Arabic, and any other current language switches to
            // English; listeners are then notified and the new code is stored on the player.
            LocalizationManager.CurrentLanguage =
                LocalizationManager.CurrentLanguage == "English" ? "Arabic" : "English";
            AdditiveUIManager.RaiseOnLanguageChange();
            PlayerManager.instance.SetLanguageCode(LocalizationManager.CurrentLanguageCode);
        }


        private void OnCurrencyChangedUpdated(Currency currency)
        {
            coinCountText.text = currency.GetCurrency(CurrencyType.Coin).ToString();
            keyCountText.text = currency.GetCurrency(CurrencyType.Key).ToString();
        }

        private void SetAccountID()
        {
            // The account panel is hidden first and shown again only when PlayFab is logged in and
            // has a non-empty ID.
            accountInfoRect.SetActive(false);
            if (PlayfabManager.Instance.IsPlayfabLoggedIn() &&
                !string.IsNullOrEmpty(PlayfabManager.Instance.PlayfabID))
            {
                accountIDText.text = PlayfabManager.Instance.PlayfabID;
                playerNameText.text = LocalizationManager.ApplyRTLfix(ProfileManager.Instance.currentProfile.profileName);
                accountInfoRect.SetActive(true);
            }
        }

        private void UpdateProfileBadgeData()
        {
            // Starts from an empty list, so a missing or empty FreeGiftRecord gives a count of 0
            // and leaves the badge hidden.
            var goldGifts =new List<GoldGift>();
            if (PlayfabManager.Instance.userDataRecords.ContainsKey("FreeGiftRecord") &&
                !string.IsNullOrEmpty(PlayfabManager.Instance.userDataRecords["FreeGiftRecord"].Value))
            {
                goldGifts = JsonConvert.DeserializeObject<List<GoldGift>>(
                    PlayfabManager.Instance.userDataRecords["FreeGiftRecord"].Value);
            }

            profileBadgeGo.SetActive(false);
            // The badge shows the gift count only when it is above zero; a record holding three
            // gifts displays "3".
            if (goldGifts.Count > 0)
            {
                profileBadgeGo.SetActive(true);
                profileBadgeCountText.text = goldGifts.Count.ToString();
            }
        }

        public void OnAddCoinClick()
        {
            AdditiveUIManager.instance.iapView.ShowCoinView();
        }

        public void OnAddKeyClick()
        {
            AdditiveUIManager.instance.iapView.ShowKeyView();
        }

        public void FreeCoins()
        {
           Debug.Log("Watch ads...for free gold");
            AdManager.Instance.ShowVideoAd(VideoAdPurpose.GOLD_REWARD);
        }

        public void OnSettingButton()
        {
            AdditiveUIManager.instance.gameSettingView.ShowView();
        }

        public void OnCopyAccountID()
        {
            UniClipboard.SetText(PlayfabManager.Instance.PlayfabID);
            AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("ACCOUNT ID COPIED TO CLIPBOARD"),false,1.5f,null);
        }

        public void OnProfileButton()
        {
            // The profile button does nothing while the IAP view is active.
            if (AdditiveUIManager.instance.iapView.gameObject.activeSelf)
            {
                return;
            }
            // Passes the main view's ShowView to the profile view as a callback and then hides the
            // main view.
            UIManager.Instance.playerProfileView.ShowMyProfile(UIManager.Instance.mainView.ShowView);
            UIManager.Instance.mainView.HideView();
        }
    }
}
