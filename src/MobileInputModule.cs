/*
 * Reads Unity touch input and turns it into slide and pinch values for the camera scripts.
 * UserInteraction reports whether any touch is down, and as a side effect it records the start
 * positions of newly begun first and second touches through the MaintainTouchPhase methods. The
 * slide getters measure from those recorded positions. prevMousePosition is written only when a
 * touch begins, so a slide is the total offset since the finger went down, not a per-frame delta.
 */
using UnityEngine;

public partial class MobileInputModule : IUSerInput
{
    /// <summary>
    /// Position where the first touch began; the origin for GetSlideDirection.
    /// </summary>
    internal Vector2 prevMousePosition;
    internal Vector2 prevMousePositionSecondTouch;
    internal Vector2 startTouchLeft;
    internal Vector2 startTouchRight;
    internal float prevDistance;
    internal Vector3 targetFocusPoint;

    public bool UserInteraction()
    {
        if (Input.touchCount >0 || IsPinching())
        {
            // Must run before the slide getters so that a touch beginning this frame has its
            // origin recorded before anything is measured from it.
            MaintainTouchPhase();

            if (Input.touchCount > 1)
            {
                MaintainTouchPhase2Touch();
            }

            return true;
        }

        return false;
    }
    public bool IsPinching()
    {
        if (Input.touchCount > 1)
        {
            targetFocusPoint = Input.mousePosition;
            // A z of 10 is the distance from the camera that ScreenToWorldPoint uses for this
            // point.
            targetFocusPoint.z = 10;
            return true;
        }

        return false;
    }

    public Vector3 GetSlideDirection()
    {
        Vector2 slideDirection = Vector2.zero;

        if (Input.touchCount > 0)
        {
            // The origin minus the current position, halved: a finger moved 100 px right gives x =
            // -50.
            slideDirection = prevMousePosition - Input.touches[0].position;
            slideDirection *= 0.5f;
            // The vertical part is scaled far below the horizontal one. For example, a value of
            // 1001 from GetDeviceHeight turns -100 into -0.01, so the normalized direction a
            // camera derives is mostly horizontal.
            slideDirection.y = slideDirection.y * 0.1f/ (UIStyle.Instance.GetDeviceHeight() - 1);
        }

        return slideDirection;
    }

    public Vector3 GetSlideDirectionSecondTouch()
    {
        Vector2 slideDirection = Vector2.zero;

        if (Input.touchCount > 1)
        {
            // Same scaling as GetSlideDirection, measured from where the second touch began.
            slideDirection = prevMousePositionSecondTouch - Input.touches[1].position;
            slideDirection *= 0.5f;
            slideDirection.y = slideDirection.y * 0.1f/ (UIStyle.Instance.GetDeviceHeight() - 1);
        }

        return slideDirection;
    }

    public float GetPinchFactor()
    {
        // Callers must ensure two touches exist; Input.GetTouch raises an error for an index that
        // is not present.
        Touch touchZero = Input.GetTouch(0);
        Touch touchOne = Input.GetTouch(1);

        Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
        Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

        float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
        float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;


        // Positive when the fingers close and negative when they spread: 300 px apart last frame
        // and 250 now gives 50.
        float factor = prevTouchDeltaMag - touchDeltaMag;

        return factor;

    }

    public Vector3 GetTargetZoomPosition()
    {
       // Converts through Camera.main, not through any camera held by the caller.
       return Camera.main.ScreenToWorldPoint(targetFocusPoint);
    }


    public void MaintainTouchPhase()
    {
        // Only Began does any work; touches[0] exists here because UserInteraction checks
        // touchCount first.
        switch (Input.touches[0].phase)
        {
            case TouchPhase.Began:
                {
                    // If a second touch is already down when the first begins, only the second
                    // touch's start is stored and prevMousePosition keeps its old value.
                    if(Input.touchCount >1)
                    {
                        startTouchRight = Input.touches[1].position;
                    }
                    else
                    {
                        prevMousePosition = Input.touches[0].position;
                        startTouchLeft = Input.touches[0].position;
                    }
                    break;
                }
            case TouchPhase.Canceled:
                break;
            case TouchPhase.Ended:
                break;
            case TouchPhase.Moved:
                break;
            case TouchPhase.Stationary:
                break;
            default:
                break;
        }
    }

    public void MaintainTouchPhase2Touch()
    {
        switch (Input.touches[1].phase)
        {
            case TouchPhase.Began:
                {
                    // Origin for GetSlideDirectionSecondTouch.
                    prevMousePositionSecondTouch = Input.touches[1].position;
                    break;
                }
            case TouchPhase.Canceled:
                break;
            case TouchPhase.Ended:
                break;
            case TouchPhase.Moved:
                break;
            case TouchPhase.Stationary:
                break;
            default:
                break;
        }
    }
}
