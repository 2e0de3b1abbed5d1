/*
 * Mirrors the number plate text applied in the plate panel onto the car's front and rear plate
 * labels. While the component is enabled it listens to PanelNumberplate.onCarPlateApplied, and
 * each applied string array is copied slot by slot into both label arrays.
 */
using TorveVel.Templates.CarConfigurations.UI;
using UnityEngine;
using UnityEngine.UI;

namespace TorveVel.Templates.CarConfigurations
{
    /// <summary>
    /// This class holds the car number plate text
    /// </summary>
    public class NumberPlateContainer : MonoBehaviour
    {
        public Text[] frontPlateTexts;
        public Text[] rearPlateTexts;

        void OnEnable()
        {
            RegisterEvents();
        }
        void OnDisable()
        {
            // Unsubscribing here keeps the static event from calling back into a disabled or
            // destroyed component.
            UnRegisterEvents();
        }

        /// <summary>
        /// Set the car numer plate with the given texts 
        /// </summary>
        /// <param name="texts"></param>
        public void SetNumberPlate(string[] texts)
        {
            // The loop runs over texts, so both label arrays need at least that many entries. For
            // example, three strings fill slots 0 to 2 on both plates, and any further labels keep
            // their old text.
            for (int i = 0; i < texts.Length; i++)
            {
                frontPlateTexts[i].text = texts[i];
                rearPlateTexts[i].text = texts[i];
            }
        }

        #region EVENT REGISTRATION
        private void RegisterEvents()
        {
            PanelNumberplate.onCarPlateApplied += OnCarPlateChange;
        }
        private void UnRegisterEvents()
        {
            PanelNumberplate.onCarPlateApplied -= OnCarPlateChange;
        }
        #endregion
        #region EVENT CALLBACK
        void OnCarPlateChange(string[] texts)
        {
            SetNumberPlate(texts);
        }
        #endregion
    }

}
