/*
 * Plays one FMOD music event at a time from a list of event paths. Awake publishes the component
 * as Instance. StartMusic releases the current event before it creates the track at currentTrack,
 * and OnMusicChange advances that index and restarts the music.
 */
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class GameMusic : MonoBehaviour
    {
        public static GameMusic Instance;

        public string[] musicTracks;
        public int currentTrack;

        private FMOD.Studio.EventInstance m_Music;

        void Awake()
        {
            Instance = this;
        }

        public void StartMusic()
        {
            StopMusic();
            if (musicTracks.Length == 0)
            {
                return;
            }
            // currentTrack must lie within musicTracks; it is not clamped here.
            m_Music = FMODUnity.RuntimeManager.CreateInstance(musicTracks[currentTrack]);
            m_Music.start();
        }

        public void StopMusic()
        {
            // A default handle is not valid, so the first call has nothing to stop.
            if (m_Music.isValid())
            {
                m_Music.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                m_Music.release();
            }
        }

        // Moves to the next track, wrapping to the first after the last.
        public void OnMusicChange()
        {
            if (musicTracks.Length == 0)
            {
                return;
            }
            // Example: with 3 tracks, index 2 becomes (2 + 1) % 3 = 0.
            currentTrack = (currentTrack + 1) % musicTracks.Length;
            StartMusic();
        }
    }
}
