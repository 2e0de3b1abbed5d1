/*
 * Coroutine-driven panel tween. It rotates targetObject from fromEuler to toEuler while fading the
 * required CanvasGroup, and can also animate the width or height of targetObjectForWidthAnim.
 * Update refreshes a shared deltaTime each frame. Since unscaled is only ever true, that value is
 * unscaled time, and the animations keep running when Time.timeScale is zero. Each coroutine moves
 * its progress i from 0 to 1 by rate * deltaTime and feeds it through motionCurve, and through
 * alphaCurve when wantAlpha is set. Enabling the object with autoAnimate plays the in-animation.
 * AnimatePanelOut rotates back toward fromEuler and deactivates the object when autoDeactivate is
 * set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    [RequireComponent(typeof(CanvasGroup))]
    public partial class UIRotationTween : MonoBehaviour
    {
        public RectTransform targetObject;
        public RectTransform targetObjectForWidthAnim;
        public Vector3 fromEuler, toEuler;
        public float animationTime;
        public AnimationCurve motionCurve, alphaCurve;
        public float delayTime;
        public bool autoAnimate = true, autoDeactivate = true;
        public ContentSizeFitter filter;

        CanvasGroup panel;

        bool unscaled = true;
        float deltaTime;
        public bool wantAlpha = true;


        private void OnEnable()
        {
            if (autoAnimate)
            {
                AnimatePanelIn();
            }
        }

        void Update()
        {
            // Each coroutine step reads this field, so every tween on this component advances by
            // the same per-frame amount.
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
            // The width change lasts 30% of animationTime. Example: animationTime 1 gives rate
            // about 3.33, so it takes about 0.3 s. i is not clamped, so the last step can pass
            // motionCurve a value just past 1.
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
                // ContentSizeFitter would drive sizeDelta itself, so it is turned off across the
                // yield and back on the next frame. After the final step it is left enabled.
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
            // Alpha is set to 0 before the delay, so the panel stays invisible until the rotation
            // starts.
            panel.alpha = 0;

            Quaternion fromRotation = Quaternion.Euler(fromEuler);
            Quaternion toRotation = Quaternion.Euler(toEuler);

            // This wait follows the same time mode as the loop below.
            yield return unscaled ? (object)new WaitForSecondsRealtime(delayTime) : new WaitForSeconds(delayTime);
            while (i < 1.0f)
            {
                i += rate * deltaTime;
                targetObject.localRotation = Quaternion.Slerp(fromRotation, toRotation,
                    motionCurve.Evaluate(i));

                if (wantAlpha)
                    panel.alpha = alphaCurve.Evaluate(i);

                yield return 0;
            }
        }

        IEnumerator AnimateOut()
        {
            // Both the delay and the motion last half their in-animation values. Example:
            // animationTime 0.6 gives a 0.3 s rotation.
            float rate = 1.0f / (animationTime * 0.5f);
            float i = 0.0f;

            // Starts from the current rotation rather than toEuler, so an out-animation that
            // interrupts an in-animation continues from the pose it is in.
            Quaternion fromQuaternion = targetObject.localRotation;
            Quaternion toQuaternion = Quaternion.Euler(fromEuler);

            panel = GetComponent<CanvasGroup>();

            yield return unscaled ? (object)new WaitForSecondsRealtime(delayTime * 0.5f) : new WaitForSeconds(delayTime * 0.5f);

            while (i < 1.0f)
            {
                i += rate * deltaTime;
                targetObject.localRotation = Quaternion.Slerp(fromQuaternion, toQuaternion,
                    motionCurve.Evaluate(i));
                if (wantAlpha)
                    panel.alpha = alphaCurve.Evaluate(1f - i);
                yield return 0;
            }
            if (autoDeactivate)
                gameObject.SetActive(false);
        }
    }
}
