/*
 * Shows a short popup with an icon, title and description, either in place or tracked over a
 * target car on screen, and hides it with a scale tween after a delay. While following, LateUpdate
 * projects the target's world position through the main camera, then into the parent rect through
 * the UI camera, every frame. Both ShowView overloads stop running coroutines first, so a hide
 * fade still running from an earlier popup does not deactivate the new one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class CarInfoPopupView : MonoBehaviour
    {
        public Sprite[] icons;

        public UIScaleTween targetTween;
        public RectTransform parentRect;
        public RectTransform popupRect;
        public Image iconImage;
        public Text titleText;
        public Text descriptionText;
        public ParticleSystem sparksParticles;
        public UIMotionTween cameraCaptureEffect;

        private bool wantFollowTarget;
        private Transform target;
        private Camera viewCamera;
        private Camera uiCamera;

        void Start()
        {
            viewCamera = Camera.main;
            uiCamera = InGameUIManager.Instance.uiViewCam;
        }

        void LateUpdate()
        {
            // LateUpdate runs after the frame's Update calls, so the popup tracks the car where it
            // ends up this frame.
            if(wantFollowTarget)
            {
              SetPopupPosition();
            }
        }

        public void ApplyCameraEffect()
        {
            // Coroutines cannot start on an inactive GameObject, so the effect is skipped while
            // the popup is hidden; HideView guards the same way.
            if (gameObject.activeSelf)
            {
                StartCoroutine(MakeCameraCaptureEffect());
            }
        }

        public void ShowView(string title, string descriptions, IconType type = IconType.Default, float autoHideTime = 2.5f, bool autoHide = true)
        {
            // icons is indexed by the IconType value, so it needs a sprite for every IconType
            // passed in.
            iconImage.sprite = icons[(int)type];
            wantFollowTarget = false;
            StopAllCoroutines();
            gameObject.SetActive(true);
            sparksParticles.Play();
            titleText.text = title;
            descriptionText.text = descriptions;
            if (autoHide) Invoke("HideView", autoHideTime);
        }

        public void ShowView(TorveVel.Templates.CarConfigurations.CarPropertyAssigner playerCar, string title, string descriptions, IconType type = IconType.Default, float autoHideTime = 2.5f, bool autoHide = true)
        {
            iconImage.sprite = icons[(int)type];
            target = playerCar.transform;
            wantFollowTarget = true;
            StopAllCoroutines();
            gameObject.SetActive(true);
            sparksParticles.Play();
            titleText.text = title;
            descriptionText.text = descriptions;
            if (autoHide) Invoke("HideView", autoHideTime);
        }


        public void HideView()
        {
            if (gameObject.activeSelf)
            {
                StopAllCoroutines();
                StartCoroutine(WaitAndHide());
            }
        }

        void SetPopupPosition()
        {
            // Converts the world point to a screen point through the scene camera, then to a local
            // point in parentRect through the UI camera. The out value width receives that local
            // position, which becomes the popup's anchored position.
            Vector2 viewportPoint = viewCamera.WorldToScreenPoint(target.position);
            Vector2 width = new Vector2(0, 0);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, viewportPoint, uiCamera, out width);
            popupRect.anchoredPosition = width;
        }

        IEnumerator WaitAndHide()
        {
            targetTween.AnimatePanelOut();
            // Waits the tween's own duration, so the object is deactivated only after the out
            // animation has played.
            yield return new WaitForSeconds(targetTween.animationTime);
            gameObject.SetActive(false);
        }

        IEnumerator MakeCameraCaptureEffect()
        {
            cameraCaptureEffect.AnimatePanelIn();
            yield return new WaitForSeconds(cameraCaptureEffect.animationTime);
            cameraCaptureEffect.AnimatePanelOut();
        }
    }
}
