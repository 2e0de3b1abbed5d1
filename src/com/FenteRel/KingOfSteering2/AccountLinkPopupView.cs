/*
 * Shows and hides a popup where the player enters another player id to link accounts. Showing
 * activates the object and plays every tween in; hiding plays them out and deactivates the object
 * once the longest tween has finished. The OK button asks for confirmation first. Only a
 * confirmed, non-empty id is sent to PlayfabManager, whose reply message is translated and shown
 * for 1.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class AccountLinkPopupView : MonoBehaviour
    {
        public UIMotionTween[] tweens;
        public InputField playerIdInput;
        public Text titleText;

        public void ShowView()
        {
            Debug.Log("Show Account Link Popup View");
            // Tweens play only when the popup was hidden, so repeated calls do not restart them,
            // while the title is refreshed on every call.
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                for (int i = 0; i < tweens.Length; i++)
                {
                    tweens[i].AnimatePanelIn();
                }
            }
            titleText.text = I2.Loc.LocalizationManager.GetTermTranslation("LINK IPHONE ACCOUNT");
        }

        public void HideView()
        {
            if (gameObject.activeSelf)
            {
                for (int i = 0; i < tweens.Length; i++)
                {
                    tweens[i].AnimatePanelOut();
                }
                StartCoroutine(AnimateOutHelper());
            }
        }

        void OnConfirmAccountLink()
        {
            PlayfabManager.Instance.SendAccountLinkRequestToUser(playerIdInput.text, false, LinkAccountRequestResponce);
        }

        void LinkAccountRequestResponce(bool isSuccess, string message)
        {
            AdditiveUIManager.instance.messageView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation(message), false, 1.5f);
        }

        public void OnOkButtonButton()
        {
            if (!string.IsNullOrEmpty(playerIdInput.text))
            {
                AdditiveUIManager.instance.confirmationView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("ARE YOU SURE TO LINK ACCOUNT"), OnConfirmAccountLink, null, ConfirmationDialogType.YesNo);
            }
        }

        public void OnCancelButton()
        {
            HideView();
        }

        /// <summary>
        /// Waits for the longest animationTime plus delayTime across tweens so deactivation cuts no
        /// tween short. For example, 0.3+0.1 and 0.5+0 give 0.5 s; with no tweens the wait is zero.
        /// </summary>
        IEnumerator AnimateOutHelper()
        {
            float time = 0;
            for (int i = 0; i < tweens.Length; i++)
            {
                if (time < (tweens[i].animationTime + tweens[i].delayTime))
                    time = (tweens[i].animationTime + tweens[i].delayTime);
            }
            yield return new WaitForSeconds(time);
            gameObject.SetActive(false);
        }
    }
}
