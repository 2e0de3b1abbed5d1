/*
 * Turns a press-and-drag into a decal resize along one axis. Each press resets the mode. Update
 * first watches the drag to decide whether it is horizontal or vertical, then keeps that choice
 * and, every frame until release, reports the pointer offset along it through the static
 * onDecalSizeChanged event, scaled by maxSizeThreshhold and clamped to -1..1.
 */
using com.FenteRel.KingOfSteering2;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TorveVel.Templates.CarConfigurations.UI
{
    public partial class SizeController : MonoBehaviour , IPointerDownHandler, IPointerUpHandler
    {
        public delegate void OnDecalSizeChanged(Vector2 sizeNormal);

        public static event OnDecalSizeChanged onDecalSizeChanged;

        /// <summary>
        /// Screen distance in pixels that maps to a normalised size change of 1.
        /// </summary>
        public float maxSizeThreshhold;

        public UIMotionTween motionTween;

        private Camera eventCamera;

        private bool isPressed;

        private bool isHorizontalStretching;

        /// <summary>
        /// True while the axis is still undecided; every press and every release set it back to
        /// true.
        /// </summary>
        private bool wantCalculateSide = true;

        private Vector2 lastDiff;
        private Vector3 initTouchPos;

        private void RaiseOnDecalSizeChanged(Vector2 sizeNormal)
        {
            if (onDecalSizeChanged != null)
            {
                onDecalSizeChanged(sizeNormal);
            }
        }

        // Update is called once per frame
        void Update()
        {
           
            if (isPressed)
            {
                if (!wantCalculateSide)
                {
                    CalculateSize();
                }
                else
                {
                    CalculateStretchMode();
                }
            }
        }

        void CalculateStretchMode()
        {
            Vector2 diff = initTouchPos - Input.mousePosition;

            // The larger offset picks the axis; a tie counts as vertical.
            isHorizontalStretching = Mathf.Abs(diff.x) > Mathf.Abs(diff.y) ? true : false;

            // The axis locks once the x and y offsets differ by more than one pixel: diff (3, 1)
            // gives 2 and locks horizontal, while (2, 2) keeps waiting.
            if (Mathf.Abs(diff.x - diff.y) > 1)
            {
                wantCalculateSide = false;
            }
        }

        void CalculateSize()
        {
            Vector3 diff = initTouchPos - Input.mousePosition;
            Vector2 threshhold = Vector2.zero;

            if (isHorizontalStretching)
            {
                // Negated so that moving right or up from the press point gives positive values:
                // with a threshold of 200 and the mouse 100 pixels right, diff.x is -100 and the
                // value is 0.5.
                threshhold.x = Mathf.Clamp((-diff.x / maxSizeThreshhold), -1, 1);
            }
            else
            {
                threshhold.y = Mathf.Clamp((-diff.y / maxSizeThreshhold), -1, 1);
            }

            // Only the chosen axis is non-zero; the other component stays 0.
            RaiseOnDecalSizeChanged(threshhold);
        }

        #region Event System Callbacks

        public void OnPointerDown(PointerEventData eventData)
        {
            eventCamera = eventData.enterEventCamera;

            initTouchPos = eventData.position;

            wantCalculateSide = true;

            isPressed = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isPressed = false;

            wantCalculateSide = true;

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
    }

}
