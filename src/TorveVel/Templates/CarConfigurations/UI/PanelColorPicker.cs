/*
 * Lets the player set the car's body or windshield color and glossiness, with curved sub-panels
 * that scale and fade in one after another. ShowPanel activates the object and plays the staggered
 * intro only if it was hidden, and it always resets to body paint. The toggle button then
 * alternates between body and windshield through SetColorTypeBehaviour, which loads the saved
 * angle and color from DataManager's car config into the slider and settings view. HidePanel plays
 * the staggered outro and deactivates the object at its end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using FenteRel.PaintSystem;
using com.FenteRel.KingOfSteering2;
using TorveVel.Templates.ColorPicker;
namespace TorveVel.Templates.CarConfigurations.UI
{
    public partial class PanelColorPicker : MonoBehaviour
    {

        public RectTransform[] allCurvedRect;

        public CurvedGlossySlider glossyColorPickerGradient;
        public ColorSettingsView colorSettingsView;
        public List<Color> presetColorList;
        public float animationTime;
        public AnimationCurve scaleCurve;
        public AnimationCurve alphaCurve;
        public Button bodyColorButton;
        public Button glassColorButton;
        [SerializeField] private GameObject toggleButtonParent;
        /// <summary>
        /// Original x scale of each curved rect, in allCurvedRect order. AnimateIn restores it as a
        /// uniform scale.
        /// </summary>
        List<float> initialPanelWidth;
        /// <summary>
        /// Names the mode the next SetColorTypeBehaviour call will show, not the one on screen,
        /// because that method flips it after applying.
        /// </summary>
        bool isbodyPaint = true;
        void Awake()
        {
            initialPanelWidth = new List<float>();
            foreach (RectTransform rect in allCurvedRect)
            {
                initialPanelWidth.Add(rect.localScale.x);
            }
        }
        public void ShowPanel()
        {
            isbodyPaint = true;
            // Only a hidden panel replays the intro. Calling ShowPanel while visible just switches
            // back to body paint.
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                StartCoroutine(ControllAnimationIn());
            }

            SetColorTypeBehaviour();
            toggleButtonParent.SetActive(true);
        }

        public void HidePanel()
        {
            toggleButtonParent.SetActive(false);
            StartCoroutine(ControllAnimationOut());
        }

        private void SetColorTypeBehaviour()
        {
            if (isbodyPaint)
            {

                // The first curved rect is shown for body paint and hidden for the windshield.
                allCurvedRect[0].gameObject.SetActive(true);
                bodyColorButton.interactable = false;
                glassColorButton.interactable = true;
                glossyColorPickerGradient.type = ColorPickerType.Body;
                glossyColorPickerGradient.SetAngle(DataManager.Instance.CarConfig.BodyGlossinessAngle);
                colorSettingsView.ShowView(ColorPickerType.Body);
                colorSettingsView.SetCustomColor(DataManager.Instance.CarConfig.BodyPaintColor);
            }
            else
            {

                allCurvedRect[0].gameObject.SetActive(false);
                glassColorButton.interactable = false;
                bodyColorButton.interactable = true;
                glossyColorPickerGradient.type = ColorPickerType.WindShield;
                glossyColorPickerGradient.SetAngle(DataManager.Instance.CarConfig.WindShieldAlphaAngle);
                colorSettingsView.ShowView(ColorPickerType.WindShield);
                colorSettingsView.SetCustomColor(DataManager.Instance.CarConfig.WindShieldColor);
            }
            // Flips after applying: ShowPanel sets true, shows body and leaves false, so the next
            // toggle shows the windshield.
            isbodyPaint = !isbodyPaint;
        }
        #region Animations
        IEnumerator ControllAnimationIn()
        {
            yield return 0;
            for (int i = 0; i < allCurvedRect.Length; i++)
            {
                StartCoroutine(AnimateIn(allCurvedRect[i], initialPanelWidth[i]));
                // Each rect starts 0.1 seconds after the previous one, so with 3 rects the last
                // starts 0.2 seconds in.
                yield return new WaitForSeconds(0.1f);
            }
        }
        IEnumerator ControllAnimationOut()
        {
            yield return 0;
            for (int i = 0; i < allCurvedRect.Length; i++)
            {
                StartCoroutine(AnimateOut(allCurvedRect[i]));
                yield return new WaitForSeconds(0.1f);
            }
            // After the stagger, this waits animationTime minus 0.2 before deactivating. With 3
            // rects and animationTime 0.5, the object is hidden 0.6 seconds after the first frame.
            yield return new WaitForSeconds(animationTime - 0.2f);
            gameObject.SetActive(false);
        }
        IEnumerator AnimateIn(RectTransform target, float targetScale)
        {
            float rate = 1 / animationTime;
            float i = 0f;
            CanvasGroup panel = target.GetComponent<CanvasGroup>();
            while (i < 1.0f)
            {
                i += rate * Time.deltaTime;
                // Scale grows from half size to the recorded width along scaleCurve while
                // alphaCurve drives the fade. Both sample the same progress i as it runs from 0 to
                // about 1.
                target.localScale = Vector3.Lerp(Vector3.one * 0.5f, Vector3.one * targetScale, scaleCurve.Evaluate(i));
                panel.alpha = alphaCurve.Evaluate(i);
                yield return 0;
            }
        }

        IEnumerator AnimateOut(RectTransform target)
        {
            float rate = 1 / animationTime;
            float i = 1f;
            CanvasGroup panel = target.GetComponent<CanvasGroup>();
            Vector3 scale = target.localScale;
            while (i > 0.0f)
            {
                i -= rate * Time.deltaTime;
                // Progress runs from 1 down to 0. With a curve mapping 1 to 1 and 0 to 0, the rect
                // grows from its captured scale toward 1.5 times it.
                target.localScale = Vector3.Lerp(scale * 1.5f, scale, scaleCurve.Evaluate(i));
                panel.alpha = alphaCurve.Evaluate(i);
                yield return 0;
            }
            // Forces full transparency, since the last curve sample may not be exactly 0.
            panel.alpha = 0;
        }

        #endregion
        public void OnSelectColorFromPallete(int index)
        {
            // The index must be within presetColorList. The color goes to the settings view for
            // whichever type ShowView last set.
            colorSettingsView.SetCustomColor(presetColorList[index]);
        }

        public void OnTogglePaintClick()
        {
            SetColorTypeBehaviour();
        }
    }
}
