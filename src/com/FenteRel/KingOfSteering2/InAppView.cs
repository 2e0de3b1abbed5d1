/*
 * Drives the shop panel with coin, key and exclusive tabs, converts keys into coins, and grants
 * rewards when a store purchase succeeds. Showing a tab sets ShopViewType, whose integer value
 * indexes both the tab images and the tab views, then refreshes the promo counter badge. While
 * enabled it listens to the IAP manager's success, cancel and restore events. OnDisable removes
 * the same handlers, so a disabled shop does not react. On a successful purchase, substrings of
 * the store id choose the reward path, and bonus items come from the settings' bonus table.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using UnityEngine.Purchasing;

namespace com.FenteRel.KingOfSteering2
{
    public partial class InAppView : MonoBehaviour
    {
        public UIMotionTween viewTween;
        public Text removeAdsText;
        public Text shopExclusiveCounterText;
        [SerializeField] private GameObject removeAdsTextObj, shopExclusiveCounterObject;
        public Color unselectedColor;
        public Color selectedColor;
        public ShopViewType ShopViewType;
        public List<Image> tabButtonsImages;
        [SerializeField] private List<GameObject> shopViews;
        /// <summary>
        /// Backing field for ShopCounter. Write through the property so the badge text and its
        /// visibility stay in step.
        /// </summary>
        private int shopCounter;

        public int ShopCounter
        {
            private get
            {
                return shopCounter;
            }
            // Setting 0 hides the badge; any positive value shows it with the number.
            set
            {
                shopCounter = value;
                shopExclusiveCounterText.text = shopCounter.ToString();
                shopExclusiveCounterObject.SetActive(shopCounter > 0);
            }
        }

        void OnEnable()
        {
            UnityIAPManager.onPurchaseSuccess += UnityIapManagerOnOnPurchaseSuccess;
            UnityIAPManager.onPurchaseCancel += UnityIapManagerOnOnPurchaseCancel;
            UnityIAPManager.OnRestore += UnityIapManagerOnOnRestore;
            SetExclusiveTabButtonAccordingToPromo();
        }


        void OnDisable()
        {
            UnityIAPManager.onPurchaseSuccess -= UnityIapManagerOnOnPurchaseSuccess;
            UnityIAPManager.onPurchaseCancel -= UnityIapManagerOnOnPurchaseCancel;
            UnityIAPManager.OnRestore -= UnityIapManagerOnOnRestore;
        }

        public void ShowCoinView()
        {
            ShopViewType = ShopViewType.Coin;
            ShowView();
            SetRemoveAdsRemainingDaysText();
        }

        public void ShowKeyView()
        {
            ShopViewType = ShopViewType.Key;
            ShowView();
            SetRemoveAdsRemainingDaysText();
        }

        public void ShowExclusiveView()
        {
            ShopViewType = ShopViewType.Exclusive;
            ShowView();
            // The exclusive tab hides the remove-ads line instead of refreshing it.
            removeAdsTextObj.SetActive(false);
        }

        private void ShowView()
        {
            // Plays the in-animation only when the panel was inactive, so switching tabs on an
            // open shop does not replay it.
            if (!gameObject.activeSelf) {
                viewTween.AnimatePanelIn();
            }
            gameObject.SetActive(true);

            // Tab images and views must share order and count with the ShopViewType values. The
            // chosen index gets selectedColor and an active view; all others get unselectedColor
            // and are hidden.
            for (int index = 0; index < shopViews.Count; index++) {
                if (index == (int)ShopViewType) {
                    tabButtonsImages[index].color = selectedColor;
                    shopViews[index].SetActive(true);
                } else {
                    tabButtonsImages[index].color = unselectedColor;
                    shopViews[index].SetActive(false);
                }
            }
            CheckAndSetPromoData();
        }

        public void HideView()
        {
            viewTween.AnimatePanelOut();
        }

        private void SetRemoveAdsRemainingDaysText()
        {
            removeAdsTextObj.SetActive(false);
            // Arabic places the day count before the translated label, other languages after it; 7
            // days gives the label, a space, then 7.
            if (AdManager.Instance.isRemoveAdActive) {
                if (LocalizationManager.CurrentLanguageCode.Equals("ar")) {
                    removeAdsText.text = PlayfabManager.Instance.RemoveAdState.removeAdDays + " " + LocalizationManager.GetTermTranslation("REMAINING REMOVE ADS DAYS :");
                } else {
                    removeAdsText.text = LocalizationManager.GetTermTranslation("REMAINING REMOVE ADS DAYS :") + " " + PlayfabManager.Instance.RemoveAdState.removeAdDays;
                }
                removeAdsTextObj.SetActive(true);
            }
        }

        private void SetExclusiveTabButtonAccordingToPromo()
        {
            bool promoAvail = false;
            foreach (PromoProductClass purchasedPromo in ContentManager.Instance.allPromo) {
                if (purchasedPromo.CanUsePromo()) {
                    promoAvail = true;
                }
            }
            // Index 2 is the exclusive tab button. It is shown only if at least one promo in
            // ContentManager reports CanUsePromo.
            tabButtonsImages[2].gameObject.SetActive(promoAvail);
        }

        private void CheckAndSetPromoData()
        {
            // Lets ContentManager show any available promo, then counts the usable promos for the
            // badge.
            ContentManager.Instance.CehckAndShowPromoIfAvailable();
            int counter = 0;
            foreach (PromoProductClass purchasedPromo in ContentManager.Instance.allPromo) {
                if (purchasedPromo.CanUsePromo()) {
                    counter++;
                }
            }
            ShopCounter = counter;
        }

        #region UIButton
        public void OnRestoreIAP()
        {
            Debug.Log("Restore");
            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("LOADING"), false, 1.5f);
            UnityIAPManager.Instance.RestorePurchases();
        }

        public void OnCoinViewButton()
        {
            ShowCoinView();
        }

        public void OnKeyViewButton()
        {
            ShowKeyView();
        }

        public void OnExclusiveViewButton()
        {
            ShowExclusiveView();
        }

        public void OnCloseButton()
        {
            HideView();
        }

        public void OnPurchaseCoin(int keyAmount)
        {
            // keyAmount is both the key price and the lookup key into coinData, which holds the
            // coin payout; an unknown amount does nothing. The flow checks the balance and
            // subtracts keys, and only a successful subtraction adds coins. For example,
            // coinData[10] = 500 spends 10 keys for 500 coins.
            if (UnityIAPManager.Instance.coinData.ContainsKey(keyAmount)) {
                if (DataManager.Instance.GameCurrency.GetCurrency(CurrencyType.Key) >= keyAmount) {
                    DataManager.Instance.SubtractUserVirtualCurrency(CurrencyType.Key, keyAmount, (isSuccess, updatedAmount) => {
                        if (isSuccess) {
                            DataManager.Instance.AddUserVirtualCurrency(CurrencyType.Coin, UnityIAPManager.Instance.coinData[keyAmount], (isCoinSuccess, updatedCoinAmount) => {
                                AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("PURCHASE_SUCCESS"), false, 1.5f);
                            }, true);
                        } else {
                            AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("PURCHASE_FAILED"), false, 1.5f);
                        }
                    }, true);
                } else {
                    // With too few keys, the message view gets ShowKeyView as its last argument,
                    // along with a zero duration.
                    AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("NOT ENOUGH KEYS"), false, 0, ShowKeyView);
                }
            }
        }
        #endregion

        #region IAP_FUNCTIONALITY
        /// <summary>
        /// The checks run in the order removead, keys, gold, so an id containing more than one
        /// substring takes the first branch. An id with none of them gets only the success message.
        /// </summary>
        void UnityIapManagerOnOnPurchaseSuccess(Product toBePurchasedProduct)
        {
            // Closes the loading popup opened by a purchase button before showing the result.
            AdditiveUIManager.instance.loadingPopup.HideView();
            AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("PURCHASE_SUCCESS"), false, 1.5f);
            //for removing ads 
            if (toBePurchasedProduct.definition.storeSpecificId.Contains("removead")) {

                // Remove-ads days are the payout quantity plus any bonus ad days, and bonus keys
                // are granted separately. For example, payout 30 with 7 bonus days and 5 bonus
                // keys adds 37 days and 5 keys. This id check is case-sensitive, unlike the two
                // below.
                double removeAdDays = toBePurchasedProduct.definition.payout.quantity;
                int keyPerksReward = 0;

                if (DataManager.Instance.gameSettings.IAPBonusData.ContainsKey(toBePurchasedProduct.definition.storeSpecificId)) {
                    removeAdDays += (int)DataManager.Instance.gameSettings.IAPBonusData[toBePurchasedProduct.definition.storeSpecificId].bonusAdDays;
                    keyPerksReward = (int)DataManager.Instance.gameSettings.IAPBonusData[toBePurchasedProduct.definition.storeSpecificId].bonusKeys;
                }

                PlayfabManager.Instance.AddRemoveAdsDays((long)removeAdDays, (isSuccess) => {
                    // The remaining-days text is refreshed in the callback so it shows the new
                    // total.
                    SetRemoveAdsRemainingDaysText();
                });

                if (keyPerksReward > 0) {
                    DataManager.Instance.AddUserVirtualCurrency(CurrencyType.Key, keyPerksReward, (isSuccess, updatedAmount) => {
                    }, true);
                }
            } else if (toBePurchasedProduct.definition.storeSpecificId.ToLower().Contains("keys")) {

                // For key products, bonus keys are added to the payout before the grant. Bonus ad
                // days, if positive, are added through PlayfabManager.
                double keyCount = toBePurchasedProduct.definition.payout.quantity;
                int removeAdPerksCount = 0;

                if (DataManager.Instance.gameSettings.IAPBonusData.ContainsKey(toBePurchasedProduct.definition.storeSpecificId)) {
                    keyCount += (int)DataManager.Instance.gameSettings.IAPBonusData[toBePurchasedProduct.definition.storeSpecificId].bonusKeys;
                    removeAdPerksCount += (int)DataManager.Instance.gameSettings.IAPBonusData[toBePurchasedProduct.definition.storeSpecificId].bonusAdDays;
                }

                // Add keys to player
                DataManager.Instance.AddUserVirtualCurrency(CurrencyType.Key, (int)keyCount, (isSuccess, updatedAmount) => {
                }, true);

                if (removeAdPerksCount > 0) {
                    PlayfabManager.Instance.AddRemoveAdsDays(removeAdPerksCount, (isSuccess) => {
                        SetRemoveAdsRemainingDaysText();
                    });
                }
            } else if (toBePurchasedProduct.definition.storeSpecificId.ToLower().Contains("gold")) {
                // Gold products grant coins equal to the payout quantity truncated to int, with no
                // bonus lookup.
                DataManager.Instance.AddUserVirtualCurrency(CurrencyType.Coin, (int)toBePurchasedProduct.definition.payout.quantity, (isSuccess, updatedAmount) => {
                }, true);
            }
        }

        void UnityIapManagerOnOnPurchaseCancel()
        {
            AdditiveUIManager.instance.loadingPopup.HideView();
            AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("PURCHASE_FAILED"), false, 1.5f);
        }

        void UnityIapManagerOnOnRestore(bool status)
        {
            // The chosen string is a localization term key, trailing space included.
            string statusMessage = status ? "RESTORE PURCHASE SUCCESSFULLY COMPLETED " : "RESTORE PURCHASE FAILED";
            AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation(statusMessage), true, 2.0f);
            AdditiveUIManager.instance.loadingPopup.HideView();
        }
        #endregion
    }

}
