/*
 * Reads vehicle controls from the keyboard and from Unity Input Manager axes. Update handles
 * one-shot actions, gear changes and the engine toggle through VehicleInputManager.Instance, but
 * only while its IsInputEnabled is true. The overrides answer polled queries from the axes and
 * keys named in the fields. Throttle and brake share one axis.
 */
using UnityEngine;

namespace com.FenteRel.VehicleInput
{
    public class PCInput : VehicleInput
    {
        public KeyCode ignitionKey =  KeyCode.K;
        public KeyCode neutralGear = KeyCode.N;
        public KeyCode reverseGear = KeyCode.R;
        public string steerAxis = "Horizontal";
        public string throttleAndBrakeAxis = "Vertical";
        public string handbrakeAxis = "Jump";
        public string clutchAxis = "Fire1";

        private void Update()
        {
            // Only the key handling in Update is skipped while input is disabled; the polling
            // overrides below do not check this flag.
            if (VehicleInputManager.Instance.IsInputEnabled)
            {
                // M steps the gear up; keys 1 to 8 pick a gear number directly.
                if (Input.GetKeyDown(KeyCode.M))
                {
                    VehicleInputManager.Instance.IncreasetGear();
                }

                if (Input.GetKeyDown(KeyCode.Alpha1))
                {
                    VehicleInputManager.Instance.SetManualGearNumber(1);
                }

                if (Input.GetKeyDown(KeyCode.Alpha2))
                {
                    VehicleInputManager.Instance.SetManualGearNumber(2);
                }
                if (Input.GetKeyDown(KeyCode.Alpha3))
                {
                    VehicleInputManager.Instance.SetManualGearNumber(3);
                }
                if (Input.GetKeyDown(KeyCode.Alpha4))
                {
                    VehicleInputManager.Instance.SetManualGearNumber(4);
                }
                if (Input.GetKeyDown(KeyCode.Alpha5))
                {
                    VehicleInputManager.Instance.SetManualGearNumber(5);
                }
                if (Input.GetKeyDown(KeyCode.Alpha6))
                {
                    VehicleInputManager.Instance.SetManualGearNumber(6);
                }
                if (Input.GetKeyDown(KeyCode.Alpha7))
                {
                    VehicleInputManager.Instance.SetManualGearNumber(7);
                }
                if (Input.GetKeyDown(KeyCode.Alpha8))
                {
                    VehicleInputManager.Instance.SetManualGearNumber(8);
                }

                // K reads IsEngineStarted to decide, so the same key both starts and stops the
                // engine.
                if (Input.GetKeyDown(KeyCode.K))
                {
                    if (VehicleInputManager.Instance.IsEngineStarted)
                    {
                        VehicleInputManager.Instance.StopEngine();
                    }
                    else
                    {
                        VehicleInputManager.Instance.StartEngine(); 
                    }
                }
            }
        }
        /// <summary>
        /// Only stores the type; nothing else is set up for keyboard play.
        /// </summary>
        public override void InitializeControl(ControlType controlType)
        {
            currentControlType = controlType;
        }

        public override void DoStartEngine(){ }

        public override void DoStopEngine() { }

        public override void ToggleInputObjects(bool isOn, ControlType currentInputType) { }

        public override bool GetKey(KeyCode keyCode)
        {
            return Input.GetKey(keyCode);
        }

        public override bool GetKeyDown(KeyCode keyCode)
        {
            return Input.GetKeyDown(keyCode);
        }

        public override float GetSteerAxisInput()
        {
            return GetAxis(steerAxis);
        }
        public override float GetSteerAxisRawInput()
        {
            return GetAxisRaw(steerAxis);
        }

        /// <summary>
        /// Always 0, because braking comes through the shared throttle-and-brake axis.
        /// </summary>
        public override float GetBrakeInput() { return 0; }
        public override float GetHandBrakeInput()
        {
            return GetAxis(handbrakeAxis);
        }
        /// <summary>
        /// The handbrake is read both as an axis value and as a button press on the same input,
        /// Jump by default.
        /// </summary>
        public override bool GetHandBrakeButtonDown() => GetButtonDown(handbrakeAxis);
        public override float GetThrottleAndBrakeInput()
        {
            // One axis carries both pedals; Input.GetAxis gives a value from -1 to 1.
            return GetAxis(throttleAndBrakeAxis);
        }
        public override float GetCluchInput()
        {
            return GetAxis(clutchAxis);
        }

        public override bool GetNeutralGearGearKeyDown()
        {
            return GetKeyDown(neutralGear);
        }

        public override bool GetReverseGearKeyDown()
        {
            return GetKeyDown(reverseGear);
        }

        /// <summary>
        /// An empty or null axis name gives 0 without calling Input, so clearing a field turns that
        /// control off. A non-empty name must exist in the Input Manager, or Unity throws an
        /// ArgumentException.
        /// </summary>
        float GetAxis(string axisName)
        {
            return string.IsNullOrEmpty(axisName) ? 0f : Input.GetAxis(axisName);
        }
        float GetAxisRaw(string axisName)
        {
            return string.IsNullOrEmpty(axisName) ? 0f : Input.GetAxisRaw(axisName);
        }
        /// <summary>
        /// Same rule as GetAxis, returning false for an empty name.
        /// </summary>
        bool GetButtonDown(string buttonName)
        {
            return string.IsNullOrEmpty(buttonName) ? false : Input.GetButtonDown(buttonName);
        }
    }
}
