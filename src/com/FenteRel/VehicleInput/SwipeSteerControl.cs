/*
 * Turns a horizontal touch drag into a steering value from -1 to 1 and turns a wheel image to
 * match. Pointer down records the camera and the touch point, and drag updates the touch point.
 * While touched, Update measures the touch's offset from a reference point; after release it eases
 * input back to zero. UpdateSteeringWheel then rotates the image from input every frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace com.FenteRel.VehicleInput
{
    public partial class SwipeSteerControl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler

    {
        public Image steeringImage;
        public bool moveToTouch = false;

        [Range(45, 359)]
        public float steeringAngle = 340;
        public float swipeDistance = 200;
        public bool smoothInput = true;
        public bool enableCenterSteer = true;
        private bool isTouched = false;
        private Vector3 steeringLocalEuler;

        RectTransform steeringRectTrans;
        Vector2 touchPosition, steeringScreenPosition;

        [HideInInspector] internal float input = 0.0f;

        RectTransform m_CachedTransform;
        Camera uiCam;

        float scaledNormalizeValue = 0.5f;

        private void Start()
        {
            steeringRectTrans = steeringImage.GetComponent<RectTransform>();
            steeringLocalEuler = steeringRectTrans.localEulerAngles;
            m_CachedTransform = GetComponent<RectTransform>();
        }

        private void Update()
        {
            if (isTouched)
            {
                input = GetNormalizeHorizontalDistance();
            }
            else if (smoothInput)
            {
                // With smoothInput, input loses a share of Time.deltaTime * 20 of its value each
                // frame, about a third at 60 fps, instead of snapping to 0.
                input = Mathf.Lerp(input, 0, Time.deltaTime * 20);
            }
            else
            {
                input = 0;
            }

            UpdateSteeringWheel();
        }
        private float GetNormalizeHorizontalDistance()
        {
            if (enableCenterSteer)
            {
                // With center steering, the reference is the wheel's current screen position;
                // otherwise it stays at the point first touched. uiCam is set on pointer down,
                // which always comes before isTouched lets this run.
                steeringScreenPosition = RectTransformUtility.WorldToScreenPoint(uiCam, steeringRectTrans.position);
            }
            // With swipeDistance 200, a touch 100 pixels right of the reference gives 0.5, and one
            // 300 pixels right gives 1 because of the clamp.
            return Mathf.Clamp(touchPosition.x - steeringScreenPosition.x, -swipeDistance, swipeDistance) / swipeDistance;
        }

        private float GetScaledNormalizeValue(float value, float minValue, float maxValue)
        {
            return (value - minValue) / (maxValue - minValue);
        }
        

        private void UpdateSteeringWheel()
        {
            // Maps input from -1..1 to 0..1, so an input of 0 becomes 0.5 and the wheel sits
            // centred.
            scaledNormalizeValue = GetScaledNormalizeValue(input, -1, 1);

            steeringLocalEuler = steeringRectTrans.localEulerAngles;
            // With steeringAngle 340, input 0.5 scales to 0.75 and gives z = 340 - 680 * 0.75 =
            // -170.
            steeringLocalEuler.z = Mathf.Lerp(steeringAngle, -steeringAngle, scaledNormalizeValue);

            steeringRectTrans.localRotation = Quaternion.Lerp(steeringRectTrans.localRotation, Quaternion.Euler(steeringLocalEuler), Time.deltaTime * 20);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            uiCam = eventData.pressEventCamera;
            if (!enableCenterSteer) steeringScreenPosition = eventData.position;
            touchPosition = eventData.position;

            isTouched = true;

            // With moveToTouch, the wheel image jumps under the finger and is shown only while
            // touched.
            if (moveToTouch)
            {
                Vector2 localPoint;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(m_CachedTransform, eventData.position, eventData.pressEventCamera, out localPoint);
                steeringRectTrans.localPosition = localPoint;

                steeringImage.enabled = true;
            }
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            isTouched = false;

            if (moveToTouch)
            {
                steeringImage.enabled = false;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            touchPosition = eventData.position;
        }
    }
}
