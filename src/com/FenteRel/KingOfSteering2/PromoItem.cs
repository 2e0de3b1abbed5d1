/*
 * Fills one promo card from a PromoProductClass record. SetPromoDetail stores the record, then
 * ShowView hides every optional panel, turns the card on and fills in the branch for the promo
 * type: a gold price, a store price looked up in UnityIAPManager, or a redirect. Expirable promos
 * get a countdown that refreshes every second once less than a day is left. The image comes from a
 * texture cached on the record, or it is downloaded once and cached back on that record, and
 * OnBuyPromoButton hands the record to ContentManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using Playfab;
using PlayFab.ClientModels;
using PlayFab.DataModels;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public partial class PromoItem : MonoBehaviour
    {
        public RawImage promoImage;
        public Text originalPriceText;
        public Text originalCoinPriceText;
        public Text discountPercentageText;
        public Text expireTimeText;

        public Text discountedPriceText;
        public Text discountedCoinPriceText;
        /// <summary>
        /// SetAllRectDisable turns all of these panels off except loadingRect before each ShowView,
        /// so a reused card only shows the panels that the current promo type turns back on;
        /// ShowView sets loadingRect on its own.
        /// </summary>
        [SerializeField] private GameObject loadingRect, promoExpireRect, buyWithGoldRect, buyWithRealMoneyRect, redirectToPageRect, discountRect;
        
        
        public PromoProductClass currentPromoDetail;
        /// <summary>
        /// GetRemainingTime sets this on every call, and SetExpireTimeData reads it to decide
        /// whether the per-second countdown is needed.
        /// </summary>
        public TimeSpan remainingTime;

        public void SetPromoDetail(PromoProductClass promoDetail)
        {
            currentPromoDetail = promoDetail;
        }
        /// <summary>
        /// SetPromoDetail must run first, because every branch below reads currentPromoDetail.
        /// </summary>
        public void ShowView()
        {
            Debug.Log("Show Promo View");
            SetAllRectDisable();
            // The card is activated before the type branch because SetExpireTimeData and the image
            // download start coroutines, and Unity only runs coroutines on an active object.
            gameObject.SetActive(true);
            switch (currentPromoDetail.promoType)
            {
                case PromoType.ByGold:
                    SetCoinsPromoView();
                    break;
                case PromoType.ByRealMoney:
                    SetRealMoneyPromoView();
                    break;
                case PromoType.RedirectToPage:
                    SetRedirectToPagePromoView();
                    break;
            }

            // A texture cached on the record by an earlier LoadPromoImage is reused; otherwise the
            // loading panel stays up until a download succeeds.
            if (currentPromoDetail.promoSprite != null)
            {
                loadingRect.SetActive(false);
                promoImage.texture = currentPromoDetail.promoSprite;
            }
            else
            {
                loadingRect.SetActive(true);
                StartCoroutine(LoadPromoImage(currentPromoDetail));

            }
        }
        
        private void SetAllRectDisable()
        {
            promoExpireRect.SetActive(false);
            buyWithGoldRect.SetActive(false);
            buyWithRealMoneyRect.SetActive(false);
            redirectToPageRect.SetActive(false);
            discountRect.SetActive(false);
            originalPriceText.gameObject.SetActive(false);
            originalCoinPriceText.gameObject.SetActive(false);
        }

        private void SetCoinsPromoView()
        {
            buyWithGoldRect.SetActive(true);

            //if promo is expirable
            if (currentPromoDetail.expirable)
            {
                SetExpireTimeData();
            }

            // A discount is shown only when the current gold price is below the original; for
            // example, an original of 1000 and a current price of 750 give 100 * 250 / 1000 = 25
            // percent.
            if (currentPromoDetail.currentGold < currentPromoDetail.originalGold)
            {
                //if promo is discountable
                discountRect.SetActive(true);
                originalCoinPriceText.gameObject.SetActive(true);
                originalCoinPriceText.text = currentPromoDetail.originalGold.ToString("0");
                discountPercentageText.text = (100 * (currentPromoDetail.originalGold - currentPromoDetail.currentGold) /
                                               currentPromoDetail.originalGold).ToString("0");
            }

            discountedCoinPriceText.text = currentPromoDetail.currentGold.ToString("0");
        }

        private void SetRealMoneyPromoView()
        {
            buyWithRealMoneyRect.SetActive(true);
            //if promo is expirable
            if (currentPromoDetail.expirable)
            {
                SetExpireTimeData();
            }

            // Every store product is scanned. Only the one whose id equals the promo's productId
            // fills the price texts; if none matches, the texts keep whatever they held before.
            foreach (var product in UnityIAPManager.Instance.allProducts)
            {
                Debug.Log(product.definition.id);

                if (product.definition.id.Equals(currentPromoDetail.productId))
                {
                    discountedPriceText.text = string.Concat(product.metadata.localizedPrice,
                        product.metadata.isoCurrencyCode);
                    if(currentPromoDetail.discountPricePercentage>0f)
                    {
                        //if promo is discountable
                        discountRect.SetActive(true);

                        // The original price is rebuilt from the discounted store price: a price
                        // of 4.99 with a 50 percent discount gives 499 / (100 - 50) = 9.98.
                        var originalValue = (float)(product.metadata.localizedPrice * 100m) /
                                       (100f - currentPromoDetail.discountPricePercentage);
                        originalPriceText.gameObject.SetActive(true);
                        originalPriceText.text = String.Concat(originalValue,                            
                            product.metadata.isoCurrencyCode);
                        discountPercentageText.text = currentPromoDetail.discountPricePercentage.ToString("0");
                    }
                    
                }
            }
            
        }

        private void SetRedirectToPagePromoView()
        {
            redirectToPageRect.SetActive(true);
            //if promo is expirable
            if (currentPromoDetail.expirable)
            {
                SetExpireTimeData();
            }
        }
        
        private void SetExpireTimeData()
        {
            promoExpireRect.SetActive(true);
            expireTimeText.text = GetRemainingTime();
            // The ticking countdown starts only when less than a full day is left; longer periods
            // show a fixed day count until the view is shown again.
            if(remainingTime.Days<=0)
                StartCoroutine("UpdateExpireTime");
        }
        

        string GetRemainingTime()
        {
             // Remaining time is measured against PlayfabManager.Now rather than the device clock.
             remainingTime = currentPromoDetail.expireDate - PlayfabManager.Now;
             // For 2 days and 4 hours this returns 2 followed by the DAYS translation, and the
             // hours are dropped.
             if (remainingTime.Days > 0)
             {
                 return string.Concat(remainingTime.Days , LocalizationManager.GetTermTranslation("DAYS"));
             }
             
            // The parts are joined without zero padding, so 5 hours, 3 minutes and 9 seconds reads
            // 5 : 3 : 9.
            return (remainingTime.Hours + " : " + remainingTime.Minutes + " : " + remainingTime.Seconds);
        }
        
        /// <summary>
        /// Refreshes the text once a second and restarts itself by name while the card is active,
        /// so deactivating the card ends the loop.
        /// </summary>
        IEnumerator UpdateExpireTime()
        {
            yield return new WaitForSeconds(1f);
            expireTimeText.text = GetRemainingTime();
            if(gameObject.activeSelf)
                StartCoroutine("UpdateExpireTime");

        }
        IEnumerator LoadPromoImage(PromoProductClass promo)
        {
            // The Arabic image is the default; only the language code en selects the English URL.
            var imageUrl = promo.promoImageArabicUrl;
            if (LocalizationManager.CurrentLanguageCode.Equals("en"))
                imageUrl = promo.promoImageEnglishUrl;
                
            if (!string.IsNullOrEmpty(imageUrl))
            {
                WWW w=new WWW(imageUrl);
                yield return w;
                // On an error or an empty texture nothing changes, so the loading panel stays
                // visible and promoSprite stays null; the next ShowView tries the download again.
                if (string.IsNullOrEmpty(w.error) && w.texture != null)
                {
                    // Storing the texture on the record lets later cards built from the same
                    // record skip the download.
                    promo.promoSprite = w.texture;
                    promoImage.texture = promo.promoSprite;
                    loadingRect.SetActive(false);
                }
            }
        }

        public void OnBuyPromoButton()
        {
            Debug.Log("Promo Clicked");
            // The card only passes its record on; ContentManager carries out the purchase.
            ContentManager.Instance.OnPurchasePromo(currentPromoDetail);
        }

    }
}
