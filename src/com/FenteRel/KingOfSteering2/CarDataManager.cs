/*
 * Drives a car's dashboard gauges each frame from a VehicleControllerHelper and a FuelController
 * found in its parents. On first enable, it caches each needle's starting Euler angles, so later
 * updates overwrite only the z angle. Speed is shown either as text or as a needle; RPM uses a
 * needle; fuel uses a needle or a material cutoff. The fuel gauge updates only when the selected
 * scene level is Main.
 */
using ObjectData;
using TorveVel.Templates.CarConfigurations;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class CarDashboard : MonoBehaviour
    {
        [Header("Analog Type Meter")]
        public Transform speedMeterNeedle;
        public float speedNeedleMaxRotation = 360;
        public Transform rpmMeterNeedle;
        public float rpmNeedleMaxRotation = 360;
        public Transform fuelMeterNeedle;
        public float fuelNeedleMaxRotation = 360;
        public bool useDigitalFuleMeter;
        public Material digitalFuleMeterMat;
        public bool useDigitalSpeedMeter;
        public TextMesh digitalSpeedMeterText;
        /// <summary>
        /// Each MeterDial maps a value range onto a needle's z-angle range.
        /// </summary>
        public MeterDial speedOMeterDial;
        public MeterDial rpmMeterDial;
        public MeterDial fuelMeterDial;
        //Values
        global::FenteRel.Extentions.EVP5.VehicleControllerHelper car;
        FuelController fuelController;
        private Vector3 speedNeedleEuler = Vector3.zero;
        private float speedNeedleRotation;
        private float topSpeed = 240f;
        private Vector3 rpmNeedleEuler = Vector3.zero;
        private float rpmNeedleRotation;
        private Vector3 fuelNeedleEuler = Vector3.zero;
        private float fuelNeedleRotation;
        bool allowFuelConsumption;
        private void OnEnable()
        {
            // Evaluated on every enable, so a change of scene level is picked up when the
            // component is re-enabled.
            allowFuelConsumption = SceneController.Instance.selectedSceneLevel == GameLevelScene.Main;
            // The lookup and the angle caching run only while car is null, so re-enabling does not
            // re-read needle angles that were already rotated.
            if (car == null)
            {
                car = GetComponentInParent<global::FenteRel.Extentions.EVP5.VehicleControllerHelper>();
                fuelController = GetComponentInParent<FuelController>();
                if (speedMeterNeedle != null)
                {
                    speedNeedleEuler = speedMeterNeedle.localEulerAngles;
                }
                if (rpmMeterNeedle != null)
                {
                    rpmNeedleEuler = rpmMeterNeedle.localEulerAngles;
                }
                if (fuelMeterNeedle != null)
                {
                    fuelNeedleEuler = fuelMeterNeedle.localEulerAngles;
                }
            }
        }
        void Update()
        {
            if (car != null)
            {
                UpdateSpeedMeter();
                UpdateRPMMeter();
                if (allowFuelConsumption) { UpdateFuelMeter(); }

            }
        }

        void UpdateSpeedMeter()
        {
            if (useDigitalSpeedMeter)
            {
                // The "00" format pads to two digits: 7 shows "07", and 123 shows "123".
                digitalSpeedMeterText.text = car.VehicleSpeed.ToString("00");
            }
            else if (speedMeterNeedle != null && speedMeterNeedle.gameObject.activeSelf && speedOMeterDial.MaxValue > 0)
            {
                // Speed is capped at topSpeed (240). Mathf.Lerp then clamps t, so any value beyond
                // the dial's MaxValue pins the needle at MaxAngle. For example, with MinAngle 0,
                // MaxAngle -270 and MaxValue 260, a speed of 130 gives -135.
                var speedOMeterValue = Mathf.Clamp(car.VehicleSpeed, 0, topSpeed);
                speedNeedleEuler.z = Mathf.Lerp(speedOMeterDial.MinAngle, speedOMeterDial.MaxAngle, speedOMeterValue / speedOMeterDial.MaxValue);
                speedMeterNeedle.localEulerAngles = speedNeedleEuler;
            }
        }

        void UpdateRPMMeter()
        {
            if (rpmMeterNeedle != null && rpmMeterNeedle.gameObject.activeSelf && rpmMeterDial.MaxValue > 0)
            {
                // Here MaxValue is in thousands of RPM. With MaxValue 8, 6000 RPM gives t = 0.75.
                // LerpUnclamped lets the needle swing past MaxAngle above 8000.
                rpmNeedleEuler.z = Mathf.LerpUnclamped(rpmMeterDial.MinAngle, rpmMeterDial.MaxAngle, car.EngineRPM / (rpmMeterDial.MaxValue * 1000));
                rpmMeterNeedle.localEulerAngles = rpmNeedleEuler;
            }
        }

        void UpdateFuelMeter()
        {
            if (fuelController != null)
            {
                if (useDigitalFuleMeter)
                {
                    // Lerp clamps fuelValue to 0–1, so _Cutoff runs from 1 (empty) down to 0.001
                    // (full).
                    digitalFuleMeterMat.SetFloat("_Cutoff", 1 - Mathf.Lerp(0, 0.999f, fuelController.fuelValue));
                }
                else if (fuelMeterNeedle != null && fuelMeterNeedle.gameObject.activeSelf && fuelMeterDial.MaxValue > 0)
                {
                    // Unclamped, so fuelValue beyond MaxValue turns the needle past MaxAngle.
                    fuelNeedleEuler.z = Mathf.LerpUnclamped(fuelMeterDial.MinAngle, fuelMeterDial.MaxAngle, fuelController.fuelValue / fuelMeterDial.MaxValue);
                    fuelMeterNeedle.localEulerAngles = fuelNeedleEuler;
                }
            }
            else
            {
                // The lookup is retried each frame until a FuelController is found in the parents.
                fuelController = GetComponentInParent<FuelController>();
            }

        }
    }


    [System.Serializable]
    public class MeterDial
    {
        public float MinAngle;
        public float MaxAngle;
        public float MaxValue;
    }
}
