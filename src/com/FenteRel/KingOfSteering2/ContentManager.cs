/*
 * Loads server-sent title data and runs the promo offer flow. ProcessTitleData hands each section
 * of a title-data dictionary to an updater. Each updater parses the JSON into DataManager,
 * AdManager or TextChatManager and caches the raw string in ObscuredPrefs, so a later call without
 * that key falls back to the cache; promo data has no such fallback. Promos are sorted by priority
 * into allPromo, and CehckAndShowPromoIfAvailable walks them from promoShowIndex, skipping
 * unusable ones, then shows one after a one-second delay once its image is loaded. OnPurchasePromo
 * stores the chosen promo in promoToPurchase, which the gold, store and redirect paths read to
 * grant rewards and record the purchase before moving on to the next promo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace com.FenteRel.KingOfSteering2
{
    /// <summary>
    /// One promo entry, parsed from the JSON list under the promo title-data key; promoType picks
    /// how it is paid for and the remaining fields say what it unlocks or grants.
    /// </summary>
    [Serializable]
    public class PromoProductClass
    {
        public int id;
        public int priority;

        public PromoType promoType;
        public bool allowMultiplePurchase;
        public bool expirable;
        /// <summary>
        /// Only compared against PlayfabManager.Now when expirable is true.
        /// </summary>
        public DateTime expireDate;
        public int originalGold;
        /// <summary>
        /// Coin price charged for ByGold promos; the player's balance must be at least this value.
        /// </summary>
        public int currentGold;
        /// <summary>
        /// For ByRealMoney promos this must equal the definition id of a product in
        /// UnityIAPManager.allProducts, or CanUsePromo rejects the promo.
        /// </summary>
        public string productId;
        public float discountPricePercentage;
        public string[] carIdToUnlock;
        public string[] skinIdToUnlock;
        /// <summary>
        /// Each of these four grants is applied only when its value is above zero.
        /// </summary>
        public int goldCount;
        public int keyCount;
        public int removeAdDays;
        public int unlimitedChatDays;
        public string redirectUrl;
        /// <summary>
        /// LoadPromoImage picks the English URL when the language code is "en" and the Arabic URL
        /// for any other language.
        /// </summary>
        public string promoImageEnglishUrl;
        public string promoImageArabicUrl;
        /// <summary>
        /// Holds the downloaded texture so the promo is not fetched twice; the language-change
        /// handler clears it so the image for the new language is loaded.
        /// </summary>
        public Texture2D promoSprite;


        /// <summary>
        /// A promo that is not expirable is always active; otherwise it is active only while
        /// expireDate is strictly later than server time, so a date equal to Now already counts as
        /// expired.
        /// </summary>
        public bool IsActivePromo()
        {
            if (!expirable)
            {
                return true;
            }
            Debug.Log("Expire Date : " + expireDate);
            int res = DateTime.Compare(expireDate, PlayfabManager.Now);
            Debug.LogError("Is promo Expired : " + res);
            return expireDate > PlayfabManager.Now;
        }

        /// <summary>
        /// The checks run in this order: expiry, then the car rules, then product availability for
        /// store promos; the first failing check returns false.
        /// </summary>
        public bool CanUsePromo()
        {
            if (!IsActivePromo())
            {
                Debug.LogError("CanUsePromo Expired");
                return false;
            }
            if (skinIdToUnlock != null && skinIdToUnlock.Length > 0)
            {
                foreach (var skinId in skinIdToUnlock)
                {
                }

            }
            if (carIdToUnlock != null && carIdToUnlock.Length > 0)
            {
                // The purchase history is consulted only for promos that unlock cars, so a promo
                // that only grants currency is never blocked by an earlier purchase. The stored
                // value is a JSON array of ints such as "[3,7]".
                if (PlayfabManager.Instance.userDataRecords.ContainsKey("PurchasedPromoId") &&
                    !string.IsNullOrEmpty(PlayfabManager.Instance.userDataRecords["PurchasedPromoId"].Value))
                {
                    List<int> purchasedIdList =
                        JsonConvert.DeserializeObject<List<int>>(PlayfabManager.Instance
                            .userDataRecords["PurchasedPromoId"].Value);
                    if (purchasedIdList.Contains(id) && !allowMultiplePurchase)
                    {
                        Debug.Log("CanUsePromo Already Purchase: ");
                        return false;
                    }
                }

                // Every listed car must exist in CarConfig and still be locked. With ["a","b"]
                // where "b" is already owned, the whole promo is rejected.
                foreach (var car in carIdToUnlock)
                {
                    if (!DataManager.Instance.CarConfig.Configs.ContainsKey(car))
                    {
                        Debug.Log("CanUsePromo Key Not Found ");
                        return false;
                    }
                    if (!DataManager.Instance.CarConfig.Configs[car].IsLocked)
                    {
                        Debug.Log("CanUsePromo Allready Unlocked");
                        return false;
                    }
                }
            }

            // ByGold and RedirectToPage promos pass here; ByRealMoney promos also need their
            // product to be loaded by the store.
            if (promoType == PromoType.ByRealMoney)
            {
                foreach (Product product in UnityIAPManager.Instance.allProducts)
                {
                    if (product.definition.id.Equals(productId))
                    {
                        return true;
                    }
                }
                Debug.Log("CanUsePromo No Product ID");
                return false;
            }
            return true;
        }

    }

    public class ContentManager : MonoBehaviour
    {
        /// <summary>
        /// CanUsePromo reads "PurchasedPromoId" as a literal, so that text and this constant must
        /// stay equal.
        /// </summary>
        public const string PurchasedPromoIdKey = "PurchasedPromoId";
        public const string UnlockedCarKey = "UnlockedCar";

        /// <summary>
        /// Set in Awake; whichever instance wakes last is the one other code reaches.
        /// </summary>
        public static ContentManager Instance;

        /// <summary>
        /// Chooses the "_Dev" or "_Live" suffix on the promo title-data key.
        /// </summary>
        public bool isDevBuild;

        /// <summary>
        /// Replaced as a whole whenever title data holds the promo key, and then sorted so the
        /// lowest priority value comes first.
        /// </summary>
        public List<PromoProductClass> allPromo = new List<PromoProductClass>();

        /// <summary>
        /// Set by OnPurchasePromo and read by every later unlock and reward step, including ones
        /// run from callbacks and coroutines. It has to keep pointing at the same promo until those
        /// steps finish.
        /// </summary>
        private PromoProductClass promoToPurchase;
        /// <summary>
        /// Counts how many times a RedirectToPage promo reached the show step; once it passes 2,
        /// redirect promos are skipped. Nothing in this class resets it.
        /// </summary>
        private int linkPromoSeeCount;
        /// <summary>
        /// Index in allPromo of the promo currently being considered; it only moves forward until
        /// ResetPromoIndex sets it back to 0.
        /// </summary>
        private int promoShowIndex;

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
        }

        /// <summary>
        /// These static event subscriptions are paired with the removals in OnDisable, so a
        /// disabled component stops reacting to purchases, scene loads and language changes.
        /// </summary>
        private void OnEnable()
        {
            UnityIAPManager.onPurchaseSuccess += UnityIapManagerOnOnPurchaseSuccess;
            UnityIAPManager.onPurchaseCancel += UnityIapManagerOnOnPurchaseCancel;
            SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;
            AdditiveUIManager.onLanguageChange += AdditiveUiManagerOnOnLanguageChange;
        }

        private void OnDisable()
        {
            UnityIAPManager.onPurchaseSuccess -= UnityIapManagerOnOnPurchaseSuccess;
            UnityIAPManager.onPurchaseCancel -= UnityIapManagerOnOnPurchaseCancel;
            SceneManager.sceneLoaded -= SceneManagerOnSceneLoaded;
            AdditiveUIManager.onLanguageChange -= AdditiveUiManagerOnOnLanguageChange;
        }

        private void UnityIapManagerOnOnPurchaseCancel()
        {
            // Clears the "PURCHASING" popup shown by OnPurchasePromo before reporting the failure.
            AdditiveUIManager.instance.loadingPopup.HideView();
            AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("PURCHASE_FAILED"),
                false, 1.5f);
        }

        private void UnityIapManagerOnOnPurchaseSuccess(Product toBePurchasedProduct)
        {
           
            // Only products whose id contains "promo_offer", in any letter case, are handled here.
            // Any other purchase is ignored by this class.
            if (toBePurchasedProduct.definition.id.ToLower().Contains("promo_offer"))
            {
                AdditiveUIManager.instance.loadingPopup.HideView();
               
                // The unlock is passed as the message view's callback, so rewards are granted
                // through that view and not straight away.
                AdditiveUIManager.instance.messageView.ShowView(
                    LocalizationManager.GetTermTranslation("PURCHASE_SUCCESS"), false, 2f,
                    UnlockDataAfterPurchaseSuccess);
            }
        }

        private void SceneManagerOnSceneLoaded(Scene scene, LoadSceneMode sceneMode)
        {
            // Entering the garage scene restarts the promo walk at the top of the sorted list.
            if (scene.name.Equals("CarGarage"))
            {
                ResetPromoIndex();
            }
        }

        private void AdditiveUiManagerOnOnLanguageChange()
        {
            foreach (var promo in allPromo)
            {
                promo.promoSprite = null;
            }
        }
        #region Data Title Related

        /// <summary>
        /// Each section is handled on its own, so a failure in one does not stop the others.
        /// Sections missing from titleData fall back to their cached copy, except promos.
        /// </summary>
        public void ProcessTitleData(Dictionary<string, string> titleData)
        {
            UpdateSocialData(titleData);
            UpdateAdSettingsData(titleData);
            UpdateBadWordsData(titleData);
            UpdateGameSettingsData(titleData);
            UpdateGunSettingsData(titleData);
            UpdatePromoData(titleData);
            UpdateChatConfigData(titleData);
        }
        /// <summary>
        /// When the key is present, the JSON is parsed and applied, and only then cached. A parse
        /// error skips SetString, so the cache keeps the last string that parsed. When the key is
        /// absent, the cached string is used if one exists.
        /// </summary>
        private void UpdateSocialData(Dictionary<string, string> titleData)
        {
            if (titleData.ContainsKey("Social_Data"))
            {
                try
                {
                    DataManager.Instance.socialData =
                        JsonConvert.DeserializeObject<SocialData>(titleData["Social_Data"]);
                    ObscuredPrefs.SetString("Social_Data", titleData["Social_Data"]);
                }
                catch (Exception e)
                {
                    Debug.LogError("Social Data Deserialisation failed");
                }
            }
            else
            {
                string str = ObscuredPrefs.GetString("Social_Data", string.Empty);
                if (!string.IsNullOrEmpty(str))
                {
                    DataManager.Instance.socialData =
                        JsonConvert.DeserializeObject<SocialData>(str);
                }
            }
        }

        /// <summary>
        /// The server key is "Game_Data" but the cache key is "Game_Settings";
        /// isGameSettingsUpdated is set only when the data came from the server.
        /// </summary>
        private void UpdateGameSettingsData(Dictionary<string, string> titleData)
        {
            if (titleData.ContainsKey("Game_Data"))
            {
                try
                {
                    Debug.LogError("Update game settings data from server");
                    GameSettings gameSettings =
                        JsonConvert.DeserializeObject<GameSettings>(titleData["Game_Data"]);
                    // The cache is written before the secure copy is built, so if that copy
                    // throws, the new JSON stays cached while isGameSettingsUpdated stays false.
                    ObscuredPrefs.SetString("Game_Settings", titleData["Game_Data"]);
                    UpdateSecureGameSettingData(gameSettings);
                    DataManager.Instance.isGameSettingsUpdated = true;
                }
                catch (Exception e)
                {
                    Debug.LogError("Game settings Data Deserialisation failed");
                }
            }
            else
            {
                string str = ObscuredPrefs.GetString("Game_Settings", string.Empty);
                if (!string.IsNullOrEmpty(str))
                {
                    try
                    {
                        Debug.LogError("Update game settings data from local");
                        GameSettings gameSettings = JsonConvert.DeserializeObject<GameSettings>(str);
                        UpdateSecureGameSettingData(gameSettings);
                    }catch(Exception e)
                    {
                        Debug.LogError("Game settings Local Data Deserialisation failed");
                    }
                }
            }
        }
        /// <summary>
        /// Builds a new SecureGameSettings each time from the parsed values, then copies each IAP
        /// bonus entry into its dictionary by key. Only the fields listed here carry over.
        /// </summary>
        private void UpdateSecureGameSettingData(GameSettings gameSettings)
        {
            
            DataManager.Instance.gameSettings = new SecureGameSettings()
            {
                isPollfishEnabled = gameSettings.isPollfishEnabled,
                carCollectionLimit = gameSettings.carCollectionLimit,
                currentIAPVersion = gameSettings.currentIAPVersion,
                giftCoinsPerPlayer = gameSettings.giftCoinsPerPlayer,
                dailyCoinsForGifts = gameSettings.dailyCoinsForGifts,
                forceUpdateVersion = gameSettings.forceUpdateVersion,
                MaxRoomPlayers = gameSettings.MaxRoomPlayers,
                ATMMoney = gameSettings.ATMMoney,
                TafgerMaxRoomPlayers = gameSettings.TafgerMaxRoomPlayers,
                PhotonRegion = gameSettings.PhotonRegion
            };
            foreach (var pair in gameSettings.IAPBonusData)
            {
                DataManager.Instance.gameSettings.IAPBonusData[pair.Key] = new SecureIAPBonus()
                {
                    bonusKeys = pair.Value.bonusKeys,
                    bonusAdDays = pair.Value.bonusAdDays
                };
            }
        }
        /// <summary>
        /// Replaces AdManager's whole ad priority map, keyed by string, with the parsed one.
        /// </summary>
        private void UpdateAdSettingsData(Dictionary<string, string> titleData)
        {
            if (titleData.ContainsKey("Ad_Settings"))
            {
                try
                {
                    AdManager.Instance.gameAdPriority =
                        JsonConvert.DeserializeObject<Dictionary<string, AdPriority>>(titleData["Ad_Settings"]);
                    ObscuredPrefs.SetString("Ad_Settings", titleData["Ad_Settings"]);
                }
                catch (Exception e)
                {
                    Debug.LogError("Ad Data Deserialisation failed");
                }
            }
            else
            {
                string str = ObscuredPrefs.GetString("Ad_Settings", string.Empty);
                if (!string.IsNullOrEmpty(str))
                {
                    AdManager.Instance.gameAdPriority =
                        JsonConvert.DeserializeObject<Dictionary<string, AdPriority>>(str);
                }
            }
        }
        /// <summary>
        /// Unlike the other sections, the parsed weapon map goes through a DataManager method
        /// rather than being assigned directly.
        /// </summary>
        private void UpdateGunSettingsData(Dictionary<string, string> titleData)
        {
            if (titleData.ContainsKey("Gun_Settings"))
            {
                try
                {
                    DataManager.Instance.OnWeaponAdDataReceivedFromFirebase(JsonConvert
                        .DeserializeObject<Dictionary<string, WeaponAdData>>(
                            titleData["Gun_Settings"]));
                    ObscuredPrefs.SetString("Gun_Settings", titleData["Gun_Settings"]);
                }
                catch (Exception e)
                {
                    Debug.LogError("Gun Data Deserialisation failed");
                }
            }
            else
            {
                string str = ObscuredPrefs.GetString("Gun_Settings", string.Empty);
                if (!string.IsNullOrEmpty(str))
                {
                    DataManager.Instance.OnWeaponAdDataReceivedFromFirebase(
                        JsonConvert.DeserializeObject<Dictionary<string, WeaponAdData>>(str));
                }
            }
        }
        /// <summary>
        /// The English and Arabic lists are loaded separately, so either one can come from the
        /// server while the other comes from the cache.
        /// </summary>
        private void UpdateBadWordsData(Dictionary<string, string> titleData)
        {
            if (titleData.ContainsKey("English_Bad_Words"))
            {
                try
                {
                    DataManager.Instance.englishBadWords =
                        JsonConvert.DeserializeObject<List<string>>(titleData["English_Bad_Words"]);
                    ObscuredPrefs.SetString("English_Bad_Words", titleData["English_Bad_Words"]);
                }
                catch (Exception e)
                {
                    Debug.LogError("English Bad word Deserialisation failed");
                }
            }
            else
            {
                string str = ObscuredPrefs.GetString("English_Bad_Words", string.Empty);
                if (!string.IsNullOrEmpty(str))
                {
                    DataManager.Instance.englishBadWords =
                        JsonConvert.DeserializeObject<List<string>>(str);
                }
            }
            if (titleData.ContainsKey("Arabic_Bad_Words"))
            {
                try
                {
                    DataManager.Instance.arabicBadWords =
                        JsonConvert.DeserializeObject<List<string>>(titleData["Arabic_Bad_Words"]);
                    ObscuredPrefs.SetString("Arabic_Bad_Words", titleData["Arabic_Bad_Words"]);
                }
                catch (Exception e)
                {
                    Debug.LogError("Arabic Bad word Deserialisation failed");
                }
            }
            else
            {
                string str = ObscuredPrefs.GetString("Arabic_Bad_Words", string.Empty);
                if (!string.IsNullOrEmpty(str))
                {
                    DataManager.Instance.arabicBadWords =
                        JsonConvert.DeserializeObject<List<string>>(str);
                }
            }
        }
        private void UpdateChatConfigData(Dictionary<string, string> titleData)
        {
            if (titleData.ContainsKey("ChatConfig_Data"))
            {
                try
                {
                    ChatConfigData chatConfigData =
                        JsonConvert.DeserializeObject<ChatConfigData>(titleData["ChatConfig_Data"]);
                    // The secure config is built before the cache is written, so a failure while
                    // building it leaves the previous cached string in place.
                    UpdateSecureChatConfigData(chatConfigData);
                    ObscuredPrefs.SetString("ChatConfig_Data", titleData["ChatConfig_Data"]);
                }
                catch (Exception e)
                {
                    Debug.LogError("ChatConfig Data Data Deserialisation failed");
                }
            }
            else
            {
                string str = ObscuredPrefs.GetString("ChatConfig_Data", string.Empty);
                if (!string.IsNullOrEmpty(str))
                {
                    ChatConfigData chatConfigData =
                        JsonConvert.DeserializeObject<ChatConfigData>(str);
                    UpdateSecureChatConfigData(chatConfigData);
                }
            }
        }
        /// <summary>
        /// A new SecureChatConfigData replaces the chat manager's config each time, and only these
        /// fields are copied.
        /// </summary>
        private void UpdateSecureChatConfigData(ChatConfigData chatConfig)
        {
            TextChatManager.Instance.ChatConfigData = new SecureChatConfigData()
            {
                GlobalChatLimit = chatConfig.GlobalChatLimit,
                PrivateChatLimit = chatConfig.PrivateChatLimit,
                GlobalChatHistoryLimit = chatConfig.GlobalChatHistoryLimit,
                PrivateChatHistoryLimit = chatConfig.PrivateChatHistoryLimit,
                CanGetUnlimitedChatByCoins = chatConfig.CanGetUnlimitedChatByCoins,
                CoinsForUnlimitedMessage = chatConfig.CoinsForUnlimitedMessage,
                UnlimitedMessageDays = chatConfig.UnlimitedMessageDays
            };
        }
        private void UpdatePromoData(Dictionary<string, string> titleData)
        {
            // With isDevBuild false this key is "Promo_Live".
            string key = GetKeyStringAccordingToBuild("Promo");
            // Without the key, allPromo keeps its current contents; promoShowIndex is not reset
            // here.
            if (titleData.ContainsKey(key))
            {
                try
                {
                    allPromo = JsonConvert.DeserializeObject<List<PromoProductClass>>(titleData[key]);
                    if (allPromo.Count > 0)
                    {
                        // Sorts ascending, so priorities [5,1,3] become [1,3,5]. List.Sort is not
                        // stable, so promos with equal priority may come out in any order.
                        allPromo.Sort((x, y) => x.priority.CompareTo(y.priority));
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("Promo Offer Deserialisation error");
                }
            }
        }

        #endregion //End Data title Related

        #region Promo Purchase Related

        /// <summary>
        /// ByGold charges coins right away. ByRealMoney starts a store purchase whose result comes
        /// back through the onPurchaseSuccess or onPurchaseCancel handlers. RedirectToPage opens
        /// the URL and grants the currency rewards a second later. Any other promo type is only
        /// stored.
        /// </summary>
        public void OnPurchasePromo(PromoProductClass promoToPurchase)
        {
            this.promoToPurchase = promoToPurchase;
            switch (promoToPurchase.promoType)
            {
                case PromoType.ByGold:
                    Debug.Log("Buy By Coin");
                    CheckAndUnlockCarOrCharacterSkinByGold();
                    break;
                case PromoType.ByRealMoney:
                    Debug.Log("Buy By Real Money");
                    AdditiveUIManager.instance.loadingPopup.ShowView(
                        LocalizationManager.GetTermTranslation("PURCHASING"), false, 1.5f);
                    UnityIAPManager.Instance.BuyProductById(promoToPurchase.productId);
                    break;
                case PromoType.RedirectToPage:
                    Debug.Log("Redirect To Page");
                    Application.OpenURL(promoToPurchase.redirectUrl);
                    // Starting a coroutine by name needs a method with exactly that name on this
                    // component, so renaming the method breaks the call without a compile error.
                    StartCoroutine("WaitAndGiveRewardForRedirectPromo");
                    break;
            }
        }
        public void OnClosePromoCallback()
        {
            // When the user closes a promo, the next one is tried after one second.
            StartCoroutine("WaitAndCheckForNextPromo");
        }
        /// <summary>
        /// Compares the price with the local coin balance before asking the server to subtract it.
        /// With 500 coins and a price of 800, the "not enough money" message is shown and its
        /// callback opens the coin store view.
        /// </summary>
        private void CheckAndUnlockCarOrCharacterSkinByGold()
        {
            int currentPromoPrice = promoToPurchase.currentGold;
            long currentCoins = DataManager.Instance.GameCurrency.GetCurrency(CurrencyType.Coin);
            if (currentCoins >= currentPromoPrice)
            {
                DataManager.Instance.SubtractUserVirtualCurrency(CurrencyType.Coin, currentPromoPrice,
                    (isSuccess, updatedAmount) =>
                    {
                        if (isSuccess)
                        {
                            AdditiveUIManager.instance.messageView.ShowView(
                                LocalizationManager.GetTermTranslation("PURCHASE_SUCCESS"), false, 2f,
                                UnlockDataAfterPurchaseSuccess);
                        }
                        else
                        {
                            //show failed message
                            AdditiveUIManager.instance.messageView.ShowView(
                                LocalizationManager.GetTermTranslation("PURCHASE_FAILED"), false,
                                1.5f);
                        }
                    }, true);
            }
            else
            {
                AdditiveUIManager.instance.messageView.ShowView(
                    LocalizationManager.GetTermTranslation("NOT_ENOUGH_MONEY"), false, 5f,
                    () =>
                    {
                        AdditiveUIManager.instance.iapView.ShowCoinView();
                    });
            }
        }
        /// <summary>
        /// Records skins, unlocks and records cars, loads the last unlocked car, grants currency
        /// rewards, and then records the promo id, which also schedules the next promo.
        /// </summary>
        private void UnlockDataAfterPurchaseSuccess()
        {
            if (promoToPurchase.skinIdToUnlock != null && promoToPurchase.skinIdToUnlock.Length > 0)
            {
                foreach (var skinId in promoToPurchase.skinIdToUnlock)
                {
                    Debug.Log("Unlock Player Skin : " + skinId);
                }
                UpdateUnlockedSkinDataToUserTitleDataOnServer(promoToPurchase.skinIdToUnlock);
            }

            // Cars missing from CarConfig are not unlocked locally, but they still go into the
            // UnlockedCar list because the whole array is passed below.
            if (promoToPurchase.carIdToUnlock != null && promoToPurchase.carIdToUnlock.Length > 0)
            {
                string lastUnlockedCarKey = string.Empty;
                foreach (var carId in promoToPurchase.carIdToUnlock)
                {
                    Debug.Log("Unlock Car : " + carId);
                    if (DataManager.Instance.CarConfig.Configs.ContainsKey(carId))
                    {
                        Debug.Log("Ser Unlock Car : " + carId);
                        DataManager.Instance.CarConfig.Configs[carId].IsLocked = false;
                        DataManager.Instance.CarConfig.Configs[carId].IsUpdated = true;
                        DataManager.Instance.UpdateSingleCarDataOnServer(carId, DataManager.Instance.CarConfig.Configs[carId]);
                        lastUnlockedCarKey = carId;
                    }
                }

                UpdateUnlockedCarDataToUserTitleDataOnServer(promoToPurchase.carIdToUnlock);

                // This is the last id in array order that existed in CarConfig; for
                // ["a","missing"] it loads "a".
                if (!string.IsNullOrEmpty(lastUnlockedCarKey) && DataManager.Instance.CarConfig.Configs.ContainsKey(lastUnlockedCarKey))
                {
                    UIManager.Instance.LoadCarByCarName(lastUnlockedCarKey);
                }

            }

            UpdateGoldAndRemoveAdsDataFromPromo();
            UpdatePurchasedPromoIdToUserTitleDataOnServer();
        }

        /// <summary>
        /// Each reward above zero starts its own request without waiting for the result. The claim
        /// view opens once if any reward was granted, so a promo that only unlocks items opens no
        /// claim view.
        /// </summary>
        private void UpdateGoldAndRemoveAdsDataFromPromo()
        {

            bool showPromoView = false;
            if (promoToPurchase.goldCount > 0)
            {
                showPromoView = true;
                DataManager.Instance.AddUserVirtualCurrency(CurrencyType.Coin, promoToPurchase.goldCount,
                    ((isSuccess, amount) =>
                    {
                    }), false);
            }

            if (promoToPurchase.keyCount > 0)
            {
                showPromoView = true;
                DataManager.Instance.AddUserVirtualCurrency(CurrencyType.Key, promoToPurchase.keyCount,
                    ((isSuccess, amount) =>
                    {
                    }), false);
            }

            if (promoToPurchase.removeAdDays > 0)
            {
                showPromoView = true;
                PlayfabManager.Instance.AddRemoveAdsDays(promoToPurchase.removeAdDays, ((isSuccess) =>
                {
                }));
            }

            if (promoToPurchase.unlimitedChatDays > 0)
            {
                showPromoView = true;
                TextChatManager.Instance.AddUnlimitedTextChatDays(promoToPurchase.unlimitedChatDays,
                    ((isSuccess) =>
                    {
                    }));
            }

            if(showPromoView)
                AdditiveUIManager.instance.promoRewardClaimView.ShowView(promoToPurchase);
        }

        /// <summary>
        /// Reads the current PurchasedPromoId list from the locally held user data, appends this
        /// promo's id, and writes the whole list back; "[3]" with id 7 becomes "[3,7]". Repeat
        /// purchases append the same id again.
        /// </summary>
        private void UpdatePurchasedPromoIdToUserTitleDataOnServer()
        {
            List<int> purchasedIdList = new List<int>();
            if (PlayfabManager.Instance.userDataRecords.ContainsKey(PurchasedPromoIdKey) &&
                !string.IsNullOrEmpty(PlayfabManager.Instance.userDataRecords[PurchasedPromoIdKey].Value))
            {
                purchasedIdList =
                    JsonConvert.DeserializeObject<List<int>>(PlayfabManager.Instance
                        .userDataRecords[PurchasedPromoIdKey].Value);
            }
            purchasedIdList.Add(promoToPurchase.id);

            Dictionary<string, string> userDataToUpdate = new Dictionary<string, string>();
            userDataToUpdate[PurchasedPromoIdKey] = JsonConvert.SerializeObject(purchasedIdList);
            PlayfabManager.Instance.UpdateUserData(PlayfabManager.Instance.PlayfabID, userDataToUpdate, new List<string>(),
                (isSuccess, info) =>
                {
                });

            // After a purchase, the next promo is checked one second later.
            StartCoroutine("WaitAndCheckForNextPromo");
        }

        /// <summary>
        /// Appends the given skin ids to the stored UnlockedSkin JSON list and writes it back as a
        /// whole; ids already in the list are not removed, so they can repeat.
        /// </summary>
        public void UpdateUnlockedSkinDataToUserTitleDataOnServer(string[] skinIdToUnlock)
        {
            List<string> unlockedSkinKeyList = new List<string>();
            if (PlayfabManager.Instance.userDataRecords.ContainsKey("UnlockedSkin") &&
                !string.IsNullOrEmpty(PlayfabManager.Instance.userDataRecords["UnlockedSkin"].Value))
            {
                unlockedSkinKeyList =
                    JsonConvert.DeserializeObject<List<string>>(PlayfabManager.Instance.userDataRecords["UnlockedSkin"]
                        .Value);
            }
            unlockedSkinKeyList.AddRange(skinIdToUnlock);

            Dictionary<string, string> userDataToUpdate = new Dictionary<string, string>();
            userDataToUpdate["UnlockedSkin"] = JsonConvert.SerializeObject(unlockedSkinKeyList);
            PlayfabManager.Instance.UpdateUserData(PlayfabManager.Instance.PlayfabID, userDataToUpdate, new List<string>(),
                (isSuccess, info) =>
                {
                });
        }
        /// <summary>
        /// Appends the given car ids to the stored UnlockedCar JSON list and writes the full list
        /// back; repeats are kept.
        /// </summary>
        public void UpdateUnlockedCarDataToUserTitleDataOnServer(string[] carIdToUnlock)
        {
            List<string> unlockedKeyList = new List<string>();
            if (PlayfabManager.Instance.userDataRecords.ContainsKey(UnlockedCarKey) && !string.IsNullOrEmpty(PlayfabManager.Instance.userDataRecords[UnlockedCarKey].Value))
            {
                unlockedKeyList = JsonConvert.DeserializeObject<List<string>>(PlayfabManager.Instance.userDataRecords[UnlockedCarKey].Value);
                
            }
            unlockedKeyList.AddRange(carIdToUnlock);

            Dictionary<string, string> userDataToUpdate = new Dictionary<string, string>();
            userDataToUpdate[UnlockedCarKey] = JsonConvert.SerializeObject(unlockedKeyList);
            PlayfabManager.Instance.UpdateUserData(PlayfabManager.Instance.PlayfabID, userDataToUpdate, new List<string>(),
                (isSuccess, info) =>
                {
                });
        }


        #endregion //End Promo Purchase Related

        #region Promo Download and Show Related

        /// <summary>
        /// Moves promoShowIndex forward past promos that fail CanUsePromo, and past redirect promos
        /// once linkPromoSeeCount goes above 2. It starts at most one display coroutine. If no
        /// promo qualifies, the index ends at Count and nothing more is shown until
        /// ResetPromoIndex.
        /// </summary>
        public void CehckAndShowPromoIfAvailable()
        {
            while (allPromo.Count > promoShowIndex)
            {
                if (!allPromo[promoShowIndex].CanUsePromo())
                {
                    promoShowIndex++;
                    continue;
                }

                if (allPromo[promoShowIndex].promoType == PromoType.RedirectToPage)
                {
                    // The count rises each time a redirect promo is picked, so calling this again
                    // for the same promo counts it again.
                    linkPromoSeeCount++;
                    if (linkPromoSeeCount > 2)
                    {
                        promoShowIndex++;
                        continue;
                    }
                }
                StartCoroutine("WaitAndShowPromo");
                break;
            }
        }

        /// <summary>
        /// On success the promo view opens only while the main view is active; otherwise nothing
        /// happens and the index stays on this promo. A failed download moves on to the next
        /// candidate.
        /// </summary>
        private void OnPromoImageDownloadCallbac(bool isDownloadSuccess, PromoProductClass promo)
        {
            if (isDownloadSuccess)
            {
                if (UIManager.Instance != null && UIManager.Instance.mainView.gameObject.activeSelf)
                {
                    AdditiveUIManager.instance.promoView.ShowView(promo);
                }
            }
            else
            {
                promoShowIndex++;
                CehckAndShowPromoIfAvailable();
            }
        }
        #endregion //End Promo Download and Show Related

        /// <summary>
        /// Downloads the image for the current language and stores the texture on the promo. An
        /// empty URL, a request error or a missing texture reports failure, which makes the caller
        /// skip this promo.
        /// </summary>
        private IEnumerator LoadPromoImage(PromoProductClass promo,
            Action<bool, PromoProductClass> downloadCallback)
        {
            string promoImageUrl = promo.promoImageArabicUrl;
            if (LocalizationManager.CurrentLanguageCode.Equals("en"))
            {
                promoImageUrl = promo.promoImageEnglishUrl;
            }
            if (!string.IsNullOrEmpty(promoImageUrl))
            {
                WWW w = new WWW(promoImageUrl);
                yield return w;
                if (string.IsNullOrEmpty(w.error) && w.texture != null)
                {
                    promo.promoSprite = w.texture;
                    downloadCallback(true, promo);
                }
                else
                {
                    downloadCallback(false, promo);
                }
            }
            else
            {
                downloadCallback(false, promo);
            }
        }

        /// <summary>
        /// Moves past the current promo after one second and looks for the next usable one.
        /// </summary>
        private IEnumerator WaitAndCheckForNextPromo()
        {
            yield return new WaitForSeconds(1f);
            promoShowIndex++;
            CehckAndShowPromoIfAvailable();
        }

        /// <summary>
        /// The redirect path grants only the currency, ad and chat rewards. It does not record the
        /// promo id, so the purchase-history check cannot stop this promo from showing again.
        /// </summary>
        private IEnumerator WaitAndGiveRewardForRedirectPromo()
        {
            yield return new WaitForSeconds(1f);
            UpdateGoldAndRemoveAdsDataFromPromo();
            StartCoroutine("WaitAndCheckForNextPromo");
        }

        private IEnumerator WaitAndShowPromo()
        {
            yield return new WaitForSeconds(1f);
            // The index is checked again because allPromo or the index may change during the
            // one-second wait.
            if (promoShowIndex < allPromo.Count)
            {
                if (allPromo[promoShowIndex].promoSprite != null)
                {
                    OnPromoImageDownloadCallbac(true, allPromo[promoShowIndex]);
                }
                else
                {
                    StartCoroutine(LoadPromoImage(allPromo[promoShowIndex], OnPromoImageDownloadCallbac));
                }
            }
        }

        /// <summary>
        /// "Promo" becomes "Promo_Dev" when isDevBuild is set and "Promo_Live" otherwise.
        /// </summary>
        private string GetKeyStringAccordingToBuild(string key)
        {
            if (isDevBuild)
                return key + "_Dev";
            else
                return key + "_Live";
        }
        /// <summary>
        /// Only the index is reset; linkPromoSeeCount keeps its value.
        /// </summary>
        public void ResetPromoIndex()
        {
            promoShowIndex = 0;
        }

    }
}
