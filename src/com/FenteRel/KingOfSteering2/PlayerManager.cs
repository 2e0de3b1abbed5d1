using System;
using System.Collections.Generic;
using myO.Components;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.Json;
using PlayFab.ServerModels;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;
using VPP.Extension;

namespace com.FenteRel.KingOfSteering2
{
    public class PlayerManager : SerializedMonoBehaviour
    {
        private const string PlayerDataKey = "PlayerData";
        private const string ProfileDataKey = "PlayerProfile";
        private const string CarGalleryDataKey = "CarGalleryData";
        public const string FreeGiftRecordKey = "FreeGiftRecord";
        private const string RemainingGiftKey = "RemainingGift";
        
        private const string LikeStatisticsKey = "Like";
        private const string GamePlayDurataionStatisticsKey = "PlayDuration";
        
        public const string LikeRecordsKey = "LikesRecord";
        public const string AllTimeLikesKey = "AllTimeLikes";
        
        public const string LanguageCode = "LanguageCode";

        public static PlayerManager instance;
        public ProfileData profileData = new ProfileData();
        public PlayerData playerData = new PlayerData();
        public CarGalleryData carGallery = new CarGalleryData();
        public delegate void OnFriendListUpdated();
        public static event OnFriendListUpdated onFriendListUpdated;
        public List<PlayerFreind> friendList = new List<PlayerFreind>();
        public List<PlayerFreind> currentsfriendsList = new List<PlayerFreind>();
        public List<PlayerFreind> friendRequestList = new List<PlayerFreind>();

        public DailyGoldGiftState DailyGoldGiftState = new DailyGoldGiftState();

        private bool isProfileUpdated;
        private bool isPlayerUpdated;

        private void RaiseOnFriendListUpdated()
        {
            if (onFriendListUpdated != null)
            {
                onFriendListUpdated();
            }
        }

        private void Awake () 
        {
            instance = this;
        }

        private void OnEnable()
        {
            SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;
            PlayfabManager.onPlayfabLoginDone += PlayfabManagerOnOnPlayfabLoginDone;
            PlayfabManager.onPlayfabTimeReceived += PlayfabManagerOnOnPlayfabTimeReceived;
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= SceneManagerOnSceneLoaded;
            PlayfabManager.onPlayfabLoginDone -= PlayfabManagerOnOnPlayfabLoginDone;
            PlayfabManager.onPlayfabTimeReceived -= PlayfabManagerOnOnPlayfabTimeReceived;
        }

        private void SceneManagerOnSceneLoaded(Scene scene, LoadSceneMode sceneMode)
        {
            if (scene.name.Equals("CarGarage"))
            {
                CheckAndSaveProfileDataOnServer();
                SavePlayerDataOnServer();
            }
        }

        private void PlayfabManagerOnOnPlayfabLoginDone(bool issuccess, bool isnewlycreated)
        {
            string playerDataString = ObscuredPrefs.GetString(PlayerDataKey, string.Empty);
            if (string.IsNullOrEmpty(playerDataString))
            {
                if (PlayfabManager.Instance.userDataRecords.ContainsKey(PlayerDataKey))
                {
                    playerData =
                        JsonConvert.DeserializeObject<PlayerData>(PlayfabManager.Instance.userDataRecords[PlayerDataKey]
                            .Value);
                }
                else
                {
                    playerData.InitDefaultData();
                }

                SavePlayerDataLocal();
            }
            else
            {
                playerData =
                    JsonConvert.DeserializeObject<PlayerData>(playerDataString);
            }

            string profileDataString = ObscuredPrefs.GetString(ProfileDataKey, string.Empty);
            if (string.IsNullOrEmpty(profileDataString))
            {
                if (PlayfabManager.Instance.userDataRecords.ContainsKey(ProfileDataKey))
                {
                    profileData =
                        JsonConvert.DeserializeObject<ProfileData>(
                            PlayfabManager.Instance.userDataRecords[ProfileDataKey]
                                .Value);
                    SaveProfileDataLocal();
                }
            }
            else
            {
                try
                {
                    profileData =
                        JsonConvert.DeserializeObject<ProfileData>(
                            profileDataString);
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                    Debug.Log(e.Message);
                    throw;
                }
            }

            string carGalleryDataString = ObscuredPrefs.GetString(CarGalleryDataKey, string.Empty);
            if (string.IsNullOrEmpty(carGalleryDataString))
            {
                if (PlayfabManager.Instance.userDataRecords.ContainsKey(CarGalleryDataKey) &&
                    !string.IsNullOrEmpty(PlayfabManager.Instance.userDataRecords[CarGalleryDataKey].Value))
                {
                    carGallery =
                        JsonConvert.DeserializeObject<CarGalleryData>(
                            PlayfabManager.Instance.userDataRecords[CarGalleryDataKey]
                                .Value);
                    ObscuredPrefs.SetString(CarGalleryDataKey, JsonConvert.SerializeObject(carGallery));
                }
            }
            else
            {
                try
                {
                    carGallery =
                        JsonConvert.DeserializeObject<CarGalleryData>(
                            carGalleryDataString);
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                }
            }

            SetLanguageCode(I2.Loc.LocalizationManager.CurrentLanguageCode);
            UpdateFriendList(isSuccess => { });
        }

        private void PlayfabManagerOnOnPlayfabTimeReceived(bool issuccess)
        {
            if (!issuccess)
            {
                return;
            }
            
            VerifyAndUpdateRemainingGoldGifts();
        }

        #region Profile Data

        public void UpdateGamePlayedDuration(ulong timePlayed)
        {
            if (timePlayed > 3600)
            {
                timePlayed = 3600;
            }
            
            profileData.PDuration += (uint)timePlayed;
            SaveProfileDataLocal();
            UpdateGamePlayDurationStatiscticsOfPlayer(PlayfabManager.Instance.PlayfabID, timePlayed);
        }
        
        public void AddGiftCoinAmountInProfileData(int goldGiftAmount)
        {
            profileData.goldGift += (uint)goldGiftAmount;
            SaveProfileDataLocal();
        }

        public void UpdateUnlockedCar()
        {
            int count = DataManager.Instance.GetUnlockedCarsCount();
            UpdateUnlockedCarsStatiscticsOfPlayer(PlayfabManager.Instance.PlayfabID, count);
            profileData.unlockedCar =
                count + "/" + DataManager.Instance.CarConfig.Configs.Count;
            SaveProfileDataLocal();
        }

        #endregion

        #region CarGalleryData

        public void AddCarInCarGallery(string carName, CarConfig carData, Action<bool> action)
        {
            if (carGallery.carCollectionList == null)
            {
                carGallery.carCollectionList = new Dictionary<string, CarConfig>();
            }

            // A copy, so later changes to the car don't change what was saved.
            carGallery.carCollectionList[carName] = JsonConvert.DeserializeObject<CarConfig>(JsonConvert.SerializeObject(carData));

            Dictionary<string, string> dataToUpdate = new Dictionary<string, string>();
            dataToUpdate.Add(CarGalleryDataKey, JsonConvert.SerializeObject(carGallery));

            Debug.Log("Car Data To add : " + JsonConvert.SerializeObject(carGallery));
            PlayfabManager.Instance.UpdateUserData(PlayfabManager.Instance.PlayfabID, dataToUpdate,
                new List<string>(),
                (isSuccess, responceString) =>
                {
                    Debug.Log("Car Add In Car Gallery Result : " + responceString);
                    if (isSuccess)
                    {
                        ObscuredPrefs.SetString(CarGalleryDataKey, JsonConvert.SerializeObject(carGallery));
                    }

                    action(isSuccess);
                });
        }

        public void RemoveCarFromCarGallery(string carName, Action<bool> action)
        {
            if (carGallery.carCollectionList == null)
            {
                return;
            }

            if (!carGallery.carCollectionList.ContainsKey(carName))
            {
                return;
            }

            carGallery.carCollectionList.Remove(carName);

            Dictionary<string, string> dataToUpdate = new Dictionary<string, string>();
            List<string> keysToRemove = new List<string>();

            if (carGallery.carCollectionList.Count > 0)
            {
                dataToUpdate.Add(CarGalleryDataKey, JsonConvert.SerializeObject(carGallery));
            }
            else
            {
                keysToRemove.Add(CarGalleryDataKey);
            }

            PlayfabManager.Instance.UpdateUserData(PlayfabManager.Instance.PlayfabID, dataToUpdate,
                keysToRemove,
                (isSuccess, responceString) =>
                {
                    Debug.Log("Car Remove In Car Gallery Result : " + responceString);
                    if (isSuccess)
                    {
                        ObscuredPrefs.SetString(CarGalleryDataKey, JsonConvert.SerializeObject(carGallery));
                    }

                    action(isSuccess);
                });
        }

        public void GetCarGalleryData(string playfabId, Action<bool, CarGalleryData> action)
        {
            if (!PlayFabClientAPI.IsClientLoggedIn())
            {
                action(false, new CarGalleryData());
                return;
            }

            PlayFabServerAPI.GetUserData(new GetUserDataRequest()
                {
                    PlayFabId = playfabId,
                    Keys = new List<string>()
                    {
                        CarGalleryDataKey
                    }
                },
                result =>
                {
                    var data = result.Data.ContainsKey(CarGalleryDataKey)
                        ? JsonConvert.DeserializeObject<CarGalleryData>(result.Data[CarGalleryDataKey].Value)
                        : new CarGalleryData();
                    action(true, data);
                },
                error => { action(false, new CarGalleryData()); });
        }

        #endregion

        #region SOUND_DATA

        public void UpdateSFXVolume(float volume)
        {
            playerData.SFXVol = volume;
            SavePlayerDataLocal();
        }

        public void UpdateMusicVolume(float volume)
        {
            playerData.MusicVol = volume;
            SavePlayerDataLocal();
        }

        #endregion
        
        #region SOCAIL_UNLOCKED_CAR

        public void AddSocialUnlockedCarId(int carId)
        {
            playerData.SocialUnlockedCarId.Add(carId);
            SavePlayerDataLocal();
        }
        
        public bool IsCarFollowedOnSocial(int carId)
        {
            return playerData.SocialUnlockedCarId.Contains(carId);
        }
        #endregion

        #region Cloth

        public void SetPlayerClothId(int clothId)
        {
            playerData.PlayerClothID = clothId;
            SavePlayerDataLocal();
        }
        
        #endregion

        #region DriftCustomisationSettings

        public void SetDriftCustomisationSettings(DriftCustomizationsContainer data)
        {
            playerData.DriftCustomizationsContainer = data;
            SavePlayerDataLocal();
        }

        #endregion

        public void UpdateLevelAndWeatherData()
        {
            if (playerData.weatherPlayCount.ContainsKey(DataManager.Instance.SelectedWeather))
            {
                playerData.weatherPlayCount[DataManager.Instance.SelectedWeather]++;
            }
            else
            {
                playerData.weatherPlayCount.Add(DataManager.Instance.SelectedWeather, 1);
            }

            if (playerData.gameLevelPlayCount.ContainsKey(SceneController.Instance.selectedSceneLevel))
            {
                playerData.gameLevelPlayCount[SceneController.Instance.selectedSceneLevel]++;
            }
            else
            {
                playerData.gameLevelPlayCount.Add(SceneController.Instance.selectedSceneLevel, 1);
            }

            SavePlayerDataLocal();
        }

        public void UpdateAvatarImageUrl(string url, Action<bool, string> action)
        {
            PlayFabServerAPI.UpdateAvatarUrl(new UpdateAvatarUrlRequest()
            {
                PlayFabId = PlayfabManager.Instance.PlayfabID,
                ImageUrl = url
            }, response =>
            {
                action(true, "AVATAR CHANGED");
            }, error =>
            {
                action(false, "FAILED TO CHANGE AVATAR");
            });
        }

        #region LanguageData

        public void SetLanguageCode(string languageCode)
        {
            Dictionary<string, string> dataToUpdate = new Dictionary<string, string>();
            dataToUpdate.Add(LanguageCode, languageCode);
            PlayfabManager.Instance.UpdateUserData(PlayfabManager.Instance.PlayfabID, dataToUpdate, new List<string>(), (isSuccess, data) => {});
        }
        
        public void GetLanguageCodeOfPlayer(string playfabId, Action<bool, string> onLanguageData)
        {
            if (!PlayFabClientAPI.IsClientLoggedIn())
            {
                onLanguageData(false, "en");
                return;
            }

            PlayFabServerAPI.GetUserData(new GetUserDataRequest()
            {
                PlayFabId = playfabId,
                Keys = new List<string>() {LanguageCode}
            }, result =>
                {
                    string data = "en";
                    if (result.Data.ContainsKey(LanguageCode))
                    {
                        data = result.Data[LanguageCode].Value;
                    }
                    Debug.Log("Get Language data Success");
                    onLanguageData(true, data);
                },
                error =>
                {
                    Debug.Log("Get Profile data Failed");
                    onLanguageData(false, "en");
                });
        }
        #endregion
        
        #region Saving Data

        private void SavePlayerDataOnServer()
        {
            SavePlayerDataLocal();

            if (!PlayFabClientAPI.IsClientLoggedIn())
            {
                return;
            }

            if (isPlayerUpdated)
            {
                Dictionary<string, string> dataToUpdate = new Dictionary<string, string>();
                dataToUpdate.Add(PlayerDataKey, JsonConvert.SerializeObject(playerData));
                PlayfabManager.Instance.UpdateUserData(PlayfabManager.Instance.PlayfabID, dataToUpdate,
                    new List<string>(),
                    (isSuccess, responceString) =>
                    {
                        if (isSuccess)
                        {
                            isPlayerUpdated = false;
                        }
                    });
            }
        }

        private void CheckAndSaveProfileDataOnServer()
        {
            Debug.LogError("CheckAndSaveProfileDataOnServer : " + JsonConvert.SerializeObject(profileData));
            CheckProfileDataAndUpdate();
            if (!PlayFabClientAPI.IsClientLoggedIn())
            {
                return;
            }

            if (isProfileUpdated)
            {
                Dictionary<string, string> dataToUpdate = new Dictionary<string, string>();
                dataToUpdate.Add(ProfileDataKey, JsonConvert.SerializeObject(profileData));
                PlayfabManager.Instance.UpdateUserData(PlayfabManager.Instance.PlayfabID, dataToUpdate,
                    new List<string>(),
                    (isSuccess, responceString) =>
                    {
                        if (isSuccess)
                        {
                            isProfileUpdated = false;
                        }
                    });

                SaveProfileDataLocal();
            }
        }


        public void GetPlayerProfileData(string playerPlayfabId, Action<bool, ProfileData, List<string>, string> onProfileData)
        {
            if (!PlayFabClientAPI.IsClientLoggedIn())
            {
                onProfileData(false, null,new List<string>(), "en");
                return;
            }

            PlayFabServerAPI.GetUserData(new GetUserDataRequest()
                {
                    PlayFabId = playerPlayfabId,
                    Keys = new List<string>() {ProfileDataKey, AllTimeLikesKey, LanguageCode}
                }, result =>
                {
                    List<string> allTimeLikesOfThisPlayer = new List<string>();
                    ProfileData data = result.Data.ContainsKey(ProfileDataKey)
                        ? JsonConvert.DeserializeObject<ProfileData>(result.Data[ProfileDataKey].Value)
                        : null;

                    string langCode = "en";
                    if (result.Data.ContainsKey(AllTimeLikesKey))
                    {
                        allTimeLikesOfThisPlayer =
                            JsonConvert.DeserializeObject<List<string>>(result.Data[AllTimeLikesKey].Value);
                    }
                    
                    if (result.Data.ContainsKey(LanguageCode))
                    {
                        langCode = result.Data[LanguageCode].Value;
                    }

                    if (data == null)
                    {
                        Debug.Log("Get Profile data Failed");
                        onProfileData(false, null , allTimeLikesOfThisPlayer, langCode);
                    }
                    else
                    {
                        Debug.Log("Get Profile data SUCCESSFULLY");
                        onProfileData(true, data, allTimeLikesOfThisPlayer, langCode);
                    }
                },
                error =>
                {
                    Debug.Log("Get Profile data Failed");
                    onProfileData(false, null, new List<string>(), "en");
                });
        }

        #endregion

        #region Friends Management

        public void SendFriendRequest(string friendPlayfabId, Action<bool, string> onFriendRequest)
        {
            if (!PlayFabClientAPI.IsClientLoggedIn())
            {
                onFriendRequest(false, "NO_INTERNET");
                return;
            }

            foreach (PlayerFreind playerFreind in friendList)
            {
                if (!playerFreind.playerId.Equals(friendPlayfabId))
                {
                    continue;
                }

                onFriendRequest(false, "FRIEND REQUEST ALREADY SENT");
                return;
            }
            
            PlayFabServerAPI.AddFriend(new AddFriendRequest
                {
                    PlayFabId = PlayfabManager.Instance.PlayfabID,
                    FriendPlayFabId = friendPlayfabId
                }, response =>
                {
                    PlayFabServerAPI.AddFriend(new AddFriendRequest
                    {
                            PlayFabId = friendPlayfabId,
                            FriendPlayFabId = PlayfabManager.Instance.PlayfabID
                    }, response1 =>
                    {
                        onFriendRequest(true, "FRIEND REQUEST SENT SUCCESSFULLY");
                        
                        SetFriendTagsRequest setFriendTagsRequest = new SetFriendTagsRequest()
                        {
                            PlayFabId = PlayfabManager.Instance.PlayfabID,
                            FriendPlayFabId = friendPlayfabId,
                            Tags = new List<string>() { "Pending" }
                        };
                        PlayFabServerAPI.SetFriendTags(setFriendTagsRequest, emptyResponse =>
                        {
                        }, error =>
                        {
                        });

                        SetFriendTagsRequest setFriendTagsRequest1 = new SetFriendTagsRequest()
                        {
                            PlayFabId = friendPlayfabId,
                            FriendPlayFabId = PlayfabManager.Instance.PlayfabID,
                            Tags = new List<string>() { "Request" }
                        };
                        PlayFabServerAPI.SetFriendTags(setFriendTagsRequest1, emptyResponse =>
                        {
                        }, error =>
                        {
                        });
                    }, error1 =>
                    {
                        onFriendRequest(false, "FAILED TO SEND FRIEND REQUEST");
                    });
                }, error =>
                {
                    onFriendRequest(false, "FAILED TO SEND FRIEND REQUEST");
                });
        }

        public void AcceptFriendRequest(string friendPlayfabId, Action<bool, string> onAcceptFriendRequest)
        {
            if (!PlayFabClientAPI.IsClientLoggedIn())
            {
                onAcceptFriendRequest(false, "NO_INTERNET");
                return;
            }

            PlayFabServerAPI.SetFriendTags(new SetFriendTagsRequest()
            {
                PlayFabId = PlayfabManager.Instance.PlayfabID,
                FriendPlayFabId = friendPlayfabId,
                Tags = new List<string>() {"F"}
            }, response =>
            {
                PlayFabServerAPI.SetFriendTags(new SetFriendTagsRequest()
                {
                    PlayFabId = friendPlayfabId,
                    FriendPlayFabId = PlayfabManager.Instance.PlayfabID,
                    Tags = new List<string>() {"F"}
                }, emptyResponse =>
                {
                    Debug.Log("FRIEND ADDED SUCCESSFULLY");
                    foreach (PlayerFreind playerFreind in friendList)
                    {
                        if (!playerFreind.playerId.Equals(friendPlayfabId))
                        {
                            continue;
                        }

                        playerFreind.Tags = new List<string>();
                        if (friendRequestList.Contains(playerFreind))
                        {
                            friendRequestList.Remove(playerFreind);
                        }

                        currentsfriendsList.Add(playerFreind);
                        break;
                    }
                    
                    TextChatManager.Instance.AddFriend(friendPlayfabId);
                    onAcceptFriendRequest(true, "FRIEND ADDED SUCCESSFULLY");
                },
                error =>
                {
                    onAcceptFriendRequest(false, "ADD FRIEND FAILED");
                });
            }, error =>
            {
                onAcceptFriendRequest(false, "ADD FRIEND FAILED");
            });
        }

        public void RemoveFriendFromFriendList(string friendPlayfabId, Action<bool, string> onRemoveFromFriendList)
        {
            if (!PlayFabClientAPI.IsClientLoggedIn())
            {
                onRemoveFromFriendList(false, "NO_INTERNET");
                return;
            }

            PlayFabServerAPI.RemoveFriend(new RemoveFriendRequest()
            {
                PlayFabId = PlayfabManager.Instance.PlayfabID,
                FriendPlayFabId = friendPlayfabId
            }, response =>
            {
                PlayFabServerAPI.RemoveFriend(new RemoveFriendRequest()
                {
                    PlayFabId = friendPlayfabId,
                    FriendPlayFabId = PlayfabManager.Instance.PlayfabID
                }, emptyResponse =>
                {
                    Debug.Log("FRIEND REMOVED SUCCESSFULLY");

                    foreach (PlayerFreind playerFreind in friendList)
                    {
                        if (!playerFreind.playerId.Equals(friendPlayfabId))
                        {
                            continue;
                        }

                        if (friendRequestList.Contains(playerFreind))
                        {
                            friendRequestList.Remove(playerFreind);
                        }

                        if (currentsfriendsList.Contains(playerFreind))
                        {
                            currentsfriendsList.Remove(playerFreind);
                        }

                        friendList.Remove(playerFreind);

                        break;
                    }

                    TextChatManager.Instance.RemoveFriend(friendPlayfabId);
                    onRemoveFromFriendList(true, "FRIEND REMOVED SUCCESSFULLY");
                },
                error =>
                {
                    Debug.Log("REMOVE FRIEND FAILED");
                    onRemoveFromFriendList(false, "FAILED TO REMOVE FRIEND");
                });
            }, error =>
            {
                Debug.Log("REMOVE FRIEND FAILED");
                onRemoveFromFriendList(false, "FAILED TO REMOVE FRIEND");
            });
        }

        public void UpdateFriendList(Action<bool> onFriendList)
        {
            if (!PlayFabClientAPI.IsClientLoggedIn())
            {
                onFriendList(false);
                return;
            }

            PlayFabServerAPI.GetFriendsList(new GetFriendsListRequest()
            {
                PlayFabId = PlayfabManager.Instance.PlayfabID,
                ProfileConstraints = new PlayerProfileViewConstraints()
                {
                    ShowAvatarUrl = true
                }
            }, result =>
            {
                Debug.Log("FRIEND LIST GET SUCCESSFULLY");
                UpdateFriendListToLatest(result.Friends);
                onFriendList(true);
            }, error =>
            {
                Debug.Log("GET FRIEND LIST");
                onFriendList(true);
            });
        }

        public bool IsPlayerMyFriend(string playerId)
        {
            foreach (PlayerFreind playerFreind in currentsfriendsList)
            {
                if (playerFreind.playerId.Equals(playerId))
                {
                    return true;
                }
            }

            return false;
        }

        public string GetFriendNameById(string friendId)
        {
            foreach (PlayerFreind playerFreind in currentsfriendsList)
            {
                if (playerFreind.playerId.Equals(friendId))
                {
                    return playerFreind.playerName;
                }
            }

            return string.Empty;
        }

        public void SearchPlayerByPlayfbIdOrDisplayName(string playfabId,
            Action<bool, PlayFab.ClientModels.UserAccountInfo> getUserDataResultAction)
        {
            if (!PlayFabClientAPI.IsClientLoggedIn())
            {
                getUserDataResultAction(false, null);
                return;
            }

            PlayFabClientAPI.GetAccountInfo(new PlayFab.ClientModels.GetAccountInfoRequest()
            {
                PlayFabId = playfabId
            }, (result =>
            {
                Debug.LogError("Account Info By Playfab Id : " + result.AccountInfo.PlayFabId);
                getUserDataResultAction(true, result.AccountInfo);
            }), error =>
            {
                Debug.LogError("SearchPlayerByPlayfbIdOrDisplayName Failed : " + error.ErrorMessage);
                SearchPlayerByAndroidDisplayName(playfabId, getUserDataResultAction);
            });
        }

        public void SearchPlayerByAndroidDisplayName(string playfabId, Action<bool, PlayFab.ClientModels.UserAccountInfo> getUserDataResultAction)
        {
            PlayFabClientAPI.GetAccountInfo(new PlayFab.ClientModels.GetAccountInfoRequest()
            {
                TitleDisplayName = GetPlayerNameByDevice(playfabId, true)
            }, result =>
            {
                Debug.LogError("SearchPlayerByAndroidDisplayName Display name : " + result.AccountInfo.PlayFabId);
                getUserDataResultAction(true, result.AccountInfo);
            }, error =>
            {
                Debug.LogError("SearchPlayerByAndroidDisplayName Failed : " + error.ErrorMessage);
                SearchPlayerByIosDisplayName(playfabId, getUserDataResultAction);
            });
        }
        
        public void SearchPlayerByIosDisplayName(string playfabId, Action<bool, PlayFab.ClientModels.UserAccountInfo> getUserDataResultAction)
        {
            PlayFabClientAPI.GetAccountInfo(new PlayFab.ClientModels.GetAccountInfoRequest()
            {
                TitleDisplayName = GetPlayerNameByDevice(playfabId, false)
            }, result =>
            {
                Debug.LogError("SearchPlayerByIosDisplayName By Display name : " + result.AccountInfo.PlayFabId);
                getUserDataResultAction(true, result.AccountInfo);
            }, error =>
            {
                Debug.LogError("SearchPlayerByIosDisplayName Failed : " + error.ErrorMessage);
                getUserDataResultAction(false, null);
            });
        }

        #endregion

        #region Gift Data Management

        public void SendGiftToFriend(string friendPlayfabId, Action<bool, string> onSendGiftToFriend)
        {
            if (!PlayFabClientAPI.IsClientLoggedIn())
            {
                onSendGiftToFriend(false, "NO_INTERNET");
                return;
            }

            if (DailyGoldGiftState.remainingGoldGift < DataManager.Instance.gameSettings.giftCoinsPerPlayer)
            {
                onSendGiftToFriend(false, "REACHED DAILY GIFT LIMIT");
                return;
            }
            
            PlayFabServerAPI.GetUserData(new GetUserDataRequest()
                {
                    PlayFabId = friendPlayfabId,
                    Keys = new List<string>()
                    {
                        FreeGiftRecordKey
                    }
                },
                userDataResult =>
                {
                    List<GoldGift> freeGiftRecords = new List<GoldGift>();
                    if (userDataResult.Data.ContainsKey(FreeGiftRecordKey) &&
                        !string.IsNullOrEmpty(userDataResult.Data[FreeGiftRecordKey].Value))
                    {
                        freeGiftRecords =
                            JsonConvert.DeserializeObject<List<GoldGift>>(
                                userDataResult.Data[FreeGiftRecordKey]
                                    .Value);
                    }

                    while (freeGiftRecords.Count >= 50)
                    {
                        freeGiftRecords.RemoveAt(0);
                    }

                    foreach (GoldGift goldGift in freeGiftRecords)
                    {
                        if (!goldGift.PId.Equals(PlayfabManager.Instance.PlayfabID))
                        {
                            continue;
                        }

                        onSendGiftToFriend(false, "GIFT ALREADY SENT");
                        return;
                    }

                    freeGiftRecords.Add(new GoldGift()
                    {
                        goldCount = (int) DataManager.Instance.gameSettings.giftCoinsPerPlayer,
                        PId = PlayfabManager.Instance.PlayfabID,
                        userName = ProfileManager.Instance.currentProfile.profileName
                    });
                    Dictionary<string, string> dataToUpdate = new Dictionary<string, string>();
                    dataToUpdate[FreeGiftRecordKey] = JsonConvert.SerializeObject(freeGiftRecords);
                    PlayfabManager.Instance.UpdateUserData(friendPlayfabId, dataToUpdate, new List<string>(),
                        (isSuccess, message) =>
                        {
                            if (isSuccess)
                            {
                                Debug.Log("GIFT SENT SUCCESSFULLY");

                                AddGiftCoinAmountInProfileData(
                                    (int) DataManager.Instance.gameSettings.giftCoinsPerPlayer);
                                
                                UpdateRemainingGoldGifts((int)DataManager.Instance.gameSettings.giftCoinsPerPlayer, isUpdateSuccess => {});

                                onSendGiftToFriend(true, "GIFT SENT SUCCESSFULLY");
                            }
                            else
                            {
                                Debug.Log("GIFT SENT FAILED");
                                onSendGiftToFriend(false, "SEND GIFT FAILED");
                            }
                        });
                }, error =>
                {
                    Debug.Log("GIFT SENT FAILED");
                    onSendGiftToFriend(false, "SEND GIFT FAILED");
                }
            );
        }

        public void CollectGiftFromFriend(string frindid, Action<bool> action)
        {
            if (!PlayFabClientAPI.IsClientLoggedIn())
            {
                action(false);
                return;
            }
            
            Debug.Log("Collect Single Gift");
            var freeGiftRecords = new List<GoldGift>();
            if (PlayfabManager.Instance.userDataRecords != null && 
                PlayfabManager.Instance.userDataRecords.ContainsKey(FreeGiftRecordKey) &&
                !string.IsNullOrEmpty(PlayfabManager.Instance.userDataRecords[FreeGiftRecordKey].Value))
            {
                freeGiftRecords =
                    JsonConvert.DeserializeObject<List<GoldGift>>(PlayfabManager.Instance.userDataRecords[FreeGiftRecordKey]
                        .Value);
            }

            foreach (var giftrecord in freeGiftRecords)
            {
                if (!frindid.Equals(giftrecord.PId))
                {
                    continue;
                }

                freeGiftRecords.Remove(giftrecord);
                break;
            }
            
            Dictionary<string, string> dataToUpdate = new Dictionary<string, string>();
            dataToUpdate[FreeGiftRecordKey] = JsonConvert.SerializeObject(freeGiftRecords);
            PlayfabManager.Instance.UpdateUserData(PlayfabManager.Instance.PlayfabID, dataToUpdate, new List<string>(),
                (isSuccess, message) =>
                {
                    if (isSuccess)
                    {
                        Debug.Log("GIFT COLLECTED SUCCESSFULLY");
                        action(true);
                    }
                    else
                    {
                        Debug.Log("GIFT COLLECTED FAILED");
                        action(false);
                    }
                });
        }

        public void CollectAllGiftFromFriends(List<string> frindsList, Action<bool> action)
        {
            if (!PlayFabClientAPI.IsClientLoggedIn())
            {
                action(false);
                return;
            }

            Dictionary<string, string> dataToUpdate = new Dictionary<string, string>();
            dataToUpdate[FreeGiftRecordKey] = string.Empty;
            PlayfabManager.Instance.UpdateUserData(PlayfabManager.Instance.PlayfabID, dataToUpdate, new List<string>(),
                (isSuccess, message) =>
                {
                    if (isSuccess)
                    {
                        Debug.Log("GIFT COLLECTED SUCCESSFULLY");
                        action(true);
                    }
                    else
                    {
                        Debug.Log("GIFT COLLECTED FAILED");
                        action(false);
                    }
                });
        }

        #endregion

        #region Leaderboard and Statistics

        public void GetDailyLikeLeaderboard(Action<bool, List<PlayerLeaderboardEntry>> leaderboardDataAction)
        {
            GetLeaderboardOf("Like_Daily", leaderboardDataAction);
        }
        
        public void GetWeeklyLikeLeaderboard(Action<bool, List<PlayerLeaderboardEntry>> leaderboardDataAction)
        {
            GetLeaderboardOf("Like_Weekly", leaderboardDataAction);
        }
        
        public void GetAlltimeLikeLeaderboard(Action<bool, List<PlayerLeaderboardEntry>> leaderboardDataAction)
        {
            GetLeaderboardOf(LikeStatisticsKey, leaderboardDataAction);
        }
        
        public void GetDailyPlayDurationLeaderboard(Action<bool, List<PlayerLeaderboardEntry>> leaderboardDataAction)
        {
            GetLeaderboardOf("PlayDuration_Daily", leaderboardDataAction);
        }
        
        public void GetWeeklyPlayDurationLeaderboard(Action<bool, List<PlayerLeaderboardEntry>> leaderboardDataAction)
        {
            GetLeaderboardOf("PlayDuration_Weekly", leaderboardDataAction);
        }
        
        public void GetAlltimePlayDurationLeaderboard(Action<bool, List<PlayerLeaderboardEntry>> leaderboardDataAction)
        {
            GetLeaderboardOf(GamePlayDurataionStatisticsKey, leaderboardDataAction);
        }

        public void GetPlayerStatistics(string playfabId, Action<bool, List<StatisticValue>> statisticsDataAction)
        {
            PlayFabServerAPI.GetPlayerStatistics(new GetPlayerStatisticsRequest()
                {
                    PlayFabId = playfabId,
                    StatisticNames = new List<string> {LikeStatisticsKey, GamePlayDurataionStatisticsKey}
                }, (result) =>
                {
                    Debug.Log("Get Statistics Success");
                    statisticsDataAction(true, result.Statistics);
                },
                (error) =>
                {
                    Debug.Log("Get Statistics Failed");
                    statisticsDataAction(false, null);
                });
        }

        public void AddLikesStatiscticsOfPlayer(string playfabId, int value)
        {
            UpdateStatistics(playfabId, new List<StatisticUpdate>()
            {
                new StatisticUpdate()
                {
                    StatisticName = LikeStatisticsKey,
                    Value = value
                },
                new StatisticUpdate()
                {
                    StatisticName = "Like_Weekly",
                    Value = value
                },
                new StatisticUpdate()
                {
                    StatisticName = "Like_Daily",
                    Value = value
                }
            });
        }

        public void UpdateGamePlayDurationStatiscticsOfPlayer(string playfabId, ulong playSeconds)
        {
            int minutes = (int)(playSeconds / 60);
            UpdateStatistics(playfabId, new List<StatisticUpdate>()
            {
                new StatisticUpdate()
                {
                    StatisticName = GamePlayDurataionStatisticsKey,
                    Value = minutes
                },
                new StatisticUpdate()
                {
                    StatisticName = "PlayDuration_Weekly",
                    Value = minutes
                }, 
                new StatisticUpdate()
                {
                    StatisticName = "PlayDuration_Daily",
                    Value = minutes
                }
            });
        }

        public void UpdateCoinsStatiscticsOfPlayer(string playfabId, int coins)
        {
            UpdateStatistics(playfabId, new List<StatisticUpdate>()
            {
                new StatisticUpdate()
                {
                    StatisticName = "Coins",
                    Value = coins
                }
            });
        }

        public void UpdateKeysStatiscticsOfPlayer(string playfabId, int key)
        {
            UpdateStatistics(playfabId, new List<StatisticUpdate>()
            {
                new StatisticUpdate()
                {
                    StatisticName = "Keys",
                    Value = key
                }
            });
        }

        public void UpdateUnlockedCarsStatiscticsOfPlayer(string playfabId, int unlockedCarCount)
        {
            UpdateStatistics(playfabId, new List<StatisticUpdate>()
            {
                new StatisticUpdate()
                {
                    StatisticName = "UnlockedCars",
                    Value = unlockedCarCount
                }
            });
        }

        private void UpdateStatistics(string playfabId, List<StatisticUpdate> statisticUpdates)
        {
            UpdatePlayerStatisticsRequest request = new UpdatePlayerStatisticsRequest()
            {
                PlayFabId = playfabId,
                Statistics = statisticUpdates
            };
            PlayFabServerAPI.UpdatePlayerStatistics(request, (result) =>
            {
                Debug.Log("Statistics Update Success");
            }, ((error) =>
            {
                Debug.Log("Statistics Update Failed");
            }));
        }

        private void GetLeaderboardOf(string leaderboardName, Action<bool, List<PlayerLeaderboardEntry>> leaderboardDataAction)
        {
            if (!PlayFabClientAPI.IsClientLoggedIn())
            {
                leaderboardDataAction(false, null);
                return;
            }
            
            PlayFabServerAPI.GetLeaderboard(new GetLeaderboardRequest()
                {
                    StatisticName = leaderboardName,
                    MaxResultsCount = 100,
                    ProfileConstraints = new PlayerProfileViewConstraints()
                    {
                        ShowDisplayName = true,
                        ShowAvatarUrl = true,
                        ShowLocations = true,
                        ShowLinkedAccounts = true
                    }
                }, (result) =>
                {
                    Debug.Log("Get leaderboard Success");
                    leaderboardDataAction(true, result.Leaderboard);
                },
                (error) =>
                {
                    Debug.Log("Get leaderboard Failed");
                    leaderboardDataAction(false, null);
                });
        }

        private void GetLeaderboardAroundPlayer(string playerPlafabId, string leaderboardName, Action<bool, List<PlayerLeaderboardEntry>> leaderboardDataAction)
        {
            if (!PlayFabClientAPI.IsClientLoggedIn())
            {
                leaderboardDataAction(false, null);
                return;
            }
            
            PlayFabServerAPI.GetLeaderboardAroundUser(new GetLeaderboardAroundUserRequest()
                {
                    PlayFabId = playerPlafabId,
                    StatisticName = leaderboardName,
                    MaxResultsCount = 10,
                    ProfileConstraints = new PlayerProfileViewConstraints()
                    {
                        ShowDisplayName = true,
                        ShowAvatarUrl = true,
                        ShowLocations = true,
                        ShowLinkedAccounts = true
                    }
                }, (result) =>
                {
                    Debug.Log("Get leaderboard Success");
                    leaderboardDataAction(true, result.Leaderboard);
                },
                (error) =>
                {
                    Debug.Log("Get leaderboard Failed");
                    leaderboardDataAction(false, null);
                });
        }

        #endregion

        #region USER_LIKES

        public void SendLikeToFriend(string friendPlayfabId, Action<bool, string> action)
        {
            Debug.Log("Send Like To User : " + friendPlayfabId);
            if (!PlayFabClientAPI.IsClientLoggedIn())
            {
                action(false, "NO_INTERNET");
                return;
            }
            
            Dictionary<string, string> dataToUpdate = new Dictionary<string, string>();
            GetUserLikeRecords(friendPlayfabId, (isSuccess, likeRecords, allTimeLikes) =>
            {
                if (isSuccess)
                {
                    
                    if (allTimeLikes.Contains(PlayfabManager.Instance.PlayfabID))
                    {
                        Debug.LogError("ALREADY LIKED");
                        action(false, "ALREADY LIKED");
                        return;
                    }

                    while (likeRecords.Count >= 25)
                    {
                        likeRecords.RemoveAt(0);
                    }

                    likeRecords.Add(new UserLike()
                    {
                        PId = PlayfabManager.Instance.PlayfabID,
                        PName = ProfileManager.Instance.currentProfile.profileName
                    });
                    
                    allTimeLikes.Add(PlayfabManager.Instance.PlayfabID);
                    
                    dataToUpdate.Add(LikeRecordsKey, JsonConvert.SerializeObject(likeRecords));
                    dataToUpdate.Add(AllTimeLikesKey, JsonConvert.SerializeObject(allTimeLikes));
                    PlayFabServerAPI.UpdateUserData(new UpdateUserDataRequest()
                    {
                        PlayFabId = friendPlayfabId,
                        Data = dataToUpdate
                    }, (result) =>
                    {
                        Debug.LogError("USER LIKE DATA SUCCESS");
                        action(true, "USER LIKE SUCCESS");
                        AddLikesStatiscticsOfPlayer(friendPlayfabId, 1);
                    }, (error) =>
                    {
                        Debug.LogError("USER LIKE DATA FAILED : " + error.ErrorMessage);
                        action(false, "FAILED TO SEND LIKE");
                    });
                }
                else
                {
                    Debug.LogError("USER LIKE DATA FAILED");
                    action(false, "FAILED TO SEND LIKE");
                }
            });
        }

        public void GetUserLikeRecords(string playfabId, Action<bool, List<UserLike>, List<string>> action)
        {
            if (!PlayFabClientAPI.IsClientLoggedIn())
            {
                action(false, null, null);
                return;
            }

            PlayFabServerAPI.GetUserData(new GetUserDataRequest()
                {
                    PlayFabId = playfabId,
                    Keys = new List<string>() {LikeRecordsKey, AllTimeLikesKey}
                }, result =>
                {
                    List<UserLike> likeRecords = new List<UserLike>();
                    List<string> allTimeLikes = new List<string>();
                    
                    if (result.Data.ContainsKey(LikeRecordsKey))
                    {
                        likeRecords = JsonConvert.DeserializeObject<List<UserLike>>(result.Data[LikeRecordsKey].Value);
                    }

                    if (result.Data.ContainsKey(AllTimeLikesKey))
                    {
                        allTimeLikes = JsonConvert.DeserializeObject<List<string>>(result.Data[AllTimeLikesKey].Value);
                    }

                    action(true, likeRecords, allTimeLikes);
                },
                error =>
                {
                    Debug.LogError("USER LIKE DATA LOAD FAILED");
                    action(false, new List<UserLike>(), new List<string>());
                });
        }

        #endregion
        
        #region PRIVATE_DATA

        public string GetMyNameByDevice(string playerName)
        {
#if UNITY_ANDROID
            return playerName + "_Android";
#else
            return playerName + "_iOS";
#endif
        }
        
        public string GetPlayerNameByDevice(string playerName, bool isAndroid)
        {
            if (isAndroid)
            {
                return playerName + "_Android";
            }
            else
            {
                return playerName + "_iOS";
            }
        }
        
        public string GetPlayerRealNameByDevice(string playerName)
        {
            if (playerName.Contains("_Android"))
            {
                return playerName.Replace("_Android", string.Empty);
            }
            else if(playerName.Contains("_iOS"))
            {
                return playerName.Replace("_iOS", string.Empty);
            }

            return playerName;
        }

        private void SaveProfileDataLocal()
        {
            isProfileUpdated = true;
            ObscuredPrefs.SetString(ProfileDataKey, JsonConvert.SerializeObject(profileData));
            Debug.LogError("Profile Data : " + JsonConvert.SerializeObject(profileData));
        }

        private void SavePlayerDataLocal()
        {
            isPlayerUpdated = true;
            ObscuredPrefs.SetString(PlayerDataKey, JsonConvert.SerializeObject(playerData));
            Debug.LogError("Player Data : " + JsonConvert.SerializeObject(playerData));
        }

        private void CheckProfileDataAndUpdate()
        {
            uint count = 0;
            foreach (var level in playerData.gameLevelPlayCount)
            {
                if (level.Value <= count)
                {
                    continue;
                }
                
                count = level.Value;
                profileData.FLevel = level.Key;
            }

            count = 0;
            foreach (var weather in playerData.weatherPlayCount)
            {
                if (weather.Value <= count)
                {
                    continue;
                }
                
                count = weather.Value;
                profileData.FWeather = weather.Key;
            }
            
            count = 0;
            foreach (var carConfig in DataManager.Instance.CarConfig.Configs)
            {
                if (carConfig.Value.PlayCount <= count)
                {
                    continue;
                }
                
                count = carConfig.Value.PlayCount;
                profileData.FCarId = carConfig.Value.Name;
            }
        }
        
        private void UpdateFriendListToLatest(List<FriendInfo> friendInfos)
        {
            friendList.Clear();
            currentsfriendsList.Clear();
            friendRequestList.Clear();

            foreach (var friendInfo in friendInfos)
            {
                Debug.Log(friendInfo.ToString());
                PlayerFreind playerFreind = new PlayerFreind()
                {
                    playerId = friendInfo.FriendPlayFabId,
                    playerName = GetPlayerRealNameByDevice(friendInfo.TitleDisplayName),
                    avtarUrl = friendInfo.Profile.AvatarUrl,
                    Tags = friendInfo.Tags
                };
                friendList.Add(playerFreind);

                if (!playerFreind.Tags.Contains("Pending") && !playerFreind.Tags.Contains("Request"))
                {
                    currentsfriendsList.Add(playerFreind);
                }

                if (playerFreind.Tags.Contains("Request"))
                {
                    friendRequestList.Add(playerFreind);
                }
            }

            RaiseOnFriendListUpdated();
        }
        #endregion
        
        #region Daily Gold Gift Record

        private void VerifyAndUpdateRemainingGoldGifts()
        {
            if (!PlayFabClientAPI.IsClientLoggedIn())
            {
                return;
            }

            if (PlayfabManager.Instance.userDataRecords.ContainsKey(RemainingGiftKey))
            {
                try
                {
                    var dailyGiftState =
                        JsonConvert.DeserializeObject<DailyGoldGiftState>(
                            PlayfabManager.Instance.userDataRecords[RemainingGiftKey].Value);
                    
                    if (PlayfabManager.Now.DayOfYear != dailyGiftState.lastUpdatedDate.DayOfYear)
                    {
                        dailyGiftState.remainingGoldGift = (int) DataManager.Instance.gameSettings.dailyCoinsForGifts;
                        dailyGiftState.lastUpdatedDate = PlayfabManager.Now;
                        PlayfabManager.Instance.UpdateUserData(PlayfabManager.Instance.PlayfabID,
                            new Dictionary<string, string>()
                            {
                                {RemainingGiftKey, JsonConvert.SerializeObject(dailyGiftState)}
                            }, new List<string>(), (isSuccess, errorMessage) => { });
                    }

                    DailyGoldGiftState = dailyGiftState;
                }
                catch (Exception e)
                {
                    Debug.LogError("VerifyAndUpdateRemoveAdDays E : " + e.StackTrace);
                    DailyGoldGiftState = new DailyGoldGiftState();
                }
            }
            else
            {
                DailyGoldGiftState = new DailyGoldGiftState()
                {
                    remainingGoldGift = (int)DataManager.Instance.gameSettings.dailyCoinsForGifts,
                    lastUpdatedDate = PlayfabManager.Now
                };
                PlayfabManager.Instance.UpdateUserData(PlayfabManager.Instance.PlayfabID,
                    new Dictionary<string, string>()
                    {
                        {RemainingGiftKey, JsonConvert.SerializeObject(DailyGoldGiftState)}
                    }, new List<string>(), (isSuccess, errorMessage) => { });
            }
        }

        public void UpdateRemainingGoldGifts(int amountToReduce, Action<bool> onRemoveAdUpdateAction)
        {
            DailyGoldGiftState.remainingGoldGift -= amountToReduce;
            PlayfabManager.Instance.UpdateUserData(PlayfabManager.Instance.PlayfabID,
                new Dictionary<string, string>()
                {
                    {RemainingGiftKey, JsonConvert.SerializeObject(DailyGoldGiftState)}
                }, new List<string>(), (isSuccess, errorMessage) => { });
        }
        #endregion
    }
}
