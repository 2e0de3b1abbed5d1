/*
 * Defines the input contract that PCInput and PS4Input implement. It covers polled queries for
 * steering, pedals, handbrake, clutch and gear keys, plus engine start and stop hooks and a switch
 * for on-screen input objects. currentControlType and isAutoGear are settings carried by each
 * input source.
 */
using UnityEngine;

namespace com.FenteRel.VehicleInput
{
    public abstract class VehicleInput : MonoBehaviour
    {
        public  ControlType currentControlType;
        public bool isAutoGear = true;
        public abstract void InitializeControl(ControlType controlType);
        public abstract bool GetKeyDown(KeyCode keyCode);
        public abstract bool GetKey(KeyCode keyCode);
        public abstract float GetSteerAxisInput();
        public abstract float GetSteerAxisRawInput();
        public abstract float GetBrakeInput();
        public abstract float GetThrottleAndBrakeInput();
        public abstract float GetHandBrakeInput();
        public abstract bool GetHandBrakeButtonDown();
        public abstract float GetCluchInput();
        public abstract bool GetNeutralGearGearKeyDown();
        public abstract bool GetReverseGearKeyDown();
        public abstract void DoStartEngine();
        public abstract void DoStopEngine();
        public abstract void ToggleInputObjects(bool isOn, ControlType currentInputType);

    }
}
