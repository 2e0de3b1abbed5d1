/*
 * Publishes the car's light state as static events that every EVPLights instance hears. Update
 * reads the shared VehicleInputManager each frame and raises the brake and reverse events every
 * frame, not only when they change. The headlight and indicator events are raised only by the
 * toggle methods. Subscribers therefore receive repeated calls carrying the same value.
 */
using UnityEngine;
using com.FenteRel.VehicleInput;

namespace FenteRel.Extentions.EVP5
{

    public class EVPVehicleLightController : MonoBehaviour
    {
        public bool lowBeamHeadLightsOn;

        public bool highBeamHeadLightsOn;

        public IndicatorsOn indicatorsOn;

        public float indicatorTimer;

        public float brakeInput = 0f;

        /// <summary>
        /// Throttle value while a reverse gear is engaged, otherwise 0.
        /// </summary>
        public float reverceInput = 0f;

        /// <summary>
        /// These events are static, so raising one reaches lamps on every car. Subscribers must
        /// unsubscribe, or the event keeps disabled objects referenced.
        /// </summary>
        public delegate void OnHeadLightToggle(bool isOn);
        public static event OnHeadLightToggle onHeadLightToggle;

        public delegate void OnReverseLightToggle(bool isOn);
        public static event OnReverseLightToggle onReverseLightToggle;

        public delegate void OnBrakeLightToggle(bool isOn);
        public static event OnBrakeLightToggle onBrakeLightToggle;

        public delegate void OnIndicatorLightToggle(IndicatorsOn indicatorsOn);
        public static event OnIndicatorLightToggle onIndicatorLightToggle;

        private void RaiseOnHeadLightToggle(bool isOn)
        {
            // The null check covers the case of no subscribers, where the event field is null.
            if (onHeadLightToggle != null)
            {
                onHeadLightToggle(isOn);
            }
        }

        private void RaiseOnReverseLightToggle(bool isOn)
        {
            if (onReverseLightToggle != null)
            {
                onReverseLightToggle(isOn);
            }
        }

        private void RaiseOnBrakeLightToggle(bool isOn)
        {
            if (onBrakeLightToggle != null)
            {
                onBrakeLightToggle(isOn);
            }
        }

        
        private void RaiseOnIndicatorLightToggle(IndicatorsOn indicatorsOn)
        {
            if (onIndicatorLightToggle != null)
            {
                onIndicatorLightToggle(indicatorsOn);
            }
        }
        

        void Update()
        {
            // Does nothing until the input manager exists.
            if (!VehicleInputManager.Instance)
                return;

            indicatorTimer += Time.deltaTime;
            brakeInput = VehicleInputManager.Instance.brakeInput;
            // Brake at 0.1 or above counts as on, so 0.05 does not light the brake lamps.
            RaiseOnBrakeLightToggle(brakeInput >= 0.1f);

            // Reverse lights follow throttle only while CurrentGear is negative. Gear -1 with
            // throttle 0.5 lights them; gear 1 never does.
            reverceInput = VehicleInputManager.Instance.CurrentGear < 0 ? VehicleInputManager.Instance.throttleInput : 0f;
            RaiseOnReverseLightToggle(reverceInput >= 0.1f);
        }


        /// <summary>
        /// Only flips the flag. Unlike ToggleHeadLight, it raises no event, so the lamps do not
        /// change.
        /// </summary>
        public void ToggleLowHeadLight()
        {
            lowBeamHeadLightsOn = !lowBeamHeadLightsOn;
        }

        public void ToggleHighHeadLight()
        {
            highBeamHeadLightsOn = !highBeamHeadLightsOn;
        }

        /// <summary>
        /// Flips both beams and announces the new high-beam state, so the lamps light when high
        /// beam becomes true. If the two flags differ beforehand, they stay opposite.
        /// </summary>
        public void ToggleHeadLight()
        {
            lowBeamHeadLightsOn = !lowBeamHeadLightsOn;
            highBeamHeadLightsOn = !highBeamHeadLightsOn;

            RaiseOnHeadLightToggle(highBeamHeadLightsOn);
        }

        /// <summary>
        /// Pressing the active side again turns the indicators off; any other state switches to
        /// Right.
        /// </summary>
        public void ToggleRightIndicator()
        {
            if (indicatorsOn != IndicatorsOn.Right)
            {
                indicatorsOn = IndicatorsOn.Right;
            }
            else
            {
                indicatorsOn = IndicatorsOn.Off;
            }
            RaiseOnIndicatorLightToggle(indicatorsOn);
        }

        public void ToggleLeftIndicator()
        {
            if (indicatorsOn != IndicatorsOn.Left)
            {
                indicatorsOn = IndicatorsOn.Left;
            }
            else
            {
                indicatorsOn = IndicatorsOn.Off;
            }

            RaiseOnIndicatorLightToggle(indicatorsOn);
        }

        /// <summary>
        /// Hazards follow the same pattern, toggling between All and Off.
        /// </summary>
        public void ToggleAllIndicator()
        {
            if (indicatorsOn != IndicatorsOn.All)
            {
                indicatorsOn = IndicatorsOn.Off;
                indicatorsOn = IndicatorsOn.All;
            }
            else
            {
                indicatorsOn = IndicatorsOn.Off;
            }

            RaiseOnIndicatorLightToggle(indicatorsOn);
        }

        void GetLightInput()
        {

            if (Input.GetKeyDown(KeyCode.R))
            {
                ToggleRightIndicator();
            }

            if (Input.GetKeyDown(KeyCode.L))
            {
                ToggleLeftIndicator();
            }

            if (Input.GetKeyDown(KeyCode.I))
            {
                ToggleAllIndicator();
            }

            if (Input.GetKeyDown(KeyCode.Z))
            {
                ToggleLowHeadLight();
            }

            if (Input.GetKeyDown(KeyCode.H))
            {
                ToggleHighHeadLight();
            }
        }
    }
}
