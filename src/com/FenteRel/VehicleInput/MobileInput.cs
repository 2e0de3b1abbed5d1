/*
 * Supplies touch and tilt driving input to the vehicle input manager, which reads it each step
 * through the VehicleInput overrides. Most button groups are arrays indexed by the ControlType
 * number, so each control layout has its own button and only the current layout's entry is read.
 * inputPanels follows the same indexing when a layout's panel is shown. The manager's auto-shift
 * event swaps which gear buttons are visible, and the manager calls InitializeControl and
 * ToggleInputObjects to set the current layout.
 */
using System;
using UnityEngine;
using I2.Loc;
using com.FenteRel.KingOfSteering2;

namespace com.FenteRel.VehicleInput
{
    public class MobileInput : VehicleInput
    {
        /// <summary>
        /// Each of these arrays is indexed by (int)currentControlType, so entry 0 belongs to the
        /// layout whose ControlType value is 0; a null entry reads as 0 through the single-button
        /// GetInput.
        /// </summary>
        public ControlButtonView[] throttleButton;
        public ControlButtonView[] brakeButton;
        public ControlButtonView[] handBrakeButton;
        public ControlButtonView[] clutchButtons;
        public ControlButtonView[] leftButton;
        public ControlButtonView[] rightButton;
        public ControlButtonView[] reverseButton;
        /// <summary>
        /// Gear keys are read straight from Unity's keyboard Input, not from the touch buttons.
        /// </summary>
        public KeyCode neutralGear = KeyCode.N;
        public KeyCode reverseGear = KeyCode.R;
        public Transform[] gearUpButtons;
        public Transform[] gearDownButtons;
        public SwipeSteerControl steerWheel;
        [SerializeField] private GameObject[] inputPanels;
        public AnimationCurve tiltValueCurve = AnimationCurve.Linear(0, 1, 0, 1);
        public bool wantStartEngine = true;

        private void Start()
        {
            // Relies on VehicleInputManager.Instance, which the manager sets in its Awake. The
            // direct call with true shows the auto-shift layout at once, because the event only
            // reports later changes.
            VehicleInputManager.Instance.AutoShiftChange.AddListener(OnAutoShiftChanged);
            OnAutoShiftChanged(true);
        }

        private void OnDestroy()
        {
            VehicleInputManager.Instance.AutoShiftChange.RemoveListener(OnAutoShiftChanged);
        }
        public override bool GetKey(KeyCode keyCode)
        {
            return Input.GetKey(keyCode);
        }

        public override bool GetKeyDown(KeyCode keyCode)
        {
            return Input.GetKeyDown(keyCode);
        }

        /// <summary>
        /// In SteeringInput with no steerWheel assigned, none of the branches below match, so the
        /// result is 0.
        /// </summary>
        public override float GetSteerAxisInput()
        {
            if (currentControlType == ControlType.SteeringInput)
            {
                if (steerWheel)
                    return steerWheel.input;
            }
            if (currentControlType == ControlType.ButtonInput) 
            {
                // Left counts negative and right positive: both held fully gives 0, right alone
                // gives its own value.
                return -GetInput(leftButton[(int)currentControlType]) + GetInput(rightButton[(int)currentControlType]);
            }
            else if (currentControlType == ControlType.AccelerometerInput) 
            {
                // Tilt in -1..1 is moved to 0..1 for the curve and back again: x = 0.5 gives
                // InverseLerp 0.75, and if the curve returned 0.75 the result would be 0.5. Tilt
                // beyond ±1 is clamped by InverseLerp.
                return Mathf.Lerp(-1f, 1f, tiltValueCurve.Evaluate(Mathf.InverseLerp(-1f, 1f, Input.acceleration.x)));
            }
            return 0;
        }

        /// <summary>
        /// Gives the same result as GetSteerAxisInput; the manager calls this one in progressive
        /// steer mode.
        /// </summary>
        public override float GetSteerAxisRawInput()
        {
            if (currentControlType == ControlType.SteeringInput && steerWheel)
            {
                return steerWheel.input;
            }
          if (currentControlType == ControlType.ButtonInput) 
            {
                return -GetInput(leftButton[(int)currentControlType]) + GetInput(rightButton[(int)currentControlType]);
            }
            else if (currentControlType == ControlType.AccelerometerInput)
            {
                return Mathf.Lerp(-1f, 1f, tiltValueCurve.Evaluate(Mathf.InverseLerp(-1f, 1f, Input.acceleration.x)));
            
            }
            return 0;
        }

        public override float GetBrakeInput()
        {
            return GetInput(brakeButton[(int)currentControlType]);
        }

        public override float GetHandBrakeInput()
        {
            return GetInput(handBrakeButton[(int)currentControlType]);
        }

        public override bool GetHandBrakeButtonDown()
        {
            // Unlike the axis readers, this checks the handbrake button of every layout, not just
            // the current one, and is true as soon as any of them has its pointer down.
            return GetPointerDown(handBrakeButton);
        }

        public override float GetThrottleAndBrakeInput()
        {
            // Reverse pulls negative and throttle positive, so the manager sees one axis: reverse
            // 1 alone gives -1, both held fully gives 0.
            return (-GetInput(reverseButton[(int)currentControlType]) + GetInput(throttleButton[(int)currentControlType]));
           
        }

        public override float GetCluchInput()
        {
            return GetInput(clutchButtons[(int)currentControlType]);
        }

        public override bool GetNeutralGearGearKeyDown()
        {
            return GetKeyDown(neutralGear);
        }

        public override bool GetReverseGearKeyDown()
        {
            return GetKeyDown(reverseGear);
        }

       public override void DoStartEngine()
        {
            
        }

        public override void DoStopEngine()
        {
            
        }

        /// <summary>
        /// When on, only the panel for the given type is activated and that type becomes current;
        /// when off, every panel is animated out rather than deactivated.
        /// </summary>
        public override void ToggleInputObjects(bool isOn,ControlType currentInputType)
        {
            Debug.Log("ToggleInputObjects : " + isOn + " Type : " + currentInputType);
            if (isOn == true)
            {
               
                ToggleInputControl(currentInputType);
            }
            else
            {
                DisableAllInputControl();
            }
        }
       
        public override void InitializeControl(ControlType controlType)
        {
            currentControlType = controlType;
        }

        private float GetInput(ControlButtonView buttonView)
        {
            if (buttonView != null)
            {
                return buttonView.input;
            }
            return 0;
        }

        private float GetInput(ControlButtonView[] button)
        {
            if (button == null)
            {
                return 0;
            }

            float buttonValue = 0;
            for (int i = 0; i < button.Length; i++)
            {
                buttonValue += button[i].input;
            }
            return buttonValue;
        }

        private bool GetPointerDown(ControlButtonView[] button)
        {
            if (button == null)
            {
                return false;
            }
            bool buttonValue = false;

            for (int i = 0; i < button.Length; i++)
            {
                if (button[i].isPointerDown)
                {
                    buttonValue = true;
                    break;
                }
            }
            return buttonValue;
        }

        public void ToggleInputControl(ControlType inputType)
        {
            Debug.Log("Toggle Input to Type : " + inputType);
            currentControlType = inputType;
            for (int i = 0; i < inputPanels.Length; i++)
            {
                // Index i of inputPanels matches the ControlType value, so exactly one panel is
                // active when inputType is within the array.
                inputPanels[i].SetActive(i == (int)inputType);
            }           
        }

        public void DisableAllInputControl()
        {            
            for (int i = 0; i < inputPanels.Length; i++)
            {
                inputPanels[i].GetComponent<UIMotionTween>().AnimatePanelOut();
            }     
        }

        /// <summary>
        /// Auto shift hides the gear up and down buttons and shows the reverse buttons; manual
        /// shift does the opposite.
        /// </summary>
        private void OnAutoShiftChanged(bool isAutoShiftGear)
        {          
            foreach (var i in gearUpButtons)
                i.gameObject.SetActive(!isAutoShiftGear);
            foreach (var i in gearDownButtons)
                i.gameObject.SetActive(!isAutoShiftGear);

            foreach (var i in reverseButton)
                i.gameObject.SetActive(isAutoShiftGear);

        }

        public void OnStartEngine()
        {
            VehicleInputManager.Instance.StartEngine();
        }
        public void OnStopEngine()
        {
            VehicleInputManager.Instance.StopEngine();
        }

        /// <summary>
        /// Ignored while input is disabled; the manager also ignores it while auto shift is on.
        /// </summary>
        public void OnGearUpButton()
        {
            if (VehicleInputManager.Instance.IsInputEnabled)
            {
                VehicleInputManager.Instance.IncreasetGear();
            }
        }

        public void OnGearDownButton()
        {
            if (VehicleInputManager.Instance.IsInputEnabled)
            {
                VehicleInputManager.Instance.DecreaseGear();
            }
        }
    }
}
