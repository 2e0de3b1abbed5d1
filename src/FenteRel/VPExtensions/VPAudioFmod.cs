/*
 * Reads throttle and engine rpm from the vehicle's data bus on every fixed step. A sharp throttle
 * lift while rpm is above exhaustBlastRpm plays the blast one-shot and raises onExhaustBlast. The
 * engine loop is a separate FMOD instance that StartEngine and StopEngine create and stop.
 */
using UnityEngine;
using VehiclePhysics;

namespace FenteRel.VPExtensions
{
    // Engine and exhaust sounds of the car: the engine loop runs between StartEngine and StopEngine;
    // lifting off the throttle at high rpm blasts the exhaust.
    public class VPAudioFmod : VehicleBehaviour
    {
        /// <summary>
        /// Channel and id pairs used to read vehicle.data: throttle from the input channel, rpm
        /// from the vehicle channel.
        /// </summary>
        const int InputChannel = 0;
        const int ThrottleInputId = 1;
        const int VehicleChannel = 1;
        const int EngineRpmId = 1;

        public string engineEvent;
        public string exhaustBlastEvent;
        public bool enableExhaustFireSound = true;
        /// <summary>
        /// Compared with the rpm value after it has been divided by 1000.
        /// </summary>
        public float exhaustBlastRpm = 5000f;

        public delegate void OnExhaustBlast();
        public event OnExhaustBlast onExhaustBlast;

        private FMOD.Studio.EventInstance m_Engine;
        private float m_LastThrottle;
        /// <summary>
        /// Starting at -1 lets the first blast through as soon as Time.time exceeds 0.
        /// </summary>
        private float m_LastBlastTime = -1f;

        public void StartEngine()
        {
            // The validity check stops repeated calls from creating a second engine instance.
            if (!m_Engine.isValid())
            {
                m_Engine = FMODUnity.RuntimeManager.CreateInstance(engineEvent);
                m_Engine.start();
            }
        }

        public void StopEngine()
        {
            if (m_Engine.isValid())
            {
                // The engine fades out, then release frees the instance.
                m_Engine.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                m_Engine.release();
            }
        }

        public override void FixedUpdateVehicle()
        {
            // Both raw values are scaled down: for example, a raw throttle of 8000 becomes 0.8 and
            // passes the 0.5 check on the previous step.
            float throttle = vehicle.data.Get(InputChannel, ThrottleInputId) / 10000f;
            float rpm = vehicle.data.Get(VehicleChannel, EngineRpmId) / 1000f;
            // One blast a second at most.
            if (m_LastThrottle > 0.5f && throttle < 0.1f && rpm > exhaustBlastRpm && Time.time - m_LastBlastTime > 1f)
            {
                // The time is recorded even when the sound is disabled, so the event also keeps to
                // the one-second limit.
                m_LastBlastTime = Time.time;
                if (enableExhaustFireSound)
                {
                    FMODUnity.RuntimeManager.PlayOneShot(exhaustBlastEvent, transform.position);
                }
                if (onExhaustBlast != null)
                {
                    onExhaustBlast();
                }
            }
            // Saved on every step, so the lift test always compares two consecutive fixed steps.
            m_LastThrottle = throttle;
        }
    }
}
