/*
 * Four sliders for tyre width, tyre height, rim size and track width each write one value to both
 * axles in CarConfig. Each also raises its own static event and mirrors the value into an optional
 * debug text. Enabling adds the slider listeners and loads the sliders from the front-axle
 * CarConfig values, and disabling removes them. Each frame Update either remembers the three size
 * sliders or, once the front wheel radius has reached its target, pushes them back to those
 * remembered values. Track width is never held back. Show and hide fade a CanvasGroup.
 */
namespace TorveVel.Templates.CarConfigurations.UI
{
    using System.Collections;
    using com.FenteRel.KingOfSteering2;
    using UnityEngine;
    using UnityEngine.UI;

    public class PanelTireSettings : MonoBehaviour
    {
        public UIMotionTween[] motionChildren;
        public Slider tireWidthSlider;
        public Slider tireHeightSlider;
        public Slider rimSizeSlider;
        public Slider trackWidthSlider;
        public Text widthText;
        public Text heightText;
        public Text sizeText;
        public Text trackWidthText;
        /// <summary>
        /// Read only in OnEnable; whether to toggle all four texts is decided from widthText's
        /// current state alone.
        /// </summary>
        public bool debugValues;

        /// <summary>
        /// Placeholders until InitializeSliders copies real slider values in on enable.
        /// </summary>
        float tireWidthLastValue = -1.0f;
        float tireHeightLastValue = -1.0f;
        float rimSizeLastValue = -1.0f;

        public delegate void OnTireWidthChanged (float width);

        public static event OnTireWidthChanged onTireWidthChanged;

        /// <summary>
        /// Each Raise method updates its text only if one is assigned, then notifies subscribers
        /// with the raw slider value.
        /// </summary>
        void RaiseOnTireWidthChanged (float width)
        {
            if (widthText != null) widthText.text = width.ToString ();
            if (onTireWidthChanged != null) onTireWidthChanged (width);
        }

        public delegate void OnTireHeightChanged (float height);

        public static event OnTireHeightChanged onTireHeightChanged;

        void RaiseOnTireHeightChanged (float height)
        {
            if (heightText != null) heightText.text = height.ToString ();
            if (onTireHeightChanged != null) onTireHeightChanged (height);
        }

        public delegate void OnRimSizeChanged (float size);

        public static event OnRimSizeChanged onRimSizeChanged;

        void RaiseOnRimSizeChanged (float size)
        {
            if (sizeText != null) sizeText.text = size.ToString ();
            if (onRimSizeChanged != null) onRimSizeChanged (size);
        }

        public delegate void OnTrackWidthChanged (float width);

        public static event OnTrackWidthChanged onTrackWidthChanged;

        void RaiseOnTrackWidthChanged (float width)
        {
            if (trackWidthText != null) trackWidthText.text = width.ToString ();
            if (onTrackWidthChanged != null) onTrackWidthChanged (width);
        }

        /// <summary>
        /// Looked up on every access, so it follows whatever car UIManager currently has selected.
        /// </summary>
        CarPropertyAssigner Car
        {
            get
            {
                return UIManager.Instance.SelectedCar;
            }
        }

        void OnEnable ()
        {
            RegisterEvents ();
            // Listeners are registered first, so setting the slider values in InitializeSliders
            // fires them. The front-axle values loaded there are therefore written to the rear
            // axle too and broadcast.
            InitializeSliders ();

            TyreAttributes.onTyreValueResetSuccessfully += TyreAttributes_onTyreValueResetSuccessfully;

            if (debugValues && !widthText.gameObject.activeSelf)
            {
                widthText.gameObject.SetActive (true);
                heightText.gameObject.SetActive (true);
                sizeText.gameObject.SetActive (true);
                trackWidthText.gameObject.SetActive (true);
            }
            else if (!debugValues && widthText.gameObject.activeSelf)
            {
                widthText.gameObject.SetActive (false);
                heightText.gameObject.SetActive (false);
                sizeText.gameObject.SetActive (false);
                trackWidthText.gameObject.SetActive (false);
            }
        }

        void OnDisable ()
        {
            DeRegisterEvents ();

            TyreAttributes.onTyreValueResetSuccessfully -= TyreAttributes_onTyreValueResetSuccessfully;
        }

        /// <summary>
        /// While the front wheel radius is at or above targetWheelRadius, assigning the old values
        /// re-fires the listeners. CarConfig and subscribers then revert too. Example: width last
        /// 0.5 and dragged to 0.6 is set back to 0.5 next frame.
        /// </summary>
        void Update ()
        {
            if (Car.carTyre.frontAxleWheelRedius >= Car.carTyre.targetWheelRadius)
            {
                tireWidthSlider.value = tireWidthLastValue;
                tireHeightSlider.value = tireHeightLastValue;
                rimSizeSlider.value = rimSizeLastValue;
            }
            else
            {
                tireWidthLastValue = tireWidthSlider.value;
                tireHeightLastValue = tireHeightSlider.value;
                rimSizeLastValue = rimSizeSlider.value;
            }
        }

        #region HandleCanvas

        /// <summary>
        /// Acts only when hidden or mid-fade; StopAllCoroutines cancels a running fade-out whose
        /// end would deactivate the panel.
        /// </summary>
        public void ShowPanel ()
        {
            if (!gameObject.activeSelf || GetComponent<CanvasGroup> ().alpha < 1.0f)
            {
                StopAllCoroutines ();
                gameObject.SetActive (true);
                for (int i = 0; i < motionChildren.Length; i++)
                {
                    motionChildren [i].AnimatePanelIn ();
                }
                StartCoroutine (AnimatePanelIn ());
            }
        }

        /// <summary>
        /// Does not stop a running fade-in.
        /// </summary>
        public void HidePanel ()
        {
            if (gameObject.activeSelf)
            {
                for (int i = 0; i < motionChildren.Length; i++)
                {
                    motionChildren [i].AnimatePanelOut ();
                }
                StartCoroutine (AnimatePanelOut ());
            }
        }

        /// <summary>
        /// All four sliders load from the front axle. The last values are synced so Update's
        /// rollback starts from the loaded state.
        /// </summary>
        void InitializeSliders ()
        {
            tireWidthSlider.value = DataManager.Instance.CarConfig.FrontAxelWheelWidth;
            trackWidthSlider.value = DataManager.Instance.CarConfig.FrontAxelTrackWidth;

            tireHeightSlider.value = DataManager.Instance.CarConfig.FrontAxelTyreDiameter;

            rimSizeSlider.value = DataManager.Instance.CarConfig.FrontAxelRimSize;

            tireWidthLastValue = tireWidthSlider.value;
            tireHeightLastValue = tireHeightSlider.value;
            rimSizeLastValue = rimSizeSlider.value;
        }

        #endregion

        /// <summary>
        /// Paired with DeRegisterEvents; RemoveListener finds these handlers because the same
        /// method groups on this instance produce equal delegates.
        /// </summary>
        void RegisterEvents ()
        {
            tireWidthSlider.onValueChanged.AddListener (OnTireWidthSliderValueChanged);
            tireHeightSlider.onValueChanged.AddListener (OnTireHeightSliderValueChanged);
            rimSizeSlider.onValueChanged.AddListener (OnRimSizeSliderValueChanged);
            trackWidthSlider.onValueChanged.AddListener (OnTrackWidthSliderValueChanged);
        }

        void DeRegisterEvents ()
        {
            tireWidthSlider.onValueChanged.RemoveListener (OnTireWidthSliderValueChanged);
            tireHeightSlider.onValueChanged.RemoveListener (OnTireHeightSliderValueChanged);
            rimSizeSlider.onValueChanged.RemoveListener (OnRimSizeSliderValueChanged);
            trackWidthSlider.onValueChanged.RemoveListener (OnTrackWidthSliderValueChanged);
        }

        /// <summary>
        /// Alpha climbs 2.5 per second, about 0.4 s to full.
        /// </summary>
        IEnumerator AnimatePanelIn ()
        {
            float rate = 1.0f / 0.4f;
            float i = 0;
            CanvasGroup panel = GetComponent<CanvasGroup> ();
            while (i < 1.0f)
            {
                i += rate * Time.deltaTime;
                panel.alpha = i;
                yield return 0;
            }
        }

        /// <summary>
        /// After about 0.7 s the object deactivates, which runs OnDisable and drops the slider
        /// listeners.
        /// </summary>
        IEnumerator AnimatePanelOut ()
        {
            float rate = 1.0f / 0.7f;
            float i = 1;
            CanvasGroup panel = GetComponent<CanvasGroup> ();
            while (i > 0f)
            {
                i -= rate * Time.deltaTime;
                panel.alpha = i;
                yield return 0;
            }
            gameObject.SetActive (false);
        }

        #region Events

        /// <summary>
        /// Each handler copies one value to both axles so front and rear never diverge through this
        /// panel.
        /// </summary>
        public void OnTireWidthSliderValueChanged (float width)
        {
            DataManager.Instance.CarConfig.FrontAxelWheelWidth = width;
            DataManager.Instance.CarConfig.RearAxelWheelWidth = width;
            RaiseOnTireWidthChanged (width);
        }

        public void OnTireHeightSliderValueChanged (float tireHeight)
        {
            DataManager.Instance.CarConfig.FrontAxelTyreDiameter = tireHeight;
            DataManager.Instance.CarConfig.RearAxelTyreDiameter = tireHeight;
            RaiseOnTireHeightChanged (tireHeight);
        }

        public void OnRimSizeSliderValueChanged (float rimSize)
        {
            DataManager.Instance.CarConfig.FrontAxelRimSize = rimSize;
            DataManager.Instance.CarConfig.RearAxelRimSize = rimSize;
            RaiseOnRimSizeChanged (rimSize);
        }

        public void OnTrackWidthSliderValueChanged (float trackWidth)
        {
            DataManager.Instance.CarConfig.FrontAxelTrackWidth = trackWidth;
            DataManager.Instance.CarConfig.RearAxelTrackWidth = trackWidth;
            RaiseOnTrackWidthChanged (trackWidth);
        }

        /// <summary>
        /// Reloading with listeners attached writes the restored front values to both axles and
        /// re-raises all four events.
        /// </summary>
        void TyreAttributes_onTyreValueResetSuccessfully ()
        {
            InitializeSliders ();
        }
    }

    #endregion

}
