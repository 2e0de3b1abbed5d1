/*
 * On a press, moves the target RectTransform to the press point, converted into parentRect's local
 * space through the press camera and written as its anchored position.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.FenteRel.VehicleInput
{
    public class TouchSteerControlDynamic : MonoBehaviour, IPointerDownHandler
    {
        public RectTransform parentRect;
        public RectTransform target;
        public SwipeSteerControl steering;
        public void OnPointerDown(PointerEventData eventData)
        {
            Vector2 localPoint;

            RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, eventData.position, eventData.pressEventCamera, out localPoint);
            target.anchoredPosition = localPoint;
        }
    }
}
