// Stand-in for Unity's Animator: parameters, layer weights, IK goals and the state last crossfaded to are kept as state; no animation plays, but the events of a state's clip reach the object by message at their times and its curves drive their float parameters.
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
    }

    [Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly List<string> layers = new List<string> { "Base Layer" };
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        readonly Dictionary<int, int> states = new Dictionary<int, int>();
        readonly Dictionary<AvatarIKGoal, Vector3> ikPositions = new Dictionary<AvatarIKGoal, Vector3>();
        readonly Dictionary<AvatarIKGoal, Quaternion> ikRotations = new Dictionary<AvatarIKGoal, Quaternion>();
        readonly Dictionary<AvatarIKGoal, float> ikPositionWeights = new Dictionary<AvatarIKGoal, float>(), ikRotationWeights = new Dictionary<AvatarIKGoal, float>();
        Vector3 lookAtPosition;
        float lookAtWeight;

        /// <summary>The controller's clips that carry animation events or parameter curves, by state name (e.g. "Driving.GetInVehicle").</summary>
        [Serializable] public class StateClip { public string state; public AnimationEvent[] events = new AnimationEvent[0]; public ParameterCurve[] curves = new ParameterCurve[0]; }
        /// <summary>A clip's curve that sets a float parameter of that name while the state lasts (an animated parameter).</summary>
        [Serializable] public class ParameterCurve { public string parameter; public AnimationCurve curve = new AnimationCurve(); }
        [SerializeField] List<StateClip> m_Clips = new List<StateClip>();
        readonly Dictionary<int, float> entered = new Dictionary<int, float>();

        public float speed { get; set; } = 1f;

        public static int StringToHash(string name) => (int)Png.Crc(Encoding.UTF8.GetBytes(name));

        public void SetFloat(string name, float value) => parameters[name] = value;
        /// <summary>Moves the value toward the target, reaching it after about dampTime seconds.</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(name);
            parameters[name] = dampTime > 0 ? current + (value - current) * Mathf.Clamp01(deltaTime / dampTime) : value;
        }
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;

        /// <summary>The controller is a blank placeholder: a layer asked for by name is added to it.</summary>
        public int GetLayerIndex(string layerName)
        {
            if (!layers.Contains(layerName)) layers.Add(layerName);
            return layers.IndexOf(layerName);
        }
        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;

        /// <summary>Enters the state; the events of its clip reach the object's components by message at their times while the state lasts.</summary>
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            int l = layer < 0 ? 0 : layer;
            states[l] = stateHashName;
            entered[l] = Time.time;
            foreach (var clip in m_Clips.Where(c => StringToHash(c.state) == stateHashName))
                foreach (var e in clip.events)
                    EngineHost.After(e.time / (speed > 0 ? speed : 1), () => { if (this != null && states[l] == stateHashName) gameObject.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver); });
        }
        void Update()
        {
            foreach (var clip in m_Clips)
                if (clip.curves.Length > 0)
                    foreach (var l in states.Keys.Where(l => states[l] == StringToHash(clip.state)))
                        foreach (var c in clip.curves) parameters[c.parameter] = c.curve.Evaluate((Time.time - entered[l]) * speed);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { fullPathHash = states.TryGetValue(layerIndex, out var h) ? h : 0 };

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => ikPositions[goal] = goalPosition;
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) => ikRotations[goal] = goalRotation;
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => ikPositionWeights[goal] = value;
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) => ikRotationWeights[goal] = value;
        public void SetLookAtPosition(Vector3 lookAtPosition) => this.lookAtPosition = lookAtPosition;
        public void SetLookAtWeight(float weight) => lookAtWeight = weight;
    }
}
