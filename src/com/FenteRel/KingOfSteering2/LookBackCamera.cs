/*
 * Switches the game's active camera to a mirror view while a pointer is over this UI element, and
 * restores the previous camera when the pointer leaves. The image is tinted with pressedColor to
 * show the pressed state. OnPointerEnter saves the current camera name before switching, and
 * OnPointerExit uses and then clears it, so exit relies on a preceding enter.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2 {
    public class LookBackCamera : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public Transform target;
        public bool isLookingBack;

        public Image image;
        public Color normalColor;
        public Color pressedColor;

        public global::FenteRel.VehicleCamera.AttachTo mirrorCam;

        private string currentEnabledCamera;

        private void OnEnable()
        {
            isLookingBack = false;
            image.color = normalColor;
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            if (!currentEnabledCamera.Equals(string.Empty))
            {
                GameManager.Instance.raccCamera.EnableCameraMode(currentEnabledCamera);
                currentEnabledCamera = string.Empty;
            }

            image.color = normalColor;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            currentEnabledCamera = GameManager.Instance.raccCamera.CurrentCameraName;
            // Selects the mirror view by the name of mirrorCam's GameObject.
            GameManager.Instance.raccCamera.EnableCameraMode(mirrorCam.name);
            image.color = pressedColor;
        }
    }
}
