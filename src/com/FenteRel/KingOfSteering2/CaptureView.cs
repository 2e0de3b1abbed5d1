/*
 * Runs the photo-mode screen. In a local game it pauses time while it is open. A capture hides the
 * bottom bar and flashes the screen. After half a second it shows the logo and waits for the frame
 * to finish rendering, then takes the screenshot for sharing. It then hides the logo and this
 * view, brings the gameplay view back in normal camera mode, and resumes time. OnBack returns to
 * gameplay the same way without capturing.
 */
using System.Collections;
using System.Collections.Generic;
using com.FenteRel.KingOfSteering2;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public partial class CaptureView : MonoBehaviour
    {
        public Texture2D captureTexture;
        [SerializeField] private GameObject bottomBar, logo;
        private void OnEnable()
        {
            if (DataManager.Instance.gameType == DataManager.GameTye.Local)
            {
                // Gameplay is frozen only for local games. The capture and back paths set the time
                // scale back to 1 under the same condition.
                Time.timeScale = 0;
            }
        }

        public void ClearMemory()
        {
        }

        #region CAPTURE
        IEnumerator CaptureScreenShotAndShare()
        {
            // The half-second wait runs on unscaled time because the time scale can be 0 here.
            yield return StartCoroutine(WaitForTime(0.5f));
            logo.SetActive(true);
            // Waiting for the end of the frame lets the logo render before the screenshot is
            // taken.
            yield return new WaitForEndOfFrame();
            SMManager.Instance.TakeScreenShotAndShare(SocialMedia.FACEBOOK);
            logo.SetActive(false);
            gameObject.SetActive(false);
            bottomBar.SetActive(true);
            InGameUIManager.Instance.gameplayView.gameObject.SetActive(true);
            InGameUIManager.Instance.gameplayView.SwitchCamToNormalMode();
            if (DataManager.Instance.gameType == DataManager.GameTye.Local)
            {
                Time.timeScale = 1;
            }
        }

        IEnumerator WaitForTime(float time)
        {
            float t = 0;
            float rate = 1f / time;
            while (t < 1)
            {
                // With a time of 0.5 the rate is 2, so the loop ends after about half a real
                // second. One more frame then passes before the coroutine finishes.
                t += Time.unscaledDeltaTime * rate;
                yield return 0;
            }
            yield return 0;
        }

        #endregion


        #region EVENT FUNCTIONS
        public void OnCaptureScreenShot()
        {
            bottomBar.SetActive(false);
            AdditiveUIManager.instance.cameraFlashView.ShowFlashEffect(Color.white, 0.5f);
            StartCoroutine("CaptureScreenShotAndShare");
        }

        public void OnBack()
        {
            if (DataManager.Instance.gameType == DataManager.GameTye.Local)
            {
                Time.timeScale = 1;
            }
            gameObject.SetActive(false);
            InGameUIManager.Instance.gameplayView.gameObject.SetActive(true);
            InGameUIManager.Instance.gameplayView.SwitchCamToNormalMode();
        }


        #endregion
    }
}
