using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class MessageView : MonoBehaviour
    {
        public UIMotionTween[] tweens;
        public Text messageText;

        private System.Action clickAction;

        /// <summary>
        /// Show messag with the given information
        /// </summary>
        /// <param name="text">Message to be displayed</param>
        /// <param name="isAutoHide">is the message view will use to hide automatically or it require manual hide </param>
        /// <param name="time">it is the time after which the message view will automatically hide</param>
        /// <param name="clickAction">Click action is called after message is hide. it called on clicking on messageview.</param>
        public void ShowView(string text, bool isAutoHide=false, float time=1.5f ,System.Action clickAction=null)
        {
            // Animations play in only when the view was inactive. A repeat call just replaces the
            // text and the click action.
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                for (int i = 0; i < tweens.Length; i++)
                {
                    tweens[i].AnimatePanelIn();
                }
            }

            messageText.text = text;
            if (isAutoHide)
            {
                // Auto-hide coroutines are never cancelled. An earlier timer can hide a message
                // shown later.
                StartCoroutine(WaitAndHide(time));
            }
            // A later ShowView replaces this action, so only the latest caller's action runs.
            this.clickAction = clickAction;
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

        IEnumerator AnimateInHelper()
        {
            for(int i=0;i<tweens.Length;i++)
            {
                tweens[i].AnimatePanelIn();
                yield return new WaitForSeconds(0.05f);
            }
        }

        /// <summary>
        /// The view is deactivated only after the slowest tween, counting its delay, has finished.
        /// For example, 0.3 s plus 0.2 s and 0.4 s plus 0 s give a 0.5 s wait.
        /// </summary>
        IEnumerator AnimateOutHelper()
        {
            float longestAnimationTime = 0;
            for (int i = 0; i < tweens.Length; i++)
            {
                if (longestAnimationTime < tweens[i].animationTime + tweens[i].delayTime)
                {
                    longestAnimationTime = tweens[i].animationTime + tweens[i].delayTime;
                }
            }
            yield return new WaitForSeconds(longestAnimationTime);
            gameObject.SetActive(false);
            // The action is cleared and then runs once after hiding, so a later hide won't repeat
            // it.
            if (clickAction != null)
            {
                System.Action action = clickAction;
                clickAction = null;
                action();
            }
        }

        IEnumerator WaitAndHide(float time)
        {
            yield return new WaitForSeconds(time);
            HideView();
        }
    }
}
