/*
 * Displays one store product's localized price and currency, shows any bonus keys or ad-free days,
 * and starts its purchase. On enable it scans the IAP manager's product list for a product whose
 * store-specific id matches either platform id. It then looks that id up in the game settings'
 * bonus table to show or hide the two bonus badges.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using I2.Loc;

namespace com.FenteRel.KingOfSteering2
{
    public partial class InAppUiItem : MonoBehaviour
    {
        public Text priceText;
        public Text currencyTypeText;
        public string androidProductId;
        public string iOSProductId;
        public Text freeBonusKeyText;
        public Text freeBonusRemoveAdsText;
        /// <summary>
        /// Bonus badges. Both are hidden before each lookup, so a product without bonus data shows
        /// none.
        /// </summary>
        [SerializeField] private GameObject freeBonusKeyObject, freeBonusRemoveAdsObject;

        /// <summary>
        /// Decides which bonus is a bare number and which gets a localized label. On a remove-ads
        /// item the key count is labeled and the ad days are bare; otherwise it is the other way
        /// round.
        /// </summary>
        public bool isRemoveAdsItem;

        void OnEnable()
        {
            SetProductPriceAndCurrency();
        }

        void SetProductPriceAndCurrency()
        {
            Debug.Log(UnityIAPManager.Instance.allProducts.Length);
            foreach (Product concern in UnityIAPManager.Instance.allProducts) {
                Debug.Log(concern.definition.storeSpecificId);
                // Every product that matches either id updates the labels, so if several match,
                // the last one wins.
                if (concern.definition.storeSpecificId.Equals(androidProductId) || concern.definition.storeSpecificId.Equals(iOSProductId)) {
                    priceText.text = string.Empty + concern.metadata.localizedPrice;
                    currencyTypeText.text = concern.metadata.isoCurrencyCode;
                    SetBonusData(concern.definition.storeSpecificId);
                }
            }
        }

        void SetBonusData(string productId)
        {
            Debug.Log("productId : " + productId);
            freeBonusKeyObject.SetActive(false);
            freeBonusRemoveAdsObject.SetActive(false);
            if (!DataManager.Instance.gameSettings.IAPBonusData.ContainsKey(productId)) {
                return;
            }
            // Bonus values are cast to int before comparing, so only a positive count shows a
            // badge; zero or a negative count leaves it hidden.
            if ((int)DataManager.Instance.gameSettings.IAPBonusData[productId].bonusKeys > 0) {
                freeBonusKeyObject.SetActive(true);
                if (isRemoveAdsItem) {
                    freeBonusKeyText.text = GetBonusKeyText((int)DataManager.Instance.gameSettings.IAPBonusData[productId].bonusKeys);
                } else {
                    freeBonusKeyText.text = DataManager.Instance.gameSettings.IAPBonusData[productId].bonusKeys.ToString();
                }
            }

            if ((int)DataManager.Instance.gameSettings.IAPBonusData[productId].bonusAdDays > 0) {
                freeBonusRemoveAdsObject.SetActive(true);
                if (isRemoveAdsItem) {
                    freeBonusRemoveAdsText.text = DataManager.Instance.gameSettings.IAPBonusData[productId].bonusAdDays.ToString();
                } else {
                    freeBonusRemoveAdsText.text = GetBonusRemoveAdsText((int)DataManager.Instance.gameSettings.IAPBonusData[productId].bonusAdDays);
                }
            }
        }

        private string GetBonusKeyText(int keys)
        {
            // English puts the number first, so 5 gives "5 KEYS". Other languages put the
            // translated term first, followed by a space and the number.
            if (LocalizationManager.CurrentLanguageCode.Equals("en")) {
                return keys + " KEYS";
            } else {
                return LocalizationManager.GetTermTranslation("KEYS") + " " + keys;
            }
        }

        private string GetBonusRemoveAdsText(int bonusRemoveAdDays)
        {
            if (LocalizationManager.CurrentLanguageCode.Equals("en")) {
                return bonusRemoveAdDays + " DAYS NO ADS";
            } else {
                return LocalizationManager.GetTermTranslation("DAYS NO ADS") + " " + bonusRemoveAdDays;
            }
        }

        #region UI API
        public void OnPurchaseClick()
        {
            AdditiveUIManager.instance.loadingPopup.ShowView(LocalizationManager.GetTermTranslation("PURCHASING"), false, 1.5f);
            UnityIAPManager.Instance.BuyProductById(androidProductId);
        }

        public void OnWatchAdButton()
        {
            AdditiveUIManager.instance.topBarView.FreeCoins();
        }
        #endregion
    }
}
