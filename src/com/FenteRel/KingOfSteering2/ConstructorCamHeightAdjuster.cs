/*
 * Acts as a press-and-hold button. On every frame between pointer down and pointer up, it asks
 * cameraMotion to adjust the camera height in the inspector-set direction. It does nothing while
 * cameraMotion is unassigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.FenteRel.KingOfSteering2
{
    public class ConstructorCamHeightAdjuster : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public ConstructionCamera cameraMotion;
        public int direction;
        bool isPointerDown;

        void Update()
        {
            if (cameraMotion != null)
            {
                if (isPointerDown)
                {
                    cameraMotion.MaintainCameraHeight(direction);
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            isPointerDown = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isPointerDown = false;
        }
    }
}
