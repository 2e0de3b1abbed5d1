/*
 * Slides and fades a panel. AnimateIn hides the CanvasGroup, waits delayTime, then moves
 * targetObject to toPosition while alphaCurve sets the opacity. AnimateOut reverses this at double
 * speed and can then deactivate the object. Every coroutine advances by rate times the deltaTime
 * field refreshed in Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
[RequireComponent(typeof(CanvasGroup))]
public partial class UIMotionTween : MonoBehaviour
{
    public bool autoAnimate = true;
    public bool autoDeactivate = true;
    public RectTransform targetObject;
    public RectTransform targetObjectForWidthAnim;
    public Vector3 fromPosition;
    public Vector3 toPosition;
    public float animationTime;
    public AnimationCurve motionCurve;
    public AnimationCurve alphaCurve;
    public float delayTime;
    public ContentSizeFitter filter;

    /// <summary>
    /// Fetched at the start of each in and out tween; RequireComponent keeps a CanvasGroup on this
    /// object.
    /// </summary>
    CanvasGroup panel;

    private float deltaTime;
    /// <summary>
    /// While this keeps its initial true, tweens advance on unscaled time and so also run when
    /// Time.timeScale is 0.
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
        panel = null;
    }

    public void AnimatePanelIn()
    {
        gameObject.SetActive(true);
        // Unity can't start a coroutine while a parent keeps this object inactive, so the tween is
        // skipped in that case.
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
        float rate = 1 / (animationTime * 0.3f);
        float i = 0;
        float fromWidth = targetObjectForWidthAnim.sizeDelta.x;
        while (i < 1)
        {
            i += rate * deltaTime;
            // Mathf.Lerp clamps its t to 0..1, so curve values outside that range stop at
            // fromWidth or width.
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
            // Disabling the ContentSizeFitter across the yield stops layout from overwriting this
            // height; it ends up enabled again.
            filter.enabled = false;
            yield return 0;
            filter.enabled = true;
        }
    }
    IEnumerator AnimateIn()
    {
        float rate = 1 / animationTime;
        float i = 0;

        panel = GetComponent<CanvasGroup>();
        // The alpha is zeroed before the delay, so the panel stays invisible until the slide
        // starts.
        panel.alpha = 0;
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
            panel.alpha = alphaCurve.Evaluate(i);
            yield return 0;
        }
    }

    IEnumerator AnimateOut()
    {
        float rate = 1 / (animationTime * 0.5f);
        float i = 0;
        // The slide starts from the current position, so an interrupted slide-in still returns
        // smoothly to fromPosition.
        Vector3 resetPosition = targetObject.anchoredPosition;
        panel = GetComponent<CanvasGroup>();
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
            // Evaluating at 1-i plays alphaCurve backwards; with animationTime 1, the fade-out
            // takes about 0.5 s.
            panel.alpha = alphaCurve.Evaluate(1-i);
            yield return 0;
        }
        if (autoDeactivate)
        {
            gameObject.SetActive(false);
        }
    }

}
}
