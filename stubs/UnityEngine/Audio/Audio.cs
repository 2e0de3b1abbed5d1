// Stand-in for Unity's audio: an AudioSource keeps its clip and volume and plays from Play until Stop; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object { internal AudioClip() { } }

    public class AudioSource : Behaviour
    {
        bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying => playing && enabled && gameObject.activeInHierarchy;
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }
}
