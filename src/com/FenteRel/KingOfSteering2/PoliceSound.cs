/*
 * Keeps every enabled police siren in step with one global on/off setting.
 * RaiseOnPoliceSoundToggle stores the value in a static field and broadcasts it to subscribed
 * instances. An instance enabled later applies the stored value in OnEnable, so it starts in the
 * current state.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class PoliceSound : MonoBehaviour
    {
        public delegate void OnPoliceSoundToggle(bool isSoundOn);
        public static event OnPoliceSoundToggle onPoliceSoundToggle;

        public AudioSource policeSound;


        private bool isSoundOn = true;
        /// <summary>
        /// Shared by all instances and starts on, so sirens play until something turns them off.
        /// </summary>
        private static bool lastSoundOn = true;

        public static void RaiseOnPoliceSoundToggle(bool isSoundOn)
        {
            lastSoundOn = isSoundOn;
            if (onPoliceSoundToggle != null)
                onPoliceSoundToggle(isSoundOn);
        }
        void OnEnable()
        {
            onPoliceSoundToggle += new OnPoliceSoundToggle(PoliceSound_onPoliceSoundToggle);
            PoliceSound_onPoliceSoundToggle(lastSoundOn);
        }
        void OnDisable()
        {
            onPoliceSoundToggle -= new OnPoliceSoundToggle(PoliceSound_onPoliceSoundToggle);
        }

        private void PoliceSound_onPoliceSoundToggle(bool isSoundOn)
        {
            this.isSoundOn = isSoundOn;
            // Stopping first means turning the sound on always restarts the clip from the
            // beginning.
            policeSound.Stop();
            if (isSoundOn)
                policeSound.Play();
        }
        public void ToggleSound()
        {

        }
    }
}
