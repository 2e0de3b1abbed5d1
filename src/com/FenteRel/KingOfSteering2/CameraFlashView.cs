/*
 * Plays a full-screen flash by tinting targetImage and driving thisPanel's alpha along an
 * animation curve. Hit, flash and spark differ only in their curve, and the overload also takes
 * its own colour and duration. The object disables itself when the curve's time has run out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class CameraFlashView : MonoBehaviour
    {
        public CanvasGroup thisPanel;
        public Image targetImage;
        public Color hitEffectColor;
        public float animtionTime;
        public AnimationCurve impactEffectorCurve;
        public AnimationCurve flashEffectorCurve;
        public AnimationCurve sparkEffectorCurve;

        public void ShowHitEffect()
        {
            gameObject.SetActive(true);
            targetImage.color = hitEffectColor;
            StartCoroutine(Effector(impactEffectorCurve, animtionTime));
        }

        public void ShowFlashEffect()
        {
            gameObject.SetActive(true);
            targetImage.color = hitEffectColor;
            StartCoroutine(Effector(flashEffectorCurve, animtionTime));
        }
        public void ShowFlashEffect(Color color, float time = 0.5f)
        {
            gameObject.SetActive(true);
            targetImage.color = color;
            StartCoroutine(Effector(flashEffectorCurve, time));
        }

        public void ShowSparksEffect()
        {
            gameObject.SetActive(true);
            targetImage.color = hitEffectColor;
            StartCoroutine(Effector(sparkEffectorCurve, animtionTime));
        }

        IEnumerator Effector(AnimationCurve curve, float time)
        {
            // animTime runs from 0 to 1 over time seconds of unscaled time, so the effect also
            // plays while the game is paused or slowed. For example, with time 0.5, dt is 2, and
            // about 0.033 is added per frame at 60 fps.
            float dt = 1 / time;
            float animTime = 0;
            while (animTime < 1)
            {
                animTime += dt * Time.unscaledDeltaTime;
                thisPanel.alpha = Mathf.Lerp(0, 1, curve.Evaluate(animTime));
                yield return 0;
            }
            gameObject.SetActive(false);
            yield break;
        }
    }
}
