/*
 * Shows what a claimed promo grants: coins, keys, ad-free days and unlimited-chat days. Each has
 * its own row, which appears only when its count is positive. Opening hides all rows, fills the
 * visible ones and plays the in tween. Closing plays the out tween and waits its animation time
 * before deactivating.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

namespace com.FenteRel.KingOfSteering2
{
    public partial class PromoRewardClaimView : MonoBehaviour
    {
        public UIScaleTween inTween;
        public UIScaleTween outTween;
        public Text coinAmountText;
        public Text keyAmountText;
        public Text removeAdAmountText;
        public Text unlimitedMessageAmountText;
        [SerializeField] private GameObject coinObject, keyObject, removeAdObject, unlimitedMessageObject;

        private void SetAllObjectDisable()
        {
            coinObject.SetActive(false);
            keyObject.SetActive(false);
            removeAdObject.SetActive(false);
            unlimitedMessageObject.SetActive(false);
        }

        private string GetRemoveAdDaysString(int removeAdDays)
        {
            // English puts the number first, so 3 gives "3", a space, and the translated DAYS.
            // Other languages put the translated term before the number.
            if (LocalizationManager.CurrentLanguageCode.Equals("en")) {
                return removeAdDays + " " + LocalizationManager.GetTermTranslation("DAYS");
            }
            else {
                return LocalizationManager.GetTermTranslation("DAYS") + " " + removeAdDays;
            }
        }

        private string GetUnlimitedChatDaysString(int unlimitedChatDays)
        {
            if (LocalizationManager.CurrentLanguageCode.Equals("en")) {
                return unlimitedChatDays + " " + LocalizationManager.GetTermTranslation("DAYS UNLIMITED CHAT");
            }
            else {
                return LocalizationManager.GetTermTranslation("DAYS UNLIMITED CHAT") + " " + unlimitedChatDays;
            }
        }

        public void ShowView(PromoProductClass purchasedPromo)
        {
            // Rows are reset on every open, so a reused view carries nothing over. A promo with
            // all counts at zero shows no rows.
            gameObject.SetActive(true);
            SetAllObjectDisable();

            if (purchasedPromo.goldCount > 0) {
                coinObject.SetActive(true);
                coinAmountText.text = purchasedPromo.goldCount.ToString();
            }

            if (purchasedPromo.keyCount > 0) {
                keyObject.SetActive(true);
                keyAmountText.text = purchasedPromo.keyCount.ToString();
            }

            if (purchasedPromo.removeAdDays > 0) {
                removeAdObject.SetActive(true);
                removeAdAmountText.text = GetRemoveAdDaysString(purchasedPromo.removeAdDays);
            }

            if (purchasedPromo.unlimitedChatDays > 0) {
                unlimitedMessageObject.SetActive(true);
                unlimitedMessageAmountText.text = GetUnlimitedChatDaysString(purchasedPromo.unlimitedChatDays);
            }

            inTween.AnimatePanelIn();
        }

        #region  UI
        public void OnCloseButton()
        {
            // Runs as a coroutine so the close button returns at once while the panel animates
            // out.
            StartCoroutine(WaitAndHide());
        }
        #endregion

        /// <summary>
        /// Waits only outTween.animationTime before deactivating, so the out animation can play
        /// out.
        /// </summary>
        IEnumerator WaitAndHide()
        {
            outTween.AnimatePanelOut();
            yield return new WaitForSeconds(outTween.animationTime);
            gameObject.SetActive(false);
        }
    }

}
