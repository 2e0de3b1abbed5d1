/*
 * Shows and hides a panel that lets the player either take user data from the server or reset it,
 * animating its tweens in and out. Hiding plays every tween's out animation, then deactivates the
 * object after the longest delay plus animation time, so no tween is cut off.
 */
using System.Collections;
using UnityEngine;
using I2.Loc;

namespace com.FenteRel.KingOfSteering2
{
    public class GameUpdateView : MonoBehaviour
    {
        public UIMotionTween[] tweens;

        public void ShowView()
        {
            Debug.Log("Show Update View");
            // Guard so the tweens only replay when the panel was hidden; a second call while it is
            // shown does nothing.
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                for (int index = 0; index < tweens.Length; index++)
                {
                    tweens[index].AnimatePanelIn();
                }
            }
        }

        public void HideView()
        {
            if (gameObject.activeSelf)
            {
                for (int index = 0; index < tweens.Length; index++)
                {
                    tweens[index].AnimatePanelOut();
                }
                StartCoroutine(AnimateOutHelper());
            }
        }

        IEnumerator AnimateOutHelper()
        {
            // Waits for the slowest tween: tweens of (0.3 anim, 0.2 delay) and (0.4, 0) give 0.5
            // seconds. An empty array waits zero.
            float maxTime = 0.0f;
            for (int index = 0; index < tweens.Length; index++)
            {
                if (maxTime < tweens[index].animationTime + tweens[index].delayTime)
                {
                    maxTime = tweens[index].animationTime + tweens[index].delayTime;
                }
            }

            yield return new WaitForSeconds(maxTime);
            gameObject.SetActive(false);
        }

        private void OnConfirmDiscardData()
        {
            DataManager.Instance.OnResetGameData();
            HideView();
        }

        public void OnUpdateDataButton()
        {
            DataManager.Instance.OnUpdateUserDataFromServer();
            HideView();
            SceneController.Instance.UnloadGarage();
        }

        public void OnCancelUpdateDataButton()
        {
            // Only a Yes runs OnConfirmDiscardData, which resets game data and then hides this
            // view.
            AdditiveUIManager.instance.confirmationView.ShowView(LocalizationManager.GetTermTranslation("ARE YOU SURE TO RESET CAR DATA"), OnConfirmDiscardData, null, ConfirmationDialogType.YesNo);
        }

    }
}
