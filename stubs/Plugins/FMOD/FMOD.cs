// Stand-in for FMOD Studio: events and emitters are state holders (playing, volume, parameters, 3D position); nothing is heard.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FMOD
{
    public struct VECTOR { public float x, y, z; }
    public struct ATTRIBUTES_3D { public VECTOR position, velocity, forward, up; }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }
    public enum PLAYBACK_STATE { PLAYING, SUSTAINING, STOPPED, STARTING, STOPPING }

    public struct EventDescription
    {
        internal string path;
        public bool isValid() => path != null;
        public void is3D(out bool is3D) => is3D = path != null;
    }

    public struct EventInstance
    {
        internal class State
        {
            public string path;
            public bool released;
            public PLAYBACK_STATE playback = PLAYBACK_STATE.STOPPED;
            public float volume = 1f;
            public ATTRIBUTES_3D attributes;
            public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
            public Transform attachedTo;
        }
        internal State state;

        public bool isValid() => state != null && !state.released;
        /// <summary>
        /// Playback stays PLAYING until stop is called, because nothing here ever reaches an end
        /// the way a real event does.
        /// </summary>
        public void start() { if (isValid()) state.playback = PLAYBACK_STATE.PLAYING; }
        /// <summary>
        /// The mode is ignored and playback becomes STOPPED at once, whereas FMOD with ALLOWFADEOUT
        /// passes through STOPPING while the event fades out.
        /// </summary>
        public void stop(STOP_MODE mode) { if (isValid()) state.playback = PLAYBACK_STATE.STOPPED; }
        public void release() { if (state != null) state.released = true; }
        public void getPlaybackState(out PLAYBACK_STATE playback) => playback = isValid() ? state.playback : PLAYBACK_STATE.STOPPED;
        public void setVolume(float volume) { if (isValid()) state.volume = volume; }
        public void getVolume(out float volume) => volume = isValid() ? state.volume : 0f;
        public void set3DAttributes(ATTRIBUTES_3D attributes) { if (isValid()) state.attributes = attributes; }
        public void setParameterValue(string name, float value) { if (isValid()) state.parameters[name] = value; }
        public void getParameterValue(string name, out float value) => value = isValid() && state.parameters.TryGetValue(name, out var v) ? v : 0f;
    }
}

namespace FMODUnity
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class EventRefAttribute : PropertyAttribute { }

    public static class RuntimeUtils
    {
        public static void EnforceLibraryOrder() { }
        public static FMOD.VECTOR ToFMODVector(this Vector3 v) => new FMOD.VECTOR { x = v.x, y = v.y, z = v.z };
        public static FMOD.ATTRIBUTES_3D To3DAttributes(Transform t) => new FMOD.ATTRIBUTES_3D
        {
            position = t.position.ToFMODVector(), forward = t.forward.ToFMODVector(), up = t.up.ToFMODVector(),
        };
        public static FMOD.ATTRIBUTES_3D To3DAttributes(Vector3 position) => new FMOD.ATTRIBUTES_3D
        {
            position = position.ToFMODVector(), forward = Vector3.forward.ToFMODVector(), up = Vector3.up.ToFMODVector(),
        };
    }

    public static class RuntimeManager
    {
        public static FMOD.Studio.EventInstance CreateInstance(string path) =>
            new FMOD.Studio.EventInstance { state = new FMOD.Studio.EventInstance.State { path = path } };

        /// <summary>
        /// Any non-null path gives a valid description here, whereas FMOD's RuntimeManager throws
        /// EventNotFoundException for a path that no loaded bank holds.
        /// </summary>
        public static FMOD.Studio.EventDescription GetEventDescription(string path) => new FMOD.Studio.EventDescription { path = path };

        public static void PlayOneShot(string path, Vector3 position = default)
        {
            var instance = CreateInstance(path);
            instance.set3DAttributes(RuntimeUtils.To3DAttributes(position));
            instance.start();
            instance.release();
        }

        public static void AttachInstanceToGameObject(FMOD.Studio.EventInstance instance, Transform transform, Rigidbody rigidbody)
        {
            if (!instance.isValid()) return;
            instance.state.attachedTo = transform;
            instance.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
        }
    }

    public class StudioEventEmitter : MonoBehaviour
    {
        [EventRef] public string Event = "";
        FMOD.Studio.EventInstance instance;

        public bool IsPlaying() => instance.isValid() && instance.state.playback == FMOD.Studio.PLAYBACK_STATE.PLAYING;

        public void Play()
        {
            if (string.IsNullOrEmpty(Event)) return;
            if (!instance.isValid()) instance = RuntimeManager.CreateInstance(Event);
            RuntimeManager.AttachInstanceToGameObject(instance, transform, GetComponent<Rigidbody>());
            instance.start();
        }

        public void Stop() => instance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }
}
