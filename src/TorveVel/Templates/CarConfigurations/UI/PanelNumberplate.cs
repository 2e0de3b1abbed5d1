/*
 * Collects the text of the number plate input fields and broadcasts it through a static event as
 * the player types. Listeners are added to each field in OnEnable and removed in OnDisable, so
 * edits are forwarded only while the panel is active. Every change in any field sends the full
 * array of all fields' texts. ShowPanel and HidePanel fade the panel's CanvasGroup in and out, and
 * the fade-out deactivates the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.FenteRel.KingOfSteering2;
using UnityEngine.UI;

namespace TorveVel.Templates.CarConfigurations.UI
{
    public class PanelNumberplate : MonoBehaviour
    {
        public UIMotionTween[] allTweensRect;
        public InputField[] carPlateInputfields;

        #region Events

        /// <summary>
        /// Receives one string per input field, in carPlateInputfields order.
        /// </summary>
        public delegate void OnCarPlateApplied(string[] plateTexts);
        /// <summary>
        /// Static, so subscribers hear from every PanelNumberplate instance without holding a
        /// reference to one.
        /// </summary>
        public static event OnCarPlateApplied onCarPlateApplied;
        #endregion

        private void RaiseOnCarPlateApplied(string[] plateTexts)
        {
            // Skips raising when nobody has subscribed.
            if (onCarPlateApplied != null)
            {
                onCarPlateApplied(plateTexts);
            }
        }
        private void OnEnable()
        {
            RegisterEvents();
            InitializeNumberPlate();
        }
        private void OnDisable()
        {
            UnregisterEvents();
        }

        #region Panel Animation

        public void ShowPanel()
        {
            // Activating the object runs OnEnable, which hooks the field listeners before any edit
            // can arrive.
            gameObject.SetActive(true);

            for (int i = 0; i < allTweensRect.Length; i++)
            {
                allTweensRect[i].gameObject.SetActive(true);
            }
            StartCoroutine(AnimateIn());
        }

        public void HidePanel()
        {
            StartCoroutine(AnimateOut());
        }
        #endregion

        private void RegisterEvents()
        {
            for (int i = 0; i < carPlateInputfields.Length; i++)
            {
                carPlateInputfields[i].onValueChanged.AddListener(OnCarPlateTextChanged);
            }
        }

        private void UnregisterEvents()
        {
            for (int i = 0; i < carPlateInputfields.Length; i++)
            {
                carPlateInputfields[i].onValueChanged.RemoveListener(OnCarPlateTextChanged);
            }
        }

        private void InitializeNumberPlate()
        {
        }


        #region IEnumerators

        private IEnumerator AnimateIn()
        {
            // Reaches full alpha in about 0.3 seconds, while AnimateOut takes about 0.7.
            float rate = (1f / .3f);
            float i = 0.0f;
            CanvasGroup panel = GetComponent<CanvasGroup>();
            while (i < 1.0f)
            {
                i += rate * Time.deltaTime;
                panel.alpha = i;
                yield return 0;
            }
        }

        private IEnumerator AnimateOut()
        {
            float rate = (1f / .7f);
            float i = 1.0f;

            CanvasGroup panel = GetComponent<CanvasGroup>();
            for (int x = 0; x < allTweensRect.Length; x++)
            {
                allTweensRect[x].AnimatePanelOut();
            }
            while (i > 0.0f)
            {
                i -= rate * Time.deltaTime;
                panel.alpha = i;
                yield return 0;
            }

            // Deactivation runs OnDisable, which removes the field listeners.
            gameObject.SetActive(false);
        }
        #endregion

        #region ButtonClick

        public void OnApplyCarNumberPlate()
        {
            // A new array is built on every call, holding one entry per field.
            string[] plateTexts = new string[carPlateInputfields.Length];
            for (int i = 0; i < carPlateInputfields.Length; i++)
            {
                plateTexts[i] = carPlateInputfields[i].text;
            }
            RaiseOnCarPlateApplied(plateTexts);
        }
        private void OnCarPlateTextChanged(string value)
        {
            // The changed value itself is ignored. All fields are re-read so the event always
            // carries every line.
            OnApplyCarNumberPlate();
        }
        #endregion
    }
}
