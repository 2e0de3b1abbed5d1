/*
 * Pulses a RectTransform's scale from normal size toward 1.25 times, shaped by a curve. A pulse
 * starts whenever the object is enabled or Animate is called, and a new pulse replaces any running
 * one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChatCounterAnimation : MonoBehaviour
{
    public AnimationCurve scaleAnimationCurve;
    public float animationTime = 0.5f;
    Vector3 targetScale = Vector3.one * 1.25f;
    public RectTransform targetRect;

    private void OnEnable()
    {
        Animate();
    }

    public void Animate()
    {
        StopCoroutine("AnimateCounter");
        StartCoroutine("AnimateCounter");
    }

    IEnumerator AnimateCounter()
    {
        float p = 0;
        float s = 1.0f / animationTime;

        while (p < 1.0f)
        {
            p += Time.deltaTime * s;
            targetRect.transform.localScale = Vector3.Lerp(Vector3.one, targetScale, scaleAnimationCurve.Evaluate(p));
            yield return 0;
        }
    }
}
