/*
 * Lets the player camera move only while a pointer is held on this UI element. Enabling the
 * component turns camera motion off, pointer down turns it on, and pointer up turns it off again.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace  com. FenteRel.KingOfSteering2
{
    public class PlayerCameraEnabler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public PlayerCameraMotion cameraMotion; 

        private void OnEnable()
        {
            cameraMotion.SetCameraEnable(false, true);

        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (cameraMotion != null)
            {
                cameraMotion.SetCameraEnable(true, true);

              
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (cameraMotion != null)
            {
                cameraMotion.SetCameraEnable(false, true);


            }
        }
    }
}
