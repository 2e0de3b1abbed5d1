/*
 * Switches the garage's FMOD snapshot between a menu mix and a car-configuration mix. Instance is
 * set in Awake, and both public setters go through SetSnapshot, which keeps a single event handle.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class GarageAudioController : MonoBehaviour
    {
        public static GarageAudioController Instance;

        public string menuSnapshot;
        public string carConfigSnapshot;

        private FMOD.Studio.EventInstance m_Snapshot;

        void Awake()
        {
            Instance = this;
        }

        public void SetMenuSnapshot()
        {
            SetSnapshot(menuSnapshot);
        }

        public void SetCarConfigSnapshot()
        {
            SetSnapshot(carConfigSnapshot);
        }

        // Only one snapshot is active: the previous one fades out as the new one starts.
        void SetSnapshot(string snapshot)
        {
            if (m_Snapshot.isValid())
            {
                m_Snapshot.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                // Release lets FMOD free the instance once its fade ends, so the handle can be
                // overwritten next.
                m_Snapshot.release();
            }
            // Calling the same setter twice restarts the same snapshot.
            m_Snapshot = FMODUnity.RuntimeManager.CreateInstance(snapshot);
            m_Snapshot.start();
        }
    }
}
