/*
 * Shows a single promo as an animated popup. ShowView stores the record, hides every optional
 * panel, runs the in-tweens if the popup was inactive, then fills the gold, store-price or
 * redirect branch. It sets the image from the record's cached texture without downloading
 * anything. Expirable promos show a countdown that ticks every second once less than a day is
 * left. Both buttons report to ContentManager, the positive one with the record and the close one
 * through OnClosePromoCallback, and then HideView plays the out-tweens and deactivates the popup
 * once the longest tween ends.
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
    public partial class PromoView : MonoBehaviour
    {
        /// <summary>
        /// These tweens run in on show and out on hide; the largest animationTime plus delayTime
        /// among them sets how long HideView waits before deactivating.
        /// </summary>
        public UIMotionTween[] tweens;

        public RawImage promoImage;
        public Text originalPriceText;
        public Text originalCoinPriceText;
        public Text discountPercentageText;
        public Text expireTimeText;

        public Text discountedPriceText;
        public Text discountedCoinPriceText;
        [SerializeField] private GameObject promoExpireRect, buyWithGoldRect, buyWithRealMoneyRect, redirectToPageRect, discountRect;
        
        
        public PromoProductClass currentPromoDetail;
        public TimeSpan remainingTime;
        
        public void ShowView(PromoProductClass promoDetail)
        {
            Debug.Log("Show Promo View");
            currentPromoDetail = promoDetail;
            SetAllRectDisable();
            // This call must come before the type branch: it activates the object, and
            // SetExpireTimeData starts a coroutine, which Unity only runs on an active object.
            AnimateAndShowView();
            switch (promoDetail.promoType)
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

            // There is no download here; if the record has no cached texture, the image is set to
            // null.
            promoImage.texture = promoDetail.promoSprite;

        }

        public void HideView()
        {
            // Hiding a popup that is already inactive does nothing, so repeated close calls do not
            // restart the out animation.
            if (!gameObject.activeSelf) return;
            for (int i = 0; i < tweens.Length; i++) tweens[i].AnimatePanelOut();
            StartCoroutine(AnimateOutHelper());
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

            // A discount shows only when the current gold price is below the original; for
            // example, an original of 200 and a current price of 150 give 100 * 50 / 200 = 25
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

            // Only the store product whose id equals productId fills the price texts; if none
            // matches, they keep their previous text.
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

                        // With a store price of 2.99 and a 25 percent discount, 299 / 75 gives
                        // about 3.99. The value is written with the float's default formatting
                        // rather than a fixed number of decimals.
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
            // The per-second countdown starts only when less than a full day remains.
            if(remainingTime.Days<=0)
                StartCoroutine("UpdateExpireTime");
        }

        private void AnimateAndShowView()
        {
            //If the canvas is not active yet, active it first.
            if (!gameObject.activeSelf)
            {
                    gameObject.SetActive(true);

                // The in-tweens run only when the popup was hidden, so calling ShowView on an open
                // popup refreshes its content without replaying the animation.
                for (int i = 0; i < tweens.Length; i++) tweens[i].AnimatePanelIn();
            }

        }

        string GetRemainingTime()
        {
             // Remaining time is measured against PlayfabManager.Now; with one day or more only
             // the day count and the DAYS translation are shown.
             remainingTime = currentPromoDetail.expireDate - PlayfabManager.Now;
             if (remainingTime.Days > 0)
             {
                 return string.Concat(remainingTime.Days , LocalizationManager.GetTermTranslation("DAYS"));
             }
             
            // The parts are not zero padded, so 0 hours, 7 minutes and 5 seconds reads 0 : 7 : 5.
            return (remainingTime.Hours + " : " + remainingTime.Minutes + " : " + remainingTime.Seconds);
        }
        IEnumerator AnimateOutHelper()
        {
            float max = 0;
            for (int i = 0; i < tweens.Length; i++)
            {
                // The wait covers the slowest tween: with tweens of 0.3 + 0.1 and 0.5 + 0 seconds,
                // max ends at 0.5.
                if (max < tweens[i].animationTime + tweens[i].delayTime) max = tweens[i].animationTime + tweens[i].delayTime;
            }
            yield return new WaitForSeconds(max);
            // The texture is cleared only after the out animation, so it stays visible while the
            // popup animates away; deactivating the object also stops the countdown coroutine.
            promoImage.texture = null;
            gameObject.SetActive(false);
        }
        
        IEnumerator UpdateExpireTime()
        {
            yield return new WaitForSeconds(1f);
            expireTimeText.text = GetRemainingTime();
            // Restarts itself by name each second for as long as the popup stays active.
            if(gameObject.activeSelf)
                StartCoroutine("UpdateExpireTime");

        }

        public void OnPositiveButton()
        {
            Debug.Log("Promo Clicked");
            // The record is handed over before hiding; HideView does not change
            // currentPromoDetail.
            ContentManager.Instance.OnPurchasePromo(currentPromoDetail);
            HideView();
        }
        public void OnCloseButton()
        {

            // ContentManager is told about the close first, and then the popup animates out.
            ContentManager.Instance.OnClosePromoCallback();
            HideView();
        }

    }
}
