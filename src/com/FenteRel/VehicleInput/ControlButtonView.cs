/*
 * Turns a UI button press into a smoothed input value from 0 to 1. Pointer down sets pressing, and
 * pointer up or leaving the button clears it. FixedUpdate ramps input up by sensitivity or down by
 * gravity per second.
 */
using UnityEngine;
using UnityEngine.EventSystems;


namespace com.FenteRel.VehicleInput
{
    public class ControlButtonView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        [Header("Setting")] public float sensitivity = 3.0f;
        public float gravity = 5.0f;

        public bool isPointerDown = false;
       

        [HideInInspector] internal float input = 0.0f;
        [HideInInspector] public bool pressing;

        private void FixedUpdate()
        {
            // Cleared every physics step, so isPointerDown stays true only from a press until the
            // next FixedUpdate.
            isPointerDown = false;
            if (pressing)
            {
                // With sensitivity 3 the value rises from 0 to 1 in about 0.33 seconds; with
                // gravity 5 it falls back in 0.2 seconds.
                input += Time.fixedDeltaTime * sensitivity;
            }
            else
            {
                input -= Time.fixedDeltaTime * gravity;
            }

            if (input < 0.0f) input = 0.0f;
            if (input > 1.0f) input = 1.0f;
        }

        private void OnDisable()
        {
            input = 0.0f;
            pressing = false;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            SetDownState();
        }
        public void OnPointerUp(PointerEventData eventData)
        {
            SetUpState();
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            SetUpState();
        }
       
       
        private void SetDownState()
        {
            isPointerDown = true;
            pressing = true;
        }

        private void SetUpState()
        {
            isPointerDown = false;
            pressing = false;
        }


    }
}
