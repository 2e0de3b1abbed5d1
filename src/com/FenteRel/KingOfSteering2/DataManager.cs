/*
 * Keeps the player's car customisation data, currency balances, weapon tuning and local settings,
 * storing cars as one JSON blob in ObscuredPrefs and as one JSON entry per car in PlayFab user
 * data. Control starts at the PlayFab login event: the handler either downloads car data, asks
 * before replacing data that belongs to another account, or calls Init. Init patches old-format
 * data, loads or creates the local config, raises the data-ready event and syncs with the server.
 * Each car config has an IsUpdated flag that edits and patches set; flagged cars are uploaded when
 * the car changes or the garage scene unloads, and the upload response clears the flag. Currency
 * changes go through PlayFab, and the balance it returns overwrites the local one before listeners
 * hear of it.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using PlayFab.ClientModels;
using Photon.Pun;
using Sirenix.OdinInspector;
using FenteRel;
using TorveVel.Templates.CarConfigurations;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace com.FenteRel.KingOfSteering2
{
    /// <summary>
    /// A Unity component that other classes reach through the static Instance. It also handles word
    /// filtering, ad and survey unlock counters, the force update prompt and the scenes shown for
    /// cheating, a ban or a second login.
    /// </summary>
    public class DataManager : SerializedMonoBehaviour
    {
        #region Declerations

        /// <summary>
        /// Awake assigns this without checking for an existing instance, so the DataManager that
        /// woke most recently is the one everyone reads.
        /// </summary>
        public static DataManager Instance;
        /// <summary>
        /// Within this class the balances change only in OnUserVirtualCurrencyUpdated, which copies
        /// in the final amounts reported by the server and never adds locally.
        /// </summary>
        public Currency GameCurrency = new Currency();
        /// <summary>
        /// GetCurrentSelectedWeapon matches this against WeaponConfig.weaponID.
        /// </summary>
        public int selectedWeaponID;
        /// <summary>
        /// Searched linearly by weapon ID. Entries are returned by reference, so tuning written by
        /// OnWeaponAdDataReceivedFromFirebase changes the shared configs.
        /// </summary>
        public List<WeaponConfig> weaponConfigs;




        /// <summary>
        /// Defines which cars are valid. Stored or server configs for car names missing from
        /// carList are dropped, and its per-car counts cap how long ad and survey unlocks stay
        /// usable.
        /// </summary>
        public CarListContainer carListContainer;
        public GameTye gameType;
        public string carData;
        public string playerData;
        /// <summary>
        /// This build's car data version. When needToPatch is set, Init runs ApplyPatchOnCarData
        /// whenever this differs from the stored CarDataVersion.
        /// </summary>
        public string version;
        /// <summary>
        /// Copied into the ForceUpdateCarDataOnServerVersion pref after a successful server sync.
        /// While that pref is empty every Init repeats the repair and sync, so an empty value here
        /// keeps the sync running on each start.
        /// </summary>
        public string forceDataUpdateOnServerVersion;
        /// <summary>
        /// Gates the version-based patch step in Init.
        /// </summary>
        public bool needToPatch;
        /// <summary>
        /// This build's version number. Login stops at the force update view when
        /// gameSettings.forceUpdateVersion is greater.
        /// </summary>
        public int forceUpdateVersion;

        public ObscuredBool isGameSettingsUpdated;

        /// <summary>
        /// GetBadWordFilteredString matches these case-insensitively, applying the English entries
        /// before the Arabic ones.
        /// </summary>
        public List<String> englishBadWords = new List<string>();
        public List<String> arabicBadWords = new List<string>();

        public SecureGameSettings gameSettings = new SecureGameSettings();
        public SocialData socialData = new SocialData();

        public float burnout;

        public TafgerCarConfig tafgerCarData;

        #region Events

        /// <summary>
        /// Static event raised by Init after car data is loaded, except when Init is called with
        /// false. Because it is static, handlers outlive any one DataManager and must unsubscribe
        /// themselves.
        /// </summary>
        public delegate void OnDataInitilizationSuccess();

        public static event OnDataInitilizationSuccess onDataInitilizationSuccess;

        private void RaiseOnDataInitilizationSuccess()
        {
            if (onDataInitilizationSuccess != null)
                onDataInitilizationSuccess();
        }

        #endregion

        #region Events2

        /// <summary>
        /// Raised after each successful balance update, passing the shared GameCurrency object
        /// rather than a copy.
        /// </summary>
        public delegate void OnCurrencyDataUpdated(Currency currency);

        public static event OnCurrencyDataUpdated onCurrencyDataUpdated;

        private void RaiseOnCurrencyDataUpdated(Currency currency)
        {
            if (onCurrencyDataUpdated != null)
                onCurrencyDataUpdated(currency);
        }

        #endregion

        #endregion

        /// <summary>
        /// Maps value linearly onto 0..1, e.g. value 15, min 10, max 30 gives 5 / 20 = 0.25.
        /// Nothing clamps, so values outside the range give results below 0 or above 1. If max
        /// equals min, the float division yields infinity or NaN instead of throwing.
        /// </summary>
        public static float GetNormalSliderValue(float value, float min, float max)
        {
            return (value - min) / (max - min);
        }

        #region Life Cycle

        /// <summary>
        /// Runs before OnEnable. It publishes the instance and applies the first-run quality
        /// choice.
        /// </summary>
        private void Awake()
        {
            Instance = this;

            SetGameQuality();

            Debug.Log("Datamanager Awake");
        }

        /// <summary>
        /// Each subscription here has a matching removal in OnDisable, so a disabled or destroyed
        /// manager stops receiving login, car change and scene callbacks.
        /// </summary>
        private void OnEnable()
        {
            Debug.Log("Datamanager Enable");
            PlayfabManager.onPlayfabLoginDone += PlayfabManagerOnOnPlayfabLoginDone;

            UIManager.onCarChanged += UiManagerOnOnCarChanged;

            SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;

            SceneManager.sceneUnloaded += SceneManagerOnSceneUnloaded;
        }

        private void OnDisable()
        {
            PlayfabManager.onPlayfabLoginDone -= PlayfabManagerOnOnPlayfabLoginDone;
            UIManager.onCarChanged -= UiManagerOnOnCarChanged;

            SceneManager.sceneLoaded -= SceneManagerOnSceneLoaded;

            SceneManager.sceneUnloaded -= SceneManagerOnSceneUnloaded;
        }

        /// <summary>
        /// Every car change uploads flagged car edits and saves the local blob.
        /// </summary>
        private void UiManagerOnOnCarChanged()
        {
            CheckAndUpdateCarDataToUserData();
        }

        private void SceneManagerOnSceneLoaded(Scene scene, LoadSceneMode sceneMode)
        {
        }

        /// <summary>
        /// Unloading the garage is a save point that uploads flagged cars and writes local data.
        /// Equals is an ordinal, case-sensitive comparison, so the scene name must match exactly.
        /// </summary>
        private void SceneManagerOnSceneUnloaded(Scene scene)
        {
            if (scene.name.Equals("CarGarage"))
            {
                Debug.LogError("Garage is Unloaded");
                CheckAndUpdateCarDataToUserData();
            }
        }

        #endregion

        #region Settings
        /// <summary>
        /// Returns 7 when nothing has been stored. SetGameQuality writes it on the first run.
        /// </summary>
        public int QualityLevel
        {
            get => ObscuredPrefs.GetInt("QualityLevel", 7); set => ObscuredPrefs.SetInt("QualityLevel", value);
        }

        /// <summary>
        /// Returns -1 when no drift mode has been saved.
        /// </summary>
        public int SelectedDriftMode
        {
            get => ObscuredPrefs.GetInt("VPDriftMODE", -1);
            set => ObscuredPrefs.SetInt("VPDriftMODE", value);
        }
        #endregion

        #region CarData

        private CarConfigData _carConfig;

        /// <summary>
        /// Replaced as a whole by InitCarConfigData, the patch and server downloads, so callers
        /// should not hold an old reference. Most members dereference it without a null check,
        /// which means Init must have loaded it first.
        /// </summary>
        public CarConfigData CarConfig
        {
            get { return _carConfig; }
            set { _carConfig = value; }
        }



        /// <summary>
        /// Builds a new compact snapshot on every read from the current CarConfig: selections,
        /// colours as hex strings, front axle sizes and both suspension values. The body colour
        /// uses ToHtmlStringRGB, so its alpha is not included.
        /// </summary>
        public NetworkCarConfig networkCarData
        {
            get
            {
                NetworkCarConfig networkCarConfig = new NetworkCarConfig
                {
                    eyeId = CarConfig.SelectedCarEyesIndex,
                    isBC = CarConfig.BodyCoverActivateState,
                    bColor = ColorUtility.ToHtmlStringRGB(CarConfig.BodyPaintColor),
                    bGloss = CarConfig.Glossiness,
                    decalId = CarConfig.PresetDecalId,
                    rId = CarConfig.RimId,
                    tId = CarConfig.TyreId,
                    rColor = CarConfig.RimColorHtmlString,
                    gColor = CarConfig.WindShieldColorHtmlString,
                    RS = CarConfig.FrontAxelRimSize,
                    TW = CarConfig.FrontAxelTrackWidth,
                    WH = CarConfig.FrontAxelTyreDiameter,
                    WW = CarConfig.FrontAxelWheelWidth,
                    FAS = CarConfig.FrontAxleSuspension,
                    RAS = CarConfig.RearAxleSuspension,
                };
                return networkCarConfig;
            }
        }

        /// <summary>
        /// Kept in plain PlayerPrefs. It is empty when never set, and an empty value never equals a
        /// non-empty version, so the patch runs when needToPatch is on. Login overwrites it with
        /// the server record of the same name.
        /// </summary>
        private string CarDataVersion
        {
            get => PlayerPrefs.GetString("CarDataVersion", string.Empty);
            set => PlayerPrefs.SetString("CarDataVersion", value);
        }

        /// <summary>
        /// Stays empty until CheckAndUpdateDataOnServer succeeds, and Init treats an empty value as
        /// meaning the server sync is still needed.
        /// </summary>
        private string ForceDataUpdateOnServerVersion
        {
            get => PlayerPrefs.GetString("ForceUpdateCarDataOnServerVersion", string.Empty);
            set => PlayerPrefs.SetString("ForceUpdateCarDataOnServerVersion", value);
        }

        private bool _isPolice;

        public bool IsPolice
        {
            get => _isPolice;
            set => _isPolice = value;
        }

        /// <summary>
        /// Stored as an int and cast to WeatherTypes, with 3 as the value when unset. The key
        /// string must stay as written for saved values to be found.
        /// </summary>
        public WeatherTypes SelectedWeather
        {
            get { return (WeatherTypes)ObscuredPrefs.GetInt("SelectedWether", 3); }
            set { ObscuredPrefs.SetInt("SelectedWether", (int)value); }
        }
        #endregion
        #region

        public enum GameTye
        {
            Local,
            Multiplayer
        }

        #endregion

        #region PlayerData

        /// <summary>
        /// The PlayFab ID of the account whose data is stored locally. Init records it and login
        /// compares against it to detect an account switch.
        /// </summary>
        public string LastPlayfabID
        {
            get => ObscuredPrefs.GetString("LastPlayfabID", string.Empty);
            set => ObscuredPrefs.SetString("LastPlayfabID", value);
        }

        #endregion

        #region UnlockByAdData

        /// <summary>
        /// One counter per car, keyed by the prefix plus the id, e.g. car 4 uses
        /// PlayCountForWatchAdOfCar4.
        /// </summary>
        public int GetPlayCountForWatchAdOfCar(int carID)
        {
            return ObscuredPrefs.GetInt("PlayCountForWatchAdOfCar" + carID);
        }

        public void AddPlayCountForWatchAdOfCar(int carID)
        {
            ObscuredPrefs.SetInt("PlayCountForWatchAdOfCar" + carID, GetPlayCountForWatchAdOfCar(carID) + 1);
        }

        /// <summary>
        /// Sets the counter to 1, not 0, because CanUseUnlockedByWatchAdCar treats 0 as unusable.
        /// This reset is what makes the car usable.
        /// </summary>
        public void ResetPlayCountForWatchAdOfCar(int carID)
        {
            ObscuredPrefs.SetInt("PlayCountForWatchAdOfCar" + carID, 1);
        }

        public int GetPlayCountForSurveyOfCar(int carID)
        {
            return ObscuredPrefs.GetInt("PlayCountForSurveyOfCar" + carID);
        }

        public void AddPlayCountForSurveyOfCar(int carID)
        {
            ObscuredPrefs.SetInt("PlayCountForSurveyOfCar" + carID, GetPlayCountForSurveyOfCar(carID) + 1);
        }

        /// <summary>
        /// Like the ad counter, this reset to 1 is what makes CanUseUnlockedBySurveyCar return
        /// true.
        /// </summary>
        public void ResetPlayCountForSurveyOfCar(int carID)
        {
            ObscuredPrefs.SetInt("PlayCountForSurveyOfCar" + carID, 1);
        }

        #endregion

        #region Events

        /// <summary>
        /// Entry point after login. It runs the force update check, hides the loading views, then
        /// chooses between downloading server data, continuing with local data, or asking the
        /// player before replacing data from another account.
        /// </summary>
        private void PlayfabManagerOnOnPlayfabLoginDone(bool issuccess, bool isnewlycreated)
        {
            Debug.LogError("Force Update Version : " + gameSettings.forceUpdateVersion);
            // This check runs first, even when login failed. Returning here leaves the loading
            // views on screen, so the game cannot go further.
            if (gameSettings.forceUpdateVersion > forceUpdateVersion)
            {
                OnForceUpdateGame();
                return;
            }

            AdditiveUIManager.instance.loadingPopup.HideView();
            AdditiveUIManager.instance.gameLoginView.HideView();
            AdditiveUIManager.instance.loadingView.HideView();
            if (issuccess)
            {
                // The server copy replaces the local CarDataVersion, so Init's patch decision
                // follows the account rather than the device.
                if (PlayfabManager.Instance.userDataRecords.ContainsKey("CarDataVersion"))
                {
                    CarDataVersion = PlayfabManager.Instance.userDataRecords["CarDataVersion"].Value;
                }

                string carConfigDataString = GetCarConfigDataString();
                // An existing account with no local car data must download from the server. A new
                // account, or any local data, falls through to the normal start.
                if (string.IsNullOrEmpty(carConfigDataString) && !isnewlycreated)
                {
                    OnUpdateUserDataFromServer();
                }
                else
                {
                    Debug.Log("Start Normaly");
                    // An empty LastPlayfabID (first run) or the same account keeps the local data.
                    // For a different account the player must confirm a download, because the
                    // local blob belongs to the other account.
                    if (string.IsNullOrEmpty(LastPlayfabID) || LastPlayfabID.Equals(PlayfabManager.Instance.PlayfabID))
                    {
                        Debug.Log("Start Init");
                        Init();
                    }
                    else
                    {
                        AdditiveUIManager.instance.messageView.ShowView(
                            LocalizationManager.GetTermTranslation(
                                "YOU MUST UPDATE YOUR DATA FROM SERVER DUE TO ACCOUNT CHANGED"), false, 0,
                            OnUpdateUserDataFromServer);
                    }
                }
            }
            else
            {
                // A failed login still runs Init on the local data.
                Init();
            }
        }

        #endregion
        public Material GetDiscBrakeMaterial()
        {
            return carListContainer.discBrakeMaterial;
        }
        /// <summary>
        /// A car is usable while 1 &lt;= count &lt;= useCountOfSurveyUnlockedCar. Example: with a
        /// limit of 3, the reset gives 1, plays raise it to 2 and 3 (still usable), and 4 is
        /// refused. carIndex must be valid for carList or the indexer throws.
        /// </summary>
        public bool CanUseUnlockedBySurveyCar(int carIndex)
        {
            int count = GetPlayCountForSurveyOfCar(carIndex);

            if (count == 0)
            {
                return false;
            }

            return count <= carListContainer.carList[carIndex].useCountOfSurveyUnlockedCar;
        }

        /// <summary>
        /// Uses the same rule with adCountToPlay as the upper bound: 0 means unusable, and counts
        /// from 1 up to the limit are allowed.
        /// </summary>
        public bool CanUseUnlockedByWatchAdCar(int carIndex)
        {
            int count = GetPlayCountForWatchAdOfCar(carIndex);

            if (count == 0)
            {
                return false;
            }

            return count <= carListContainer.carList[carIndex].adCountToPlay;
        }

        /// <summary>
        /// Overwrites four tuning values on each weapon found by the ID inside each value; the
        /// dictionary keys are not used. Unknown IDs are logged and skipped, and a null dictionary
        /// changes nothing.
        /// </summary>
        public void OnWeaponAdDataReceivedFromFirebase(Dictionary<string, WeaponAdData> allWeaponAdData)
        {
            if (allWeaponAdData != null)
            {
                foreach (KeyValuePair<string, WeaponAdData> pair in allWeaponAdData)
                {
                    WeaponConfig weaponConfig = GetWeaponConfigById(pair.Value.ID);
                    if (weaponConfig != null)
                    {
                        weaponConfig.ammoCountToAddByAd = pair.Value.AmmoCountOnAd;
                        weaponConfig.requiredVideoAdToUnlock = pair.Value.WhatAdCountToUnlockGun;
                        weaponConfig.hitDamage = pair.Value.HitDamage;
                        weaponConfig.unloadAmmoCountToAddByAd = pair.Value.UnloadAmmoCountToAddByAd;
                    }
                    else
                    {
                        Debug.Log("Weapon not Found");
                    }
                }
            }
        }
        /// <summary>
        /// Returns the first config with a matching ID, or null when none matches.
        /// </summary>
        public WeaponConfig GetWeaponConfigById(int gunID)
        {
            foreach (WeaponConfig config in weaponConfigs)
            {
                if (config.weaponID == gunID)
                {
                    return config;
                }
            }
            return null;
        }
        public WeaponConfig GetCurrentSelectedWeapon()
        {
            foreach (WeaponConfig config in weaponConfigs)
            {
                if (config.weaponID == selectedWeaponID)
                {
                    return config;
                }
            }

            return null;
        }
        /// <summary>
        /// True only when every weapon has IsFirstTimeUsed. An empty list gives 0 == 0 and so
        /// returns true.
        /// </summary>
        public bool IsAllWeaponFirstTimeUsed()
        {
            bool isallweaponfirsttimeused = false;
            int totalweaponused = 0;
            for (int i = 0; i < weaponConfigs.Count; i++)
            {
                if (weaponConfigs[i].IsFirstTimeUsed)
                {
                    totalweaponused++;
                }
            }
            if (totalweaponused == weaponConfigs.Count)
            {
                isallweaponfirsttimeused = true;
            }

            return isallweaponfirsttimeused;
        }

        /// <summary>
        /// For each word, a lower-cased Contains check comes first, then Regex.Replace with the
        /// escaped word and IgnoreCase masks every occurrence with the same number of asterisks.
        /// Example: "Hello" with the word "ELL" becomes "H***o". There are no word boundaries, so
        /// matches inside longer words are masked too. A null input throws once either list has an
        /// entry.
        /// </summary>
        public string GetBadWordFilteredString(string originalString)
        {
            foreach (string badWord in englishBadWords)
            {
                if (originalString.ToLower().Contains(badWord.ToLower()))
                {
                    originalString = System.Text.RegularExpressions.Regex.Replace(originalString,
                        System.Text.RegularExpressions.Regex.Escape(badWord),
                        GetGenerecSignStringForBadWord(badWord),
                        System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
            }

            foreach (string badWord in arabicBadWords)
            {
                if (originalString.ToLower().Contains(badWord.ToLower()))
                {
                    originalString = System.Text.RegularExpressions.Regex.Replace(originalString,
                        System.Text.RegularExpressions.Regex.Escape(badWord),
                        GetGenerecSignStringForBadWord(badWord),
                        System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
            }

            return originalString;
        }

        /// <summary>
        /// Produces one asterisk per character, e.g. "abc" gives "***"; an empty word gives an
        /// empty string.
        /// </summary>
        private string GetGenerecSignStringForBadWord(string badWord)
        {
            string signString = string.Empty;
            for (int i = 0; i < badWord.ToCharArray().Length; i++)
            {
                signString += "*";
            }

            return signString;
        }

        #region Force Update

        /// <summary>
        /// Confirming the view calls OnConfirmUpdateGameFromStore.
        /// </summary>
        public void OnForceUpdateGame()
        {
            AdditiveUIManager.instance.forceUpdateGameView.ShowView(
                LocalizationManager.GetTermTranslation("FORCE_UPDATE_GAME"), OnConfirmUpdateGameFromStore);
        }

        #endregion

        #region CarConfig API

        /// <summary>
        /// Saves the whole local blob first, then uploads only this car under carId. The response
        /// clears IsUpdated for the keys it returns.
        /// </summary>
        public void UpdateSingleCarDataOnServer(string carId, CarConfig carConfig)
        {
            WriteCarConfigData();
            Dictionary<string, string> data = new Dictionary<string, string>();
            data[carId] = JsonConvert.SerializeObject(carConfig);
            PlayfabManager.Instance.UpdateCarDataInUserData(data, OnUpdateCarDataInUserDataResponce);
        }

        /// <summary>
        /// The selected car's Name is used as the server key.
        /// </summary>
        public void UpdateSelectedCarDataOnServer()
        {
            UpdateSingleCarDataOnServer(CarConfig.SelectedCarConfig.Name, CarConfig.SelectedCarConfig);
        }

        /// <summary>
        /// Uploads every car whether flagged or not, and makes no call when there are no configs.
        /// </summary>
        public void ForceUpdateCarDataToUserData()
        {
            Dictionary<string, string> dataToStore = new Dictionary<string, string>();
            foreach (KeyValuePair<string, CarConfig> configPair in CarConfig.Configs)
            {
                dataToStore[configPair.Key] = JsonConvert.SerializeObject(configPair.Value);
            }

            if (dataToStore.Count > 0)
            {
                PlayfabManager.Instance.UpdateCarDataInUserData(dataToStore, OnUpdateCarDataInUserDataResponce);
            }
        }

        /// <summary>
        /// Passes an empty key list. The loading popup stays up until
        /// GetCarDataFromUserDataCallback hides it, and that callback then runs Init.
        /// </summary>
        public void OnUpdateUserDataFromServer()
        {
            Debug.Log("Load All Data From Playfab");
            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("LOADING DATA FROM SERVER"));
            PlayfabManager.Instance.GetCarDataFromUserInternalData(new List<string>(), GetCarDataFromUserDataCallback);
        }

        /// <summary>
        /// Deleting the stored blob makes InitCarConfigData fall back to
        /// CarConfigData.GetDefaultData and save it. Init(false) skips the data-ready event, and
        /// then all the default configs are uploaded.
        /// </summary>
        public void OnResetGameData()
        {
            ObscuredPrefs.DeleteKey("CarConfigData");
            Init(false);
            ForceUpdateCarDataToUserData();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Judges the format from the first entry only: if its JSON contains ShortName, the whole
        /// set is stored as OldCarConfigData for ApplyPatchOnCarData to convert. Otherwise only
        /// cars listed in carListContainer are kept. Either way the blob is written before Init
        /// reads it back. isSuccess is not read, and an empty dictionary takes the new-format path
        /// and stores an empty config set.
        /// </summary>
        private void GetCarDataFromUserDataCallback(bool isSuccess, Dictionary<string, string> carData)
        {
            AdditiveUIManager.instance.loadingPopup.HideView();
            bool isOldCarConfig = false;
            foreach (var data in carData)
            {
                isOldCarConfig = data.Value.Contains("ShortName");
                break;
            }

            if (isOldCarConfig)
            {
                // IsUpdated is cleared because these entries came from the server and need no
                // upload.
                oldCarConfig = new OldCarConfigData
                {
                    SelectedCarId = 0, Configs = new Dictionary<string, OldCarConfig>()
                };

                foreach (KeyValuePair<string, string> data in carData)
                {
                    oldCarConfig.Configs[data.Key] = JsonConvert.DeserializeObject<OldCarConfig>(data.Value);
                    oldCarConfig.Configs[data.Key].IsUpdated = false;
                }

                Debug.Log("Save Car Data : " + JsonConvert.SerializeObject(oldCarConfig));
                ObscuredPrefs.SetString("CarConfigData", JsonConvert.SerializeObject(oldCarConfig));
            }
            else
            {
                CarConfig = new CarConfigData
                {
                    SelectedCarId = 0, Configs = new Dictionary<string, CarConfig>()
                };

                // Looping over the container instead of the server data drops server entries for
                // cars this build does not list.
                foreach (CarsContainer carsContainer in carListContainer.carList)
                {
                    if (carData.ContainsKey(carsContainer.carName))
                    {
                        CarConfig.Configs[carsContainer.carName] =
                            JsonConvert.DeserializeObject<CarConfig>(carData[carsContainer.carName]);
                        CarConfig.Configs[carsContainer.carName].IsUpdated = false;
                    }
                }

                Debug.Log("Save Car Data : " + JsonConvert.SerializeObject(CarConfig));
                ObscuredPrefs.SetString("CarConfigData", JsonConvert.SerializeObject(CarConfig));
            }

            Debug.LogError("Car Congig Count : " + carData.Count);

            Init();
        }

        /// <summary>
        /// Reads the UnlockedCar record as a JSON list of car names. Each name that exists locally
        /// and is still locked is unlocked, flagged, saved and uploaded, all in one call; unknown
        /// names are ignored. Parse errors are logged and rethrown, which stops Init before
        /// PlayerManager.UpdateUnlockedCar.
        /// </summary>
        private void UpdateUnlockedDataToUserData()
        {
            try
            {
                if (PlayfabManager.Instance.userDataRecords != null &&
                    PlayfabManager.Instance.userDataRecords.ContainsKey("UnlockedCar") &&
                    !string.IsNullOrEmpty(PlayfabManager.Instance.userDataRecords["UnlockedCar"].Value))
                {
                    List<string> unlockedCars = JsonConvert.DeserializeObject<List<string>>(
                        PlayfabManager.Instance.userDataRecords["UnlockedCar"].Value);

                    if (unlockedCars.Count > 0)
                    {
                        Dictionary<string, string> dataToSend = new Dictionary<string, string>();

                        foreach (string carName in unlockedCars)
                        {
                            if (CarConfig.Configs.ContainsKey(carName) && CarConfig.Configs[carName].IsLocked)
                            {
                                CarConfig.Configs[carName].IsLocked = false;
                                CarConfig.Configs[carName].IsUpdated = true;
                                dataToSend[carName] = JsonConvert.SerializeObject(CarConfig.Configs[carName]);
                            }
                        }

                        if (dataToSend.Count > 0)
                        {
                            WriteCarConfigData();
                            PlayfabManager.Instance.UpdateCarDataInUserData(
                                dataToSend, OnUpdateCarDataInUserDataResponce);
                        }
                    }
                }

                if (PlayfabManager.Instance.userDataRecords != null &&
                    PlayfabManager.Instance.userDataRecords.ContainsKey("UnlockedSkin") &&
                    !string.IsNullOrEmpty(PlayfabManager.Instance.userDataRecords["UnlockedSkin"].Value))
                {
                    List<string> unlockedSkins = JsonConvert.DeserializeObject<List<string>>(
                        PlayfabManager.Instance.userDataRecords["UnlockedSkin"].Value);

                    if (unlockedSkins.Count > 0)
                    {
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
                throw;
            }
        }

        /// <summary>
        /// Only IsUpdated cars are sent, but the local blob is written even when nothing needed
        /// uploading.
        /// </summary>
        private void CheckAndUpdateCarDataToUserData()
        {
            Dictionary<string, string> dataToStore = new Dictionary<string, string>();
            foreach (KeyValuePair<string, CarConfig> configPair in CarConfig.Configs)
            {
                if (configPair.Value.IsUpdated)
                {
                    Debug.Log("Updated Car : " + configPair.Key);
                    dataToStore[configPair.Key] = JsonConvert.SerializeObject(configPair.Value);
                }
            }

            if (dataToStore.Count > 0)
            {
                PlayfabManager.Instance.UpdateCarDataInUserData(dataToStore, OnUpdateCarDataInUserDataResponce);
            }
            WriteCarConfigData();
        }

        /// <summary>
        /// Clears IsUpdated for each key in updatedCarData and skips keys with no local config.
        /// Which cars count as saved therefore depends on the keys returned; isSuccess is not read.
        /// </summary>
        private void OnUpdateCarDataInUserDataResponce(bool isSuccess, Dictionary<string, string> updatedCarData)
        {
            foreach (KeyValuePair<string, string> data in updatedCarData)
            {
                if (CarConfig.Configs.ContainsKey(data.Key))
                {
                    CarConfig.Configs[data.Key].IsUpdated = false;
                }
            }
        }

        /// <summary>
        /// Counts configs whose IsLocked is false.
        /// </summary>
        public int GetUnlockedCarsCount()
        {
            int unlockedCarCars = 0;
            foreach (KeyValuePair<string, CarConfig> configPair in CarConfig.Configs)
            {
                if (!configPair.Value.IsLocked)
                    unlockedCarCars++;
            }

            return unlockedCarCars;
        }

        #endregion

        #region GameCurrency Works

        /// <summary>
        /// A positive amount goes to PlayFab, and the result passes through
        /// OnUserVirtualCurrencyUpdated. Zero or a negative amount skips the server and reports
        /// success with the current balance, e.g. amount 0 calls action(true, 0). Passing false for
        /// canShowLoadingPopup suppresses the popup, but the handler still hides it.
        /// </summary>
        public void AddUserVirtualCurrency(CurrencyType currencyType, int amount, Action<bool, int> action, bool canShowLoadingPopup = true)
        {
            if (amount > 0)
            {
                if (canShowLoadingPopup)
                    AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("UPDATING CURRENCY"));
                PlayfabManager.Instance.AddUserVirtualCurrency(currencyType, amount,
                    (isSuccess, updatedAmount, finalAmount) =>
                    {
                        OnUserVirtualCurrencyUpdated(isSuccess, currencyType, updatedAmount, finalAmount, action);
                    });
            }
            else
            {
                OnUserVirtualCurrencyUpdated(true, currencyType, amount, GameCurrency.GetCurrency(currencyType),
                    action);
            }
        }

        /// <summary>
        /// Behaves like AddUserVirtualCurrency. A negative amount is not turned into an addition;
        /// it is reported back unchanged with the current balance.
        /// </summary>
        public void SubtractUserVirtualCurrency(CurrencyType currencyType, int amount, Action<bool, int> action, bool canShowLoadingPopup = true)
        {
            if (amount > 0)
            {
                if (canShowLoadingPopup)
                    AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("UPDATING CURRENCY"));
                PlayfabManager.Instance.SubtractUserVirtualCurrency(currencyType, amount,
                    (isSuccess, updatedAmount, finalAmount) =>
                    {
                        OnUserVirtualCurrencyUpdated(isSuccess, currencyType, updatedAmount, finalAmount, action);
                    });
            }
            else
            {
                OnUserVirtualCurrencyUpdated(true, currencyType, amount, GameCurrency.GetCurrency(currencyType),
                    action);
            }
        }

        /// <summary>
        /// The server's final amount replaces the local balance rather than adjusting it. For Coin
        /// and Key it is also sent to player statistics after an (int) cast, which in C#'s default
        /// unchecked context wraps values outside the int range. The event fires before the
        /// caller's action. On failure the balance is left as it was, and action must not be null.
        /// </summary>
        public void OnUserVirtualCurrencyUpdated(bool isSuccess, CurrencyType currencyType, int updatedAmount,
            long finalAmount, Action<bool, int> action)
        {
            AdditiveUIManager.instance.loadingPopup.HideView();
            if (isSuccess)
            {
                Debug.Log("Update Currency Success : Modification : " + updatedAmount + " Final Balance : " +
                          finalAmount);

                GameCurrency.SetCurrency(currencyType, finalAmount);
                if (currencyType == CurrencyType.Coin)
                {
                    PlayerManager.instance.UpdateCoinsStatiscticsOfPlayer(PlayfabManager.Instance.PlayfabID,
                        (int) finalAmount);
                }
                else if (currencyType == CurrencyType.Key)
                {
                    PlayerManager.instance.UpdateKeysStatiscticsOfPlayer(PlayfabManager.Instance.PlayfabID,
                        (int) finalAmount);
                }

                RaiseOnCurrencyDataUpdated(GameCurrency);
                action.Invoke(true, updatedAmount);
            }
            else
            {
                Debug.Log("Update Currency failed");
                action.Invoke(false, updatedAmount);
            }
        }

        #endregion

        /// <summary>
        /// Opens the game's store page.
        /// </summary>
        public void OnConfirmUpdateGameFromStore()
        {
            Debug.Log("Start Updating Game");
            Application.OpenURL("market://details?id=com.example.KingofSteering");
        }

        #region Game Quality

        /// <summary>
        /// Runs once per install, because the flag in PlayerPrefs is set before the choice is made.
        /// systemMemorySize is in megabytes: 1024 or less picks level 6, anything more picks 7,
        /// e.g. 3000 MB gives 7. The level is saved in QualityLevel and applied with expensive
        /// changes allowed.
        /// </summary>
        private void SetGameQuality()
        {
            if (PlayerPrefs.GetInt("Is_Game_Quality_Set") == 0) //Not set
            {
                PlayerPrefs.SetInt("Is_Game_Quality_Set", 1);
                float deviceMemory = SystemInfo.systemMemorySize;
                Debug.Log("Device Memory : " + deviceMemory);
                if (deviceMemory <= 1024)
                {
                    Debug.Log("Set Low");
                    QualityLevel = 6;
                    QualitySettings.SetQualityLevel(6, true);
                }
                else
                {
                    Debug.Log("Set Medium");
                    QualityLevel = 7;
                    QualitySettings.SetQualityLevel(7, true);
                }
            }
        }

        #endregion

        #region Car Config

        /// <summary>
        /// The order matters. The patch rewrites the stored blob before InitCarConfigData reads it,
        /// the event fires only after data is loaded, and repairs run before the server sync so
        /// that repaired cars are part of the upload.
        /// </summary>
        private void Init(bool needDataInitilizationCalls = true)
        {
            LastPlayfabID = PlayfabManager.Instance.PlayfabID;

            if (needToPatch)
            {
                // A version change triggers one patch run. The new version is then stored locally
                // and pushed to the server, and the result of that push is ignored.
                if (!version.Equals(CarDataVersion))
                {
                    ApplyPatchOnCarData();
                    CarDataVersion = version;

                    Dictionary<string, string> data = new Dictionary<string, string>();
                    data["CarDataVersion"] = CarDataVersion;
                    PlayfabManager.Instance.UpdateUserData(PlayfabManager.Instance.PlayfabID, data,
                        new List<string>(), (b, s) => { });
                }
            }

            InitCarConfigData();

            if (needDataInitilizationCalls)
                RaiseOnDataInitilizationSuccess();

            // Repair and full server sync run only while no successful sync has been recorded.
            if (string.IsNullOrEmpty(ForceDataUpdateOnServerVersion))
            {
                CheckForNullDataAfterPatch();
                CheckAndUpdateDataOnServer();
            }

            // Runs on every Init but changes only cars that still hold PaintData.
            ApplyCarPaintDataPatch();

            UpdateUnlockedDataToUserData();
            PlayerManager.instance.UpdateUnlockedCar();
        }

        /// <summary>
        /// Parses the legacy PaintData JSON into DecalData and clears PaintData so each car
        /// converts only once. IsUpdated queues the upload. The local blob is not written here; it
        /// is saved by the next WriteCarConfigData.
        /// </summary>
        public void ApplyCarPaintDataPatch()
        {
            foreach (KeyValuePair<string, CarConfig> configPair in CarConfig.Configs)
            {
                if (!string.IsNullOrEmpty(configPair.Value.PaintData))
                {
                    configPair.Value.DecalData =
                        JsonConvert.DeserializeObject<Dictionary<string, List<DecalLayer>>>(
                            configPair.Value.PaintData);
                    configPair.Value.PaintData = string.Empty;
                    configPair.Value.IsUpdated = true;

                    Debug.LogError("Applyed car decal data patch on car : " + configPair.Value.Name);
                }
            }
        }

        /// <summary>
        /// Prunes local configs to the cars in carList, saves, and builds one JSON entry per kept
        /// car. It then fetches the server entries, deletes server keys missing locally and uploads
        /// the kept cars. A duplicate carName in carList makes Add throw ArgumentException.
        /// </summary>
        private void CheckAndUpdateDataOnServer()
        {
            List<string> keysToRemove = new List<string>();
            Dictionary<string, string> dataDic = new Dictionary<string, string>();
            Dictionary<string, CarConfig> updatedConfigs = new Dictionary<string, CarConfig>();
            Debug.LogError("Before Car Config : " + CarConfig.Configs.Count);
            for (int i = 0; i < carListContainer.carList.Count; i++)
            {
                if (CarConfig.Configs.ContainsKey(carListContainer.carList[i].carName))
                {
                    updatedConfigs.Add(carListContainer.carList[i].carName,
                        CarConfig.Configs[carListContainer.carList[i].carName]);
                    dataDic[carListContainer.carList[i].carName] =
                        JsonConvert.SerializeObject(CarConfig.Configs[carListContainer.carList[i].carName]);
                }
            }

            // Configs for cars missing from the container are discarded locally as well.
            CarConfig.Configs = updatedConfigs;
            Debug.LogError("After Car Config : " + CarConfig.Configs.Count);

            WriteCarConfigData();
            PlayfabManager.Instance.GetCarDataFromUserInternalData(new List<string>(),
                (isSuccess, carData) =>
                {
                    if (isSuccess)
                    {
                        foreach (KeyValuePair<string, string> serverCarDataPair in carData)
                        {
                            if (!CarConfig.Configs.ContainsKey(serverCarDataPair.Key))
                            {
                                keysToRemove.Add(serverCarDataPair.Key);
                            }
                        }

                        Debug.LogError("Update Data on Server");
                        PlayfabManager.Instance.RemoveAndUpdateCarDataInUserInternalData(dataDic,
                            (isUpdateSuccess, updatedData) =>
                            {
                                if (isUpdateSuccess)
                                {
                                    Debug.Log("Data Update Success : " + JsonConvert.SerializeObject(updatedData));

                                    // Recording the build's value ends the repeated syncs, as long
                                    // as that value is non-empty.
                                    ForceDataUpdateOnServerVersion = forceDataUpdateOnServerVersion;
                                }
                                else
                                {
                                    Debug.Log("Data Update Failed : " + JsonConvert.SerializeObject(updatedData));
                                }
                            });

                        Debug.LogError("Keys To Remove : " + JsonConvert.SerializeObject(keysToRemove));
                        PlayfabManager.Instance.RemoveCarDataInUserInternalData(keysToRemove,
                            (isUpdateSuccess, removedKeys) =>
                            {
                                if (isUpdateSuccess)
                                {
                                    Debug.Log("Data Removed Success : " + JsonConvert.SerializeObject(removedKeys));
                                }
                                else
                                {
                                    Debug.Log("Data Removed Failed : " + JsonConvert.SerializeObject(removedKeys));
                                }
                            });
                    }
                });
        }

        /// <summary>
        /// Either loads the stored blob and runs FixData against the container, or creates defaults
        /// and saves them at once so the next read finds data.
        /// </summary>
        private void InitCarConfigData()
        {
            string configString = GetCarConfigDataString();
            Debug.Log("Car Config Data : " + configString);
            CarConfig = new CarConfigData
            {
                SelectedCarId = 0,
                Configs = new Dictionary<string, CarConfig>()
            };

            if (!string.IsNullOrEmpty(configString))
            {
                CarConfig = JsonConvert.DeserializeObject<CarConfigData>(configString);
                CarConfig.FixData(carListContainer);
            }
            else
            {
                CarConfig = CarConfigData.GetDefaultData(carListContainer);
                WriteCarConfigData();
            }

            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Holds old-format data downloaded from the server; only GetCarDataFromUserDataCallback
        /// writes it.
        /// </summary>
        private OldCarConfigData oldCarConfig;

        /// <summary>
        /// Converts a blob marked by ShortName into the new format, and returns at once for data
        /// already in the new format. Outer exceptions are logged and rethrown, which stops Init.
        /// </summary>
        private void ApplyPatchOnCarData()
        {
            try
            {
                Debug.LogError("Patching Data...");
                string carConfigData = GetCarConfigDataString();
                if (!carConfigData.Contains("ShortName")) return;

                if (!string.IsNullOrEmpty(carConfigData))
                {
                    Debug.LogError("1");
                    OldCarConfigData data = JsonConvert.DeserializeObject<OldCarConfigData>(carConfigData);
                    List<string> keysToRemove = new List<string>();
                    CarConfig = new CarConfigData { SelectedCarId = data.SelectedCarId };
                    // An out-of-range selection falls back to 0, e.g. 12 with 10 cars becomes 0.
                    if (CarConfig.SelectedCarId < 0 || CarConfig.SelectedCarId >= carListContainer.carList.Count)
                    {
                        CarConfig.SelectedCarId = 0;
                    }

                    Debug.LogError("2");

                    CarConfig.Configs = new Dictionary<string, CarConfig>();
                    foreach (KeyValuePair<string, OldCarConfig> configPair in data.Configs)
                    {
                        // The ?. operator yields null axles when WheelConfig is missing. The
                        // member accesses that follow then throw, and the inner catch skips that
                        // car.
                        OldAxle frontAxel = configPair.Value.WheelConfig?.FrontAxle;
                        OldAxle rearAxel = configPair.Value.WheelConfig?.RearAxle;
                        try
                        {
                            // New entries are keyed by Name, not by the old key. A duplicate Name
                            // makes Add throw, and that car is skipped too.
                            CarConfig.Configs.Add(configPair.Value.Name, new CarConfig
                            {
                                IsUpdated = true, Name = configPair.Value.Name,
                                CarBodyConfig = new BodyConfigData
                                {
                                    B_Color = configPair.Value.CarBodyConfig.PaintColor,
                                    Glosiness = configPair.Value.CarBodyConfig.Glosiness,
                                    B_Alpha = configPair.Value.CarBodyConfig.GlossinessAngleAngle,
                                    G_Color = configPair.Value.CarBodyConfig.WindShieldColor,
                                    G_Alpha = configPair.Value.CarBodyConfig.WindShieldAlphaAngle,
                                    RimColor = configPair.Value.CarBodyConfig.RimColor
                                },
                                WheelConfig = new WheelConfigData
                                {
                                    R_Id = configPair.Value.WheelConfig.RimId,
                                    T_Id = configPair.Value.WheelConfig.TyreId,
                                    F_Axle = new WheelAxleData(frontAxel.SuspensionDistance, frontAxel.RimSize,
                                        frontAxel.TyreDiameter,
                                        frontAxel.WheelWidth, frontAxel.WheelAlignment),
                                    R_Axle = new WheelAxleData(rearAxel.SuspensionDistance, rearAxel.RimSize,
                                        rearAxel.TyreDiameter,
                                        rearAxel.WheelWidth, rearAxel.WheelAlignment)
                                },
                                PaintData = string.Empty,
                                PresetDecalId = configPair.Value.PresetDecalId,
                                CarEyeId = configPair.Value.CarEyeId,
                                IsBCEnabled = configPair.Value.IsBodyCoverEnabled
                            });

                            // The car now lives under its Name, so an old key that differs from
                            // Name is queued for deletion on the server.
                            if (!configPair.Key.Equals(configPair.Value.Name))
                            {
                                keysToRemove.Add(configPair.Key);
                            }
                        }
                        catch
                        {
                            continue;
                        }
                    }

                    // Written before the upload, so that InitCarConfigData later loads the
                    // converted data.
                    WriteCarConfigData();

                    Debug.LogError("3");

                    Dictionary<string, string> dataToStore = new Dictionary<string, string>();

                    Debug.LogError("4");
                    // Every converted car has IsUpdated set, so all of them are uploaded.
                    foreach (KeyValuePair<string, CarConfig> configPair in CarConfig.Configs)
                    {
                        if (configPair.Value.IsUpdated)
                        {
                            dataToStore[configPair.Key] = JsonConvert.SerializeObject(configPair.Value);
                        }
                    }

                    Debug.LogError("Update Data on Server");
                    PlayfabManager.Instance.RemoveAndUpdateCarDataInUserInternalData(dataToStore,
                        (isSuccess, updatedData) =>
                        {
                            if (isSuccess)
                            {
                                Debug.Log("Data Update Success : " + JsonConvert.SerializeObject(updatedData));
                            }
                            else
                            {
                                Debug.Log("Data Update Failed : " + JsonConvert.SerializeObject(updatedData));
                            }
                        });

                    Debug.LogError("Keys To Remove : " + JsonConvert.SerializeObject(keysToRemove));
                    PlayfabManager.Instance.RemoveCarDataInUserInternalData(keysToRemove,
                        (isSuccess, removedKeys) =>
                        {
                            if (isSuccess)
                            {
                                Debug.Log("Data Removed Success : " + JsonConvert.SerializeObject(removedKeys));
                            }
                            else
                            {
                                Debug.Log("Data Removed Failed : " + JsonConvert.SerializeObject(removedKeys));
                            }
                        });
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Patch Data Failed..." + e.Message);
                Debug.LogError("Patch Data Failed..." + e.InnerException);
                Debug.LogError("Patch Data Failed..." + e.StackTrace);
                Debug.LogError("Patch Data Failed..." + e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, a car is repaired when its body colour is
        /// empty, or its windshield colour is empty together with a null front axle, or its rear
        /// axle is null. Defaults come from the prefab in Resources named after the car, and a car
        /// with no prefab is left as it is. Any exception is rethrown, which ends the loop and
        /// Init.
        /// </summary>
        private void CheckForNullDataAfterPatch()
        {
            foreach (KeyValuePair<string, CarConfig> carConfig in CarConfig.Configs)
            {
                try
                {
                    if (string.IsNullOrEmpty(carConfig.Value.CarBodyConfig.B_Color) ||
                        (string.IsNullOrEmpty(carConfig.Value.CarBodyConfig.G_Color) &&
                         carConfig.Value.WheelConfig.F_Axle == null ||
                         carConfig.Value.WheelConfig.R_Axle == null))
                    {
                        Debug.LogError("Null Found In Car : " + carConfig.Value.Name);
                        GameObject originalCarFile = Resources.Load<GameObject>(carConfig.Value.Name);
                        if (originalCarFile != null)
                        {
                            CarPropertyAssigner originalCarConfig =
                                originalCarFile.GetComponent<CarPropertyAssigner>();
                            Axle frontOldAxle = originalCarConfig.carTyre.frontAxle;
                            Axle rearOldAxle = originalCarConfig.carTyre.rearAxle;
                            carConfig.Value.IsUpdated = true;
                            // Windshield colour and alpha are set to fixed values here; they are
                            // not taken from the prefab.
                            carConfig.Value.CarBodyConfig = new BodyConfigData
                            {
                                B_Color = ColorUtility.ToHtmlStringRGBA(
                                    originalCarConfig.defaultColor),
                                Glosiness = originalCarConfig.defaultGlosiness,
                                G_Color = "00000078",
                                G_Alpha = 1.05f,
                                RimColor = ColorUtility.ToHtmlStringRGBA(
                                    originalCarConfig.defaultRimColor)
                            };
                            carConfig.Value.WheelConfig = new WheelConfigData
                            {
                                R_Id = originalCarConfig.carTyre.defaultRimIndex,
                                T_Id = originalCarConfig.carTyre.defaultTyreId,
                                F_Axle = new WheelAxleData(frontOldAxle.suspensionTargetValue,
                                    frontOldAxle.rimSize, frontOldAxle.tyreDiameter,
                                    frontOldAxle.wheelWidth, frontOldAxle.wheelAlignment),
                                R_Axle = new WheelAxleData(rearOldAxle.suspensionTargetValue,
                                    rearOldAxle.rimSize, rearOldAxle.tyreDiameter,
                                    rearOldAxle.wheelWidth, rearOldAxle.wheelAlignment)
                            };
                            carConfig.Value.IsLocked = originalCarConfig.isLocked;
                            carConfig.Value.CarLevel = originalCarConfig.carLevel;
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("CheckForNullDataAfterPatch Data Failed..." + e.Message);
                    Debug.LogError("CheckForNullDataAfterPatch Data Failed..." + e.InnerException);
                    Debug.LogError("CheckForNullDataAfterPatch Data Failed..." + e.StackTrace);
                    Debug.LogError("CheckForNullDataAfterPatch Data Failed..." + e.ToString());
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the stored blob, or empty when none exists. The literal "null" also counts as
        /// empty, because JsonConvert writes that for a null CarConfig.
        /// </summary>
        public string GetCarConfigDataString()
        {
            Debug.Log("Get Car Data : " + JsonConvert.SerializeObject(CarConfig));
            string carConfigData = ObscuredPrefs.GetString("CarConfigData", string.Empty);
            Debug.Log("Saved Data : " + carConfigData);
            if (string.IsNullOrEmpty(carConfigData) || carConfigData.Equals("null"))
            {
                return string.Empty;
            }

            return carConfigData;
        }

        /// <summary>
        /// Serialises the whole CarConfig to the key that GetCarConfigDataString reads and
        /// OnResetGameData deletes.
        /// </summary>
        public void WriteCarConfigData()
        {
            Debug.Log("Save Car Data");
            Debug.Log("Save Car Data : " + JsonConvert.SerializeObject(CarConfig));
            ObscuredPrefs.SetString("CarConfigData", JsonConvert.SerializeObject(CarConfig));
        }
        #endregion

        #region IO Calls

        public void WritePlayerData()
        {
        }
        #endregion

        #region Cheating Methods

        /// <summary>
        /// Disconnects from Photon, freezes time, destroys the whole root hierarchy and loads the
        /// hack scene. Unity delays Destroy to the end of the frame, so the remaining lines still
        /// run. timeScale is a static setting and stays 0 in the loaded scene.
        /// </summary>
        public void OnGameHack(string hackType)
        {
            PhotonNetwork.Disconnect();
            Time.timeScale = 0;
            Destroy(transform.root.gameObject);
            Debug.Log("Hack Detected : " + hackType);
            SceneManager.LoadScene("UserHacked");
        }

        /// <summary>
        /// Follows the same shutdown sequence as OnGameHack but loads the UserBanned scene.
        /// </summary>
        public void OnUserBanned()
        {
            PhotonNetwork.Disconnect();
            Time.timeScale = 0;
            Destroy(transform.root.gameObject);
            Debug.Log("User Banned");
            SceneManager.LoadScene("UserBanned");
        }

        /// <summary>
        /// Follows the same shutdown sequence but loads the MultipleLogin scene.
        /// </summary>
        public void OnMultipleLoginFound()
        {
            PhotonNetwork.Disconnect();
            Time.timeScale = 0;
            Destroy(transform.root.gameObject);
            Debug.Log("User Banned");
            SceneManager.LoadScene("MultipleLogin");
        }

        #endregion
    }
}
