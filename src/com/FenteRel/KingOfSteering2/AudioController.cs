/*
 * Plays UI sound effects as FMOD one-shots at this object's position. It also stores the effect
 * and music volumes handed to its change handlers.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class AudioController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the last AudioController to wake holds it.
        /// </summary>
        public static AudioController Instance;

        public string buttonClickEvent;
        public string doorOpenEvent;
        public string doorCloseEvent;

        public float sfxVolume = 1f;
        public float musicVolume = 1f;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Volumes are stored without clamping; only sfxVolume above zero gates playback.
        /// </summary>
        public void OnSFXVolumeChanged(float value)
        {
            sfxVolume = value;
        }

        public void OnMusicVolumeChanged(float value)
        {
            musicVolume = value;
        }

        public void PlayButtonClick()
        {
            PlaySfx(buttonClickEvent);
        }

        public void PlayDoorOpen()
        {
            PlaySfx(doorOpenEvent);
        }

        public void PlayDoorClose()
        {
            PlaySfx(doorCloseEvent);
        }

        // Muted effects (volume 0) are not played at all.
        void PlaySfx(string soundEvent)
        {
            // An empty or null event name is skipped too, so an unassigned sound field plays
            // nothing.
            if (sfxVolume > 0f && !string.IsNullOrEmpty(soundEvent))
            {
                FMODUnity.RuntimeManager.PlayOneShot(soundEvent, transform.position);
            }
        }
    }
}
