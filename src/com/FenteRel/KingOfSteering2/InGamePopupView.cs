/*
 * Modal confirmation popup that pauses the game by clearing GameManager.Instance.isGameRunning
 * when shown. Callers first set the ad purpose, coin price and no-coin callback with
 * SetViewPurposeInfo, then call ShowView with the title, the description and callbacks for both
 * buttons. The positive button spends coins, and the video button plays a rewarded ad or skips it
 * under remove-ads. While enabled, the popup listens to AdManager's static events and runs the
 * positive action when a finished ad's purpose matches its own.
 */
using UnityEngine;

using UnityEngine.UI;
using I2.Loc;

namespace com.FenteRel.KingOfSteering2
{
    public class InGamePopupView : MonoBehaviour
    {
        public UIMotionTween viewTween;
        public Text titleText;
        public Text descText;
        public Text positiveButtonText;
        public Text negativeButtonText;

        // callback events
        
        System.Action positiveAction;
        System.Action negativeAction;
        System.Action noCoinAction;
        System.Action videoAdFinishCallBack;

        /// <summary>
        /// Compared with each finished ad's purpose, so ads shown for other reasons do not trigger
        /// this popup.
        /// </summary>
        VideoAdPurpose videoAdPurpose;
        /// <summary>
        /// Coin price checked by OnPositiveCallBack. If SetViewPurposeInfo is never called it stays
        /// 0, and any balance passes the check.
        /// </summary>
        private int moneyRequier;

        /// <summary>
        /// Subscribed only while the object is enabled, so a hidden popup ignores ad events.
        /// </summary>
        private void OnEnable()
        {
            AdManager.onNoVideoAdAvailable += AdManager_onNoVideoAdAvailable;
            AdManager.onVideoAdFinish += AdManager_onVideoAdFinish;
        }

        private void AdManager_onVideoAdFinish(VideoAdPurpose adPurpose)
        {
            if(adPurpose == videoAdPurpose)
            {
                positiveAction();
                HideView();
            }
        }

        private void AdManager_onNoVideoAdAvailable()
        {
            AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("SORRY_NO_VIDEO_AD"), false, 1.5f);
        }

        private void OnDisable()
        {
            AdManager.onNoVideoAdAvailable -= AdManager_onNoVideoAdAvailable;
            AdManager.onVideoAdFinish -= AdManager_onVideoAdFinish;
        }

        public void SetViewPurposeInfo(VideoAdPurpose adPurpose, int totalMoneyRequire,System.Action notEnoughCoinInformationCallback, System.Action onVideoAdFinishCallBack = null)
        {
            videoAdPurpose = adPurpose;
            moneyRequier = totalMoneyRequire;
            noCoinAction = notEnoughCoinInformationCallback;
            videoAdFinishCallBack = onVideoAdFinishCallBack;
        }
        /// <summary>
        /// Pauses the game, relabels the buttons, stores the callbacks and sets the texts. The
        /// panel is animated in only if it is inactive; an open popup just updates in place.
        /// </summary>
        public void ShowView(ConfirmationDialogType dialogType, string title, string desc, System.Action positiveCallback, System.Action negativeCallback)
        {
            GameManager.Instance.isGameRunning = false;
            SetDialogType(dialogType);
            positiveAction = positiveCallback;
            negativeAction = negativeCallback;
            titleText.text = title;
            descText.text = desc;
            if (!gameObject.activeSelf)
            {
               
                viewTween.AnimatePanelIn();
            }
        }

       

        public void HideView()
        {
            if (gameObject.activeSelf)
            {
                viewTween.AnimatePanelOut();
            }
        }

        /// <summary>
        /// Types not listed here leave the button labels as they were.
        /// </summary>
        void SetDialogType(ConfirmationDialogType dialogType)
        {
            switch (dialogType)
            {
                case ConfirmationDialogType.YesNo:
                    positiveButtonText.text = LocalizationManager.GetTermTranslation("YES");
                    negativeButtonText.text = LocalizationManager.GetTermTranslation("NO");
                    break;
                case ConfirmationDialogType.OkCancel:
                    positiveButtonText.text = LocalizationManager.GetTermTranslation("OK");
                    negativeButtonText.text = LocalizationManager.GetTermTranslation("CANCEL");

                    break;
                case ConfirmationDialogType.AllowDeny:
                    positiveButtonText.text = LocalizationManager.GetTermTranslation("ALLOW");
                    negativeButtonText.text = LocalizationManager.GetTermTranslation("DENY");
                    break;
                case ConfirmationDialogType.InAppAdCancel:
                    positiveButtonText.text = LocalizationManager.GetTermTranslation("PURCHASE");
                    negativeButtonText.text = LocalizationManager.GetTermTranslation("CANCEL");
                    break;
            }
        }

        /// <summary>
        /// A balance equal to the price passes, for example 100 against 100. The action runs and
        /// the popup hides before the coins are subtracted; the game resumes in the subtraction
        /// callback whatever isSuccess reports.
        /// </summary>
        public void OnPositiveCallBack()
        {
            if (DataManager.Instance.GameCurrency.GetCurrency(CurrencyType.Coin) >= moneyRequier)
            {
                positiveAction();
                HideView();
                DataManager.Instance.SubtractUserVirtualCurrency(CurrencyType.Coin, moneyRequier, (isSuccess,updatedAmount) =>
                 {
                     GameManager.Instance.isGameRunning = true;
                 }, true);
            }
            else
            {
                noCoinAction();
            }
        }

        public void OnNegativeCallback()
        {
            negativeAction();
            HideView();
        }

        public void OnVideoAd()
        {
            if (AdManager.Instance.isRemoveAdActive)
            {
                // With remove-ads active the action runs, the popup is hidden and the game resumes.
                positiveAction();
                HideView();
                GameManager.Instance.isGameRunning = true;
            }
            else
            {
                // The reward arrives later through AdManager_onVideoAdFinish, which checks this
                // purpose.
                AdManager.Instance.ShowVideoAd(videoAdPurpose);
            }
        }
    }
}
