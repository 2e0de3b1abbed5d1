// Stand-in for the on-screen joystick package: remembers whether a drag is on and where the stick was snapped.
using UnityEngine;
using UnityEngine.EventSystems;

public class Joystick : MonoBehaviour
{
    public static bool _isDragging;

    public void SnapToPosition(Vector2 position) => transform.position = position;
    public void OnBeginDrag(PointerEventData eventData) => _isDragging = true;
    public void OnDrag(PointerEventData eventData) { }
    public void OnEndDrag(PointerEventData eventData) => _isDragging = false;
}
