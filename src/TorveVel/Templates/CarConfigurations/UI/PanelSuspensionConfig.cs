/*
 * Lets the user set each axle's suspension with one slider that floats beside the selected wheel
 * on screen. Choosing an axle moves the showcase camera to that wheel when the axle changes. It
 * then fills the slider from that wheel collider's suspension distance, normalised into the axle's
 * range, and colours the two axle buttons. Slider moves are mapped back with Mathf.Lerp into
 * DataManager's CarConfig and broadcast through the static onSuspensionValueChanged event together
 * with the axle. Every frame the slider eases toward the projected wheel, and a tyre reset refills
 * it from CarConfig.
 */
namespace TorveVel.Templates.CarConfigurations.UI
{
    using System.Collections;
    using com.FenteRel.KingOfSteering2;
    using UnityEngine;
    using UnityEngine.UI;

    public partial class PanelSuspensionConfig : MonoBehaviour
    {
        /// <summary>
        /// Treated as a 0..1 position inside the axle's suspension range, because OnSliderChange
        /// feeds it to Mathf.Lerp as t, which clamps to that span.
        /// </summary>
        public Slider suspensionSlider;
        /// <summary>
        /// The projected wheel point is computed in this rect's local space and written straight
        /// into the slider's localPosition.
        /// </summary>
        public RectTransform sliderParent;
        public UIMotionTween[] motionChildren;
        /// <summary>
        /// Added to the projected wheel point, so an offset of (0, 80) keeps the slider 80 local
        /// units above the wheel.
        /// </summary>
        public Vector2 sliderDisplacement;
        public Image frontWheelImage;
        public Image rearWheelImage;
        /// <summary>
        /// Switched off while the panel is shown and back on in HidePanel and OnDisable.
        /// </summary>
        [SerializeField] private GameObject cameraMovementLayer;

        /// <summary>
        /// Left wheel of each axle, followed by MaintainSliderPositions.
        /// </summary>
        Transform frontWheel,
                  rearWheel;

        /// <summary>
        /// carCamera projects the wheel to screen space and uiCamera maps that screen point into
        /// the canvas; both are cached only in Initialize.
        /// </summary>
        Camera carCamera,
            uiCamera;

        /// <summary>
        /// All is a neutral state, so the next SelectFrontSuspension counts as an axle change and
        /// moves the camera.
        /// </summary>
        AxelType selectedAxel = AxelType.All;
        /// <summary>
        /// Cached on enable; its axle ranges turn slider values into suspension distances in
        /// OnSliderChange and the reset handler.
        /// </summary>
        TyreAttributes selectedCarTyreAttributes;

        public delegate void OnSuspensionValueChanged (float value, AxelType axelType);
        /// <summary>
        /// Static, so subscribers hear every instance; they receive the normalised slider value,
        /// not the distance.
        /// </summary>
        public static event OnSuspensionValueChanged onSuspensionValueChanged;

        public static void OnChangeSuspension (float value, AxelType axelType)
        {
            if (onSuspensionValueChanged != null) onSuspensionValueChanged (value, axelType);
        }

        void Start ()
        {
            Initialize ();
        }

        void Update ()
        {
            MaintainSliderPositions ();
        }

        private void OnEnable ()
        {
            // Resetting to All forces the SelectFrontSuspension call below to reposition the
            // camera each time the panel is enabled.
            selectedAxel = AxelType.All;
            selectedCarTyreAttributes = UIManager.Instance.SelectedCar.carTyre;
            SetWheelsTarghet (selectedCarTyreAttributes.frontAxle.leftWheel, selectedCarTyreAttributes.rearAxle.leftWheel);
            SelectFrontSuspension ();

            // Paired with the removal in OnDisable so each enable holds exactly one subscription.
            TyreAttributes.onTyreValueResetSuccessfully += TyreAttributes_onTyreValueResetSuccessfully;
        }

        void OnDisable ()
        {
            // Restores the camera layer even when the object is switched off without going through
            // HidePanel.
            cameraMovementLayer.SetActive (true);
            TyreAttributes.onTyreValueResetSuccessfully -= TyreAttributes_onTyreValueResetSuccessfully;
        }

        /// <summary>
        /// The All state falls into the front branch here.
        /// </summary>
        void TyreAttributes_onTyreValueResetSuccessfully ()
        {
            // Maps the stored suspension of the selected axle into the slider's normalised range.
            if (selectedAxel == AxelType.Rear)
                suspensionSlider.value = DataManager.GetNormalSliderValue (
                    DataManager.Instance.CarConfig.RearAxleSuspension,
                    selectedCarTyreAttributes.rearAxle.suspensionRange.min,
                    selectedCarTyreAttributes.rearAxle.suspensionRange.max);
            else
                suspensionSlider.value = DataManager.GetNormalSliderValue (
                    DataManager.Instance.CarConfig.FrontAxleSuspension,
                    selectedCarTyreAttributes.frontAxle.suspensionRange.min,
                    selectedCarTyreAttributes.frontAxle.suspensionRange.max);
        }

        #region Behaviour

        /// <summary>
        /// Runs from Start, after the first OnEnable, so the second SelectFrontSuspension finds
        /// Front already chosen and only refreshes the slider and colours.
        /// </summary>
        void Initialize ()
        {
            carCamera = UIManager.Instance.showCaseCamera;
            uiCamera = UIManager.Instance.uiCamera;
            SetWheelsTarghet (UIManager.Instance.SelectedCar.carTyre.frontAxle.leftWheel, UIManager.Instance.SelectedCar.carTyre.rearAxle.leftWheel);
            SelectFrontSuspension ();
        }

        void SetWheelsTarghet (Transform frontWheel, Transform rearWheel)
        {
            this.frontWheel = frontWheel;
            this.rearWheel = rearWheel;
        }

        /// <summary>
        /// The camera moves only on an actual axle change; the slider value and button colours are
        /// refreshed on every call.
        /// </summary>
        public void SelectFrontSuspension ()
        {
            if (selectedAxel != AxelType.Front)
            {
                selectedAxel = AxelType.Front;
                // View 0 serves the front axle and view 1 the rear.
                Transform camTransform = UIManager.Instance.SelectedCar.carWheelCameraView [0];
                UIManager.Instance.carShowcaseCamera.SetCameraToSpecificView (camTransform.position, camTransform.rotation);
            }

            suspensionSlider.value = DataManager.GetNormalSliderValue (
                UIManager.Instance.SelectedCar.carTyre.frontAxle.leftWheelCollider.suspensionDistance,
                UIManager.Instance.SelectedCar.carTyre.frontAxle.suspensionRange.min,
                UIManager.Instance.SelectedCar.carTyre.frontAxle.suspensionRange.max);

            // Colours come from the wheel config panel so every wheel sub-panel shares one
            // palette.
            frontWheelImage.color = UIManager.Instance.wheelConfigPanel.selectedColor;
            rearWheelImage.color = UIManager.Instance.wheelConfigPanel.disabledColor;
        }

        public void SelectRearSuspension ()
        {
            if (selectedAxel != AxelType.Rear)
            {
                selectedAxel = AxelType.Rear;
                Transform camTransform = UIManager.Instance.SelectedCar.carWheelCameraView [1];
                UIManager.Instance.carShowcaseCamera.SetCameraToSpecificView (camTransform.position, camTransform.rotation);
            }

            suspensionSlider.value = DataManager.GetNormalSliderValue (
                UIManager.Instance.SelectedCar.carTyre.rearAxle.leftWheelCollider.suspensionDistance,
                UIManager.Instance.SelectedCar.carTyre.rearAxle.suspensionRange.min,
                UIManager.Instance.SelectedCar.carTyre.rearAxle.suspensionRange.max);

            rearWheelImage.color = UIManager.Instance.wheelConfigPanel.selectedColor;
            frontWheelImage.color = UIManager.Instance.wheelConfigPanel.disabledColor;
        }

        #endregion
        #region HandleCanvas

        /// <summary>
        /// Acts only when hidden or mid-fade; StopAllCoroutines cancels a running fade-out that
        /// would otherwise deactivate the object when it finishes.
        /// </summary>
        public void ShowPanel ()
        {
            if (!gameObject.activeSelf || GetComponent<CanvasGroup> ().alpha < 1.0f)
            {
                StopAllCoroutines ();
                cameraMovementLayer.SetActive (false);
                // The object must be active before StartCoroutine below, since Unity will not
                // start coroutines on an inactive object.
                gameObject.SetActive (true);
                for (int i = 0; i < motionChildren.Length; i++)
                {
                    motionChildren [i].AnimatePanelIn ();
                }
                StartCoroutine (AnimatePanelIn ());
                // Reopening always lands on the front axle.
                SelectFrontSuspension ();
            }
        }

        public void HidePanel ()
        {
            if (gameObject.activeSelf)
            {
                for (int i = 0; i < motionChildren.Length; i++)
                {
                    motionChildren [i].AnimatePanelOut ();
                }
                StartCoroutine (AnimatePanelOut ());
                // The camera layer comes back when the fade starts, not when it ends.
                cameraMovementLayer.SetActive (true);
            }
        }

        /// <summary>
        /// If the screen point cannot be mapped into sliderParent the slider stays put. Only Front
        /// picks the front wheel; Rear and All follow the rear wheel. At 60 fps the Lerp factor is
        /// 5/60 ≈ 0.083, so the slider closes about 8% of the remaining gap per frame.
        /// </summary>
        void MaintainSliderPositions ()
        {
            Vector2 screenPoint = Vector2.zero;
            Transform wheel = selectedAxel == AxelType.Front ? frontWheel : rearWheel;

            if ( RectTransformUtility.ScreenPointToLocalPointInRectangle (
                    sliderParent,
                    RectTransformUtility.WorldToScreenPoint (carCamera, wheel.position),
                    uiCamera, out screenPoint))

                suspensionSlider.transform.localPosition = Vector3.Lerp (
                                                                suspensionSlider.transform.localPosition,
                                                                screenPoint + sliderDisplacement,
                                                                Time.deltaTime * 5.0f);
        }

        #endregion

        /// <summary>
        /// Alpha rises by 2.5 per second, so a fade from 0 takes about 0.4 s.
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
        /// Fades over about 0.7 s, then deactivates the object, which runs OnDisable.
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
        /// Example: a front range of 0.1 to 0.3 with the slider at 0.5 stores 0.2. With All
        /// selected nothing is stored but the event still fires.
        /// </summary>
        public void OnSliderChange ()
        {
            switch (selectedAxel)
            {
                case AxelType.Front:
                    DataManager.Instance.CarConfig.FrontAxleSuspension =
                        Mathf.Lerp (selectedCarTyreAttributes.frontAxle.suspensionRange.min, selectedCarTyreAttributes.frontAxle.suspensionRange.max, suspensionSlider.value);

                    break;

                case AxelType.Rear:
                    DataManager.Instance.CarConfig.RearAxleSuspension =
                        Mathf.Lerp (selectedCarTyreAttributes.rearAxle.suspensionRange.min, selectedCarTyreAttributes.rearAxle.suspensionRange.max, suspensionSlider.value);

                    break;

                case AxelType.All:
                    break;
            }

            OnChangeSuspension (suspensionSlider.value, selectedAxel);
        }

        #endregion
    }
}
