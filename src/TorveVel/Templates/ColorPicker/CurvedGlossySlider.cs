using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using FenteRel.PaintSystem;
using com.FenteRel.KingOfSteering2;
namespace TorveVel.Templates.ColorPicker
{
    public partial class CurvedGlossySlider : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {

        /// <summary>
        /// Rotated about its local z axis to move the indicator; its z rotation is the angle saved
        /// to the car config.
        /// </summary>
        public RectTransform anchorPoint;
        public RectTransform gradientRect;
        public Image thumb;
        public RectTransform pixelPoint;
        public float damp;
        public AnimationCurve glossCurve;

        public Color mainColor;
        public Color gradientFadeColor; 
        public ColorPickerType type;

        bool isPressed;
        Camera eventCamera;
        Vector3 targetPos;

        /// <summary>
        /// Seeds the target from the thumb so the first drag frame lerps from where the thumb
        /// already sits.
        /// </summary>
        private void Start()
        {
            targetPos = thumb.rectTransform.position;
            // Target and anchor share a z so the direction between them lies in the rect's plane.
            targetPos.z = anchorPoint.position.z;
        }

        private void Update()
        {
            if (isPressed)
            {
                // Input.mousePosition is polled every frame while pressed, so dragging works
                // without an IDragHandler.
                GetLocalCoOrdinates(Input.mousePosition);
                SmoothDampAnchor();
            }
        }

        #region EVENT_IMPLEMENTATION
        public void OnPointerDown(PointerEventData eventData)
        {
            isPressed = true;
            eventCamera = eventData.enterEventCamera;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isPressed = false;
        }
        #endregion
        /// <summary>
        /// Set the indicator angle in circular glossy slider
        /// </summary>
        /// <param name="angle"></param>
        public void SetAngle(float angle)
        {
            anchorPoint.localEulerAngles = new Vector3(0, 0, angle);
        }

        /// <summary>
        /// Update the anchor position based on the targetPoint calculated from the screen position
        /// </summary>
        private void SmoothDampAnchor()
        {
            Vector3 direction = (targetPos - anchorPoint.position).normalized; // Get the direction of target
            Vector3 euler = Quaternion.LookRotation(direction).eulerAngles; // convert direction to rotation euler (which is always fixed)
            euler.y = 0;
            // LookRotation puts the in-plane angle on x; moving it onto z turns the anchor in the
            // UI plane.
            euler.z = euler.x; // Since the anchor raycasts onto the ground, we switch the axis
            euler.x = 0; // Since the anchor raycasts onto the ground, the angle on x axis will always be 90, so switch back to zero
            // update rotation based on the calculated euler
            anchorPoint.rotation = Quaternion.Lerp(anchorPoint.rotation, Quaternion.Euler(euler), Time.deltaTime * damp);
            GetGradientColorVerticle(pixelPoint.localPosition);
        }

        /// <summary>
        /// Convert world position of target to the local position of the 3d colorGradient
        /// </summary>
        /// <param name="pickerKnobPos"></param>
        private void GetLocalCoOrdinates(Vector2 pickerKnobPos)
        {
            // Pointer positions outside the gradient leave the last target unchanged, so the thumb
            // stops at the edge.
            if (RectTransformUtility.RectangleContainsScreenPoint(gradientRect, pickerKnobPos, eventCamera))
            {
                RectTransformUtility.ScreenPointToWorldPointInRectangle(gradientRect, pickerKnobPos, eventCamera, out targetPos);
                targetPos.z = anchorPoint.position.z;
            }
        }

        /// <summary>
        /// Evaluate the color in the gradient based on current glosiness(height) value
        /// </summary>
        /// <param name="localPoint"></param>
        private void GetGradientColorVerticle(Vector2 localPoint)
        {

            // Maps local y from [-h/2, h/2] to [0, 1]; e.g. h = 200, y = 50 gives 0.75. This
            // assumes a centred pivot.
            float bottomGradient = ((gradientRect.rect.height / 2) + localPoint.y) / gradientRect.rect.height;
            // Blends mainColor toward gradientFadeColor by the same 0–1 height; other types match
            // no case and save no angle.
            Color color = mainColor * (((gradientRect.rect.height / 2) + localPoint.y) / gradientRect.rect.height) +
                   gradientFadeColor * (1 - ((gradientRect.rect.height / 2) + localPoint.y) / gradientRect.rect.height);
            color.a = 1;
            thumb.color = new Color(bottomGradient, bottomGradient, bottomGradient, 1);

            switch (type)
            {
                case ColorPickerType.Body:
                    DataManager.Instance.CarConfig.BodyGlossinessAngle = anchorPoint.localEulerAngles.z;
                    break;

                case ColorPickerType.WindShield:
                    DataManager.Instance.CarConfig.WindShieldAlphaAngle = anchorPoint.localEulerAngles.z;
                    break;
            }
            // The curve reshapes the linear height before it reaches listeners as the gloss value.
            ColorSettingsView.OnGlossynessChange(glossCurve.Evaluate(bottomGradient),color, type);
        }
    }
}
