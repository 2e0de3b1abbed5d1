/*
 * Drives the main garage menu for the selected car. On enable it resets the shop badge, recounts
 * friend notifications, works out whether the selected car can be played, and subscribes to events
 * for language, surveys, purchases, global chat, friend list and car changes. It also starts a
 * rotating remove-ads popup loop unless remove-ads is active. OnDisable removes the same
 * subscriptions and stops the loop, so they last only while the view is enabled.
 * CheckForUnlockedCar does the re-evaluation: it sets needToShowAdToPlay, then SetViewForUnlocking
 * and SetPlayButtonBehaviour walk one shared priority chain (survey, social follow, video ad) to
 * pick the unlock prompt and gate the play button. A pending account-link request from PlayFab
 * user data is handled before the promo badge is counted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.FenteRel.KingOfSteering2.MatchMaking;
using ExitGames.Client.Photon;
using Newtonsoft.Json;
using Photon.Pun;
using Photon.Realtime;
using PlayFab.ClientModels;
using Purchasing;
using Sirenix.OdinInspector;
using I2.Loc;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace com.FenteRel.KingOfSteering2
{
    public partial class MainView : MonoBehaviour
    {

        /// <summary>
        /// Panels that ShowView animates in and HideView animates out together.
        /// </summary>
        public UIMotionTween[] allPanelTwins;

        public Text carNameText;


        /// <summary>
        /// Animated in while the selected car is still locked by gold, and out once it is unlocked.
        /// </summary>
        public UIMotionTween lockPanel;

        public Text unlockGoldPriceText;

        public Button playButton;

        public FollowView socialPanel;

        /// <summary>
        /// Tinted with playButtonDisableColor by DisablePlayButton and reset to white by
        /// EnablePlayButton.
        /// </summary>
        public MaskableGraphic[] playButtonGraphics;
        public Color playButtonDisableColor;

        public Image gameLogo;
        /// <summary>
        /// englishLogo is used only when the current language name is exactly "English"; arabicLogo
        /// is used for every other language.
        /// </summary>
        public Sprite englishLogo;
        public Sprite arabicLogo;

        /// <summary>
        /// Receives the same sprite as gameLogo in SetGameLogo.
        /// </summary>
        public SpriteRenderer garageGraffiti;

        /// <summary>
        /// Shown one at a time in array order by ShowRemoveAdsPopup. The purchase handler addresses
        /// entries 0 and 1 directly, so it expects at least two popups.
        /// </summary>
        public UIMotionTween[] removeAdsPopups;
        /// <summary>
        /// Unlock prompts for the selected car: social follow, survey and rewarded video.
        /// SetViewForUnlocking toggles them.
        /// </summary>
        [SerializeField] private GameObject followUsObj, serveyObj, watchVideoAd;


        [FoldoutGroup("Chat")]
        public Text chattext, chatCounterText;
        [SerializeField] private GameObject chatCounterObject, chatObj;
        int chatCounter;
        // Declaring ChatCounter as a property
        public int ChatCounter
        {
            private get { return chatCounter; }
            // Setting the count updates the badge text and shows the badge only when the value is
            // above zero. The getter is private, so other classes can only write the count.
            set
            {
                chatCounter = value;
                chatCounterText.text = chatCounter.ToString();
                chatCounterObject.SetActive(chatCounter > 0);
            }
        }

        [FoldoutGroup("Friend")]
        public Text friendCounterText;
        [SerializeField] private GameObject friendCounterObject;
        int friendCounter;
        public int FriendCounter
        {
            private get { return friendCounter; }
            // Same pattern as ChatCounter. UpdateBadgeData feeds it with pending private messages
            // plus friend requests.
            set
            {
                friendCounter = value;
                friendCounterText.text = friendCounter.ToString();
                friendCounterObject.SetActive(friendCounter > 0);
            }
        }

        [FoldoutGroup("Shop")]
        public Text shopCounterText;
        [SerializeField] private GameObject shopCounterObject;
        int shopCounter;
        public int ShopCounter
        {
            private get { return shopCounter; }
            // Same pattern again. CheckAndSetPromoData feeds it with the number of usable promos.
            set
            {
                shopCounter = value;
                shopCounterText.text = shopCounter.ToString();
                shopCounterObject.SetActive(shopCounter > 0);
            }
        }

        private float remainingCarUnlockTimeInSec;
        /// <summary>
        /// Destroyed and released by ClearMemory.
        /// </summary>
        private Texture2D shareTexture;


        /// <summary>
        /// True when the selected car cannot currently be used under the watch-ad unlock. It is
        /// forced to false while remove-ads is active. Both SetViewForUnlocking and
        /// SetPlayButtonBehaviour read it, so it must be set before either runs.
        /// </summary>
        private bool needToShowAdToPlay;
        /// <summary>
        /// Index of the remove-ads popup being shown. It wraps to 0 and is never reset on disable,
        /// so the cycle resumes where it stopped.
        /// </summary>
        private int currentRemoveAdIndex;

        /// <summary>
        /// The chat badge is zeroed only here and when global chat is opened. Unread chat counts
        /// therefore survive the view being disabled and re-enabled, unlike the shop badge.
        /// </summary>
        private void Awake()
        {
            ChatCounter = 0;
        }

        void OnEnable()
        {
            // Zeroed first, then recounted later by CheckAndSetPromoData. That runs directly only
            // when no account-link request is pending; otherwise it runs after the link dialog is
            // confirmed or cancelled.
            ShopCounter = 0;
            UpdateBadgeData();
            CheckForUnlockedCar();
            AdditiveUIManager.onLanguageChange += AdditiveUIManager_onLanguageChange;
            PollfishManager.onSurveyCompleted += PollfishManagerOnOnSurveyCompleted;
            PollfishManager.onSurveyRejected += PollfishManagerOnOnSurveyRejected;
            PollfishManager.onSurveyNotAvailable += PollfishManagerOnOnSurveyNotAvailable;
            PollfishManager.onUserNotEligibleToStartSurvey += PollfishManagerOnOnUserNotEligibleToStartSurvey;
            // The top bar is shown on every enable and hidden by HideView and OnDestroy.
            AdditiveUIManager.instance.topBarView.ShowPanel();

            //IAP purchase success event
            UnityIAPManager.onPurchaseSuccess += UnityIapManagerOnPurchaseSuccess;

            //Chat message falg event
            TextChatManager.onGlobalChatReceived += TextChatManagerOnOnGlobalChatReceived;

            PlayerManager.onFriendListUpdated += PlayerManagerOnOnFriendListUpdated;
            UIManager.onCarChanged += UIManager_onCarChanged;

            // The social panel starts closed each time the view is enabled.
            socialPanel.gameObject.SetActive(false);

            SetGameLogo();

            AdManager.Instance.CloseGoogleBannerAd();

            // May open a confirmation dialog for a pending link request.
            CheckForAccountLinkRequest();
            if (!AdManager.Instance.isRemoveAdActive)
            {
                // Started by name because StopCoroutine with the same string is used to stop it. A
                // coroutine started by name can only be stopped by name.
                StartCoroutine("ShowRemoveAdsPopup");
            }
            
            
        }

      

        /// <summary>
        /// Removes exactly the subscriptions added in OnEnable. The social-follow and video-ad
        /// handlers are added on demand elsewhere and remove themselves when their events fire.
        /// </summary>
        void OnDisable()
        {
            AdditiveUIManager.onLanguageChange -= AdditiveUIManager_onLanguageChange;
            PollfishManager.onSurveyCompleted -= PollfishManagerOnOnSurveyCompleted;
            PollfishManager.onSurveyRejected -= PollfishManagerOnOnSurveyRejected;
            PollfishManager.onSurveyNotAvailable -= PollfishManagerOnOnSurveyNotAvailable;
            PollfishManager.onUserNotEligibleToStartSurvey -= PollfishManagerOnOnUserNotEligibleToStartSurvey;
            //IAP purchase success event
            UnityIAPManager.onPurchaseSuccess -= UnityIapManagerOnPurchaseSuccess;
            //Chat message falg event
            TextChatManager.onGlobalChatReceived -= TextChatManagerOnOnGlobalChatReceived;
            PlayerManager.onFriendListUpdated -= PlayerManagerOnOnFriendListUpdated;
            UIManager.onCarChanged -= UIManager_onCarChanged;
            // Stopping leaves currentRemoveAdIndex unchanged, so the next enable continues with
            // the same popup.
            StopCoroutine("ShowRemoveAdsPopup");
        }
        private void OnDestroy()
        {
            // Unity's implicit bool check skips components that have already been destroyed along
            // with the scene.
            if (gameLogo)
            {
                gameLogo.sprite = null;
            }

            if (garageGraffiti)
            {
                garageGraffiti.sprite = null;
            }

            AdditiveUIManager.instance.topBarView.HidePanel();
        }

        /// <summary>
        /// Set the game logo on the UI elements based on the current language
        /// </summary>
        public void SetGameLogo()
        {
            // Compares the full language name, not the code, so any other language gets the Arabic
            // logo.
            if (LocalizationManager.CurrentLanguage == "English")
            {
                gameLogo.sprite = englishLogo;
                garageGraffiti.sprite = englishLogo;
            }
            else
            {
                gameLogo.sprite = arabicLogo;
                garageGraffiti.sprite = arabicLogo;
            }
        }

        public void SetRateUsButton()
        {
            
        }

        /// <summary>
        /// check if any promo code is available then enable the new counter 
        /// </summary>
        void CheckAndSetPromoData()
        {
            // Counts every promo whose CanUsePromo returns true. For example, three promos with
            // two usable set the shop badge to 2.
            ContentManager.Instance.CehckAndShowPromoIfAvailable();
            int count = 0;
            foreach (PromoProductClass promo in ContentManager.Instance.allPromo)
            {
                if (promo.CanUsePromo())
                {
                    count++;
                }
            }
            ShopCounter = count;
        }

        //==============================================
        // *             Public                       //
        //==============================================
        #region Public
        public void ShowView()
        {

            for (int i = 0; i < allPanelTwins.Length; i++)
            {
                allPanelTwins[i].AnimatePanelIn();
            }
            // Moves the showcase camera back to the main-view position and switches to the menu
            // audio snapshot.
            UIManager.Instance.carShowcaseCamera.SetCameraToMainView();
            GarageAudioController.Instance.SetMenuSnapshot();
        }

        public void HideView()
        {

            for (int i = 0; i < allPanelTwins.Length; i++)
            {
                allPanelTwins[i].AnimatePanelOut();
            }
            AdditiveUIManager.instance.topBarView.HidePanel();
        }

        public void ClearMemory()
        {

            // The texture is destroyed and the field cleared first, so UnloadUnusedAssets finds no
            // reference to it. That call then frees any other unreferenced assets too.
            Destroy(shareTexture);
            shareTexture = null;
            Resources.UnloadUnusedAssets();
        }


        #endregion
        //==============================================
        // *         Button Functions                 //
        //==============================================

        #region Buttons
        public void OnSettingButton()
        {
            AdditiveUIManager.instance.gameSettingView.ShowView();
        }

        public void onSocialButton()
        {
            // Toggles the panel, then branches on its new state. Opening it stops the popup loop
            // and deactivates all popups outright; closing it restarts the loop unless remove-ads
            // is active.
            socialPanel.gameObject.SetActive(!socialPanel.gameObject.activeSelf);
            if (socialPanel.gameObject.activeSelf)
            {
                StopCoroutine("ShowRemoveAdsPopup");
                for (int i = 0; i < removeAdsPopups.Length; i++)
                {
                    removeAdsPopups[i].gameObject.SetActive(false);
                }
            }
            else
            {
                if (!AdManager.Instance.isRemoveAdActive)
                {
                    StartCoroutine("ShowRemoveAdsPopup");
                }
            }
        }

        public void OnGarageButton()
        {
            UIManager.Instance.carSelectionView.ShowView();
            HideView();
        }
        #endregion

        /// <summary>
        /// Update pending logic to check new notification
        /// </summary>
        void UpdateBadgeData()
        {
            //Badge count update code using messages notification and invite notifications.
            int count = 0;
            // Sums list sizes. For example, 2 private-message entries and 1 friend request give a
            // badge of 3.
            count += TextChatManager.Instance.privateMessageCounter.Count;
            count += PlayerManager.instance.friendRequestList.Count;
            FriendCounter = count;
        }


        /// <summary>
        /// check if the selected car is locked car and 
        /// </summary>
        void CheckForUnlockedCar()
        {
            //check whether the car is unlocked by gold or default
            LoadUnlockedCarState(!DataManager.Instance.CarConfig.IsCarLocked);

            needToShowAdToPlay = !DataManager.Instance.CanUseUnlockedByWatchAdCar(DataManager.Instance.CarConfig.SelectedCarId);

            if (AdManager.Instance.isRemoveAdActive)
            {
                needToShowAdToPlay = false;
            }


            //Setup the social feature for unlocking
            SetViewForUnlocking();

            //Setter for enableing and disabling play button
            SetPlayButtonBehaviour();
        }
        

        /// <summary>
        /// Both video and survey prompts are hidden first, then at most one branch re-enables a
        /// prompt. The survey branch applies only when Pollfish is enabled in game settings and
        /// shows its prompt only while the car cannot yet be used through a survey. Otherwise
        /// social sharing takes priority over video ads. If no branch matches, followUsObj keeps
        /// its previous state.
        /// </summary>
        void SetViewForUnlocking()
        {
            watchVideoAd.SetActive(false);
            serveyObj.SetActive(false);

            // This condition mirrors the one in SetPlayButtonBehaviour; the two must stay in the
            // same order so the visible prompt matches the button state.
            if (DataManager.Instance.carListContainer.IsCarUnlockedByservey(DataManager.Instance.CarConfig.SelectedCarId) && DataManager.Instance.gameSettings.isPollfishEnabled)
            {
                if (!DataManager.Instance.CanUseUnlockedBySurveyCar(DataManager.Instance.CarConfig.SelectedCarId))
                {
                    followUsObj.SetActive(false);
                    serveyObj.SetActive(true);
                }
            }
            else if (DataManager.Instance.carListContainer.IsCarHasSocialSharing(DataManager.Instance.CarConfig.SelectedCarId))
            {
                if (!PlayerManager.instance.IsCarFollowedOnSocial(DataManager.Instance.CarConfig.SelectedCarId))
                {
                    followUsObj.SetActive(true);
                    watchVideoAd.SetActive(false);
                }
                else
                {
                    followUsObj.SetActive(false);
                    watchVideoAd.SetActive(false);
                }
            }
            else if (DataManager.Instance.carListContainer.IsCarHasWatchVideoAd(DataManager.Instance.CarConfig.SelectedCarId) && needToShowAdToPlay)
            {
                watchVideoAd.SetActive(true);
                followUsObj.SetActive(false);
            }
        }


        /// <summary>
        /// Takes true for a car that is unlocked by gold or by default.
        /// </summary>
        void LoadUnlockedCarState(bool isUnlocked)
        {
            if (isUnlocked)
            {
                lockPanel.AnimatePanelOut();
            }
            else
            {
                lockPanel.AnimatePanelIn();
                // The "0" format prints the price with no decimals. It is read from the garage
                // prefab, as at the scene's start the selected car is not spawned yet.
                unlockGoldPriceText.text = DataManager.Instance.carListContainer.GetCarByCarIndexInContainer(DataManager.Instance.CarConfig.SelectedCarId, CarType.Garage)
                    .GetComponent<TorveVel.Templates.CarConfigurations.CarPropertyAssigner>().unlockGoldPrice.ToString("0");
            }
        }

        /// <summary>
        /// set the behaviour of the play button whether it need to be enable or disable
        /// </summary>
        void SetPlayButtonBehaviour()
        {
            // Uses the same chain as SetViewForUnlocking, with the gold lock checked first so a
            // locked car is disabled whatever its other unlock options. For example, an unlocked
            // car with social sharing that has not been followed yet is disabled, and becomes
            // enabled once followed.
            if (DataManager.Instance.CarConfig.IsCarLocked)
            {
                DisablePlayButton();
            }
            else if (DataManager.Instance.carListContainer.IsCarUnlockedByservey(DataManager.Instance.CarConfig.SelectedCarId) &&  DataManager.Instance.gameSettings.isPollfishEnabled)
            {
                if (!DataManager.Instance.CanUseUnlockedBySurveyCar(DataManager.Instance.CarConfig.SelectedCarId))
                {
                    DisablePlayButton();
                }
                else
                {
                    EnablePlayButton();
                }
            }
            else if (DataManager.Instance.carListContainer.IsCarHasSocialSharing(DataManager.Instance.CarConfig.SelectedCarId))
            {
                if (!PlayerManager.instance.IsCarFollowedOnSocial(DataManager.Instance.CarConfig.SelectedCarId))
                {
                    DisablePlayButton();
                }
                else
                {
                    EnablePlayButton();
                }
            }
            else if (DataManager.Instance.carListContainer.IsCarHasWatchVideoAd(DataManager.Instance.CarConfig.SelectedCarId) && needToShowAdToPlay)
            {
                // Blocked until a rewarded video finishes or turns out to be unavailable; the
                // video-ad handlers re-enable the button.
                DisablePlayButton();
            }
            else
            {
                // Cars with no special unlock rule, or whose condition is already met, can be
                // played.
                EnablePlayButton();
            }
        }

        void EnablePlayButton()
        {
            playButton.interactable = true;
            for (int i = 0; i < playButtonGraphics.Length; i++)
            {
                playButtonGraphics[i].color = Color.white;
            }
        }
        void DisablePlayButton()
        {

            playButton.interactable = false;
            for (int i = 0; i < playButtonGraphics.Length; i++)
            {
                playButtonGraphics[i].color = playButtonDisableColor;
            }
        }



        #region Account Link

        /// <summary>
        /// The "AccountLinkRequest" record holds JSON that deserializes into AccountLinkStruct. Its
        /// playerName goes into the confirmation text, and the confirm and cancel callbacks each
        /// finish by counting promos. A null record dictionary is treated as no request.
        /// </summary>
        void CheckForAccountLinkRequest()
        {
            if (PlayfabManager.Instance.userDataRecords != null && PlayfabManager.Instance.userDataRecords.ContainsKey("AccountLinkRequest"))
            {
                AccountLinkStruct ls = JsonConvert.DeserializeObject<AccountLinkStruct>(PlayfabManager.Instance.userDataRecords["AccountLinkRequest"].Value);
                AdditiveUIManager.instance.confirmationView.ShowView(GetLinkAccountRequestString(ls.playerName), OnConfirmAccountLink, OnCancelAccountLink);
            }
            else
            {
                CheckAndSetPromoData();
            }
        }

        /// <summary>
        /// Both language branches build the same text: two translated terms around the requesting
        /// player's name with ApplyRTLfix applied.
        /// </summary>
        string GetLinkAccountRequestString(string playerName)
        {
            if (LocalizationManager.CurrentLanguageCode.Equals("ar"))
            {
                return LocalizationManager.GetTermTranslation("ACCOUNT LINK REQUEST AVAILABLE FROM") + " " + LocalizationManager.ApplyRTLfix(playerName) + " " + LocalizationManager.GetTermTranslation("DO YOU WANTS TO LINK ACCOUNT TO YOU ACCOUNT");
            }
            else
            {
                return LocalizationManager.GetTermTranslation("ACCOUNT LINK REQUEST AVAILABLE FROM") + " " + LocalizationManager.ApplyRTLfix(playerName) + " " + LocalizationManager.GetTermTranslation("DO YOU WANTS TO LINK ACCOUNT TO YOU ACCOUNT");
            }
        }

        /// <summary>
        /// Builds the replace-link prompt the same way, around the currently linked player's name.
        /// </summary>
        string GetLinkedAccountText(string playerName)
        {
            if (LocalizationManager.CurrentLanguageCode.Equals("ar"))
            {
                return LocalizationManager.GetTermTranslation("YOU ALREADY HAVE LINKED ACCOUNT FROM") + " " + LocalizationManager.ApplyRTLfix(playerName) + " " + LocalizationManager.GetTermTranslation("DO YOU WANTS UNLINK THIS ACCOUNT AND LINK NEW ACCOUNT");
            }
            else
            {
                return LocalizationManager.GetTermTranslation("YOU ALREADY HAVE LINKED ACCOUNT FROM") + " " + LocalizationManager.ApplyRTLfix(playerName) + " " + LocalizationManager.GetTermTranslation("DO YOU WANTS UNLINK THIS ACCOUNT AND LINK NEW ACCOUNT");
            }
        }
        /// <summary>
        /// If an account is already linked, it waits 1.5 seconds and then asks whether to replace
        /// it through the same confirmation view. Otherwise it links straight away.
        /// </summary>
        void OnConfirmAccountLink()
        {
            if (PlayfabManager.Instance.userDataRecords.ContainsKey("LinkedAccount"))
            {
                StartCoroutine(WaitAndCheckLinkedAccount());
            }
            else
            {
                PlayfabManager.Instance.LinkAccount(LinkAccountResponce);
            }
        }

        IEnumerator WaitAndCheckLinkedAccount()
        {
            yield return new WaitForSeconds(1.5f);
            AdditiveUIManager.instance.confirmationView.ShowView(GetLinkedAccountText(PlayfabManager.Instance.userDataRecords["LinkedAccount"].Value), OnConfirmDeleteLinkedAccountAndLinkNewAccount, OnCancelAccountLink);
        }

        void OnConfirmDeleteLinkedAccountAndLinkNewAccount()
        {
            PlayfabManager.Instance.LinkAccount(LinkAccountResponce);
        }
        /// <summary>
        /// The message argument is used as a translation term for the toast. On success it stores
        /// "LinkedAccount" as the new player's name and asks the server to delete
        /// "AccountLinkRequest". On failure it removes only the cached local record, so
        /// CheckForAccountLinkRequest will not find it again this session. Both paths then count
        /// promos.
        /// </summary>
        void LinkAccountResponce(bool isSuccess, string playerName, string message)
        {
            AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation(message), false, 1.5f);
            if (isSuccess)
            {
                {
                    Dictionary<string, string> AddInfo = new Dictionary<string, string>();
                    AddInfo.Add("LinkedAccount", playerName);

                    // The update result is ignored; the UI does not wait for it.
                    PlayfabManager.Instance.UpdateUserData(PlayfabManager.Instance.PlayfabID, AddInfo, new List<string>() { "AccountLinkRequest" }, (success, s) => { });
                }
            }
            else
            {
                if (PlayfabManager.Instance.userDataRecords.ContainsKey("AccountLinkRequest"))
                    PlayfabManager.Instance.userDataRecords.Remove("AccountLinkRequest");
            }

            CheckAndSetPromoData();
        }
        /// <summary>
        /// Sends no new data and lists "AccountLinkRequest" for removal on the server, ignoring the
        /// result. It then counts promos.
        /// </summary>
        void OnCancelAccountLink()
        {
            //Delete Account link data on server
            PlayfabManager.Instance.UpdateUserData(PlayfabManager.Instance.PlayfabID, new Dictionary<string, string>(), new List<string>() { "AccountLinkRequest" }, (isSuccess, s) => { });

            CheckAndSetPromoData();
        }

        #endregion

        #region Screenshot Share
        IEnumerator CaptureScreenShotAndShare()
        {
            // Waiting for the end of the frame lets rendering finish before the screenshot is
            // taken.
            yield return new WaitForEndOfFrame();
            SMManager.Instance.TakeScreenShotAndShare(SocialMedia.FACEBOOK);
        }
        #endregion

        #region RemoveAds

        /// <summary>
        /// Shows the current popup and hides it after Random.Range(5, 8) seconds. With integer
        /// bounds the upper limit is exclusive, so that is 5, 6 or 7 seconds. It then waits half a
        /// second for the fade and advances the index, wrapping to 0. For example, with two popups
        /// it shows 0, 1, 0 and so on. It restarts itself by name so
        /// StopCoroutine("ShowRemoveAdsPopup") can still stop the chain.
        /// </summary>
        IEnumerator ShowRemoveAdsPopup()
        {
            removeAdsPopups[currentRemoveAdIndex].AnimatePanelIn();
            yield return new WaitForSeconds(UnityEngine.Random.Range(5, 8));
            removeAdsPopups[currentRemoveAdIndex].AnimatePanelOut();
            yield return new WaitForSeconds(.5f);
            currentRemoveAdIndex++;
            if (currentRemoveAdIndex >= removeAdsPopups.Length)
            {
                currentRemoveAdIndex = 0;
            }
            if (!AdManager.Instance.isRemoveAdActive)
            {
                StartCoroutine("ShowRemoveAdsPopup");
            }
        }
        #endregion
        //==============================================
        // *              Buttons                     //
        //==============================================

        #region Buttons

        public void OnFriendButton()
        {
            UIManager.Instance.friendView.ShowView();
            HideView();
        }

        public void OnGlobalChatButton()
        {
            // Opening global chat counts as reading it, so the chat badge is cleared.
            ChatCounter = 0;
            UIManager.Instance.globalChatView.ShowView();
        }

        public void OnLeaderboardButton()
        {
            UIManager.Instance.leaderboardView.ShowView();
            HideView();
        }


        /// <summary>
        /// The price comes from UIManager's selected car instance. The dialog has no cancel
        /// callback; confirming runs OnUnlockOk.
        /// </summary>
        public void OnUnlockCurrentLoadingCar()
        {
            Debug.Log("Car unlock price :" + UIManager.Instance.SelectedCar.unlockGoldPrice);
            AdditiveUIManager.instance.confirmationView.ShowView(GetPayMoneyString(UIManager.Instance.SelectedCar.unlockGoldPrice), OnUnlockOk, null, ConfirmationDialogType.OkCancel);
        }

        /// <summary>
        /// English gets a fixed sentence with the amount. Every other language gets fixed Arabic
        /// strings passed through ArabicFixer, with the gold word first, then the amount, then the
        /// message.
        /// </summary>
        string GetPayMoneyString(int money)
        {
            if (LocalizationManager.CurrentLanguage == "English")
            {
                return "to unlock car you have to pay  " + money + " gold";
            }
            else
            {
                string message = ArabicSupport.ArabicFixer.Fix(" الموتر ممتاز ورهيب ، لكن يبي له دراهم ادفع وخذ المفتاح");
                string goldTxt = ArabicSupport.ArabicFixer.Fix("ذهب");
                return goldTxt + money +message;
            }
        }


        /// <summary>
        /// The local coin balance is checked first, then the deduction goes through DataManager's
        /// callback. Only on a confirmed deduction does it clear the lock, re-run
        /// CheckForUnlockedCar, push the selected car and the unlocked car name to the server, and
        /// show a success toast.
        /// </summary>
        void OnUnlockOk()
        {
            int amount = UIManager.Instance.SelectedCar.unlockGoldPrice;

            if (DataManager.Instance.GameCurrency.GetCurrency(CurrencyType.Coin) >= amount)
            {
                DataManager.Instance.SubtractUserVirtualCurrency(CurrencyType.Coin, amount, (isSuccess, updatedAmount) =>
                {
                    if (isSuccess)
                    {
                        DataManager.Instance.CarConfig.IsCarLocked = false;
                        CheckForUnlockedCar();
                        DataManager.Instance.UpdateSelectedCarDataOnServer();
                        AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("CAR_UNLOCKED_SUCCESSFULLY"), false, 1.5f);
                        ContentManager.Instance.UpdateUnlockedCarDataToUserTitleDataOnServer(new string[] { DataManager.Instance.CarConfig.SelectedCarName });
                    }
                    else
                    {
                        AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("CAR_UNLOCKED_FAILED"), false, 1.5f);
                    }
                });
            }
            else
            {
                // Not enough coins: the toast is not auto-hidden, and its click action opens the
                // coin shop once the message view hides.
                AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("NOT_ENOUGH_MONEY"), false, 5, OnIapClick);
            }
        }
        public void LoadNextCar()
        {
            UIManager.Instance.LoadNextCar();
        }
        public void LoadPreviousCar()
        {
            UIManager.Instance.LoadPrevCar();
        }

        public void OnPlayClick()
        {
            // An interstitial ad is requested before the game mode view opens.
            AdManager.Instance.ShowInterstitialAd(AdPlacementView.PLAY_BUTTON);
            UIManager.Instance.gameModeView.ShowView();
        }

        public void OnSelectCar()
        {
        }
        public void OnIapClick()
        {
            AdditiveUIManager.instance.iapView.ShowCoinView();
        }
        public void OnShare()
        {
            StartCoroutine(CaptureScreenShotAndShare());
        }

        public void OnFollow()
        {
            AdditiveUIManager.instance.followView.ShowView();
        }
        public void OnRateUs()
        {

        }


        /// <summary>
        /// The handler is subscribed just before the follow call and removes itself when the follow
        /// event fires, so it covers one follow attempt.
        /// </summary>
        public void OnSocialFollow()
        {
            SMManager.onSocialFollowDone += SMManager_onSocialFollowDone;
            SMManager.Instance.Follow(SocialMedia.INSTAGRAM);
        }

        /// <summary>
        /// Both handlers are subscribed together, and whichever event fires first removes both.
        /// </summary>
        public void OnWatchVideoAd()
        {
            AdManager.onVideoAdFinish += AdManager_onVideoAdFinish;
            AdManager.onNoVideoAdAvailable += AdManager_onNoVideoAdAvailable;
            AdManager.Instance.ShowVideoAd(VideoAdPurpose.WATCH_AND_DRIVE);
        }

        /// <summary>
        /// With no survey available, the player is let through: the play button is enabled and the
        /// survey prompt hidden.
        /// </summary>
        public void OnFillServeyForm()
        {
            if (PollfishManager.Instance.IsSurveyAvailable())
            {
                PollfishManager.Instance.ShowSurvey();
            }
            else
            {
                EnablePlayButton();
                serveyObj.SetActive(false);
                AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("SORRY_NO_SURVEY_AVALABLE"), false, 1.5f);
            }
        }

        #endregion

        #region Events

        //Members following on social
        void SMManager_onSocialFollowDone(SocialMedia media, string message)
        {
            // Only an Instagram follow records the selected car as socially unlocked. The handler
            // unsubscribes for any media.
            if (media == SocialMedia.INSTAGRAM)
            {
                PlayerManager.instance.AddSocialUnlockedCarId(DataManager.Instance.CarConfig.SelectedCarId);
                EnablePlayButton();
                followUsObj.SetActive(false);
            }

            SMManager.onSocialFollowDone -= SMManager_onSocialFollowDone;
        }

        void AdManager_onVideoAdFinish(VideoAdPurpose adPurpose)
        {
            // Unity's null check also catches a destroyed object, so the handler does nothing once
            // the view is gone.
            if (watchVideoAd == null)
                return;
            if (adPurpose == VideoAdPurpose.WATCH_AND_DRIVE)
            {
                EnablePlayButton();
                watchVideoAd.SetActive(false);
                // Resets the selected car's watch-ad play count, which CanUseUnlockedByWatchAdCar
                // reads on the next CheckForUnlockedCar.
                DataManager.Instance.ResetPlayCountForWatchAdOfCar(DataManager.Instance.CarConfig.SelectedCarId);
            }
            AdManager.onVideoAdFinish -= AdManager_onVideoAdFinish;
            AdManager.onNoVideoAdAvailable -= AdManager_onNoVideoAdAvailable;
        }

        void AdManager_onNoVideoAdAvailable()
        {
            if (watchVideoAd == null)
                return;
            EnablePlayButton();
            watchVideoAd.SetActive(false);
            AdManager.onVideoAdFinish -= AdManager_onVideoAdFinish;
            AdManager.onNoVideoAdAvailable -= AdManager_onNoVideoAdAvailable;
        }


        public void OnGSTButton()
        {
            SMManager.Instance.OpenGSTInStore();
        }

        public void OnCSDButton()
        {
            SMManager.Instance.OpenCSDInStore();
        }

        #endregion

        #region Callbacks

        void UIManager_onCarChanged()
        {
            CheckForUnlockedCar();
        }

        void PlayerManagerOnOnFriendListUpdated()
        {
            UpdateBadgeData();
        }

        /// <summary>
        /// Skipped when the first message text is empty, when the first message was sent by this
        /// player, or while the global chat view is open. The badge grows by the number of senders;
        /// for example, 3 senders add 3. Only the last message's text is shown.
        /// </summary>
        void TextChatManagerOnOnGlobalChatReceived(string channelname, string[] senders, List<PublicChatData> messages)
        {
            //text is null that means some command are send to groupcontroller
            if (string.IsNullOrEmpty(messages[0].message))
                return;

            //global chat remote lister should not be your and should not be opened
            if (messages[0].pId.Equals(PlayfabManager.Instance.PlayfabID) || UIManager.Instance.globalChatView.gameObject.activeSelf)
                return;
            ChatCounter += senders.Length;
            chattext.text = LocalizationManager.ApplyRTLfix(messages[messages.Count - 1].message);
            if (!chatObj.activeSelf)
            {
                chatObj.SetActive(true);
                Invoke("WaitAndSisableChatBox", 1.5f);
            }
        }

        void WaitAndSisableChatBox()
        {
            chatObj.SetActive(false);
        }

        void UnityIapManagerOnPurchaseSuccess(Product tobepurchasedproduct)
        {
            // Any product id containing "removead" counts as a remove-ads purchase. It stops the
            // loop, hides the first two popups, and re-runs CheckForUnlockedCar so
            // needToShowAdToPlay becomes false.
            if (tobepurchasedproduct.definition.id.Contains("removead"))
            {
                StopCoroutine("ShowRemoveAdsPopup");
                AdManager.Instance.isRemoveAdActive = true;
                removeAdsPopups[0].AnimatePanelOut();
                removeAdsPopups[1].AnimatePanelOut();
                CheckForUnlockedCar();
            }
        }

        private void AdditiveUIManager_onLanguageChange()
        {
            SetGameLogo();
        }

        void PollfishManagerOnOnUserNotEligibleToStartSurvey()
        {
            Debug.Log("User Not Eligible");
        }

        /// <summary>
        /// Same outcome as pressing the survey button with no survey available: play is allowed and
        /// the prompt hidden.
        /// </summary>
        void PollfishManagerOnOnSurveyNotAvailable()
        {
            Debug.Log("Survey Not Avalable");
            EnablePlayButton();
            serveyObj.SetActive(false);
        }

        void PollfishManagerOnOnSurveyRejected()
        {
            Debug.Log("Survey Rejected");
        }

        void PollfishManagerOnOnSurveyCompleted()
        {
            Debug.Log("Survey Completed");
            // Resets the selected car's survey play count, which CanUseUnlockedBySurveyCar reads
            // on the next evaluation.
            DataManager.Instance.ResetPlayCountForSurveyOfCar(DataManager.Instance.CarConfig.SelectedCarId);
            EnablePlayButton();
            serveyObj.SetActive(false);
        }
        #endregion

        #region Iap

        public void OnRemoveAdsButton()
        {
            AdditiveUIManager.instance.iapView.ShowCoinView();
        }
        #endregion

    }
}
