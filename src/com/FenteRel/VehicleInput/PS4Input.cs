/*
 * Maps a PS4 controller through named Input Manager axes, but only as a console check. Update logs
 * each listed button press and logs the right stick's horizontal value every frame. Every
 * VehicleInput override returns zero or false or does nothing, so a car using this input gets no
 * steering, throttle, gear or engine commands from it.
 */
using UnityEngine;

namespace com.FenteRel.VehicleInput
{
    public class PS4Input : VehicleInput
    {
        /// <summary>
        /// Each of these names must exist as an axis in the Input Manager; Input.GetButtonDown and
        /// Input.GetAxis throw an ArgumentException for unknown names, which here would happen
        /// every frame.
        /// </summary>
        public string xButton = "PS4_X";
        public string oButton = "PS4_O";
        public string triangleButton = "PS4_Triangle";
        public string squareButton = "PS4_Square";
        public string dPadHorizontal = "PS4_DPadHorizontal";
        public string dPadVertical = "PS4_DPadVertical";
        public string optionButtom = "PS4_Options";
        public string shareButton = "PS4_Share";
        public string psnButton = "PS4_PSN";
        public string right1Button = "PS4_R1";
        public string right2Button = "PS4_R2";
        public string right3Button = "PS4_R3";
        public string left1Button = "PS4_L1";
        public string left2Button = "PS4_L2";
        public string left3Button = "PS4_L3";
        public string leftStickHorizontal = "PS4_LeftStickHorizontal";
        public string leftStickVertical = "PS4_LeftStickVertical";
        public string rightStickHorizontal = "PS4_RightStickHorizontal";
        public string rightStickVertical = "PS4_RightStickVertical";

        private void Update()
        {
            // Only the face, Options, Share, PSN, R1, R2, L1 and L2 buttons are checked; apart
            // from the right stick's horizontal axis, the stick, D-pad, R3 and L3 names are not
            // read.
            if(Input.GetButtonDown(xButton))
            {
                Debug.Log("xButton Pressed");
            }
            if (Input.GetButtonDown(oButton))
            {
                Debug.Log("oButton Pressed");
            }

            if (Input.GetButtonDown(triangleButton))
            {
                Debug.Log("triangleButton Pressed");
            }

            if (Input.GetButtonDown(squareButton))
            {
                Debug.Log("squareButton Pressed");
            }

            if (Input.GetButtonDown(optionButtom))
            {
                Debug.Log("optionButtom Pressed");
            }

            if (Input.GetButtonDown(shareButton))
            {
                Debug.Log("shareButton Pressed");
            }

            if (Input.GetButtonDown(psnButton))
            {
                Debug.Log("psnButton Pressed");
            }

            if (Input.GetButtonDown(right1Button))
            {
                Debug.Log("right1Button Pressed");
            }

            if(Input.GetButtonDown(right2Button))
            {
                Debug.Log("right2Button Pressed");
            }

            if (Input.GetButtonDown(left1Button))
            {
                Debug.Log("left1Button Pressed");
            }

            if (Input.GetButtonDown(left2Button))
            {
                Debug.Log("left2Button Pressed");
            }

            // Logs every frame, whether or not the stick moved.
            Debug.Log("rightStickHorizontal Axis : " + Input.GetAxis(rightStickHorizontal));
        }

        /// <summary>
        /// Does not store controlType, unlike PCInput, so currentControlType keeps its inspector
        /// value.
        /// </summary>
        public override void InitializeControl(ControlType controlType)
        {
          
        }

        public override void DoStartEngine()
        {
            
        }

        public override void DoStopEngine()
        {
            
        }

        public override void ToggleInputObjects(bool isOn, ControlType currentInputType)
        {
            
        }

        public override float GetCluchInput()
        {
            return 0f;
        }

        public override bool GetHandBrakeButtonDown()
        {
            return false;
        }

        public override float GetHandBrakeInput()
        {
            return 0f;
        }

        public override bool GetKey(KeyCode keyCode)
        {
            return false;
        }

        public override bool GetKeyDown(KeyCode keyCode)
        {
            return false;
        }

        public override bool GetNeutralGearGearKeyDown()
        {
            return false;
        }

        public override bool GetReverseGearKeyDown()
        {
            return false;
        }

        public override float GetSteerAxisInput()
        {
            return 0f;
        }
        public override float GetSteerAxisRawInput()
        {
            return 0f;
        }

        public override float GetBrakeInput()
        {
            return 0f;
        }

        /// <summary>
        /// Returns 0 whatever the controller does, so the car gets no throttle or brake from it.
        /// </summary>
        public override float GetThrottleAndBrakeInput()
        {
            return 0f;
        }
    }
}
