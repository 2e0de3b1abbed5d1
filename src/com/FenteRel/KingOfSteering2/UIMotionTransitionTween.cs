/*
 * Slides targetObject between two anchored positions after a delay, and can resize
 * targetObjectForWidthAnim, using curve-driven coroutines. Each coroutine moves a progress value i
 * from 0 toward 1 by rate times the deltaTime field, which Update refreshes every frame. OnEnable
 * can start the slide-in, and AnimatePanelOut returns to fromPosition and can deactivate the
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
public partial class UIMotionTransitionTween : MonoBehaviour
{
    public RectTransform targetObject;
    public RectTransform targetObjectForWidthAnim;
    public Vector3 fromPosition;
    public Vector3 toPosition;
    public bool autoAnimate = true;
    public bool autoDeactivate = true;
    public float animationTime;
    public AnimationCurve motionCurve;
    public AnimationCurve alphaCurve;
    public float delayTime;
    public ContentSizeFitter filter;

    private float deltaTime;
    /// <summary>
    /// While this keeps its initial true, deltaTime is Time.unscaledDeltaTime, so tweens keep
    /// running when Time.timeScale is 0.
    /// </summary>
    private bool unscaled = true;

    void OnEnable()
    {
        if (autoAnimate)
        {
            AnimatePanelIn();
        }
    }

    void Update()
    {
        if (!unscaled)
        {
            deltaTime = Time.deltaTime;
        }
        else
        {
            deltaTime = Time.unscaledDeltaTime;
        }
    }

    void OnDestroy()
    {
        targetObject = null;
        targetObjectForWidthAnim = null;
        filter = null;
    }

    public void AnimatePanelIn()
    {
        gameObject.SetActive(true);
        // If a parent is inactive, SetActive(true) still leaves this object inactive in the
        // hierarchy, where Unity can't start a coroutine, so the tween is skipped.
        if (gameObject.activeInHierarchy)
        {
           StartCoroutine(AnimateIn());
        }
    }
    public void AnimatePanelOut()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(AnimateOut());
        }
    }

    public void AnimateToManualWidth(float wantedWidth)
    {
        StartCoroutine(AnimateWidth(wantedWidth));
    }

    public void AnimateToManualHeight(float wantedHieght)
    {
        StartCoroutine(AnimateHeight(wantedHieght));
    }
    IEnumerator AnimateWidth(float width)
    {
        // Width tweens take 30% of animationTime: with 1 s, rate is about 3.33, so the tween
        // finishes in about 0.3 s.
        float rate = 1 / (animationTime * 0.3f);
        float i = 0;
        float fromWidth = targetObjectForWidthAnim.sizeDelta.x;
        while (i < 1)
        {
            i += rate * deltaTime;
            targetObjectForWidthAnim.sizeDelta = new Vector2(Mathf.Lerp(fromWidth,width,motionCurve.Evaluate(i)), targetObjectForWidthAnim.sizeDelta.y);
            yield return 0;
        }
    }

    IEnumerator AnimateHeight(float height)
    {
        float rate = 1 / (animationTime * 0.5f);
        float i = 0;
        float fromHeight = targetObjectForWidthAnim.sizeDelta.y;

        while (i < 1)
        {
            i += rate * deltaTime;
            targetObjectForWidthAnim.sizeDelta = new Vector2(targetObjectForWidthAnim.sizeDelta.x, Mathf.Lerp(fromHeight, height, motionCurve.Evaluate(i)));
            // The ContentSizeFitter is off while the coroutine waits a frame, so layout can't
            // replace the height set here. It comes back on when the coroutine resumes.
            filter.enabled = false;
            yield return 0;
            filter.enabled = true;
        }
    }
    IEnumerator AnimateIn()
    {
        float rate = 1 / animationTime;
        float i = 0;

        // During the delay, i reaches 1 over delayTime seconds while nothing moves. A delayTime of
        // 0 gives an infinite rate and ends the wait after one frame.
        rate = 1 / delayTime;
        while (i < 1)
        {
            i += rate * deltaTime;
            yield return 0;
        }
        i = 0f;
        rate = 1 / animationTime;
        while (i < 1)
        {
            i += rate * deltaTime;
            targetObject.anchoredPosition = Vector3.Lerp(fromPosition, toPosition, motionCurve.Evaluate(i));
            yield return 0;
        }
    }

    IEnumerator AnimateOut()
    {
        float rate = 1 / (animationTime * 0.5f);
        float i = 0;
        Vector3 resetPosition = targetObject.anchoredPosition;
        // The out tween uses half of delayTime and half of animationTime, e.g. 0.4 and 1 give a
        // 0.2 s wait and a 0.5 s slide.
        rate = 1 / (delayTime*0.5f);
       
        while (i < 1)
        {
            i += rate * deltaTime;
            yield return 0;
        }
        i = 0f; rate = 1 / (animationTime * 0.5f);
        while (i < 1)
        {
            i += rate * deltaTime;
            targetObject.anchoredPosition = Vector3.Lerp(resetPosition, fromPosition, motionCurve.Evaluate(i));
            yield return 0;
        }
        if (autoDeactivate)
        {
            gameObject.SetActive(false);
        }
    }

}
}
