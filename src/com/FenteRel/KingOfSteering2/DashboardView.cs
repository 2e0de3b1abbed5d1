/*
 * Drives the in-game dashboard every frame from the active car. Update reads speed, RPM, turbo,
 * fuel, health and gear, and reads engine stall and tyre wear only in the Tafger level or in
 * Burnout drift mode; it then eases needles toward target angles or sets image fill amounts. Car
 * data comes through properties that look up InGameUIManager.Instance.carController, and the
 * engine staller and burnout manager are cached on the first lookup that finds them. Start
 * subscribes to the staller's stall event and to the engine start event, and OnDestroy removes the
 * same handlers. Repair buttons open a confirmation dialog: on OK the repair runs at once under
 * remove-ads, or runs after a rewarded video whose finish event carries the purpose that picks
 * engine or tyre repair.
 */
using UnityEngine;

using UnityEngine.UI;
using com.FenteRel.VehicleInput;
using I2.Loc;
using System;
using FenteRel.VPExtensions;
using TorveVel.Templates.CarConfigurations;
using FenteRel.Extentions.EVP5;
using UnityEngine.Events;
using VPP.Extension;

namespace com.FenteRel.KingOfSteering2
{
    public partial class DashboardView : MonoBehaviour
    {
        
        /// <summary>
        /// Panels animated out by HideView. The array is iterated without a null check, so it must
        /// be assigned whenever the view can be active.
        /// </summary>
        public UIMotionTween[] motionTween;

       /// <summary>
       /// Each analog needle maps a reading, clamped to 0..1, onto 0..its max rotation in degrees.
       /// The z angle is set to the negative of that value, so higher readings turn the needle
       /// clockwise.
       /// </summary>
       [Header("Analog Type Meter")]
        public Transform speedMeterNeedle;
        public float speedNeedleMaxRotation = 360f;

        public Transform rpmMeterNeedle;
        public float rpmNeedleMaxRotation = 360f;

        public Transform turboMeterNeedle;
        public float turboNeedleMaxRotation = 360f;

        public Transform nosMeterNeedle;
        public float nosNeedleMaxRotation = 360f;

        /// <summary>
        /// Stall needle: stallAmount 0..1 maps to 0..stallNeedleMaxRotation degrees, for example
        /// 0.5 gives 132.5 with the default 265.
        /// </summary>
        public Transform engineStallNeedle;
        [SerializeField] private GameObject engineStallNeedleObject;
        [SerializeField] private GameObject engineStallWarningIcon;
        public float stallNeedleMaxRotation = 265f;


        [Header("Digital Type Meter")]
        public Text speedText;

        /// <summary>
        /// Upper bound of the RPM image fill, reached at 10000 RPM or above; with the default 0.5,
        /// 5000 RPM gives a fill of 0.25.
        /// </summary>
        public Image rpmMeterProgressImage;
        public float rpmMeterMaxProgress = 0.5f;

        /// <summary>
        /// Fuel image fill at full fuel (fuelValue 1); lower fuel scales linearly toward 0.
        /// </summary>
        public Image fuelMeterProgressImage;
        public float fuelMeterMaxProgress = 0.5f;
        /// <summary>
        /// Fuel bar colour while fuelValue is at least 0.25; fuelEmptyColor is used below that.
        /// </summary>
        public Color fuelFullColor;
        public Color fuelEmptyColor;
        public float maxHealthValue = 0.33f;
        public Image playerCarHealth;

        
        
        [Header("Burnout components")]
        public Image leftWheelBurnoutSlider;
        public Image rightWheelBurnoutSlider;
        [SerializeField] private GameObject tyreBurnoutSliderObject;
        [SerializeField] private GameObject burnoutWarningIcon;
        [SerializeField] private GameObject clickToRepairIcon;

        public Text currentGearNumberText;
        [SerializeField] private GameObject engineStartButton;


        /// <summary>
        /// Eased angles are kept between frames so each Lerp starts from last frame's value; only z
        /// is written, so x and y stay zero.
        /// </summary>
        private Vector3 speedNeedleEuler = Vector3.zero;
        private float speedNeedleRotation;
        /// <summary>
        /// Speed at which the needle reaches full rotation; faster speeds are clamped. For example,
        /// 120 gives half of speedNeedleMaxRotation, which is 180 degrees with the default.
        /// </summary>
        private float topSpeed = 240;
        

        private Vector3 rpmNeedleEuler = Vector3.zero;
        private float rpmNeedleRotation;

        private Vector3 turboNeedleEuler = Vector3.zero;
        private float turboNeedleRotation;

        private Vector3 nosNeedleEuler = Vector3.zero;
        private float nosNeedleRotation;

        private Vector3 engineStallNeedleEuler = Vector3.zero;
        private float engineStallNeedleRotation;

        #region Properties

        /// <summary>
        /// Set in Start by SetUpEngineStallAndTyreBurnoutObject; gates the stall and burnout
        /// updates in Update.
        /// </summary>
        private bool needToUpdateBurnoutObject = false;
        /// <summary>
        /// Returns 0 when there is no car controller, so the meters settle at rest instead of
        /// failing.
        /// </summary>
        public float vehicleSpeed
        {
            get
            {
                if (InGameUIManager.Instance.carController)
                {
                    return InGameUIManager.Instance.carController.VehicleSpeed;
                }
                else
                {
                    return 0;
                }
            }
        }

        
        public float engineRPM
        {
            get
            {
                if (InGameUIManager.Instance.carController)
                {
                    return InGameUIManager.Instance.carController.EngineRPM;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Fetched with GetComponent from the car controller the first time the car exists, then
        /// reused. Unity's bool conversion also makes the lookup run again if the cached component
        /// has been destroyed.
        /// </summary>
        private VPEngineStaller _cachedVPEngineStaller = null;
        private VPEngineStaller VPEngineStaller
        {
            get
            {
                if (!_cachedVPEngineStaller && InGameUIManager.Instance != null && InGameUIManager.Instance.carController != null)
                {
                    _cachedVPEngineStaller = InGameUIManager.Instance.carController.GetComponent<VPEngineStaller>();
                }

                return _cachedVPEngineStaller;
            }
        }

        /// <summary>
        /// Returns 0 without a staller. The value is used as a Lerp t, and Mathf.Lerp clamps t to
        /// 0..1.
        /// </summary>
        public float stallAmount 
        {
            get
            {
                if(VPEngineStaller)
                {
                    return VPEngineStaller.stallAmount;
                }
                return 0;
            }
        }

        public float nos
        {
            get
            {
                return 0;
            }
        }
        public float turbo
        {
            get
            {
                return 0;
            }
        }


        /// <summary>
        /// Read without a car check. UpdateFuelMeter guards against a null result.
        /// </summary>
        public FuelController FuelController
        {
            get
            {
                return InGameUIManager.Instance.fuelController;
            }
        }


        /// <summary>
        /// Cached from the controller's burnoutManager field, not through GetComponent;
        /// OnTyreRepaired looks the component up with GetComponent instead.
        /// </summary>
        private VPBurnoutManager _CachedVPBurnoutManager = null;
        public VPBurnoutManager VPBurnoutManager
        {
            get
            {
                if (!_CachedVPBurnoutManager && InGameUIManager.Instance.carController)
                {
                    _CachedVPBurnoutManager = InGameUIManager.Instance.carController.burnoutManager;
                }
                return _CachedVPBurnoutManager;
            }
        }

        #endregion
        #region intializations

        /// <summary>
        /// The stall event is subscribed only if the staller is found at Start. If the car is not
        /// present yet, stall colour changes are not received, even when the staller is found
        /// later.
        /// </summary>
        private void Start()
        {
            if (VPEngineStaller)
            {
                _cachedVPEngineStaller.onEngineStallerStarted += VPEngineStaller_onEngineStallerStarted;
            }

            VehicleInputManager.Instance.engineStartEvent.AddListener(OnEngineStateChanged);

            SetUpEngineStallAndTyreBurnoutObject();
        }

        /// <summary>
        /// Uses the same lookup as Start, so the handler is removed only from a staller the
        /// property can still find.
        /// </summary>
        private void OnDestroy()
        {
            if (VPEngineStaller)
            {
                _cachedVPEngineStaller.onEngineStallerStarted -= VPEngineStaller_onEngineStallerStarted;
            }

            VehicleInputManager.Instance.engineStartEvent.RemoveListener(OnEngineStateChanged);
        }
        #endregion
        /// <summary>
        /// Order within a frame does not matter here, because each meter reads only its own source.
        /// </summary>
        private void Update()
        {

            UpdateSpeedMeter();
            UpdateRPMMeter();
            UpdateTurboMeter();
            UpdateFuelMeter();
            UpdatePlayerHealthBar();
            // Stall and tyre meters update only when SetUpEngineStallAndTyreBurnoutObject kept
            // them enabled.
            if(needToUpdateBurnoutObject)
            {
                UpdateBurnouts();
                UpdateEngineStall();
            }

            if(currentGearNumberText)
            {
                UpdateGearNumber(); 
            }
        }

        #region Show Hide
        /// <summary>
        /// Only activates the object; no tweens are run on show.
        /// </summary>
        public void ShowView()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Animates the panels out but does not deactivate the object here; nothing happens if the
        /// view is already inactive.
        /// </summary>
        public void HideView()
        {
            if (gameObject.activeSelf)
            {
                for (int i = 0; i < motionTween.Length; i++)
                {
                    motionTween[i].AnimatePanelOut();
                }
            }
        }

        #endregion
        #region burnout

        /// <summary>
        /// The flag starts true. It is cleared, and both the stall needle and the tyre sliders are
        /// hidden, unless the level is Tafger or the drift mode is Burnout, which is the same
        /// condition OnStartEngine checks.
        /// </summary>
        private void SetUpEngineStallAndTyreBurnoutObject()
        {
            needToUpdateBurnoutObject = true;            

            if (SceneController.Instance.selectedSceneLevel != GameLevelScene.Tafger && DataManager.Instance.SelectedDriftMode != (int)DriftMode.Burnout)
            {
                needToUpdateBurnoutObject = false;
                engineStallNeedleObject.SetActive(false);
                tyreBurnoutSliderObject.SetActive(false);
            }
        }
        private void UpdateEngineStall()
        {
           
            if(engineStallNeedle && engineStallNeedle.gameObject.activeSelf)
            {
                // Target angle from stallAmount, then eased with rate Time.deltaTime alone. This
                // is slower than the speed needle (x10) and the RPM needle (x20).
                engineStallNeedleRotation = Mathf.Lerp(0, stallNeedleMaxRotation, stallAmount);
                engineStallNeedleEuler.z = Mathf.Lerp(engineStallNeedleEuler.z, -engineStallNeedleRotation, Time.deltaTime);
                engineStallNeedle.eulerAngles = engineStallNeedleEuler;
                if (engineStallWarningIcon)
                {
                    // The warning shows once stallAmount is above half.
                    engineStallWarningIcon.SetActive(stallAmount > 0.5f);
                }
            }
            
        }

        private void UpdateGearNumber()
        {
            currentGearNumberText.text = GetGearStr(VehicleInputManager.Instance.CurrentGear);
        }

        private void UpdateBurnouts()
        {
            // Both sliders are required, because the repair icon compares the two fills.
            if (!leftWheelBurnoutSlider || !rightWheelBurnoutSlider)
                return;

            if (VPBurnoutManager)
            {
                // Tire strength is divided by 100 to give a fill; for example, a strength of 40
                // gives 0.4.
                leftWheelBurnoutSlider.fillAmount = VPBurnoutManager.GetTireStrength(0) / 100f;
                rightWheelBurnoutSlider.fillAmount = VPBurnoutManager.GetTireStrength(1) / 100f;
                if (burnoutWarningIcon)
                {
                    burnoutWarningIcon.SetActive(VPBurnoutManager.burnout > 0.5f);
                }

                if(clickToRepairIcon)
                {
                    // The repair prompt appears when either tyre's fill is below 0.05, that is, a
                    // strength under 5.
                    clickToRepairIcon.SetActive(leftWheelBurnoutSlider.fillAmount < 0.05f || rightWheelBurnoutSlider.fillAmount < 0.05f);
                }
            }
        }

        #endregion
        #region Health Bar
        void UpdatePlayerHealthBar()
        {
            if (playerCarHealth != null && GameManager.Instance != null && GameManager.Instance.playerCar != null)
            {
                // Health 0..100 maps to a fill of 0..0.33; for example, 50 gives 0.165. Values
                // outside the range are clamped by Lerp.
                playerCarHealth.fillAmount = Mathf.Lerp(0, 0.33f, GameManager.Instance.playerCar.playerCarHealth / 100f);
            }
        }
        #endregion
        #region IngameUI Updates
        private void UpdateSpeedMeter()
        {
            if (speedMeterNeedle != null && speedMeterNeedle.gameObject.activeSelf)
            {
                // Example: speed 300 is clamped to 240, giving t = 1 and the full 360 degrees;
                // negative speeds clamp to 0.
                speedNeedleRotation = Mathf.Lerp(0, speedNeedleMaxRotation, Mathf.Clamp(vehicleSpeed, 0, topSpeed) / topSpeed);
                speedNeedleEuler.z = Mathf.Lerp(speedNeedleEuler.z, -speedNeedleRotation, Time.deltaTime * 10);
                speedMeterNeedle.eulerAngles = speedNeedleEuler;
            }
            if (speedText != null && speedText.gameObject.activeSelf)
            {
                // The digital readout uses the unclamped speed, truncated by the int cast, so 87.9
                // shows "87".
                speedText.text = string.Empty + (int)vehicleSpeed;
            }
        }

        private void UpdateRPMMeter()
        {
            if (rpmMeterNeedle != null && rpmMeterNeedle.gameObject.activeSelf)
            {
                // RPM is clamped to 0..10000; for example, 5000 gives 0.5 and 180 degrees with the
                // default max.
                rpmNeedleRotation = Mathf.Lerp(0, rpmNeedleMaxRotation, Mathf.Clamp(engineRPM, 0, 10000) / 10000);
                rpmNeedleEuler.z = Mathf.Lerp(rpmNeedleEuler.z, -rpmNeedleRotation, Time.deltaTime * 20);
                rpmMeterNeedle.eulerAngles = rpmNeedleEuler;
            }

            if (rpmMeterProgressImage != null && rpmMeterProgressImage.gameObject.activeSelf)
            {
                rpmMeterProgressImage.fillAmount = Mathf.Lerp(0, rpmMeterMaxProgress, Mathf.Clamp(engineRPM, 0, 10000) / 10000);
            }
        }

        private void UpdateTurboMeter()
        {
            if (turboMeterNeedle != null && turboMeterNeedle.gameObject.activeSelf)
            {
                // Turbo is scaled over 0..30; the easing rate matches the speed needle.
                turboNeedleRotation = Mathf.Lerp(0, turboNeedleMaxRotation, Mathf.Clamp(turbo, 0, 30) / 30);
                turboNeedleEuler.z = Mathf.Lerp(turboNeedleEuler.z, -turboNeedleRotation, Time.deltaTime * 10);
                turboMeterNeedle.eulerAngles = turboNeedleEuler;
            }
        }

        private void UpdateNOSMeter()
        {
            if (nosMeterNeedle != null && nosMeterNeedle.gameObject.activeSelf)
            {
                // NOS is scaled over 0..100 and eased fastest, at x40.
                nosNeedleRotation = Mathf.Lerp(0, nosNeedleMaxRotation, Mathf.Clamp(nos, 0, 100) / 100);
                nosNeedleEuler.z = Mathf.Lerp(nosNeedleEuler.z, -nosNeedleRotation, Time.deltaTime * 40);
                nosMeterNeedle.eulerAngles = nosNeedleEuler;
            }
        }

        private void UpdateFuelMeter()
        {
            if (FuelController != null && fuelMeterProgressImage != null && fuelMeterProgressImage.gameObject.activeSelf)
            {
                // fuelValue is treated as 0..1, and Lerp clamps anything outside that range.
                fuelMeterProgressImage.fillAmount = Mathf.Lerp(0, fuelMeterMaxProgress, FuelController.fuelValue);

                // The colour is assigned only when it differs, switching at the 0.25 threshold in
                // both directions.
                if (FuelController.fuelValue >= 0.25f && fuelMeterProgressImage.color != fuelFullColor)
                {
                    fuelMeterProgressImage.color = fuelFullColor;
                }
                else if (FuelController.fuelValue < 0.25f && fuelMeterProgressImage.color != fuelEmptyColor)
                {
                    fuelMeterProgressImage.color = fuelEmptyColor;
                }
            }
        }

        /// <summary>
        /// Formats the gear: positive gears as their number, 0 as "N", -1 as "R", and lower gears
        /// with their magnitude, so -2 gives "R2".
        /// </summary>
        string GetGearStr(int gear)
        {
            if (gear > 0)
            {
                return "" + (gear);
            }
            else if (gear < 0)
            {
                if (gear == -1)
                    return "R";
                else
                    return "R" + (-gear);
            }
            else
                return "N";
        }

        #endregion
        #region Control Light

        /// <summary>
        /// Toggles rather than sets, so state is not read; a second call flips the indicators back.
        /// Requires an EVPVehicleLightController on the player car.
        /// </summary>
        public void ToggleSideLights(bool state)
        {
            if(GameManager.Instance!=null&& GameManager.Instance.playerCar != null)
            {
                GameManager.Instance.playerCar.GetComponent<EVPVehicleLightController>().ToggleAllIndicator();
            }
        }

        public void ToggleHeadLights(bool state)
        {
            if (GameManager.Instance != null && GameManager.Instance.playerCar != null)
            {
                GameManager.Instance.playerCar.GetComponent<EVPVehicleLightController>().ToggleHeadLight();
            }
        }
        /// <summary>
        /// Toggles locally and, in Multiplayer, passes state to the car's network view so other
        /// players see the same change.
        /// </summary>
        public void ToggleSideLightsNetwork(bool state)
        {
            if (GameManager.Instance != null && GameManager.Instance.playerCar != null)
            {
                GameManager.Instance.playerCar.GetComponent<EVPVehicleLightController>().ToggleAllIndicator();
                if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer)
                {
                    GameManager.Instance.playerCar.GetComponent<CarPropertyAssigner>().attachedNetworkCarView.ToggleSideLight(state);
                }
            }
        }

        public void ToggleHeadLightsNetwork(bool state)
        {
            if (GameManager.Instance != null && GameManager.Instance.playerCar != null)
            {              
                GameManager.Instance.playerCar.GetComponent<EVPVehicleLightController>().ToggleHeadLight();
                
                if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer)
                {
                    GameManager.Instance.playerCar.GetComponent<CarPropertyAssigner>().attachedNetworkCarView.ToggleHeadLight(state);
                }
            }
        }
        #endregion
        #region Gear System
        public void ToggleGearSystem(bool isAutoGear)
        {
            VehicleInputManager.Instance.IsAutoShiftGear = isAutoGear;
        }

        /// <summary>
        /// In stall-enabled modes a stalled engine needs a confirmation and an ad before it
        /// restarts; otherwise the engine starts directly.
        /// </summary>
        public void OnStartEngine()
        {
            Debug.Log("On Start Engine ");
            if (SceneController.Instance.selectedSceneLevel == GameLevelScene.Tafger ||
                DataManager.Instance.SelectedDriftMode == (int)DriftMode.Burnout)
            {
                if (VPEngineStaller != null && VPEngineStaller.isEngineStalled)
                {
                    // OK leads to OnConfirmShowAdForStartEngine; no cancel callback is given.
                    AdditiveUIManager.instance.confirmationView.ShowView(LocalizationManager.GetTermTranslation("WATCH_AD_TO_START_STALLED_ENGINE"), OnConfirmShowAdForStartEngine, null, ConfirmationDialogType.OkCancel);
                }
                else
                {
                    VehicleInputManager.Instance.StartEngine();
                }
            }
            else
            {
                VehicleInputManager.Instance.StartEngine();
            }
        }

        public void OnRepairTyre()
        {
            AdditiveUIManager.instance.confirmationView.ShowView(LocalizationManager.GetTermTranslation("WATCH_AD_TO_REPAIR_TYRE"), OnConfirmShowAdForRepairTyre, null, ConfirmationDialogType.OkCancel);
        }

        /// <summary>
        /// The three static AdManager events are subscribed before the ad is shown so its outcome
        /// is caught. Every outcome handler calls DeRegisterAdmobEvent, so handlers do not stack
        /// across repeated requests.
        /// </summary>
        void OnConfirmShowAdForRepairTyre()
        {
            if (AdManager.Instance.isRemoveAdActive)
            {
                OnTyreRepaired();
            }
            else
            {
                Debug.Log("Show video ad for repair tyre");
                AdManager.onVideoAdFinish += AdManager_OnVideoAdFinish;
                AdManager.onFaileToFinishVideoAd += AdManager_onFaileToFinishVideoAd;
                AdManager.onNoVideoAdAvailable += AdManager_onNoVideoAdAvailable;
                AdManager.Instance.ShowVideoAd(VideoAdPurpose.REPAIR_BURN_OUT_TYRE);
            }
        }

        /// <summary>
        /// Same flow as the tyre repair, with the stalled-engine purpose; the finish handler later
        /// uses the purpose to pick the repair.
        /// </summary>
        void OnConfirmShowAdForStartEngine()
        {
            if (AdManager.Instance.isRemoveAdActive)
            {
                OnEngineRepaired();
            }
            else
            {
                Debug.Log("Show video ad for repair engine");
                AdManager.onVideoAdFinish += AdManager_OnVideoAdFinish;
                AdManager.onFaileToFinishVideoAd += AdManager_onFaileToFinishVideoAd;
                AdManager.onNoVideoAdAvailable += AdManager_onNoVideoAdAvailable;
                AdManager.Instance.ShowVideoAd(VideoAdPurpose.REPAIR_STALLED_ENGINE);
            }
        }

        /// <summary>
        /// Handlers are removed first, then the purpose chooses the repair; any other purpose does
        /// nothing.
        /// </summary>
        private void AdManager_OnVideoAdFinish(VideoAdPurpose videoAdPurpose)
        {
            Debug.Log("Video ad finished for : " + videoAdPurpose);
            DeRegisterAdmobEvent();
            if(videoAdPurpose == VideoAdPurpose.REPAIR_STALLED_ENGINE)
            {
                OnEngineRepaired();
            }
            else if (videoAdPurpose == VideoAdPurpose.REPAIR_BURN_OUT_TYRE)
            {
                OnTyreRepaired();
            }
        }

        /// <summary>
        /// Relies on VPEngineStaller being found; the confirmation only opens when it was.
        /// </summary>
        private void OnEngineRepaired()
        {
            Debug.Log("ResetEngineStall");
            VPEngineStaller.ResetEngineStall();
            InGameUIManager.Instance.informationView.ShowView(LocalizationManager.GetTermTranslation("REPAIRED"), LocalizationManager.GetTermTranslation("ENGINE_REPAIRED"), 2.5f, true);
        }

        /// <summary>
        /// Restores the tyres, whose fill is read from GetTireStrength on the next frame, then
        /// shows the notice for 2.5 seconds.
        /// </summary>
        private void OnTyreRepaired()
        {
            Debug.Log("ResetTyre");
            InGameUIManager.Instance.carController.GetComponent<VPBurnoutManager>().ResetTyre();
            InGameUIManager.Instance.informationView.ShowView(LocalizationManager.GetTermTranslation("REPAIRED"), LocalizationManager.GetTermTranslation("NEW_TIRE_APPLIED"), 2.5f, true);
  
        }

        /// <summary>
        /// A failed ad only unsubscribes, so no repair is granted.
        /// </summary>
        private void AdManager_onFaileToFinishVideoAd(VideoAdPurpose videoAdPurpose)
        {
            DeRegisterAdmobEvent();
        }

        /// <summary>
        /// Shows a 1.5-second notice, then unsubscribes.
        /// </summary>
        private void AdManager_onNoVideoAdAvailable()
        {
            AdditiveUIManager.instance.messageView.ShowView(LocalizationManager.GetTermTranslation("SORRY_NO_VIDEO_AD"), false, 1.5f);
            DeRegisterAdmobEvent();
        }

        void DeRegisterAdmobEvent()
        {
            AdManager.onVideoAdFinish -= AdManager_OnVideoAdFinish;
            AdManager.onFaileToFinishVideoAd -= AdManager_onFaileToFinishVideoAd;
            AdManager.onNoVideoAdAvailable -= AdManager_onNoVideoAdAvailable;
        }

        /// <summary>
        /// Receives the stall state: the RPM bar turns red while the engine is stalling and returns
        /// to a fixed Color32 otherwise.
        /// </summary>
        private void VPEngineStaller_onEngineStallerStarted(bool stat)
        {
            if(rpmMeterProgressImage!=null && rpmMeterProgressImage.gameObject.activeSelf)
            {
                if(stat)
                {
                    rpmMeterProgressImage.color = Color.red;
                }
                else
                {
                    rpmMeterProgressImage.color = new Color32(255, 164, 0, 255);
                }
            }
        }

        /// <summary>
        /// The start button is visible only while the engine is off.
        /// </summary>
        private void OnEngineStateChanged(bool isOn, EngineState state)
        {
            engineStartButton.SetActive(!isOn);
        }
    }

    #endregion
}
