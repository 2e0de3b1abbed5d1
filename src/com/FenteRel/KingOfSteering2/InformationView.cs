/*
 * Banner for a title and description that plays spark particles, scales in, and by default hides
 * itself after 2.5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace com.FenteRel.KingOfSteering2
{
    public class InformationView : MonoBehaviour
    {
        public UIScaleTween inTween;
        public UIScaleTween endTween;
        public Text titleText;
        public Text descriptionText;
        public ParticleSystem sparksParticles;
        public ParticleSystem sparksParticlesBanner;

        public void ShowView(string title, string descriptions, float autoHideTime = 2.5f, bool autoHide = true)
        {
            // Stops a pending hide (coroutine or queued Invoke) so a new message is not switched off
            // by the previous one.
            StopAllCoroutines();
            CancelInvoke("HideView");

            gameObject.SetActive(true);
            sparksParticles.Play();
            sparksParticlesBanner.Play();

            this.titleText.text = title;
            this.descriptionText.text = descriptions;

            inTween.AnimatePanelIn();

            // Invoke finds HideView by its string name, so renaming that method stops auto-hide
            // without a compile error. ShowView cancels the same name.
            if (autoHide)
                Invoke("HideView", autoHideTime);
        }

        public void HideView()
        {
            StopAllCoroutines();
            sparksParticlesBanner.Play();
            StartCoroutine(WaitAndHide());
        }

        /// <summary>
        /// WaitForSeconds uses scaled time, so deactivation waits endTween.animationTime game
        /// seconds after the out tween starts.
        /// </summary>
        IEnumerator WaitAndHide()
        {
            endTween.AnimatePanelOut();
            yield return new WaitForSeconds(endTween.animationTime);
            gameObject.SetActive(false);
        }
    }
}
