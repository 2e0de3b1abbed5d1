/*
 * Editor (mouse) implementation of the camera input interface. Holding the left button counts as a
 * slide, and scroll-wheel movement counts as a pinch. Drag direction is measured from
 * prevMousePosition, which only resets when there is no interaction or on the frame the button is
 * pressed.
 */
using UnityEngine;

public partial class EditorInputModule : IUSerInput
{
    internal Vector3 prevMousePosition;
    internal Vector3 targetFocusPoint;
    public bool UserInteraction()
    {
        if (Input.GetMouseButton(0) || IsPinching())
        {
            return true;
        }
        prevMousePosition = Input.mousePosition;
        return false;
    }

    public bool IsPinching()
    {
        // Besides reporting a scroll, this stores the cursor as the zoom focus, with a depth of 10
        // units in front of the camera for ScreenToWorldPoint.
        if (Mathf.Abs(Input.GetAxis("Mouse ScrollWheel")) > 0f)
        {
            targetFocusPoint = Input.mousePosition;
            targetFocusPoint.z = 10f;
            return true;
        }
        return false;
    }

    public Vector3 GetSlideDirection()
    {
        // Example: dragging 20 px right and 10 px up from the start gives (-20,-10), halved to
        // (-10,-5), then y scaled by 0.1 to -0.5. The result is the offset from the drag start,
        // not the per-frame delta.
        Vector3 direction = prevMousePosition - Input.mousePosition;
        direction *= 0.5f;
        direction.y = (direction.y * 0.1f);
        if (Input.GetMouseButtonDown(0))
        {
            prevMousePosition = Input.mousePosition;
        }
        return direction;
    }

    public float GetPinchFactor()
    {
        return -Input.GetAxis("Mouse ScrollWheel");
    }

    public Vector3 GetTargetZoomPosition()
    {
        return Camera.main.ScreenToWorldPoint(targetFocusPoint);
    }

    public Vector3 GetSlideDirectionSecondTouch()
    {
        return Vector3.zero;
    }
}
