/*
 * Animates a UI element between its starting size and targetSize, fading a background group in or
 * out as it goes. Selecting takes about one second and deselecting about two. Each call stops the
 * running animation first, so a select and a deselect never run at once.
 */
using System.Collections;
using UnityEngine;

public class SelectableAnimation : MonoBehaviour
{
    public RectTransform thisTransform;
    public AnimationCurve moveCurve;
    public CanvasGroup bgImageCanvas;

    public Vector2 targetSize;

    private Vector2 initialSize;

    void Start()
    {
        // The size at Start becomes the size the deselect animation returns to.
        initialSize = thisTransform.sizeDelta;
    }

    public void OnSelect()
    {
        StopAllCoroutines();
        StartCoroutine("SelectAnim");
    }
    public void OnDeselect()
    {
        StopAllCoroutines();
        StartCoroutine("DeSelectAnim");
    }

    IEnumerator SelectAnim()
    {
        float rate = 1;
        float lerp = 0;
        Vector2 size = thisTransform.sizeDelta;

        while (lerp < 1)
        {
            lerp += rate * Time.deltaTime;
            // Each frame moves from the size already reached toward the target, using a
            // curve-eased factor, so the motion slows as it gets close. If the curve ends at 1,
            // the final frame lands exactly on targetSize.
            size = Vector2.Lerp(size, targetSize, moveCurve.Evaluate(lerp));
            bgImageCanvas.alpha = Mathf.Lerp(bgImageCanvas.alpha, 1, moveCurve.Evaluate(lerp));
            thisTransform.sizeDelta = size;
            yield return 0;
        }
    }

    IEnumerator DeSelectAnim()
    {
        // A rate of 0.5 makes this run about two seconds, twice as long as SelectAnim.
        float rate = 0.5f;
        float lerp = 0;
        Vector2 size = thisTransform.sizeDelta;

        while (lerp < 1)
        {
            lerp += rate * Time.deltaTime;
            size = Vector2.Lerp(size, initialSize, moveCurve.Evaluate(lerp));
            bgImageCanvas.alpha = Mathf.Lerp(bgImageCanvas.alpha, 0, moveCurve.Evaluate(lerp));
            thisTransform.sizeDelta = size;
            yield return 0;
        }
    }
}
