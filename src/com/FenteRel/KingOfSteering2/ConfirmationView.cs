/*
 * Shows a two-button question panel and runs the caller's callback for whichever button is
 * pressed. The panel animates in only when it was inactive. Calling ShowView while it is open just
 * swaps the text, callbacks and button labels. shownCount records each show, so a reply handler
 * can tell whether its callback opened a new question. Hiding plays every tween out and
 * deactivates the panel once the longest tween has finished.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class ConfirmationView : MonoBehaviour
    {
        #region SERIAZABLE FIELDS
        public UIMotionTween[] tweens;

        public Text messageText;
        public Text[] buttonText;
        #endregion

        #region PRIVATE FIELDS
        private Action possitiveAxn;
        private Action negativeAxn;
        /// <summary>
        /// Goes up on every ShowView call. The reply handlers compare it before and after the
        /// callback.
        /// </summary>
        private int shownCount;
        #endregion

        #region PUBLIC FUNCTIONS
        public void ShowView(string text, Action possitiveAxn, Action negativeAxn, ConfirmationDialogType dialogType = ConfirmationDialogType.YesNo)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                for (int i = 0; i < tweens.Length; i++)
                {
                    tweens[i].AnimatePanelIn();
                }
            }

            // The count goes up even when the panel was already open, so a callback that reopens
            // the dialog can be detected.
            shownCount++;
            messageText.text = text;
            this.possitiveAxn = possitiveAxn;
            this.negativeAxn = negativeAxn;
            // Button labels are set on every show, so they always match the current dialog type.
            SetButtonTexts(dialogType);
        }

        public void HideView()
        {
            if (gameObject.activeSelf)
            {
                for (int i = 0; i < tweens.Length; i++)
                {
                    tweens[i].AnimatePanelOut();
                }
                // The panel stays active until AnimateOutHelper finishes, so the out tweens can
                // play.
                StartCoroutine(AnimateOutHelper());
            }
        }

        #endregion

        #region PRIVATE FUNCTIONS

        private void SetButtonTexts(ConfirmationDialogType type)
        {
            switch (type)
            {
                case ConfirmationDialogType.YesNo:
                    // buttonText[0] labels the positive button and buttonText[1] the negative one,
                    // so the array needs at least two entries. Any type not listed leaves the
                    // previous labels in place.
                    buttonText[0].text = I2.Loc.LocalizationManager.GetTermTranslation("YES");
                    buttonText[1].text = I2.Loc.LocalizationManager.GetTermTranslation("NO");
                    break;
                case ConfirmationDialogType.OkCancel:
                    buttonText[0].text = I2.Loc.LocalizationManager.GetTermTranslation("OK");
                    buttonText[1].text = I2.Loc.LocalizationManager.GetTermTranslation("CANCEL");
                    break;
                case ConfirmationDialogType.AllowDeny:
                    buttonText[0].text = I2.Loc.LocalizationManager.GetTermTranslation("ALLOW");
                    buttonText[1].text = I2.Loc.LocalizationManager.GetTermTranslation("DENY");
                    break;
            }
        }

        #endregion

        #region COROUTINES
        private IEnumerator AnimateInHelper()
        {
            for (int i = 0; i < tweens.Length; i++)
            {
                tweens[i].AnimatePanelIn();
                // Starts each tween 0.05 seconds after the one before it, so the panels come in
                // one after another.
                yield return new WaitForSeconds(0.05f);
            }
        }

        private IEnumerator AnimateOutHelper()
        {
            float maxTime = 0;
            for (int i = 0; i < tweens.Length; i++)
            {
                // The wait is the largest animationTime plus delayTime. Tweens of (0.3 + 0.1) and
                // (0.4 + 0.2) give 0.6 seconds.
                if (maxTime < tweens[i].animationTime + tweens[i].delayTime)
                {
                    maxTime = tweens[i].animationTime + tweens[i].delayTime;
                }
            }
            yield return new WaitForSeconds(maxTime);
            gameObject.SetActive(false);
        }
        #endregion

        #region EVENT FUNCTIONS
        /// <summary>
        /// The callback runs before the dialog hides, so the callback can open another dialog on
        /// this view; the dialog then stays up with the new question.
        /// </summary>
        public void OnPossitiveReply()
        {
            int shown = shownCount;
            possitiveAxn?.Invoke();
            if (shown == shownCount) HideView();
        }

        public void OnNegativeReply()
        {
            int shown = shownCount;
            // With a null negative callback, this just hides the dialog. Otherwise it follows the
            // same reopen check as the positive reply.
            negativeAxn?.Invoke();
            if (shown == shownCount) HideView();
        }
        #endregion
    }
}
