/*
 * Simulates a car's fuel tank and takes driving control away while it is empty or being refilled.
 * Each frame Update either burns fuel at a rate tied to engine RPM or, while refueling is set,
 * adds fuel until the tank is full, and fuelValue exposes the fill ratio. RefuelFuelTank,
 * CancelFueling and RefillFullTank are called from outside, for example by a pump trigger, and
 * they switch refueling and the car's CanControll flag. Static events announce refuel start,
 * refuel end and running dry, each with the car's GameObject instance ID.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class FuelController : MonoBehaviour
    {
        public delegate void OnRefuelingStarted(int instanceId);
        /// <summary>
        /// The events are static and shared by all cars, so listeners tell cars apart by the
        /// instance ID passed in.
        /// </summary>
        public static event OnRefuelingStarted onRefuelingStarted;
        void RaiseOnRefuelingStarted(int instanceId)
        {
            onRefuelingStarted?.Invoke(instanceId);
        }

        public delegate void OnRefuelingEnd(int instanceId);
        public static event OnRefuelingEnd onRefuelingEnd;
        void RaiseOnRefuelingEnd(int instanceId)
        {
            onRefuelingEnd?.Invoke(instanceId);
        }

        public delegate void OnRunningOutOfFuel(int instanceId);
        public static event OnRunningOutOfFuel onRunningOutOfFuel;
        void RaiseOnRunningOutOfFuel(int instanceId)
        {
            onRunningOutOfFuel?.Invoke(instanceId);
        }

        public FuelConfig fuelConfig;
        public float fuelCapacity = 0;
        public float currentFuel = 0.0f;
        public float currentRPM = 0.0f;
        /// <summary>
        /// Looked up on the same GameObject in Start when not assigned; Update and NoFuel read
        /// EngineRPM, VehicleSpeed and CanControll from it.
        /// </summary>
        public global::FenteRel.Extentions.EVP5.VehicleControllerHelper carController;

        [HideInInspector]
        public float fuelValue;

        private float engineTorque;
        private bool noFuelEffectAdded = false;
        private bool refuelingFuel;
        private float rpmFactor;
        private float currentRpmFactor;
        private bool isCarEngineStarted = false;
        private bool isRunningOutOfFuel = false;

        private float refuelSpeed = 2;

        private void Start()
        {
            if (carController == null)
                carController = GetComponent<global::FenteRel.Extentions.EVP5.VehicleControllerHelper>();

            engineTorque = 5000f;



            // Fills the tank on start, replacing any currentFuel set before this, such as the 25
            // set by CarConfigController.
            currentFuel = fuelCapacity;

            isCarEngineStarted = true;
        }

        private void Update()
        {
           

            if (isCarEngineStarted)
            {
                if (!refuelingFuel)
                {
                    if (currentFuel > 0)
                    {
                        currentFuel -= Time.deltaTime * GetFuelUse();
                        // The clamp keeps a large frame step from taking fuel below zero, so the
                        // empty branch is reached on the next frame.
                        currentFuel = Mathf.Clamp(currentFuel, 0, fuelCapacity);
                    }
                    else
                    {
                        NoFuel();
                    }
                }
                else
                {
                    isRunningOutOfFuel = false;
                    if (currentFuel < fuelCapacity)
                    {

                        // Adds refuelSpeed units per second; at 2 per second an empty 35-unit tank
                        // takes about 17.5 seconds.
                        currentFuel += Mathf.Clamp(refuelSpeed * Time.deltaTime, 0, fuelCapacity);
                    }
                    else
                    {
                        refuelingFuel = false;
                        RaiseOnRefuelingEnd(gameObject.GetInstanceID());
                        carController.CanControll = true;
                        EnableDynamicTorqueControl();

                    }
                }

                // Ratio in 0..1 for gauges; for example, 17.5 of 35 gives 0.5.
                fuelValue = currentFuel / fuelCapacity;
            }

            // Checked outside the engine gate, so holding F fills the tank every frame even with
            // the engine off.
            if (Input.GetKey(KeyCode.F))
            {
                currentFuel = fuelCapacity;
                Debug.Log("Full Fuel");
            }
           
        }

        float GetFuelUse()
        {
            // Lerp(0, 1, t) clamps t to 0..1. With idle 1000 and max 8000 RPM, rpmFactor is 0.125,
            // so at 4000 RPM the result is 0.5 * usage / 0.125, four times usage per second; at
            // idle it equals usage.
            rpmFactor = Mathf.Lerp(0, 1, fuelConfig.idelRpm / fuelConfig.maxRpm);
            currentRpmFactor = Mathf.Lerp(0, 1, carController.EngineRPM / fuelConfig.maxRpm);
            return currentRpmFactor * fuelConfig.fuelUsage / rpmFactor;
        }

        void NoFuel()
        {
            // The out-of-fuel event fires once, and only after the car has slowed below 5; it is
            // armed again when refueling runs or the tank is refilled.
            if (!isRunningOutOfFuel && carController.VehicleSpeed < 5)
            {
                isRunningOutOfFuel = true;
                RaiseOnRunningOutOfFuel(gameObject.GetInstanceID());
            }

            DisableDynamicTorqueControl();
            if (carController.CanControll) 
            {
                carController.CanControll = false;
            }

            // The engine is stopped once, the first time speed drops below 60 while the tank is
            // empty.
            if (carController.VehicleSpeed < 60 && !noFuelEffectAdded)
            {
                noFuelEffectAdded = true;
                com.FenteRel.VehicleInput.VehicleInputManager.Instance.StopEngine();
            }
        }

       
        private void EnableDynamicTorqueControl()
        {
            
        }

        public void CancelFueling()
        {
            refuelingFuel = false;
            carController.CanControll = true;
            Debug.Log(engineTorque);
            EnableDynamicTorqueControl();
            Debug.Log("Enable engine torque...");
        }

        /// <summary>
        /// Control is removed and Update switches to refilling on its next run; the start event
        /// fires right away.
        /// </summary>
        public void RefuelFuelTank(int refuelSpeed)
        {
            Debug.Log("Refueling");
            DisableDynamicTorqueControl();

            carController.CanControll = false;

            refuelingFuel = true;
            RaiseOnRefuelingStarted(gameObject.GetInstanceID());
        }

        public void DisableDynamicTorqueControl()
        {
            
        }

        /// <summary>
        /// Fills the tank at once, unlike RefuelFuelTank, which fills over time, then restores
        /// control.
        /// </summary>
        public void RefillFullTank()
        {
            Debug.Log("RefillFullTank");
            isRunningOutOfFuel = false;
            currentFuel = fuelCapacity;
            refuelingFuel = false;
            RaiseOnRefuelingEnd(gameObject.GetInstanceID());
            carController.CanControll = true;
            EnableDynamicTorqueControl();
        }

        /// <summary>
        /// When false, Update neither burns nor refills fuel and fuelValue stops changing.
        /// </summary>
        public void SetFuelMeterEnabledAccordingToCarStatus(bool isCarEngineStarted)
        {
            this.isCarEngineStarted = isCarEngineStarted;
        }
    }

    [System.Serializable]
    public class FuelConfig
    {
        public float idelRpm;
        public float maxRpm;
        public float fuelUsage;
    }
}
