using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TorveVel.Templates.CarConfigurations.UI
{
    /// <summary>
    /// Keeps a UI popup floating beside a 3D target. Each LateUpdate projects the target through
    /// the car camera into the parent rect's local space, eases the popup toward that point plus an
    /// offset, and stretches and rotates a joint line from the popup back to the target. Enabling
    /// the object plays the show animation. ClosePopups plays the same curves backwards at double
    /// speed and then deactivates the object. Initialize must supply both cameras before the first
    /// LateUpdate that has a target.
    /// </summary>
    public class CarElementFloatPopup : MonoBehaviour
    {
        [Header("Popup References")]
        public RectTransform jointLine;
        public RectTransform popupWindow;
        public RectTransform parent;

        [Header("Popup Configurations")]
        public Vector2 relativePosition;

        [Header("Animation Configurations")]
        public RectTransform animationTarget;
        public float animationTime;
        public AnimationCurve alphaCurve;
        public AnimationCurve scaleCurve;
        public float smoothDamp = 5f;
        public float targetScaling = .7f;

        Transform targetObject;

        Camera uiCamera;
        Camera carCamera;

        Coroutine hideRoutine;

        private void OnEnable()
        {
            // The hide coroutine never clears its own handle, and it ends by deactivating the
            // object, so the handle is cleared here; otherwise a later ClosePopups would see a
            // stale handle and do nothing.
            hideRoutine = null;
            StartCoroutine(ShowPopupAnimation());
        }

        void LateUpdate()
        {
            AdjustPopup();
        }

        public void SetTarget(Transform target)
        {
            targetObject = target;
        }

        public void Initialize(Camera carViewCam, Camera uiCam, Transform target)
        {
            targetObject = target;
            uiCamera = uiCam;
            carCamera = carViewCam;
        }

        public void ClosePopups()
        {
            if(gameObject.activeSelf && hideRoutine == null)
                hideRoutine = StartCoroutine(HidePopupAnimation());
        }

        public void OpenPopup()
        {
            if(!gameObject.activeSelf)
                gameObject.SetActive(true);
            else if (hideRoutine != null)
            {
                StopCoroutine(hideRoutine);
                hideRoutine = null;
                StartCoroutine(ShowPopupAnimation());
            }
        }

        void AdjustPopup()
        {
            if (targetObject != null)
            { 
                Vector2 screenPosition = Vector2.zero;
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, RectTransformUtility.WorldToScreenPoint(carCamera, targetObject.position), uiCamera, out screenPosition))
                {
                    // Lerp covers the fraction deltaTime * smoothDamp of the gap each frame, so
                    // the popup trails the target instead of snapping to it.
                    popupWindow.localPosition = Vector3.Lerp(popupWindow.localPosition, screenPosition + relativePosition, Time.deltaTime * smoothDamp);

                    jointLine.anchoredPosition = popupWindow.anchoredPosition;

                    //Calculating direction between the targeted location and pop up element.
                    Vector2 direction = (screenPosition - new Vector2(jointLine.localPosition.x, jointLine.localPosition.y)).normalized;

                    //Convert the angle from float to quaternion for changing rotation of joint line.
                    float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                    Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                    jointLine.localRotation = rotation;

                    // The line's width is the distance to the target. Example: line at (0,0) and
                    // target at (100,0) give an angle of 0 and a width of 100.
                    jointLine.sizeDelta = new Vector2(Vector3.Distance(screenPosition, jointLine.localPosition), jointLine.rect.height);
                }
            }
        }

        IEnumerator ShowPopupAnimation()
        {
            // time runs from 0 to 1 over animationTime seconds; 0.5 s gives a speed of 2 per
            // second. animationTarget must carry a CanvasGroup.
            float animationSpeed = (1.0f / animationTime);
            float time = 0;
            CanvasGroup cGroup = animationTarget.GetComponent<CanvasGroup>();
            cGroup.alpha = 0;
            while (time < 1)
            {
                time += animationSpeed * Time.deltaTime;
                cGroup.alpha = alphaCurve.Evaluate(time);
                animationTarget.localScale = Vector3.Lerp(Vector3.zero, Vector3.one * targetScaling, scaleCurve.Evaluate(time));
                yield return null;
            }
        }

        IEnumerator HidePopupAnimation()
        {
            // Runs from 1 down to 0 at twice the show speed, so with animationTime 0.5 the hide
            // lasts 0.25 s.
            float animationSpeed = (1.0f / animationTime) * 2;
            float time = 1;
            CanvasGroup cGroup = animationTarget.GetComponent<CanvasGroup>();
            while (time > 0)
            {
                time -= animationSpeed * Time.deltaTime;
                cGroup.alpha = alphaCurve.Evaluate(time);
                animationTarget.localScale = Vector3.Lerp(Vector3.zero, Vector3.one * targetScaling, scaleCurve.Evaluate(time));
                yield return null;
            }
            gameObject.SetActive(false);
        }
    }
}
