/*
 * Relays movement input to listeners through static events. Joystick values and keyboard axes go
 * out through onJoyStickWalkAction, and any code can raise onToggleDrivingMode. Because the events
 * are static, subscribers get input from every instance.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class PlayerMovementView : MonoBehaviour
    {
        public UIMotionTween[] motionTween;

        public delegate void OnJoyStickWalkAction(Vector2 axis);

        public static event OnJoyStickWalkAction onJoyStickWalkAction;

        private void RaiseOnPlayerMovement(Vector2 axis)
        {
            // The null check skips raising when nobody is subscribed.
            if (onJoyStickWalkAction != null) {
                onJoyStickWalkAction(axis);
            }
        }

        public delegate void ToggleDrivingMode();

        public static event ToggleDrivingMode onToggleDrivingMode;

        public static void RaiseOnToggleDrivingMode()
        {
            if (onToggleDrivingMode != null) {
                onToggleDrivingMode();
            }
        }

        public void ShowView() {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Only plays the out tweens; this method does not itself deactivate the object.
        /// </summary>
        public void HideView() {
            if (gameObject.activeSelf) {
                for (int i = 0; i < motionTween.Length; i++) {
                    motionTween[i].AnimatePanelOut();
                }
            }
        }

        private void ProcessEditorInput() {
            // Reads Unity's Horizontal and Vertical axes, each in the range -1 to 1, into one
            // vector.
            float x = Input.GetAxis("Horizontal");
            float y = Input.GetAxis("Vertical");
            Vector2 axis = new Vector2(x, y);
            RaiseOnPlayerMovement(axis);
        }

        public void OnJoyStickValueChanged(Vector2 value) {
            RaiseOnPlayerMovement(value);
        }

    }
}
