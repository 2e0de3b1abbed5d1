/*
 * Slides a UI element between an offset anchored position and its origin with a timed,
 * curve-shaped tween. Each public entry point stops both coroutines by name before starting its
 * own, so a new request replaces whichever direction is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChatContentAnimation : MonoBehaviour
{
    public AnimationCurve positionAnimationCurve;
    public float animationTime = 0.5f;
    public RectTransform targetRect;

    private void OnEnable()
    {

    }

    /// <summary>
    /// Assigned to the Vector2 anchoredPosition, so only x and y (1.25, 1.25) take effect and z is
    /// dropped.
    /// </summary>
    Vector3 fromPos = Vector3.one * 1.25f;
    Vector3 toPos = Vector3.zero;
    public void AnimateInM()
    {
        StopCoroutine("AnimateIn");
        StopCoroutine("AnimateOut");
        StartCoroutine("AnimateIn");
    }
    public void AnimateOutM()
    {
        StopCoroutine("AnimateIn");
        StopCoroutine("AnimateOut");
        StartCoroutine("AnimateOut");
    }
    IEnumerator AnimateIn()
    {
        float p = 0;
        float s = 1.0f / animationTime;

        while (p < 1.0f)
        {
            // p advances by deltaTime divided by animationTime; with 0.5 seconds at 60 fps it
            // reaches 1 after about 30 frames, and the last frame may overshoot 1 slightly before
            // the curve is sampled.
            p += Time.deltaTime * s;
            targetRect.anchoredPosition = Vector3.Lerp(fromPos, toPos, positionAnimationCurve.Evaluate(p));
            yield return 0;
        }
    }
    IEnumerator AnimateOut()
    {
        float p = 0;
        float s = 1.0f / animationTime;

        while (p < 1.0f)
        {
            p += Time.deltaTime * s;
            targetRect.anchoredPosition = Vector3.Lerp(toPos, fromPos, positionAnimationCurve.Evaluate(p));
            yield return 0;
        }
    }
}
