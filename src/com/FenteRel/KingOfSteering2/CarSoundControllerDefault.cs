/*
 * Declares an engine-audio setup made of a start clip, RPM-band clips and matching pitch ranges.
 * Gear always reads 0, and both sound methods are empty.
 */
using DrabeNia.Rally;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class CarSoundControllerDefault : MonoBehaviour
    {
        /// <summary>
        /// The lowest and highest pitch for one RPM sound.
        /// </summary>
        [System.Serializable]
        public struct SoundPitchSetting
        {
            public float minPitch;
            public float maxPitch;
        }
        public AudioClip engineStartClip;
        public AudioClip[] engineClipsRPM;
        public SoundPitchSetting[] engineRPMPitch;
        private AudioSource engineStartSound;
        private AudioSource[] engineRPMSound;
        private AudioSource engineUnloadSound;
        private AudioSource engineSoundIdle;

        /// <summary>
        /// Returns 0 in every case.
        /// </summary>
        public int Gear { get { return 0; } }

        private void InitializeSound()
        {

        }

        private void UpdateSound()
        {

        }

    }
}
