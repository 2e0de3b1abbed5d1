/*
 * Shows a warning panel whose Arabic text is fixed for display on Start, then hides the panel two
 * seconds later. HideView animates every tween out, and AnimateOutHelper waits for the longest
 * tween before deactivating the object and then running and clearing any stored click action.
 */
using System;
using System.Collections;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    /// <summary>
    /// This is WarningMessage View class,manages WarningMessage View
    /// </summary>
    public class WarningMessageView : MonoBehaviour
    {
        //Total tweens in this screen
        public UIMotionTween[] tweens;
        
        //Message text in arabic
        public Text messageTextAR;
        //To Assign the Action
        private Action clickAction;


        void Start()
        {
            messageTextAR.text = ArabicSupport.ArabicFixer.Fix(messageTextAR.text);
            // Starts the automatic hide two seconds after Start; the object must be active for the
            // coroutine to run.
            StartCoroutine(WaitAndHide(2));
        }
        //Method call on Hide the WarningMessage View
        public void HideView()
        {
            // Calling HideView on an inactive view does nothing.
            if (gameObject.activeSelf)
            {

                for (int i = 0; i < tweens.Length; i++)
                {
                    tweens[i].AnimatePanelOut();
                }

                StartCoroutine(AnimateOutHelper());
            }
        }

        IEnumerator AnimateInHelper()
        {
            for (int i = 0; i < tweens.Length; i++)
            {
                tweens[i].AnimatePanelIn();
                yield return new WaitForSeconds(0.05f);   
            }
        }

        IEnumerator AnimateOutHelper()
        {
            // The wait is the largest animationTime plus delayTime over all tweens; for example,
            // 0.2+0.1 and 0.4+0 give 0.4 seconds.
            float time = 0;
            for (int i = 0; i < tweens.Length; i++)
            {
                if (time < (tweens[i].animationTime + tweens[i].delayTime))
                {
                    time = tweens[i].animationTime + tweens[i].delayTime;
                }
            }

            yield return new WaitForSeconds(time);
            gameObject.SetActive(false);
            if (clickAction != null)
            {
                clickAction?.Invoke();
                // Clearing the action after invoking it means it runs at most once for each
                // assignment.
                clickAction = null;
            }
        }

        IEnumerator WaitAndHide(float time)
        {
            yield return new WaitForSeconds(time);
           HideView();
        }
    }
}
