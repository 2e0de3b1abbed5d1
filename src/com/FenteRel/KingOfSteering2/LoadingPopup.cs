/*
 * Message popup that activates itself, tweens its panels in and shows a text, and can hide itself
 * after a delay. HideView tweens the panels out, then deactivates the object after half of the
 * longest tween time, counting both animation time and delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using I2.Loc;

namespace com.FenteRel.KingOfSteering2
{
    public class LoadingPopup : MonoBehaviour
    {
        public UIMotionTween[] tweens;

        public Text messageText;

        /// <summary>
        /// A call while the popup is visible only replaces the text. Each auto-hide call starts its
        /// own timer, and all of them run.
        /// </summary>
        public void ShowView(string text, bool isAutoHide = false, float time = 1.5f)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                for(int i =0;i< tweens.Length; i++)
                {
                    tweens[i].AnimatePanelIn();
                }
            }
            messageText.text = text;
            if (isAutoHide)
            {
                StartCoroutine(WaitAndHide(time));
            }
        }

        public void HideView()
        {
            if (gameObject.activeSelf)
            {
                for (int i = 0; i < tweens.Length; i++)
                {
                    tweens[i].AnimatePanelOut();
                }

                // Started while the object is still active, because a coroutine cannot start on an
                // inactive object.
                StartCoroutine(AnimateOutHelper());
            }
        }

        IEnumerator AnimateInHelper()
        {
            for(int i=0;i<tweens.Length;i++)
            {
                tweens[i].AnimatePanelIn();
                yield return new WaitForSeconds(0.05f);
            }
        }

        /// <summary>
        /// Example: tweens of 0.4 + 0.1 and 0.3 + 0.3 give a longest time of 0.6, so the object is
        /// deactivated after 0.3 seconds.
        /// </summary>
        IEnumerator AnimateOutHelper()
        {
            float animTime = 0;
            for (int i = 0; i < tweens.Length; i++)
            {
                if (animTime < tweens[i].animationTime + tweens[i].delayTime)
                {
                    animTime = tweens[i].animationTime + tweens[i].delayTime;
                }
            }

            yield return new WaitForSeconds(animTime * 0.5f);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// HideView checks activeSelf, so a timer that fires after a manual hide does nothing.
        /// </summary>
        IEnumerator WaitAndHide(float time)
        {
            yield return new WaitForSeconds(time);
            HideView();
        }
    }
}
