/*
 * Turns a horizontal swipe into a steering value in input, between -1 and 1, and rotates
 * steeringImage to match. While touched, input is the touch's horizontal offset from a reference
 * point divided by swipeDistance. After release, input eases or snaps back to 0. Every frame, the
 * wheel image turns toward an angle between steeringAngle and -steeringAngle chosen by input.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using com.FenteRel.KingOfSteering2;

namespace com.FenteRel.KingOfSteering2
{
    public partial class SwipeSteerControl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {

        public Image steeringImage;
        public float swipeDistance = 200f;
        [Range(45, 360 - 1)]
        public float steeringAngle = 340f;
        public bool smoothInput = true;
        public bool enableCenterSteer = true;

        private bool isTouched;
        private RectTransform steeringRectTrans;
        private Vector3 steeringLocalEuler;
        private Vector2 touchPosition;
        /// <summary>
        /// Reference point for the offset: the wheel's screen position when enableCenterSteer is
        /// set, otherwise the point where the touch began.
        /// </summary>
        private Vector2 steeringScreenPosition;
        private float scaledNormalizeValue = 0.5f;
        internal float input;

        void Start()
        {
            steeringRectTrans = steeringImage.GetComponent<RectTransform>();
            steeringLocalEuler = steeringRectTrans.localEulerAngles;
        }

        void Update()
        {
            if (isTouched)
            {
                input = GetNormalizeHorizontalDistance();
            }
            else
            {
                if (smoothInput)
                    input = Mathf.Lerp(input, 0, Time.deltaTime * 20);
                else
                    input = 0;
            }
            UpdateSteeringWheel();
        }

        float GetNormalizeHorizontalDistance()
        {
            if (enableCenterSteer)
                steeringScreenPosition = RectTransformUtility.WorldToScreenPoint(Camera.main, steeringRectTrans.position);
            // With swipeDistance 200, a touch 100 px right of the reference gives 0.5, and one 300
            // px left is clamped to -1.
            return Mathf.Clamp(touchPosition.x - steeringScreenPosition.x, -swipeDistance, swipeDistance) / swipeDistance;
        }

        float GetScaledNormalizeValue(float value, float minValue, float maxValue)
        {
            return ((value - minValue) / (maxValue - minValue));
        }

        void UpdateSteeringWheel()
        {
            scaledNormalizeValue = GetScaledNormalizeValue(input, -1, 1);
            steeringLocalEuler = steeringRectTrans.localEulerAngles;
            // An input of -1, 0 or 1 gives a z angle of steeringAngle, 0 or -steeringAngle. For
            // example, with steeringAngle 340 and input 0.5, the scaled value 0.75 gives -170.
            steeringLocalEuler.z = Mathf.Lerp(steeringAngle, -steeringAngle, scaledNormalizeValue);
            steeringRectTrans.localRotation = Quaternion.Lerp(steeringRectTrans.localRotation, Quaternion.Euler(steeringLocalEuler), Time.deltaTime * 20);
        }

        #region IPointerDownHandler implementation

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!enableCenterSteer)
                steeringScreenPosition = eventData.position;
            touchPosition = eventData.position;
            isTouched = true ;
        }

        #endregion

        #region IPointerUpHandler implementation

        public void OnPointerUp(PointerEventData eventData)
        {
            isTouched = false ;
        }

        #endregion

        #region IDragHandler implementation

        public void OnDrag(PointerEventData eventData)
        {
            touchPosition = eventData.position;
        }

        #endregion
    }
}
