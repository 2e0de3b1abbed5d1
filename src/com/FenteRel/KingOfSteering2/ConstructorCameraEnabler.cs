/*
 * Lets a UI element gate the construction camera's orbit input. Pressing a pointer on it enables
 * rotation, and releasing turns it off again. Rotation also starts disabled whenever this
 * component is enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.FenteRel.KingOfSteering2
{
    public class ConstructorCameraEnabler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public ConstructionCamera cameraMotion;

        private void OnEnable()
        {
            // Unlike the pointer handlers, this has no null check, so cameraMotion must be
            // assigned before enabling.
            cameraMotion.SetRotationEnabled(false);
        }
        public void OnPointerDown(PointerEventData eventData)
        {
            if (cameraMotion != null)
            {
                cameraMotion.SetRotationEnabled(true);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (cameraMotion != null)
            {
                cameraMotion.SetRotationEnabled(false);
            }
        }
    }
}
