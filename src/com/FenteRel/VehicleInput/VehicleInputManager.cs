/*
 * Turns the player's input into values on the vehicle's Input data channel and runs engine start
 * and stop. Awake stores the single Instance and picks the PC or mobile input component by
 * platform, and every Get helper forwards to that choice. Update gathers one-frame edges such as
 * the handbrake press and gear keys. FixedUpdate, only while input is enabled and a vehicle is
 * set, combines device and external values, applies the throttle and brake mode, handbrake lock
 * and driveline options, and writes the results scaled by 10000. InitVehicle must assign the
 * vehicle first; engine start and stop run through the ToggelEngine coroutine, whose end sets
 * IsEngineStarted, which then enables or disables input and tells listeners.
 */
using com.FenteRel.Utils;
using I2.Loc;
using System;
using System.Collections;
using FenteRel.VPExtensions;
using FenteRel.Extentions.EVP5;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using com.FenteRel.KingOfSteering2;
using VehiclePhysics;

namespace com.FenteRel.VehicleInput
{
    public class VehicleInputManager : MonoBehaviour
    {
        public EngineStartEvent engineStartEvent;
        public EngineStateChangeEvent engineStateChangeEvent;

        /// <summary>
        /// Set in Awake, so the last manager to wake overwrites it; MobileInput reads it in its
        /// Start and OnDestroy.
        /// </summary>
        public static VehicleInputManager Instance;
        public VPVehicleController vehicle;
        public MobileInput mobileInput;
        public PCInput pcInput;

        [Space(10)]
        public bool progressiveSteerMode = false;

        [Range(0f, 1f)]
        [Space(10)]
        public float externalThrottle = 0;
        /// <summary>
        /// Flips the sign of externalThrottle only; device throttle is unaffected.
        /// </summary>
        public bool reverse = false;
        [Range(0f, 1f)]
        public float externalBrake = 0;
        [Range(0f, 1f)]
        public float externalHandbrake = 0;
        [Range(-1, 1f)]
        public float externalSteer = 0;
        [Range(0f, 1f)]
        public float externalClutch = 0;
        public bool isAutoIgnite = false;
        /// <summary>
        /// StartEngine acts only in READY or STALLED; SetupInputModule sets READY.
        /// </summary>
        public EngineState enginState;
        public enum ThrottleAndBrakeMode { ThrottleAndBrake, AutoForwardAndReverse }
        [FormerlySerializedAs("autoApplyBrakeOnBackwards")]
        public bool brakeOnThrottleBackwards = true;
        public bool applyClutchOnHandbrake = true;
        [FormerlySerializedAs("unlockTranmissionOnHandbrake")]
        public bool unlockDrivelineOnHandbrake = true;
        /// <summary>
        /// Progressive steer rates in steer units per second: movementRate moves toward full lock,
        /// autoCenterRate moves back toward 0, and both are added when the input reverses
        /// direction.
        /// </summary>
        [Range(0.01f, 1f)]
        public float movementRate = 0.25f;
        [Range(0f, 1f)]
        public float autoCenterRate = 0.01f;

        private bool m_IsInputEnabled;

        /// <summary>
        /// Toggled by holding Ctrl and pressing the handbrake; while set, brake and handbrake are
        /// forced to full.
        /// </summary>
        private bool m_handbrakeLock;
        /// <summary>
        /// Set in Update and cleared after each fixed step, so a press made in a frame with no
        /// fixed step is not lost.
        /// </summary>
        private bool m_handbrakeButtonDown;

        private bool m_doResetVehicle;
        /// <summary>
        /// Current progressive steer position, kept between fixed steps.
        /// </summary>
        private float m_steerValue;

        private VehicleInput m_currentInput;
        public float steerInput;
        public float throttleInput;
        public float brakeInput;
        public float handbrakeInput;
        public float clutchInput;
        /// <summary>
        /// FixedUpdateVehicleInput writes (int)value - 1 into the ignition channel, so Off, Drive
        /// and Ignite become -1, 0 and 1.
        /// </summary>
        public enum IgnitionKey { Off, Drive, Ignite }
        /// <summary>
        /// Invoked by the IsAutoShiftGear setter with the new value; MobileInput listens to swap
        /// its gear buttons.
        /// </summary>
        internal UnityEventBool AutoShiftChange = new UnityEventBool();
        private IgnitionKey externalIgnition = IgnitionKey.Off;
        public ThrottleAndBrakeMode throttleAndBrakeMode = ThrottleAndBrakeMode.AutoForwardAndReverse;

        private bool _isAutoShiftGear = false;
        private bool _IsEngineStarted;

        //-------------------------------CallBacks------------------------------//
        public static event OnEngineToggel onEngineToggel;
        public delegate void OnEngineToggel(bool isStarted);
        public static event OnChangeGear onChangeGear;  
        public delegate void OnChangeGear(bool isIncrease);
        public static void RaiseOnChangeGear(bool isIncrease)
        {
            if(onChangeGear != null)
            {
                onChangeGear.Invoke(isIncrease);
            }
        }

        private void RaiseOnEngineToggel(bool isStarted)
        {
            if (onEngineToggel != null)
            {
                onEngineToggel.Invoke(isStarted);
            }
        }
        /// <summary>
        /// Reads the gear from the drivetrain channel, or 0 when no vehicle is assigned.
        /// </summary>
        public int CurrentGear
        {
            get
            {
                return !vehicle ? 0 : vehicle.data.Get(Channel.Drivetrain, Drivetrain.gear);
            }
        }
       

        /******************************
         * 
         *      GETTER AND SETTER
         * 
         *****************************/

        public bool IsInputEnabled
        {
            get
            {
                return m_IsInputEnabled;
            }
            set
            {
                m_IsInputEnabled = value;
            }
        }

        public bool IsAutoShiftGear
        {
            set
            {
                // Setting always notifies listeners and reconfigures the gearbox, even when the
                // value is unchanged; listeners run before SetupGearSystem.
                _isAutoShiftGear = value;
                AutoShiftChange.Invoke(_isAutoShiftGear);
                SetupGearSystem();
            }
            get
            {
                return _isAutoShiftGear;
            }
        }

        public bool IsEngineStarted
        {
            set
            {
                // Starting the engine enables input and stopping disables it, and this happens
                // before onEngineToggel listeners hear the new state.
                _IsEngineStarted = value;
                EnableInput(value);
                RaiseOnEngineToggel(_IsEngineStarted);
                
            }
            get
            {
                return _IsEngineStarted;
            }
        }

        private ControlType m_CurrentInputType;
        public ControlType CurrentInputType
        {
            set
            {
                // Changing the type re-shows panels only while input is enabled, and EnableInput
                // then re-shows them only with the engine running; the type reaches the input
                // component through ToggleInputObjects.
                m_CurrentInputType = value;
                if (IsInputEnabled)
                {
                    EnableInput(true);
                }
            }
            get
            {
                return m_CurrentInputType;
            }
        }

        /******************************
         * 
         *      *GETTER AND SETTER
         * 
         *      *UNITY EVENT FUNCTION
         * 
         *****************************/

        public void Awake()
        {
            Instance = this;
            SetupInputModule();
        }

        private void Start()
        {
            // Input starts disabled, so the setter stores the type without showing panels;
            // EnableInput(false) then clears input values and hides the panels.
            CurrentInputType = ControlType.ButtonInput;
            EnableInput(false);           
        }

        private bool IsEditorOrStandalone()
        {
            // Only the macOS and Windows editors and players count here; every other platform uses
            // mobile input.
            return
                Application.platform == RuntimePlatform.OSXEditor ||
                Application.platform == RuntimePlatform.WindowsEditor ||
                Application.platform == RuntimePlatform.OSXPlayer ||
                Application.platform == RuntimePlatform.WindowsPlayer;
        }

        private void OnEnable()
        {
            m_handbrakeLock = false;
            m_handbrakeButtonDown = false;
            m_doResetVehicle = false;
            m_steerValue = 0;
        }

        private void FixedUpdate()
        {
            if (vehicle && m_currentInput)
            {
                // A car its VehicleControllerHelper holds keeps the helper's throttle and brake.
                if (IsInputEnabled && vehicle.GetComponent<VehicleControllerHelper>().CanControll)
                {
                    FixedUpdateVehicleInput();
                }
            }
        }

        /// <summary>
        /// Runs every frame so that key-down edges, which last a single frame, are seen even in
        /// frames where FixedUpdate does not run.
        /// </summary>
        private void Update()
        {
            if (vehicle && m_currentInput)
            {
                if (IsInputEnabled)
                {
                    UpdateVehicleInput();
                }
            }
        }

        private void OnDestroy()
        {
            // Unhooks the blast handlers that RegisterEngineDelegates added, on whichever vehicle
            // is assigned when this object is destroyed.
            if (vehicle != null)
            {
                if (vehicle.GetComponent<VPEngineStaller>())
                {
                    vehicle.GetComponent<VPEngineStaller>().onEngineBlast -= Handle_OnEngineBlast;
                }

                if (vehicle.GetComponent<VPBurnoutManager>())
                {
                    vehicle.GetComponent<VPBurnoutManager>().onTyreBlast -= Handle_OnTyreBlast;
                }
            }
        }


        /******************************
         * 
         *      *UNITY EVENT FUNCTION
         *      
         *      *SETUP FUNCTIONS
         * 
         *****************************/
        private void SetupInputModule()
        {
            enginState = EngineState.READY;
            // The unused input component is disabled so its Start and Update do not run while it
            // stays disabled.
            if (IsEditorOrStandalone())
            {
                m_currentInput = pcInput;
                mobileInput.enabled = false;
            }
            else
            {
                m_currentInput = mobileInput;
                pcInput.enabled = false;
            }
        }

        private void SetupIgnitionState()
        {
            // Auto ignite leaves the key at Drive (channel value 0) instead of Off (-1).
            if (isAutoIgnite)
            {
                externalIgnition = IgnitionKey.Drive;
            }
            else
            {
                externalIgnition = IgnitionKey.Off;
            }
        }

        private void SetupGearSystem()
        {
            if (vehicle)
            {
                // Auto shift picks AutoForwardAndReverse and manual shift picks ThrottleAndBrake;
                // clearing shiftUp and shiftDown drops any gear request pending from the previous
                // mode.
                vehicle.gearbox.autoShift = IsAutoShiftGear;
                throttleAndBrakeMode = IsAutoShiftGear ? ThrottleAndBrakeMode.AutoForwardAndReverse : ThrottleAndBrakeMode.ThrottleAndBrake;
                vehicle.data.Set(Channel.Input, InputData.shiftUp, 0);
                vehicle.data.Set(Channel.Input, InputData.shiftDown, 0);
            }

        }

        /*****************************
         * 
         *      *SETUP FUNCTIONS
         *      
         *      *INPUT FUNCTIONS
         * 
         *****************************/
        private void FixedUpdateVehicleInput()
        {
            // Holding Ctrl only acts as the modifier for the handbrake lock toggle below; the
            // vehicle is not reset here.
            bool doResetVehicle = GetKey(KeyCode.LeftControl) || GetKey(KeyCode.RightControl);

            // Values written into these arrays below are the ones the vehicle reads, and no Set
            // call follows.
            var vehicleInputData = vehicle.data.Get(Channel.Input);
            var driveTrainData = vehicle.data.Get(Channel.Drivetrain);
            var stabilizerData = vehicle.data.Get(Channel.Stabilizer);


                    // Progressive mode uses only the sign of the input. Anything past 0.01 drives
                    // m_steerValue toward full lock at movementRate per second, with
                    // Time.deltaTime being the fixed step inside FixedUpdate. At 0.25, holding
                    // right from centre takes 4 s to reach 1, and releasing returns toward 0 at
                    // autoCenterRate.
                    if (progressiveSteerMode)
                    {
                        steerInput = Mathf.Clamp(GetSteerAxisRawInput() + externalSteer, -1, 1);
                        steerInput = Mathf.Clamp(steerInput, -1, 1);
                        if (Mathf.Abs(steerInput) < 0.01f)
                        {
                            m_steerValue = Mathf.MoveTowards(m_steerValue, 0, autoCenterRate * Time.deltaTime);
                        }
                        else if (Mathf.Sign(m_steerValue) == Mathf.Sign(steerInput))
                        {
                            m_steerValue = Mathf.MoveTowards(m_steerValue, Mathf.Sign(steerInput), movementRate * Time.deltaTime);
                        }
                        else
                        {
                            // Taken when the input points the other way. Mathf.Sign(0) returns 1,
                            // so steering left from exactly 0 also lands here. The combined rate,
                            // 0.26 per second with the defaults, speeds up the turn back.
                            m_steerValue = Mathf.MoveTowards(m_steerValue, Mathf.Sign(steerInput), (autoCenterRate + movementRate) * Time.deltaTime);
                        }
                        steerInput = m_steerValue;

                    }
                    else
                    {
                        // Normal mode passes the axis through, adds externalSteer and clamps the
                        // result to -1..1.
                        steerInput = Mathf.Clamp(GetSteerAxisInput() + externalSteer, -1, 1);
                        steerInput = Mathf.Clamp(steerInput, -1, 1);
                    }
        

                    float throttleAndBrake = GetThrottleAndBrakeInput();
                    float carSpeed;
            // The drivetrain channel holds speed as an integer times 1000, so 12500 reads as 12.5;
            // a negative value means rolling backwards.
            carSpeed = driveTrainData[Drivetrain.speed] / 1000f;
            

           
                    switch (throttleAndBrakeMode)
                    {
                        case ThrottleAndBrakeMode.ThrottleAndBrake:
                            // The positive part of the combined axis becomes throttle and the
                            // negative part becomes brake: an axis of -0.6 gives throttle 0 plus
                            // the external value, and brake 0.6.
                            throttleInput = Mathf.Clamp(Mathf.Clamp01(throttleAndBrake) + externalThrottle * (reverse ? -1 : 1), -1, 1);
                            brakeInput = Mathf.Clamp01(-throttleAndBrake + externalBrake);
                            // Throttle above 0.1 while rolling backwards faster than 0.5 in gear 0
                            // or above is turned into braking that is at least as strong as the
                            // throttle was.
                            if (brakeOnThrottleBackwards && throttleInput > 0.1f && carSpeed < -0.5f && driveTrainData[Drivetrain.gear] >= 0)
                            {
                                brakeInput = Mathf.Max(throttleInput, brakeInput);
                                throttleInput = 0;
                            }
                            break;
                        case ThrottleAndBrakeMode.AutoForwardAndReverse:
                            throttleInput = Mathf.Clamp(Mathf.Clamp01(throttleAndBrake) + externalThrottle * (reverse ? -1 : 1), -1, 1);
                            brakeInput = Mathf.Clamp01(-throttleAndBrake + externalBrake);
                            // In this mode any throttle while rolling backwards brakes instead,
                            // with no gear condition.
                            if (brakeOnThrottleBackwards && throttleInput > 0 && carSpeed < -0.5f)
                            {
                                brakeInput = Mathf.Max(throttleInput, brakeInput);
                                throttleInput = 0;
                            }
                            else if (driveTrainData[3] != 0 && m_handbrakeLock == false)
                            {
                                // This applies when drivetrain index 3 is nonzero, the handbrake
                                // is not locked and speed is below 0.5. Brake then writes the same
                                // shift pair the reverse key writes and becomes throttle, so
                                // holding brake near a stop drives backwards. Throttle writes the
                                // pair 1 and 4.
                                if (carSpeed < 0.5f)
                                {
                                    if (brakeInput > 0)
                                    {
                                        vehicleInputData[InputData.shiftUp] = -1;
                                        vehicleInputData[InputData.shiftDown] = 2;
                                        throttleInput = Mathf.Max(throttleInput, brakeInput);
                                        brakeInput = 0;
                                    }
                                    else if (throttleInput > 0)
                                    {
                                        vehicleInputData[InputData.shiftUp] = 1;
                                        vehicleInputData[InputData.shiftDown] = 4;
                                    }
                                }
                            }
                            break;
                    }

                    // Clutch is the stronger of the device and external values, clamped to 0..1.
                    clutchInput = Mathf.Clamp01(Mathf.Max(GetCluchInput(), externalClutch));
                    // A handbrake press while Ctrl is held toggles the lock; the latched press is
                    // cleared every step, whether it was used or not.
                    if (doResetVehicle == true && m_handbrakeButtonDown == true)
                    {
                        m_handbrakeLock = !m_handbrakeLock;
                    }
                    m_handbrakeButtonDown = false;

                    if (m_handbrakeLock == true)
                    {
                        // A locked handbrake forces full brake and handbrake and sets S8Mode to 0
                        // in the stabilizer channel.
                        brakeInput = 1;
                        handbrakeInput = 1;
                        stabilizerData[Stabilizer.S8Mode] = 0;
                    }
                    else
                    {
                        handbrakeInput = Mathf.Clamp01(Mathf.Max(GetHandBrakeInput(), externalHandbrake));
                        // Above 0.1, the handbrake also sets the clutch to the same amount,
                        // replacing the value just read, and can put the stabilizer's S8Mode into
                        // Freezed.
                        if (applyClutchOnHandbrake && handbrakeInput > 0.1f)
                        {
                            clutchInput = handbrakeInput;
                        }
                        if (unlockDrivelineOnHandbrake && handbrakeInput > 0.1f)
                        {
                            stabilizerData[Stabilizer.S8Mode] = (int)VPStabilizer.Mode8.Freezed;
                        }
                        else
                        {
                            stabilizerData[Stabilizer.S8Mode] = 0;
                        }
                    }
                    // On mobile, brake comes straight from the current layout's brake button and
                    // replaces every brake value worked out above, including the lock's full
                    // brake.
                    if (m_currentInput == mobileInput)
                    {
                        brakeInput = GetBrakeInput();
                    }

            // Values are scaled by 10000 and truncated: steer 0.75 becomes 7500, and -0.33337
            // becomes -3333.
            vehicleInputData[InputData.steer] = (int)(steerInput * 10000);
            vehicleInputData[InputData.throttle] = (int)(throttleInput * 10000);
            vehicleInputData[InputData.brakes] = (int)(brakeInput * 10000);
            vehicleInputData[InputData.handbrake] = (int)(handbrakeInput * 10000);
            vehicleInputData[InputData.clutch] = (int)(clutchInput * 10000);
            vehicleInputData[InputData.ignition] = (int)externalIgnition - 1;
        }

        /*****************************
         * 
         *      *INPUT FUNCTIONS
         *      
         *      *UPDATE FUNCTIONS
         * 
         * ***************************/
        private void UpdateVehicleInput()
        {
            // Key-down edges are read per frame here; FixedUpdate consumes the latched handbrake
            // press.
            var vehicleInputData = vehicle.data.Get(Channel.Input);
            m_handbrakeButtonDown |= GetHandBrakeButtonDown();

            // Both gear keys write a shiftUp and shiftDown pair. SetManualGearNumber treats
            // shiftDown 3 and 2, the values these keys leave, as requests to replace when gear 1
            // is chosen.
            if (GetNeutralGearGearKeyDown() == true)
            {
                vehicleInputData[InputData.shiftUp] = 0;
                vehicleInputData[InputData.shiftDown] = 3;
            }

            if (GetReverseGearKeyDown() == true)
            {
                vehicleInputData[InputData.shiftUp] = -1;
                vehicleInputData[InputData.shiftDown] = 2;
            }

            if (GetKeyDonDown(KeyCode.KeypadMultiply) == true)
            {
                // Keypad * and / step the target gear in the channel by one per press.
                vehicleInputData[InputData.targetGear]++;
            }

            if (GetKeyDonDown(KeyCode.KeypadDivide) == true)
            {
                vehicleInputData[InputData.targetGear]--;
            }
        }
        /// <summary>
        /// ResetInput
        /// </summary>
        public void ResetInput(bool isBreaking=false)
        {
            // Clears the stored inputs and, when a vehicle is set, writes them to the channel at
            // once, because FixedUpdate stops writing while input is disabled. isBreaking true
            // holds full brake and handbrake. Ignition is not written.
            throttleInput = 0;
            brakeInput = (isBreaking == true ? 1 : 0);
            handbrakeInput = (isBreaking == true ? 1 : 0);
            steerInput = 0;
            clutchInput = 0;

            if (!vehicle)
            {
                return;
            }
            var vehicleInputData = vehicle.data.Get(Channel.Input);
            vehicleInputData[InputData.steer] = (int)(steerInput * 10000);
            vehicleInputData[InputData.throttle] = (int)(throttleInput * 10000);
            vehicleInputData[InputData.brakes] = (int)(brakeInput * 10000);
            vehicleInputData[InputData.handbrake] = (int)(handbrakeInput * 10000);
            vehicleInputData[InputData.clutch] = (int)(clutchInput * 10000);
            // Pending gear requests are cleared as well.
            vehicle.data.Set(Channel.Input, InputData.shiftUp, 0);
            vehicle.data.Set(Channel.Input, InputData.shiftDown, 0);
        }
        /// <summary>
        /// InitVehicle
        /// </summary>
        public void InitVehicle(VPVehicleController vehicleBase)
        {
            // Must be called before the engine, gear and reset methods, which read vehicle
            // directly; input stays idle until a vehicle is set.
            vehicle = vehicleBase;
            SetupIgnitionState();
            RegisterEngineDelegates();
        }
        /// <summary>
        /// RegisterEngineDelegates
        /// </summary>
        private void RegisterEngineDelegates()
        {
            // Forcing auto shift here tells MobileInput to show its auto layout and sets the
            // gearbox to auto shift.
            IsAutoShiftGear = true;
            // Blast handlers are hooked only when the vehicle has these components; OnDestroy
            // unhooks them.
            if (vehicle.GetComponent<VPEngineStaller>())
            {
                vehicle.GetComponent<VPEngineStaller>().onEngineBlast += Handle_OnEngineBlast;
            }

            if (vehicle.GetComponent<VPBurnoutManager>())
            {
                vehicle.GetComponent<VPBurnoutManager>().onTyreBlast += Handle_OnTyreBlast;
            }
        }

        public void IncreasetGear()
        {
            if (IsAutoShiftGear == false)
            {
                var vehicleInputData = vehicle.data.Get(Channel.Input);
                // Acts only with manual shift. shiftUp is raised by one and kept between -1 and
                // the number of forward ratios: with 5 ratios, 5 stays 5, yet onChangeGear still
                // fires.
                vehicleInputData[InputData.shiftUp] = Mathf.Clamp(vehicleInputData[InputData.shiftUp] + 1, -1, vehicle.gearbox.forwardGearRatios.Length);
                RaiseOnChangeGear(true);
            }
        }

        public void DecreaseGear()
        {
            if (IsAutoShiftGear == false)
            {
                var vehicleInputData = vehicle.data.Get(Channel.Input);
                // Mirrors IncreasetGear downward: from 0 it reaches -1 and goes no lower.
                vehicleInputData[InputData.shiftUp] = Mathf.Clamp(vehicleInputData[InputData.shiftUp] - 1, -1, vehicle.gearbox.forwardGearRatios.Length);
                RaiseOnChangeGear(false);
            }
        }

        public void SetManualGearNumber(int gearNo)
        {
            if (IsAutoShiftGear == false)
            {
                var vehicleInputData = vehicle.data.Get(Channel.Input);
                if (gearNo == 1)
                {
                    // For gear 1, a pending shiftDown of 3 or 2, the values the neutral and
                    // reverse keys write, becomes 4, the value AutoForwardAndReverse writes for
                    // forward throttle.
                    if (vehicleInputData[InputData.shiftDown] == 3 || vehicleInputData[InputData.shiftDown] == 2)
                    {
                        vehicleInputData[InputData.shiftDown] = 4;
                    }
                }

                // Unlike stepping, this clamp starts at 0, so -1 cannot be chosen here.
                vehicleInputData[InputData.shiftUp] = Mathf.Clamp(gearNo, 0, vehicle.gearbox.forwardGearRatios.Length);
            }
        }

        /// <summary>
        /// StartEngine
        /// </summary>
        public void StartEngine()
        {
            // Only READY starts the engine; STALLED reports a failed start through
            // engineStartEvent, and any other state does nothing. The event fires with true at
            // once, but IsEngineStarted becomes true only when ToggelEngine finishes.
            if (enginState == EngineState.READY)
            {
                Debug.Log("Starting Engine ");
                vehicle.GetComponent<VPAudioFmod>().StartEngine();
                // In multiplayer, the networked car view plays the engine audio as well.
                if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer)
                {
                    vehicle.GetComponent<CarPropertyAssigner>().attachedNetworkCarView.StartEngineAudio();
                }
                m_currentInput.DoStartEngine();
                StartCoroutine(ToggelEngine(true));
                engineStartEvent.Invoke(true, enginState);
            }
            else if(enginState == EngineState.STALLED)
            {
                engineStartEvent.Invoke(false, enginState);
            }
        }

        /// <summary>
        /// StopEngine
        /// </summary>
        public void StopEngine()
        {
            // Does nothing unless the engine is started. Input is reset first; IsEngineStarted
            // turns false, and input is disabled, only when ToggelEngine ends.
            if (IsEngineStarted)
            {
                m_currentInput.DoStopEngine();
                engineStartEvent.Invoke(false, enginState);
                ResetInput();
                vehicle.GetComponent<VPAudioFmod>().StopEngine();
                if (DataManager.Instance.gameType == DataManager.GameTye.Multiplayer)
                {
                    vehicle.GetComponent<CarPropertyAssigner>().attachedNetworkCarView.StopEngineAudio();
                }
                StartCoroutine(ToggelEngine(false));
            }
        }

        /// <summary>
        /// EnableInput
        /// </summary>
        public void EnableInput(bool isOn)
        {
            Debug.Log("Enabling Input");
            IsInputEnabled = isOn;          
            // Turning input on shows the current layout only while the engine runs; turning it off
            // always resets input and hides the panels.
            if (isOn == true)
            {
                if (IsEngineStarted)
                {
                    m_currentInput.ToggleInputObjects(true, CurrentInputType);
                }
            }
            else
            {
                ResetInput();
                m_currentInput.ToggleInputObjects(false, CurrentInputType);
            }
        }

        /// <summary>
        /// ResetVehicle
        /// </summary>
        public void ResetVehicle()
        {
            var eulerAngles = vehicle.transform.localEulerAngles;
            Debug.Log("eulerAngles : " + eulerAngles);
            // localEulerAngles are in the range 0 to 360, so z between 90 and 270 covers rolls past
            // 90 degrees either way. The car is then set upright, lifted 1.6 units and its motion stopped.
            if (eulerAngles.z > 90 && eulerAngles.z < 270)
            {
                var rg = vehicle.GetComponent<Rigidbody>();
                rg.MoveRotation(Quaternion.Euler(0, eulerAngles.y, 0));
                rg.MovePosition(rg.position + (Vector3.up * 1.6f));
                rg.velocity = Vector3.zero;
                rg.angularVelocity = Vector3.zero;
                vehicle.transform.localEulerAngles = new Vector3(0, eulerAngles.y, 0);
            }
        }

        /******************************
         * 
         *      *INPUT FUNCTIONS
         *  
         *      *COROUTINES
         * 
         *****************************/
        private bool GetKeyDonDown(KeyCode keyCode)
        {
            // Each helper from here on forwards to the input component chosen in SetupInputModule.
            return m_currentInput.GetKeyDown(keyCode);
        }
        private bool GetKey(KeyCode keyCode)
        {
            return m_currentInput.GetKey(keyCode);
        }

        private bool GetNeutralGearGearKeyDown()
        {
            return m_currentInput.GetNeutralGearGearKeyDown();
        }

        private bool GetReverseGearKeyDown()
        {
            return m_currentInput.GetReverseGearKeyDown();
        }

        private float GetSteerAxisInput()
        {
            return m_currentInput.GetSteerAxisInput();
        }

        private float GetSteerAxisRawInput()
        {
            return m_currentInput.GetSteerAxisRawInput();
        }

        private float GetBrakeInput()
        {
            return m_currentInput.GetBrakeInput();
        }
        public float GetThrottleAndBrakeInput()
        {
           return m_currentInput.GetThrottleAndBrakeInput();
        }

        private float GetHandBrakeInput()
        {
            return m_currentInput.GetHandBrakeInput();
        }

        private bool GetHandBrakeButtonDown()
        {
            return m_currentInput.GetHandBrakeButtonDown();
        }

        private float GetCluchInput()
        {
            return m_currentInput.GetCluchInput();
        }

        public void InitializeControl(ControlType controlType)
        {
            // Runs as a coroutine so it can wait for InitVehicle to assign a vehicle.
            StartCoroutine(InitializeControlInternal(controlType));
        }
        private void Handle_OnEngineBlast()
        {
            // An engine blast stops the engine and shows a localized popup on the player's car.
            StopEngine();
            InGameUIManager.Instance.carInfoPopupView.ShowView(GameManager.Instance.playerCar,
                 LocalizationManager.GetTermTranslation("BLAST"),
                    LocalizationManager.GetTermTranslation("ENGINE_STALLED"), IconType.Default, 2.5f, true);
        }
        private void Handle_OnTyreBlast(int index)
        {
            
            // A tyre blast only shows a popup; the engine keeps running and index is not used.
            InGameUIManager.Instance.carInfoPopupView.ShowView(GameManager.Instance.playerCar,
                 LocalizationManager.GetTermTranslation("BLAST"),
                    LocalizationManager.GetTermTranslation("TIRE_BLAST"), IconType.Default, 2.5f, true);
        }
        private IEnumerator ToggelEngine(bool toStartEngine)
        {
            // Sets Drive and waits one frame, then loops once per frame. When starting, it holds
            // Ignite; when stopping, it waits for the ignitionKey channel to read 0, then sets Off
            // and ends. The loop runs 51 passes at most, ending once count passes 50.
            int count = 0;
            bool m_ignitionKeyReleased = false;
            externalIgnition = IgnitionKey.Drive;
            yield return 0;
            while (true)
            {
                int ignitionKeyState = vehicle.data.Get(Channel.Input, InputData.ignitionKey);
                if (toStartEngine == true)
                {
                    externalIgnition = IgnitionKey.Ignite;
                }
                else if (ignitionKeyState == 0)
                {
                    externalIgnition = IgnitionKey.Off;
                    m_ignitionKeyReleased = true;
                }
                count++;
                if (m_ignitionKeyReleased || count > 50)
                {
                    break;
                }
                yield return 0;
            }
            // If the key still reads 1 afterwards, ignition drops back to Drive. IsEngineStarted
            // is then set to the requested state whatever the channel shows, which enables or
            // disables input.
            int keyState = vehicle.data.Get(Channel.Input, InputData.ignitionKey);
            if (keyState == 1)
            {
                externalIgnition = IgnitionKey.Drive;
            }
            Debug.Log("Engine Toggel Successfully");
            IsEngineStarted = toStartEngine;

        }

        private IEnumerator InitializeControlInternal(ControlType controlType)
        {
            // Waits frame by frame until InitVehicle assigns a vehicle.
            while (!vehicle)
            {
                yield return null;
            }
            // Auto shift is forced on, so AutoForwardAndReverse is chosen; the control type then
            // goes to the input component, and for mobile this only stores the type.
            IsAutoShiftGear = true;
            if (IsAutoShiftGear)
            {
                throttleAndBrakeMode = ThrottleAndBrakeMode.AutoForwardAndReverse;
            }
            else
            {
                throttleAndBrakeMode = ThrottleAndBrakeMode.ThrottleAndBrake;
            }

            m_currentInput.InitializeControl(controlType);
        }
    }
}
