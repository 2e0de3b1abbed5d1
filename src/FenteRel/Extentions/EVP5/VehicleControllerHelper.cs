using UnityEngine;
using VehiclePhysics;

namespace FenteRel.Extentions.EVP5
{
    // Reads the car's speed and rpm from the vehicle's data bus and holds the car still while it
    // may not be driven (out of fuel, stopped at a checkpoint, no driver).
    public class VehicleControllerHelper : MonoBehaviour
    {
        private const int InputChannel = 0;
        private const int ThrottleInputId = 1;
        private const int BrakeInputId = 2;
        private const int VehicleChannel = 1;
        private const int SpeedId = 0;
        private const int EngineRpmId = 1;

        public WheelCollider FLWheelCollider;
        public WheelCollider FRWheelCollider;
        public WheelCollider RLWheelCollider;
        public WheelCollider RRWheelCollider;
        public bool CanControll = true;

        private VPVehicleController m_Vehicle;
        private VPBurnoutManager m_BurnoutManager;
        public VPBurnoutManager burnoutManager { get { return m_BurnoutManager; } }

        // Speed in km/h (the bus holds m/s scaled by 1000).
        public float VehicleSpeed { get { return m_Vehicle.data.Get(VehicleChannel, SpeedId) / 1000f * 3.6f; } }
        public float EngineRPM { get { return m_Vehicle.data.Get(VehicleChannel, EngineRpmId) / 1000f; } }

        void Awake()
        {
            m_Vehicle = GetComponent<VPVehicleController>();
            m_BurnoutManager = GetComponent<VPBurnoutManager>();
        }

        void FixedUpdate()
        {
            // The player's input is not written while the car is held, so the car reads this on its next step.
            if (!CanControll)
            {
                m_Vehicle.data.Set(InputChannel, ThrottleInputId, 0);
                m_Vehicle.data.Set(InputChannel, BrakeInputId, 10000);
            }
        }

        public void OnSetVehicleVolume(float value)
        {
            foreach (var source in GetComponentsInChildren<AudioSource>())
            {
                source.volume = value;
            }
        }
    }
}
