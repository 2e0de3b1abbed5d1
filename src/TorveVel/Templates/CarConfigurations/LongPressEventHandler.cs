/*
 * Repeats an action on every frame while a pointer is held on this UI element: pointer down sets a
 * flag, pointer up clears it, and Update invokes the action while the flag is set. SetEventHandler
 * must run before the first press.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TorveVel.Templates.CarConfigurations
{
    public class LongPressEventHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        Action action;
        bool isPressed;

        void Update()
        {
            if (isPressed)
            {
                action();
            }
        }

        public void SetEventHandler(Action axn)
        {
            action = axn;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            isPressed = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isPressed = false;
        }
    }

}
