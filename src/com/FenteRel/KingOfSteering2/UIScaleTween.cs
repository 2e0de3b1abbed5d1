/*
 * Coroutine-driven panel tween. It scales targetObject from fromScale to toScale while fading the
 * required CanvasGroup, and can also animate the width or height of targetObjectForWidthAnim.
 * Update stores unscaled frame time in deltaTime, because unscaled is only ever true. Every loop,
 * including the delay loops, counts progress i up to 1 with rate * deltaTime, so pausing
 * Time.timeScale does not stop it. Unlike the rotation tween, the alpha is always driven by
 * alphaCurve. Out-animations return to fromScale from the current scale and deactivate the object
 * when autoDeactivate is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    [RequireComponent(typeof(CanvasGroup))]
    public partial class UIScaleTween : MonoBehaviour
    {
        public RectTransform targetObject;
        public RectTransform targetObjectForWidthAnim;
        public Vector3 fromScale, toScale;
        public float animationTime;
        public AnimationCurve motionCurve, alphaCurve;
        public float delayTime;
        public bool autoAnimate = true, autoDeactivate = true;
        public ContentSizeFitter filter;

        CanvasGroup panel;

        bool unscaled = true;
        float deltaTime = 0;


        private void OnEnable()
        {
            if (autoAnimate)
            {
                AnimatePanelIn();
            }
        }

        void Update()
        {
            if (unscaled == false)
                deltaTime = Time.deltaTime;
            else
                deltaTime = Time.unscaledDeltaTime;
        }

        void OnDestroy()
        {
            targetObject = null;
            targetObjectForWidthAnim = null;
            filter = null;
            panel = null;
        }

        public void AnimatePanelIn()
        {
            gameObject.SetActive(true);
            StartCoroutine(AnimateIn());
        }

        public void AnimatePanelOut()
        {
            if (gameObject.activeSelf) StartCoroutine(AnimateOut());
        }

        public void AnimateToManualWidth(float wantedWidth)
        {
            StartCoroutine(AnimateWidth(wantedWidth));
        }

        public void AnimateToManualHeight(float wantedHieght)
        {
            StartCoroutine(AnimateHeight(wantedHieght));
        }

        IEnumerator AnimateWidth(float width)
        {
            // The width change lasts 30% of animationTime and the height change 50%. i can pass 1
            // on the final step.
            float rate = 1.0f / (animationTime * (0.3f));
            float i = 0.0f;
            float fromWidth = targetObjectForWidthAnim.sizeDelta.x;
            while (i < 1.0f)
            {
                i += rate * deltaTime;
                targetObjectForWidthAnim.sizeDelta = new Vector2(Mathf.Lerp(fromWidth, width, motionCurve.Evaluate(i)),
                    targetObjectForWidthAnim.sizeDelta.y);
                yield return 0;
            }
        }

        IEnumerator AnimateHeight(float height)
        {
            float rate = 1.0f / (animationTime * (0.5f));
            float i = 0.0f;
            float fromHeight = targetObjectForWidthAnim.sizeDelta.y;
            while (i < 1.0f)
            {
                i += rate * deltaTime;
                targetObjectForWidthAnim.sizeDelta = new Vector2(targetObjectForWidthAnim.sizeDelta.x,
                    Mathf.Lerp(fromHeight, height, motionCurve.Evaluate(i)));
                // The size fitter is paused across each yield so it does not override the height
                // set by hand, and it is re-enabled afterwards.
                filter.enabled = false;
                yield return 0;
                filter.enabled = true;
            }
        }

        IEnumerator AnimateIn()
        {
            float rate = 1.0f / animationTime;
            float i = 0.0f;

            panel = GetComponent<CanvasGroup>();
            // Alpha is set to 0 first, so the panel is hidden during the delay loop that follows.
            panel.alpha = 0;

            // The delay is counted by hand with the same unscaled deltaTime. Example: delayTime
            // 0.2 gives rate 5, so the loop ends after about 0.2 s of frames.
            rate = 1.0f / delayTime;
            while (i < 1.0f)
            {
                i += rate * deltaTime;
                yield return 0;
            }

            // Rate and progress are reset so the scale and fade run over the full animationTime.
            rate = 1.0f / animationTime;
            i = 0.0f;
            while (i < 1.0f)
            {
                i += rate * deltaTime;
                targetObject.localScale = Vector3.Lerp(fromScale, toScale, motionCurve.Evaluate(i));
                panel.alpha = alphaCurve.Evaluate(i);
                yield return 0;
            }
        }

        IEnumerator AnimateOut()
        {
            float rate = 1.0f / (animationTime * 0.5f);
            float i = 0.0f;

            panel = GetComponent<CanvasGroup>();

            // The out-animation lerps from this captured scale, so an out-animation that
            // interrupts an in-animation does not jump.
            Vector3 startingScale = targetObject.localScale;

            // The out delay is half of delayTime. Example: delayTime 0.4 waits about 0.2 s.
            rate = 1.0f / (delayTime * 0.5f);

            while (i < 1.0f)
            {
                i += rate * deltaTime;
                yield return 0;
            }

            // The shrink and fade use half of animationTime.
            rate = 1.0f / (animationTime * 0.5f);
            i = 0.0f;
            while (i < 1.0f)
            {
                i += rate * deltaTime;
                targetObject.localScale = Vector3.Lerp(startingScale, fromScale, motionCurve.Evaluate(i));
                // alphaCurve is sampled backwards as i rises.
                panel.alpha = alphaCurve.Evaluate(1f - i);
                yield return 0;
            }

            if (autoDeactivate)
                gameObject.SetActive(false);
        }
    }
}
