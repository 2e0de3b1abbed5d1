/*
 * Shows a gallery of saved car configurations: one list item per entry and a 3D preview of the
 * selected car. ShowView fills the list and selects the first key. Picking or removing an item
 * reloads the preview through LoadSelectedCar and InitSelectedCar. Copy actions check that the
 * local car is unlocked, confirm before replacing decals it already has, charge the summed decal
 * coin price, then write into DataManager's config and upload it. HideView destroys the items and
 * the preview and restores the garage car and the profile view. The methods share state through
 * playerCarData, selectedItemKey, collectionItemList and selectedCarGo.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using FenteRel;
using FenteRel.StudioFramework;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public partial class CarCollectionView : MonoBehaviour
    {
        /// <summary>
        /// Read in ShowView, so set it before that call. True shows only the remove button; false
        /// shows only the two copy buttons.
        /// </summary>
        public bool isMyView;
        /// <summary>
        /// Prefab cloned once for each entry of the car data passed to ShowView.
        /// </summary>
        public CarCollectionItem CarCollectionItem;
        public Transform collectionItemParent;
        [SerializeField] private GameObject copyCarDataButton, copyPaintDataButton, removeCarFromCollectionButton;

        /// <summary>
        /// Key into playerCarData for the current selection, or empty when nothing is selected.
        /// Loading, copying and removing all read it.
        /// </summary>
        public string selectedItemKey;
        public Dictionary<string, CarConfig> playerCarData = new Dictionary<string, CarConfig>();

        /// <summary>
        /// Holds the spawned items under the same keys as playerCarData, so removal can find and
        /// destroy the matching item. Add throws on a key already present, so HideView (which
        /// clears this) must run before ShowView is called again.
        /// </summary>
        private Dictionary<string, CarCollectionItem> collectionItemList = new Dictionary<string, CarCollectionItem>();
        /// <summary>
        /// Preview instance this view owns. It is destroyed before each replacement, on hide and on
        /// a successful removal.
        /// </summary>
        private GameObject selectedCarGo;


        /// <summary>
        /// Stores the given dictionary itself rather than a copy, and a null argument makes the
        /// foreach throw. With keys "a" then "b", selectedItemKey becomes "a". With an empty
        /// dictionary no key is selected and LoadSelectedCar spawns nothing.
        /// </summary>
        public void ShowView(Dictionary<string, CarConfig> carData)
        {
            playerCarData = carData;
            gameObject.SetActive(true);
            // Cleared so the loop below adopts the first enumerated key.
            selectedItemKey = string.Empty;

            foreach (KeyValuePair<string, CarConfig> data in playerCarData)
            {
                if (string.IsNullOrEmpty(selectedItemKey))
                    selectedItemKey = data.Key;

                var item = Instantiate(CarCollectionItem);
                // After reparenting under the layout container, scale and position are reset so
                // each item sits at a neutral transform.
                item.transform.SetParent(collectionItemParent);
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                item.SetupItem(data.Key);

                collectionItemList.Add(data.Key, item);
            }

            copyPaintDataButton.SetActive(!isMyView);
            copyCarDataButton.SetActive(!isMyView);
            removeCarFromCollectionButton.SetActive(isMyView);
            UIManager.Instance.carShowcaseCamera.SetMotionEnabled(true);
            LoadSelectedCar();
        }

        /// <summary>
        /// Doesn't check the key. For an unknown key LoadSelectedCar returns early and the previous
        /// preview stays.
        /// </summary>
        public void SelctCollectionItem(string itemKey)
        {
            selectedItemKey = itemKey;
            LoadSelectedCar();
        }

        public void HideView()
        {
            // Items go first, then the preview; the garage car is restored last.
            ClearAllItems();
            gameObject.SetActive(false);

            if (selectedCarGo != null)
                Destroy(selectedCarGo);

            UIManager.Instance.carShowcaseCamera.SetMotionEnabled(false);

            // Re-enables the garage character that InitSelectedCar hid.
            GarageCharacter.Instance.transform.gameObject.SetActive(true);
            UIManager.Instance.LoadCarAtIndex(DataManager.Instance.CarConfig.SelectedCarId);
            UIManager.Instance.playerProfileView.ShowProfileViewOnCarGalleryBackButton();
        }

        /// <summary>
        /// Spawns nothing unless the selected entry exists, is non-null and the local DataManager
        /// also has a config with the same Name. In every other case the current preview is left as
        /// is.
        /// </summary>
        void LoadSelectedCar()
        {
            if (playerCarData == null || !playerCarData.ContainsKey(selectedItemKey) || playerCarData[selectedItemKey] == null)
                return;

            CarConfig carConfig = playerCarData[selectedItemKey];

            if (carConfig != null && DataManager.Instance.CarConfig.Configs.ContainsKey(carConfig.Name))
            {
                InitSelectedCar(carConfig);
            }
        }

        /// <summary>
        /// Destroys both this view's preview and UIManager's selected car, so only the gallery car
        /// occupies the spawner. It loads the prefab from Resources by the config's Name.
        /// </summary>
        void InitSelectedCar(CarConfig carConfig)
        {
            if (selectedCarGo != null)
                Destroy(selectedCarGo);

            if (UIManager.Instance.SelectedCar != null)
                Destroy(UIManager.Instance.SelectedCar.gameObject);

            GarageCharacter.Instance.transform.gameObject.SetActive(false);

            var res = Resources.Load<GameObject>(carConfig.Name);
            // Set on the loaded prefab before Instantiate, so the spawned copy starts as a Dummy
            // car with tyre updating on.
            res.GetComponent<CarConfigController>().carType = CarType.Dummy;
            res.GetComponent<CarPropertyAssigner>().carTyre.updateTyre = true;

            selectedCarGo = Instantiate(res);
            selectedCarGo.transform.SetParent(UIManager.Instance.carSpawnerParent);
            selectedCarGo.transform.localPosition = Vector3.zero;
            selectedCarGo.transform.localRotation = Quaternion.identity;
            selectedCarGo.SetActive(true);

            CarPropertyAssigner carPropertyAssigner = selectedCarGo.GetComponent<CarPropertyAssigner>();
            // Applies the gallery config to the spawned car, then hands its decal data to the
            // paint manager with a null first argument.
            carPropertyAssigner.InitializeGalleryCarData(carConfig);
            CarPaintManager.Instance.SetupNewCarData(null, carConfig.DecalData);
        }

        /// <summary>
        /// Calls ClearData on each item before destroying its object, then empties the map.
        /// </summary>
        void ClearAllItems()
        {
            foreach (KeyValuePair<string, CarCollectionItem> item in collectionItemList)
            {
                item.Value.ClearData();
                Destroy(item.Value.gameObject);
            }
            collectionItemList.Clear();
        }

        /// <summary>
        /// Returns true only if at least one decal list in the local car's config has an entry. For
        /// example, two keys that both map to empty lists give false. Configs is indexed directly,
        /// so callers must first check ContainsKey, as both copy handlers do.
        /// </summary>
        bool IsDecalPlacedInMyCar(string carName)
        {
            if (DataManager.Instance.CarConfig.Configs[carName].DecalData != null && DataManager.Instance.CarConfig.Configs[carName].DecalData.Count > 0)
            {
                foreach (var decalDataEntry in DataManager.Instance.CarConfig.Configs[carName].DecalData)
                {
                    if (decalDataEntry.Value.Count > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// After payment succeeds, copies only the DecalData and CarBodyConfig references into the
        /// local config, marks it updated and uploads that local config.
        /// </summary>
        void CopyCarDecalsData()
        {
            CarConfig carData = playerCarData[selectedItemKey];
            ShowCheckOutPopupForDecals(carData, isSuccess =>
            {
                if (isSuccess)
                {
                    DataManager.Instance.CarConfig.Configs[carData.Name].IsUpdated = true;
                    DataManager.Instance.CarConfig.Configs[carData.Name].DecalData = carData.DecalData;
                    DataManager.Instance.CarConfig.Configs[carData.Name].CarBodyConfig = carData.CarBodyConfig;
                    DataManager.Instance.UpdateSingleCarDataOnServer(carData.Name, DataManager.Instance.CarConfig.Configs[carData.Name]);

                    AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("PAINT DATA UPDATED SUCCESSFULLY"));
                }
                else
                {
                    AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("FAILED TO LOAD PAINT DATA"));
                }
            });
        }


        /// <summary>
        /// After payment succeeds, replaces the whole local config entry with the gallery object
        /// and uploads it.
        /// </summary>
        void CopyCarWholeData()
        {
            CarConfig carData = playerCarData[selectedItemKey];
            ShowCheckOutPopupForDecals(carData, isSuccess =>
            {
                if (isSuccess)
                {
                    DataManager.Instance.CarConfig.Configs[carData.Name].IsUpdated = true;
                    DataManager.Instance.CarConfig.Configs[carData.Name] = carData;
                    DataManager.Instance.UpdateSingleCarDataOnServer(carData.Name, carData);
                    AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("CAR DATA UPDATED SUCCESSFULLY"));
                }
                else
                {
                    AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("FAILED TO LOAD CAR DATA"));
                }
            });
        }

        /// <summary>
        /// Sums the coin price of every decal in the copied car; for example three decals at 50, 0
        /// and 20 coins cost 70. With no paid decals, or no decal data at all, the callback runs at
        /// once with success and no dialog.
        /// </summary>
        void ShowCheckOutPopupForDecals(CarConfig carData, Action<bool> decalCheckOutAction)
        {
            int totalCost = 0;
            foreach (var decalDataEntry in carData.DecalData ?? new Dictionary<string, List<DecalLayer>>())
            {
                foreach (var trafficDecalDataEntry in decalDataEntry.Value)
                {
                    // Each layer's price is looked up by pack id and decal id and cast to int
                    // before summing.
                    totalCost += (int)CarPaintManager.Instance.GetDecalByIdAndPackId(trafficDecalDataEntry.DecalPackId, trafficDecalDataEntry.DecalId).coin;
                }
            }

            if (totalCost > 0)
            {
                // The balance is checked only when the player presses Yes. Pressing No reports
                // failure to the caller.
                AdditiveUIManager.instance.confirmationView.ShowView(GetLocalisedDecalPriceText(totalCost),
                () =>
                {
                    if (DataManager.Instance.GameCurrency.GetCurrency(CurrencyType.Coin) >= totalCost)
                    {
                        // The caller's success value is the result of the coin subtraction.
                        DataManager.Instance.SubtractUserVirtualCurrency(CurrencyType.Coin, totalCost, (isSuccess, amount) =>
                        {
                            decalCheckOutAction.Invoke(isSuccess);
                        }, true);
                    }
                    else
                    {
                        // With too few coins the player sees a message and the coin store, and the
                        // caller also receives failure and shows its own failure message.
                        AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("NOT_ENOUGH_MONEY"));
                        AdditiveUIManager.instance.iapView.ShowCoinView();
                        decalCheckOutAction.Invoke(false);
                    }
                },
                () =>
                {
                    decalCheckOutAction.Invoke(false);
                },
                ConfirmationDialogType.YesNo);
            }
            else
            {
                decalCheckOutAction.Invoke(true);
            }
        }

        /// <summary>
        /// For language code "ar" the amount and the coins term come first. Otherwise, with amount
        /// 70, the text is the pay term, then "70", then the coins term.
        /// </summary>
        string GetLocalisedDecalPriceText(int amount)
        {
            if (LocalizationManager.CurrentLanguageCode.Equals("ar"))
            {
                return LocalizationManager.GetTermTranslation("COINS") + " " + amount + " " + LocalizationManager.GetTermTranslation("TO PLACE ALL DECALS YOU HAVE TO PAY");
            }
            else
            {
                return LocalizationManager.GetTermTranslation("TO PLACE ALL DECALS YOU HAVE TO PAY") + " " + amount + " " + LocalizationManager.GetTermTranslation("COINS");
            }
        }

        #region UI callbacks
        public void OnCloseButton()
        {
            HideView();
        }

        /// <summary>
        /// Validates the selection, then refuses if the matching local car is locked. If that car
        /// already has decals it asks for confirmation first; declining passes a null action, so
        /// nothing is copied.
        /// </summary>
        public void OnCopyPaintData()
        {
            if (playerCarData == null || !playerCarData.ContainsKey(selectedItemKey) || playerCarData[selectedItemKey] == null)
            {
                AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("FAILED TO LOAD PAINT DATA"));
                return;
            }

            CarConfig carData = playerCarData[selectedItemKey];
            if (carData != null && DataManager.Instance.CarConfig.Configs.ContainsKey(carData.Name))
            {
                if (DataManager.Instance.CarConfig.Configs[carData.Name].IsLocked)
                {
                    AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("OOPS!!! YOUR CAR IS LOCKED. UNLOCK CAR TO COPY DATA"));
                }
                else if (IsDecalPlacedInMyCar(carData.Name))
                {
                    AdditiveUIManager.instance.confirmationView.ShowView(LocalizationManager.GetTermTranslation("REPLACE CAR DECAL DATA"), CopyCarDecalsData, null, ConfirmationDialogType.YesNo);
                }
                else
                {
                    CopyCarDecalsData();
                }
            }
            else
            {
                AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("FAILED TO LOAD PAINT DATA"));
            }
        }

        /// <summary>
        /// Same checks and confirmation as OnCopyPaintData, but on success the whole config is
        /// copied.
        /// </summary>
        public void OnCopyFullCarData()
        {
            if (playerCarData == null || !playerCarData.ContainsKey(selectedItemKey) || playerCarData[selectedItemKey] == null)
            {
                AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("FAILED TO LOAD CAR DATA"));
                return;
            }

            CarConfig carData = playerCarData[selectedItemKey];
            if (carData != null && DataManager.Instance.CarConfig.Configs.ContainsKey(carData.Name))
            {
                if (DataManager.Instance.CarConfig.Configs[carData.Name].IsLocked)
                {
                    AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("OOPS!!! YOUR CAR IS LOCKED. UNLOCK CAR TO COPY DATA"));
                }
                else if (IsDecalPlacedInMyCar(carData.Name))
                {
                    AdditiveUIManager.instance.confirmationView.ShowView(LocalizationManager.GetTermTranslation("REPLACE CAR DECAL DATA"), CopyCarWholeData, null, ConfirmationDialogType.YesNo);
                }
                else
                {
                    CopyCarWholeData();
                }
            }
            else
            {
                AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("FAILED TO LOAD CAR DATA"));
            }
        }


        /// <summary>
        /// Shows a loading popup until the callback. On failure the list and selection stay
        /// unchanged.
        /// </summary>
        public void OnRemoveCarFromCollectionButton()
        {
            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("REMOVING CAR FROM COLLECTION"));
            PlayerManager.instance.RemoveCarFromCarGallery(selectedItemKey, isSuccess =>
            {
                AdditiveUIManager.instance.loadingPopup.HideView();
                if (isSuccess)
                {
                    AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("CAR REMOVE SUCCESS"));
                    // Destroys the removed item and its preview before choosing a new selection.
                    collectionItemList[selectedItemKey].ClearData();
                    Destroy(collectionItemList[selectedItemKey].gameObject);
                    collectionItemList.Remove(selectedItemKey);
                    selectedItemKey = string.Empty;
                    if (selectedCarGo != null)
                        Destroy(selectedCarGo);

                    // Takes the first remaining key in enumeration order and stops.
                    foreach (KeyValuePair<string, CarCollectionItem> item in collectionItemList)
                    {
                        selectedItemKey = item.Key;
                        break;
                    }

                    // Loads the new selection, or closes the view once no items remain.
                    if (collectionItemList.Count > 0 && !string.IsNullOrEmpty(selectedItemKey))
                        LoadSelectedCar();
                    else
                        OnCloseButton();
                }
                else
                {
                    AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("CAR REMOVE FAILED"));
                }
            });
        }
        #endregion
    }
}
