/*
 * Turns drags around a circular handle into decal rotation steps. OnDrag records the pointer's
 * angle around the inner circle's centre, and while the pointer is down, Update sends the change
 * since the last frame through the static onDecalRotationChanged event and shows the angle as the
 * circle's fill. The camera used for the conversion is captured in OnPointerDown, so a drag
 * depends on a press having come first.
 */
using com.FenteRel.KingOfSteering2;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TorveVel.Templates.CarConfigurations.UI
{
    public class RotationController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public delegate void OnDecalRotate(float angle);

        public static event OnDecalRotate onDecalRotationChanged;

        public UIMotionTween motionTween;
        public Image innerCircle;

        private Camera eventCamera;

        private bool isPressed;

        private Vector2 initPosition;

        private Vector2 centerPoint;

        /// <summary>
        /// Angle in degrees, 0 to 360, measured clockwise from straight up.
        /// </summary>
        private float tempAngle;

        /// <summary>
        /// Angle already reported; its difference from tempAngle is the per-frame step.
        /// </summary>
        private float lastAngle;

        private void RaiseOnOnDecalRotate(float angle)
        {
            if (onDecalRotationChanged != null)
            {
                onDecalRotationChanged(angle);
            }
        }

        // Update is called once per frame
        void Update()
        {
            
            if (isPressed)
            {
                CalculateRotation();
            }
        }
        void CalculateRotation()
        {
            // A drag across the top moves tempAngle between about 360 and about 0 in one frame,
            // and that is passed on as one large step.
            RaiseOnOnDecalRotate(tempAngle - lastAngle);
            lastAngle = tempAngle;
            // Fill runs from 0 to 1 over a full turn, so 90 degrees gives 0.25.
            innerCircle.fillAmount = (tempAngle / 360);
        }

        #region Event System Callbacks

        public void OnPointerDown(PointerEventData eventData)
        {
            eventCamera = eventData.enterEventCamera;
            isPressed = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isPressed = false;
        }

        #endregion


        public void ShowView()
        {
            motionTween.AnimatePanelIn();
        }

        public void HideView()
        {
            motionTween.AnimatePanelOut();
        }

        public void OnDrag(PointerEventData eventData)
        {
            isPressed = true;
            initPosition = eventCamera.ScreenToWorldPoint(eventData.position);
            centerPoint = innerCircle.rectTransform.position;

            // Vector2.Angle only returns 0 to 180, so the left half measures the reversed vector
            // and adds 180: a pointer straight left of centre gives 180 + 90 = 270.
            if (initPosition.x < centerPoint.x)
            {
                tempAngle = 180 + Vector2.Angle(Vector2.up, centerPoint - initPosition);
            }
            else
            {
                tempAngle = Vector2.Angle(Vector2.up, initPosition - centerPoint);
            }


        }
    }


}
