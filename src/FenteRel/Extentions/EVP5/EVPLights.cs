/*
 * Drives one lamp on a car from the light controller's static events. Each instance subscribes
 * while enabled and reacts only to the events matching its lightType. A lamp shows light either
 * through a material's _Cutoff value (useEmissionMap) or through a LensFlare's brightness, and
 * Lighting sets whichever applies. Indicators blink through the UpdateIndicator coroutine, which
 * runs until an indicator event stops it. Because the events are static, every enabled lamp reacts
 * to every controller instance.
 */
using UnityEngine;

namespace FenteRel.Extentions.EVP5
{
    public class EVPLights : MonoBehaviour
    {
        /// <summary>
        /// Looked up among the parents in Start. The event handlers do not read it.
        /// </summary>
        public EVPVehicleLightController carController;

        public AudioSource indicatorSound;

        public VehicleLightType lightType;

        /// <summary>
        /// Scales how fast the flare eases toward its target during blinking; higher values react
        /// faster.
        /// </summary>
        public float inertia = 1f;

        /// <summary>
        /// Emission progress from 0 to 1. The material cutoff is set to one minus this value, and
        /// it wraps to 0 on reaching 1.
        /// </summary>
        float cutOffValue = 0f;

        public LensFlare _lensFlare;

        bool isBreakLightOn;
        bool isHeadLightOn;

        public bool useEmissionMap;

        public Material lightEmmissionMat;

        public AnimationCurve animationCurve;

        void Start()
        {
            carController = GetComponentInParent<EVPVehicleLightController>();

            if (useEmissionMap)
            {
                // Starts the emission material at cutoff 1 and the flare at 0, the same values
                // Lighting(0) would set.
                lightEmmissionMat.SetFloat("_Cutoff", 1f);
            }
            _lensFlare.brightness = 0f;
        }

        void OnEnable()
        {
            // Handlers are subscribed here and removed in OnDisable, so a disabled or destroyed
            // lamp receives no static events.
            EVPVehicleLightController.onHeadLightToggle += EvpVehicleLightControllerOnOnHeadLightToggle;
            EVPVehicleLightController.onReverseLightToggle += EvpVehicleLightControllerOnOnReverseLightToggle;
            EVPVehicleLightController.onIndicatorLightToggle += EvpVehicleLightControllerOnOnIndicatorLightToggle;
            EVPVehicleLightController.onBrakeLightToggle += EvpVehicleLightControllerOnOnBrakeLightToggle;
        }

        void OnDisable()
        {
            EVPVehicleLightController.onHeadLightToggle -= EvpVehicleLightControllerOnOnHeadLightToggle;
            EVPVehicleLightController.onReverseLightToggle -= EvpVehicleLightControllerOnOnReverseLightToggle;
            EVPVehicleLightController.onIndicatorLightToggle -= EvpVehicleLightControllerOnOnIndicatorLightToggle;
            EVPVehicleLightController.onBrakeLightToggle -= EvpVehicleLightControllerOnOnBrakeLightToggle;
        }

        private void LightingIndicator(float input)
        {
            if (useEmissionMap)
            {
                // Curve output is applied as cutoff 1 minus value, so the curve shapes brightness
                // over one cycle of cutOffValue from 0 to 1.
                lightEmmissionMat.SetFloat("_Cutoff", 1f - Mathf.Lerp(0f, 1f, animationCurve.Evaluate(cutOffValue)));
                _lensFlare.brightness = 0f;
                if(cutOffValue >= 1f)
                {
                    cutOffValue = 0f;
                }
            }
            else
            {
                // The flare eases toward input by deltaTime*inertia*20 of the gap. With inertia 1
                // and a 0.016 s frame, that is 32 percent per frame.
                _lensFlare.brightness = Mathf.Lerp(_lensFlare.brightness, input, Time.deltaTime * inertia * 20f);
            }
        }

        private void Lighting(float input)
        {
            if (useEmissionMap)
            {
                cutOffValue = input;
                lightEmmissionMat.SetFloat("_Cutoff", 1f - cutOffValue);
                _lensFlare.brightness = 0f;
                if (cutOffValue >= 1f)
                {
                    cutOffValue = 0f;
                }
            }
            else
            {
                _lensFlare.brightness = input;
            }
        }

        private void EvpVehicleLightControllerOnOnBrakeLightToggle(bool ison)
        {
            isBreakLightOn = ison;
            if (this.lightType == VehicleLightType.BrakeLight)
            {
                // Brake on gives 0.6. When the brake is off, the lamp falls back to 0.2 if
                // headlights are on, and goes dark otherwise.
                Lighting(ison ? 0.6f : (isHeadLightOn ? 0.2f : 0f));
            }
        }

        private void EvpVehicleLightControllerOnOnIndicatorLightToggle(IndicatorsOn indicatorson)
        {
            if (this.lightType == VehicleLightType.Indicator)
            {
                switch (indicatorson)
                {
                    case IndicatorsOn.Left:
                        // With Left, lamps at positive local x go dark and the rest start
                        // blinking; Right mirrors this. Stopping before starting restarts the
                        // cycle at zero and keeps a single coroutine running. The string form is
                        // used because StopCoroutine by name only finds coroutines started by
                        // name.
                        if (transform.localPosition.x > 0f)
                        {
                            StopCoroutine("UpdateIndicator");
                            cutOffValue = 0f;
                            Lighting(0f);
                        }
                        else
                        {
                            StopCoroutine("UpdateIndicator");
                            StartCoroutine("UpdateIndicator");
                        }
                        break;
                    case IndicatorsOn.Right:
                        if (transform.localPosition.x < 0f)
                        {
                            StopCoroutine("UpdateIndicator");
                            Lighting(0f);
                        }
                        else
                        {
                            StopCoroutine("UpdateIndicator");
                            StartCoroutine("UpdateIndicator");
                        }
                        break;
                    case IndicatorsOn.All:
                        StopCoroutine("UpdateIndicator");
                        StartCoroutine("UpdateIndicator");
                        break;
                    // Off clears the blink progress and timer and leaves the lamp dark.
                    case IndicatorsOn.Off:
                        StopCoroutine("UpdateIndicator");
                        cutOffValue = 0f;
                        indicatorTimer = 0f;
                        Lighting(0f);
                        break;
                }
            }
        }

        private void EvpVehicleLightControllerOnOnReverseLightToggle(bool ison)
        {
            if (this.lightType == VehicleLightType.ReverseLight)
            {
                Lighting(ison ? 0.4f : 0f);
            }
        }

        private void EvpVehicleLightControllerOnOnHeadLightToggle(bool ison)
        {
            isHeadLightOn = ison;

            if (this.lightType == VehicleLightType.HeadLight)
            {
                Lighting(ison ? 0.35f : 0f);
                // Headlight lamps also have their local rotation reset to zero on every toggle.
                this.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            }
            if (this.lightType == VehicleLightType.BrakeLight)
            {
                // Keeps the brake lamp's tail level in step with the headlights. A held brake
                // gives 0.6 either way; otherwise the lamp shows 0.2 with headlights on and 0 with
                // them off.
                Lighting(ison ? isBreakLightOn ? 0.6f : 0.2f : isBreakLightOn ? 0.6f : 0f);
            }
        }

        /// <summary>
        /// Seconds into the current flare blink cycle; wraps at 1.
        /// </summary>
        float indicatorTimer = 0f;
        float lightInput;

        /// <summary>
        /// Loops once per end of frame until stopped. Emission mode advances cutOffValue by 1 per
        /// second, so one blink lasts about one second. Flare mode splits a one-second cycle: on
        /// (target 0.25) for the first 0.5 s and off for the rest. The sound starts only within the
        /// first 0.05 s and stops in the dark half.
        /// </summary>
        System.Collections.IEnumerator UpdateIndicator()
        {

            indicatorTimer = 0f;
            cutOffValue = 0f;
            while (true)
            {
                yield return new WaitForEndOfFrame();

                if (useEmissionMap)
                {

                    cutOffValue += Time.deltaTime * 1f;
                    LightingIndicator(0.25f);

                }
                else
                {
                    indicatorTimer += Time.deltaTime;

                    if (indicatorTimer >= (0.5f))
                    {
                        LightingIndicator(0f);
                        if (indicatorSound != null && indicatorSound.isPlaying)
                        {
                            indicatorSound.Stop();
                        }
                    }
                    else
                    {
                        LightingIndicator(0.25f);
                        if (indicatorSound != null && !indicatorSound.isPlaying && indicatorTimer <= (0.05f))
                        {
                            indicatorSound.Play();
                        }
                    }
                    if (indicatorTimer >= (1f))
                    {
                        indicatorTimer = 0f;
                    }
                }
            }

        }
    }
}
