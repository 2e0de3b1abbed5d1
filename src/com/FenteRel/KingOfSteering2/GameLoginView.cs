/*
 * Runs the login screen, which offers a platform game-service login or play as a guest. Both start
 * a login through the profile manager after opening a loading popup. The guest path first asks for
 * confirmation through the shared confirmation dialog, and only its positive reply starts the
 * guest login. Showing and hiding use the same tween pattern as the confirmation dialog.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{

    public class GameLoginView : MonoBehaviour
    {
        #region SERIALIZABLE FIELDS
        public UIMotionTween[] tweens;
        public Image gameCenterImage;
        public Sprite gameServiceSprite;
        #endregion

        #region PUBLIC FUNCTIONS
        public void ShowView()
        {
            Debug.Log("Show Login View");
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                for (int i = 0; i < tweens.Length; i++)
                {
                    tweens[i].AnimatePanelIn();
                }
            }
            // The service icon is set on every show, even when the panel was already open.
            gameCenterImage.sprite = gameServiceSprite;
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
        #endregion

        #region EVENT FUNCTIONS
        /// <summary>
        /// Passed as the positive callback from OnPlayAsGuestButton, so it runs only after the
        /// player confirms.
        /// </summary>
        void OnConfirmPlayAsGuest()
        {
            AdditiveUIManager.instance.loadingPopup.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("LOGIN"), false, 1.5f);
            ProfileManager.Instance.LoginWithGuest();
        }

        public void OnLoginButton()
        {
            AdditiveUIManager.instance.loadingPopup.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("LOGIN"), false, 1.5f);
            ProfileManager.Instance.LoginWithGameCenterOrGameService();
        }

        public void OnPlayAsGuestButton()
        {
            // The negative callback is null, so declining only closes the dialog and leaves this
            // view open.
            AdditiveUIManager.instance.confirmationView.ShowView(I2.Loc.LocalizationManager.GetTermTranslation("ARE YOU SURE TO PLAY AS GUEST"), OnConfirmPlayAsGuest, null, ConfirmationDialogType.YesNo);
        }
        #endregion

        #region COROUTINES
        private IEnumerator AnimateOutHelper()
        {
            float maxTime = 0;
            for (int i = 0; i < tweens.Length; i++)
            {
                // Deactivation waits for the largest animationTime plus delayTime across all
                // tweens.
                if (maxTime < tweens[i].animationTime + tweens[i].delayTime)
                {
                    maxTime = tweens[i].animationTime + tweens[i].delayTime;
                }
            }
            yield return new WaitForSeconds(maxTime);
            gameObject.SetActive(false);
        }
        #endregion

    }
}
