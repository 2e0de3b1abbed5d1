/*
 * Relays EventSystem pointer callbacks on this object to UnityEvents, so other code can subscribe
 * without implementing the handler interfaces itself. Pointer down, pointer up and drag begin pass
 * on the whole event data, while drag passes only the movement.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace FenteRel.Utils
{
    public class DragGesture : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler
    {
        /// <summary>
        /// Set in Awake, so when there are several gestures the last one to wake holds it.
        /// </summary>
        public static DragGesture Instance;

        /// <summary>
        /// Created in the field initializers, so Invoke works even when no listeners are assigned
        /// in the inspector.
        /// </summary>
        public UnityEvent<PointerEventData> OnPointerUpEvent = new UnityEvent<PointerEventData>();
        public UnityEvent<PointerEventData> OnPointerDownEvent = new UnityEvent<PointerEventData>();
        public UnityEvent<PointerEventData> OnBeginDragEvent = new UnityEvent<PointerEventData>();
        public UnityEvent<Vector3> OnDragEvent = new UnityEvent<Vector3>();

        void Awake()
        {
            Instance = this;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            OnPointerDownEvent.Invoke(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            OnPointerUpEvent.Invoke(eventData);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            OnBeginDragEvent.Invoke(eventData);
        }

        // Drag listeners get the pointer's movement since the last drag event.
        public void OnDrag(PointerEventData eventData)
        {
            // delta is a Vector2 and is widened to a Vector3 with z = 0.
            OnDragEvent.Invoke(eventData.delta);
        }
    }
}
