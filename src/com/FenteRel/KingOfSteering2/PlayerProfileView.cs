/*
 * Shows a player's profile card, either the local player's or another player's fetched by id, and
 * runs the social actions offered from it. Both entry points set friendPlayfabId, playerName and
 * languageCode, then call ShowView, which clears old values and picks the button set, before
 * FillProfileData writes the stats and asynchronously fetches the avatar and coin total. The gift,
 * like, friend request and removal handlers share one pattern: show the loading popup, call a
 * manager with the target id, then hide the popup and show the translated result message. On
 * success, gift, like and friend request also send a push notification. Opening the car gallery
 * hides this view and any open social views, and ShowProfileViewOnCarGalleryBackButton restores
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public partial class PlayerProfileView : MonoBehaviour
    {
        /// <summary>
        /// Texture and label for the profile's FCarId; FillProfileData loads the texture from
        /// Resources under the "Car Render/" folder.
        /// </summary>
        public RawImage favoutiteCarTexture;
        public Text favoutiteCarText;

        public Text favoutiteLevelText;
        public Text favoutiteWeatherText;
        public Text gameplayDurationText;
        public Text totalCoinsText;
        public Text carUnlockedText;
        public Text giftDonated;

        public RawImage profileImage;
        public Texture2D defaultProfileTexture;

        public Text playerNameText;
        public Text playerIdText;
        public Image likeImage;
        public Text likeButtonText;
        public Button likeButton;

        public RewardView rewardView;
        public bool isMyProfile;

        /// <summary>
        /// Invoked by OnBackButton after the view hides itself; when null, back only hides the
        /// view.
        /// </summary>
        public Action BackButtonAction;

        public Text carGalleryText;
        public Text giftBadgeCountText;
        /// <summary>
        /// The badge shows the count of entries in the local FreeGiftRecord; changeProfileImageGo
        /// is active only on the local player's own profile.
        /// </summary>
        [SerializeField] private GameObject giftBadgeGo, changeProfileImageGo;
        /// <summary>
        /// MyProfileButtons and OthersProfileButtons are never active together; inside the latter,
        /// exactly one of RemoveFriendButton and SendFriendRequestButton is active, chosen by
        /// friendship.
        /// </summary>
        [SerializeField] private GameObject MyProfileButtons, OthersProfileButtons, RemoveFriendButton, SendFriendRequestButton;

        /// <summary>
        /// Id of the profile currently shown, including the local player's own id; ShowView
        /// compares it with the local id to set isMyProfile, and most action handlers target it.
        /// </summary>
        public string friendPlayfabId;
        public string playerName;
        /// <summary>
        /// Language passed with push notifications: the local record value (default "en") for the
        /// own profile, or the code returned with another player's profile data.
        /// </summary>
        public string languageCode;

        /// <summary>
        /// Loads the local player's profile from data already held, so no loading popup is shown;
        /// FillProfileData still asks the server for the avatar and coin total.
        /// </summary>
        public void ShowMyProfile(Action backButtonAction = null)
        {
            BackButtonAction = backButtonAction;
            friendPlayfabId = PlayfabManager.Instance.PlayfabID;
            playerName = ProfileManager.Instance.currentProfile.profileName;

            if (PlayfabManager.Instance.userDataRecords.ContainsKey("LanguageCode"))
                languageCode = PlayfabManager.Instance.userDataRecords["LanguageCode"].Value;
            else
                languageCode = "en";

            // ShowView must run after the field assignments above, since it derives isMyProfile
            // from friendPlayfabId.
            ShowView();
            FillProfileData(PlayfabManager.Instance.PlayfabID, ProfileManager.Instance.currentProfile.profileName,
                PlayerManager.instance.profileData);
        }

        /// <summary>
        /// The view appears empty at once and is filled only when the profile data request returns;
        /// on failure it stays empty behind an error message.
        /// </summary>
        public void ShowProfilebyId(string playerId, string playerName, Action backButtonAction = null)
        {
            BackButtonAction = backButtonAction;
            friendPlayfabId = playerId;
            this.playerName = playerName;

            ShowView();


            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("LOADING PROFILE DATA"));

            PlayerManager.instance.GetPlayerProfileData(playerId, (isSuccess, data, allLikes, langCode) =>
            {
                AdditiveUIManager.instance.loadingPopup.HideView();
                if (isSuccess)
                {
                    languageCode = langCode;
                    FillProfileData(playerId, playerName, data);
                    // The like button stays active only when the local id is absent from the
                    // player's like list; if allLikes already contains the local id,
                    // SetLikeStat(false) disables the button and tints it yellow.
                    SetLikeStat(!allLikes.Contains(PlayfabManager.Instance.PlayfabID));
                }
                else
                {
                    AdditiveUIManager.instance.messageView.ShowView(
                        LocalizationManager.GetTermTranslation("PROFILE DATA NOT AVAILABLE"));
                }
            });
        }

        /// <summary>
        /// Same flow as OnSendGiftButton but for an explicit player id, so list rows can gift a
        /// player other than the one shown; the notification uses the languageCode of the profile
        /// currently loaded here.
        /// </summary>
        public void SendGiftToUser(string playerId)
        {
            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("SENDING"));

            PlayerManager.instance.SendGiftToFriend(playerId, (isSuccess, msg) =>
            {
                Debug.Log(msg);

                if (isSuccess)
                {
                    // The notification goes out only after the gift request succeeded; the result
                    // message is shown either way.
                    OneSignalManager.Instance.SendPushNotificationToUser(playerId,
                        ProfileManager.Instance.currentProfile.profileName, languageCode,
                        MessageType.SendFreeGift,
                        "SENT YOU FREE GIFT");
                }

                AdditiveUIManager.instance.loadingPopup.HideView();
                AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation(msg));
            });
        }

        /// <summary>
        /// true leaves the like button white and clickable; false marks the profile as already
        /// liked, with a yellow tint on icon and text and the button disabled.
        /// </summary>
        private void SetLikeStat(bool stat)
        {
            if (stat)
            {
                likeImage.color = Color.white;
                likeButtonText.color = Color.white;
                likeButton.interactable = true;
            }
            else
            {
                Color yellow = new Color32(255, 221, 0, 255);
                likeImage.color = yellow;
                likeButtonText.color = yellow;
                likeButton.interactable = false;
            }
        }


        private void SetMyProfileButtons()
        {
            MyProfileButtons.SetActive(true);
            OthersProfileButtons.SetActive(false);
        }

        /// <summary>
        /// Also re-run after removing a friend, so the button pair reflects the friendship state at
        /// that moment.
        /// </summary>
        private void SetFriendProfileButtons(string playerId)
        {
            MyProfileButtons.SetActive(false);
            OthersProfileButtons.SetActive(true);
            if (PlayerManager.instance.IsPlayerMyFriend(playerId))
            {
                RemoveFriendButton.SetActive(true);
                SendFriendRequestButton.SetActive(false);
            }
            else
            {
                RemoveFriendButton.SetActive(false);
                SendFriendRequestButton.SetActive(true);
            }
        }

        private void ShowView()
        {
            // Clears the previous profile first so its values are not visible while new data
            // loads.
            ResetProfileData();

            isMyProfile = friendPlayfabId.Equals(PlayfabManager.Instance.PlayfabID);

            // Hidden by default; for the own profile UpdateBadgeData may show it again.
            giftBadgeGo.SetActive(false);

            if (isMyProfile)
            {
                SetMyProfileButtons();
                changeProfileImageGo.SetActive(true);
                carGalleryText.text =
                    LocalizationManager.GetTermTranslation("MY CARS") + "\n" +
                    LocalizationManager.GetTermTranslation("GALLERY");
                UpdateBadgeData();
            }
            else
            {
                SetFriendProfileButtons(friendPlayfabId);
                changeProfileImageGo.SetActive(false);
                carGalleryText.text =
                    LocalizationManager.GetTermTranslation("USERS CARS") + "\n" +
                    LocalizationManager.GetTermTranslation("GALLERY");
            }

            // The reward list is always closed when a profile opens.
            gameObject.SetActive(true);
            rewardView.gameObject.SetActive(false);
        }

        /// <summary>
        /// Parses the JSON list stored under FreeGiftRecord and shows its count on the badge; a
        /// missing or empty record leaves the list empty and the badge hidden. RewardView also
        /// calls this on close to refresh the count after gifts were collected.
        /// </summary>
        public void UpdateBadgeData()
        {
            giftBadgeGo.SetActive(false);
            List<GoldGift> freeGiftList = new List<GoldGift>();
            if (PlayfabManager.Instance.userDataRecords.ContainsKey("FreeGiftRecord")
                && !string.IsNullOrEmpty(PlayfabManager.Instance.userDataRecords["FreeGiftRecord"].Value))
            {
                freeGiftList =
                    Newtonsoft.Json.JsonConvert.DeserializeObject<List<GoldGift>>(PlayfabManager.Instance
                        .userDataRecords["FreeGiftRecord"].Value);
            }

            if (freeGiftList.Count > 0)
            {
                giftBadgeGo.SetActive(true);
                giftBadgeCountText.text = freeGiftList.Count.ToString();
            }
        }

        /// <summary>
        /// Writes the stats from profileData, then asks the server for the player's avatar URL and
        /// coin total; on success the server total replaces the locally held coin count.
        /// </summary>
        private void FillProfileData(string playerId, string playerName, ProfileData profileData)
        {
            playerIdText.text = playerId;
            playerNameText.text = LocalizationManager.ApplyRTLfix(playerName);
            favoutiteCarText.text = profileData.FCarId;
            favoutiteCarTexture.texture = Resources.Load("Car Render/" + profileData.FCarId) as Texture2D;
            // An FLevel whose int value is 0 uses the "fast lane" term; any other value is looked
            // up by its lowercased name and the translation is uppercased.
            favoutiteLevelText.text =
                LocalizationManager.GetTermTranslation((int) profileData.FLevel == 0
                    ? "fast lane"
                    : profileData.FLevel.ToString().ToLower()).ToUpper();
            favoutiteWeatherText.text =
                LocalizationManager.GetTermTranslation((profileData.FWeather.ToString().ToUpper()));
            gameplayDurationText.text = GetGamePlayDurationInFormate(profileData.PDuration);
            // Placeholder from the local currency store, overwritten when the server returns the
            // player's total.
            totalCoinsText.text =
                DataManager.Instance.GameCurrency.GetCurrency(CurrencyType.Coin).ToString();
            carUnlockedText.text = profileData.unlockedCar;
            giftDonated.text = profileData.goldGift.ToString();
            PlayfabManager.Instance.GetAvtarUrlAndCoinsOfPlayer(playerId, (isSuccess, url, totalCoins) =>
            {
                if (isSuccess)
                {
                    if (!string.IsNullOrEmpty(url))
                    {
                        // Unity cannot start a coroutine on an inactive GameObject, and the view
                        // may have been closed before the callback arrived.
                        if (gameObject.activeSelf)
                        {
                            StartCoroutine(LoadProfilePicture(url));
                        }
                    }

                    totalCoinsText.text = totalCoins.ToString();
                }
            });
        }

        private void ResetProfileData()
        {
            playerIdText.text = string.Empty;
            playerNameText.text = string.Empty;
            favoutiteCarText.text = string.Empty;
            // A fixed default car render stands in until FillProfileData loads the profile's own
            // car.
            favoutiteCarTexture.texture = Resources.Load("Car Render/Kia Optima") as Texture2D;
            favoutiteLevelText.text = string.Empty;
            favoutiteWeatherText.text = string.Empty;
            gameplayDurationText.text = string.Empty;
            totalCoinsText.text = string.Empty;
            carUnlockedText.text = string.Empty;
            giftDonated.text = string.Empty;

            // The avatar falls back to the default texture; LoadProfilePicture replaces it only
            // when a download succeeds.
            profileImage.texture = defaultProfileTexture;
        }


        /// <summary>
        /// Formats a duration in seconds with its two largest units, or seconds alone below one
        /// minute. For 3725 s the span is 1 h 2 m 5 s, giving "1 HOURS 2 MINUTES" with translated
        /// terms; 90061 s gives "1 DAYS 1 HOURS"; 45 s gives "45 SECONDS". Other languages put each
        /// term before its number and list the smaller unit first.
        /// </summary>
        string GetGamePlayDurationInFormate(ulong gamePlayTimeInSec)
        {
            TimeSpan time = TimeSpan.FromSeconds(gamePlayTimeInSec);

            // Used only by the final branch, where the value is below 60 and fits an int.
            int min = (int) (gamePlayTimeInSec > 0 ? gamePlayTimeInSec : 0);
            int sec = 0;
            string minText = LocalizationManager.GetTermTranslation("SECONDS");
            string secText = String.Empty;

            if (time.Days > 0)
            {
                min = time.Days;
                sec = time.Hours;
                minText = LocalizationManager.GetTermTranslation("DAYS");
                secText = LocalizationManager.GetTermTranslation("HOURS");
            }
            else if (time.Hours > 0)
            {
                min = time.Hours;
                sec = time.Minutes;
                minText = LocalizationManager.GetTermTranslation("HOURS");
                secText = LocalizationManager.GetTermTranslation("MINUTES");
            }
            else if (time.Minutes > 0)
            {
                min = time.Minutes;
                sec = time.Seconds;
                minText = LocalizationManager.GetTermTranslation("MINUTES");
                secText = LocalizationManager.GetTermTranslation("SECONDS");
            }
            else
            {
                // Reached only when days, hours and minutes are all zero.
                if (LocalizationManager.CurrentLanguageCode.Equals("en"))
                {
                    return ($"{min} {minText}");
                }
                else
                {
                    return ($"{minText} {min}");
                }
            }

            if (LocalizationManager.CurrentLanguageCode.Equals("en"))
            {
                return ($"{min} {minText} {sec} {secText}");
            }
            else
            {
                return ($"{secText} {sec} {minText} {min}");
            }
        }

        /// <summary>
        /// Detaches the avatar texture on leaving; ShowView sets the default texture again on the
        /// next open.
        /// </summary>
        void CleanAvtarSprite()
        {
            var a = profileImage.texture;
            profileImage.texture = null;
        }

        /// <summary>
        /// Applies the downloaded image only when the request reports no error and yields a
        /// texture, so on failure the default image stays.
        /// </summary>
        IEnumerator LoadProfilePicture(string imageUrl)
        {
            if (!string.IsNullOrEmpty(imageUrl))
            {
                WWW w = new WWW(imageUrl);
                yield return w;
                if (string.IsNullOrEmpty(w.error) && w.texture != null)
                {
                    profileImage.texture = w.texture;
                }
            }
        }


        public void OnCollectGiftButton()
        {
            rewardView.ShowCoinsView();
        }

        public void OnViewLikeButton()
        {
            rewardView.ShowLikesView();
        }

        /// <summary>
        /// Clears the avatar before hiding, then hands control to the caller's back action if one
        /// was given.
        /// </summary>
        public void OnBackButton()
        {
            CleanAvtarSprite();
            gameObject.SetActive(false);

            if (BackButtonAction != null)
            {
                BackButtonAction();
            }
        }

        /// <summary>
        /// Sends a free gift to the displayed player; the server's result message is used as a
        /// translation term for the popup.
        /// </summary>
        public void OnSendGiftButton()
        {
            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("SENDING"));

            PlayerManager.instance.SendGiftToFriend(friendPlayfabId, (isSuccess, msg) =>
            {
                Debug.Log(msg);

                if (isSuccess)
                {
                    OneSignalManager.Instance.SendPushNotificationToUser(friendPlayfabId,
                        ProfileManager.Instance.currentProfile.profileName, languageCode,
                        MessageType.SendFreeGift,
                        "SENT YOU FREE GIFT");
                }

                AdditiveUIManager.instance.loadingPopup.HideView();
                AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation(msg));
            });
        }

        public void OnSendFriendRequestButton()
        {
            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("SENDING"));
            PlayerManager.instance.SendFriendRequest(friendPlayfabId, (isSuccess, msg) =>
            {
                Debug.Log(msg);

                if (isSuccess)
                {
                    OneSignalManager.Instance.SendPushNotificationToUser(friendPlayfabId,
                        ProfileManager.Instance.currentProfile.profileName,
                        languageCode,
                        MessageType.SendFriendRequest,
                        "SENT YOU FRIEND REQUEST");
                }

                AdditiveUIManager.instance.loadingPopup.HideView();
                AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation(msg));
            });
        }

        /// <summary>
        /// The button pair is re-evaluated whether or not the removal succeeded.
        /// </summary>
        public void OnRemoveFriend()
        {
            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("REMOVING"));
            PlayerManager.instance.RemoveFriendFromFriendList(friendPlayfabId, (b, msg) =>
            {
                Debug.Log(msg);
                AdditiveUIManager.instance.loadingPopup.HideView();
                AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation(msg));
                SetFriendProfileButtons(friendPlayfabId);
            });
        }

        /// <summary>
        /// On success the like button is disabled immediately, matching the state ShowProfilebyId
        /// sets for a profile already liked.
        /// </summary>
        public void OnSendLikeButton()
        {
            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("SENDING"));
            PlayerManager.instance.SendLikeToFriend(friendPlayfabId, (isSuccess, msg) =>
            {
                if (isSuccess)
                {
                    SetLikeStat(false);

                    OneSignalManager.Instance.SendPushNotificationToUser(friendPlayfabId,
                        ProfileManager.Instance.currentProfile.profileName,
                        languageCode,
                        MessageType.SendLike,
                        "LIKES YOUR PROFILE");
                }

                AdditiveUIManager.instance.loadingPopup.HideView();
                AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation(msg));
            });
        }

        /// <summary>
        /// Three chained steps: pick an image, upload it to get a URL, then store that URL on the
        /// player record. The avatar changes locally only after the last step succeeds, and any
        /// failure shows the same message. The loading popup closes after the upload, before the
        /// URL update.
        /// </summary>
        public void OnChangeAvtarImageButton()
        {
            GalleryImagePicker.Instance.LoadImageFromGallery((isSuccess, loadedTexture) =>
            {
                if (isSuccess)
                {
                    AdditiveUIManager.instance.loadingPopup.ShowView(
                        LocalizationManager.GetTermTranslation("UPDATING AVATAR"));
                    DataApi.DataApiManager.instance.UploadAvtarTexture(loadedTexture, (uploadStat, avatarUrl) =>
                    {
                        AdditiveUIManager.instance.loadingPopup.HideView();
                        if (uploadStat)
                        {
                            PlayerManager.instance.UpdateAvatarImageUrl(avatarUrl, (updateUrlStat, message) =>
                            {
                                if (updateUrlStat)
                                {
                                    profileImage.texture = loadedTexture;
                                    AdditiveUIManager.instance.messageView.ShowView(
                                        LocalizationManager.GetTermTranslation("AVATAR CHANGED SUCCESSFULLY"));
                                }
                                else
                                {
                                    Debug.LogError("FAILED TO CHANGE AVATAR URL ON SERVER");
                                    AdditiveUIManager.instance.messageView.ShowView(
                                        LocalizationManager.GetTermTranslation("FAILED TO CHANGE AVATAR"));
                                }
                            });
                        }
                        else
                        {
                            Debug.LogError("FAILED TO UPLOAD AVATAR ON SERVER");
                            AdditiveUIManager.instance.messageView.ShowView(
                                LocalizationManager.GetTermTranslation("FAILED TO CHANGE AVATAR"));
                        }
                    });
                }
                else
                {
                    Debug.LogError("FAILED TO LOAD IMAGE FROM GALLERY");
                    AdditiveUIManager.instance.messageView.ShowView(
                        LocalizationManager.GetTermTranslation("FAILED TO CHANGE AVATAR"));
                }
            });
        }

        /// <summary>
        /// The own gallery comes from locally held data; another player's is fetched, and a failed
        /// fetch shows the same empty-collection message as an empty gallery.
        /// </summary>
        public void OnCarCollectionButton()
        {
            if (isMyProfile)
            {
                if (PlayerManager.instance.carGallery.carCollectionList.Count > 0)
                {
                    ShowCarGalleryView(PlayerManager.instance.carGallery.carCollectionList);
                }
                else
                {
                    AdditiveUIManager.instance.messageView.ShowView(
                        LocalizationManager.GetTermTranslation("CAR COLLECTION EMPTY"));
                }
            }
            else
            {
                AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("LOADING"));
                PlayerManager.instance.GetCarGalleryData(friendPlayfabId, (isSuccess, carGalleryData) =>
                {
                    AdditiveUIManager.instance.loadingPopup.HideView();
                    if (isSuccess)
                    {
                        if (carGalleryData.carCollectionList.Count > 0)
                        {
                            ShowCarGalleryView(carGalleryData.carCollectionList);
                        }
                        else
                        {
                            AdditiveUIManager.instance.messageView.ShowView(
                                LocalizationManager.GetTermTranslation("CAR COLLECTION EMPTY"));
                        }
                    }
                    else
                    {
                        AdditiveUIManager.instance.messageView.ShowView(
                            LocalizationManager.GetTermTranslation("CAR COLLECTION EMPTY"));
                    }
                });
            }
        }

        /// <summary>
        /// Records which social views are open, plus this one, then opens the car gallery and hides
        /// them all; ShowProfileViewOnCarGalleryBackButton reactivates exactly the recorded views.
        /// </summary>
        private void ShowCarGalleryView(Dictionary<string, CarConfig> carCollectionList)
        {
            if (UIManager.Instance.friendView.gameObject.activeSelf)
            {
                activeViewList.Add(UIManager.Instance.friendView.gameObject);
            }

            if (UIManager.Instance.leaderboardView.gameObject.activeSelf)
            {
                activeViewList.Add(UIManager.Instance.leaderboardView.gameObject);
            }

            if (UIManager.Instance.globalChatView.gameObject.activeSelf)
            {
                activeViewList.Add(UIManager.Instance.globalChatView.gameObject);
            }

            if (UIManager.Instance.friendChatChatView.gameObject.activeSelf)
            {
                activeViewList.Add(UIManager.Instance.friendChatChatView.gameObject);
            }

            UIManager.Instance.CarCollectionView.isMyView = isMyProfile;
            UIManager.Instance.CarCollectionView.ShowView(carCollectionList);
            // Added last so this view is hidden now and restored later along with the others.
            activeViewList.Add(gameObject);
            SetActiveStatsOfViews(false);
        }

        /// <summary>
        /// Views hidden by ShowCarGalleryView; emptied only when the gallery back action restores
        /// them.
        /// </summary>
        private List<GameObject> activeViewList = new List<GameObject>();

        private void SetActiveStatsOfViews(bool activeStat)
        {
            foreach (var o in activeViewList)
            {
                o.SetActive(activeStat);
            }
        }

        /// <summary>
        /// Called when leaving the car gallery; clearing after reactivation keeps these views from
        /// being toggled again on a later visit.
        /// </summary>
        public void ShowProfileViewOnCarGalleryBackButton()
        {
            SetActiveStatsOfViews(true);
            activeViewList.Clear();
        }
    }
}
