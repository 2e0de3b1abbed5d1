/*
 * Switches the showcase camera's motion off while this object is active, turns it back on only
 * while a pointer is held down on it, and restores motion when the object is disabled.
 */
using com.FenteRel.KingOfSteering2;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TorveVel.Templates.CarConfigurations.UI
{
    public class ShowcaseCameraEnabler : MonoBehaviour , IPointerDownHandler, IPointerUpHandler
    {
        private void OnEnable()
        {
            UIManager.Instance.carShowcaseCamera.SetMotionEnabled(false);
        }

        private void OnDisable()
        {
            UIManager.Instance.carShowcaseCamera.SetMotionEnabled(true);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            UIManager.Instance.carShowcaseCamera.SetMotionEnabled(true);
        }

        /// <summary>
        /// Releasing returns the camera to the stopped state that OnEnable set.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            UIManager.Instance.carShowcaseCamera.SetMotionEnabled(false);
        }
    }
}
