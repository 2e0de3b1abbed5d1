/*
 * Input queries for touch control: interaction, slide directions, pinching and zoom.
 */
using UnityEngine;

public interface IUSerInput
{
    bool UserInteraction();
    bool IsPinching();
    Vector3 GetSlideDirection();
    Vector3 GetSlideDirectionSecondTouch();
    float GetPinchFactor();
    Vector3 GetTargetZoomPosition();
}
