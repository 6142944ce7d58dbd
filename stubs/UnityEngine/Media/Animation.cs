// Part of the stand-in for the Unity engine: Animator, Animation and animation assets (states are recorded; no pose is computed).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float normalizedTime;
        public bool IsName(string name) => name != null && name == stateName;
    }

    // No controller data is here: a state stands for a clip of one second, so normalizedTime counts
    // the seconds since Play (from the normalizedTime given to it), scaled by speed.
    public class Animator : Behaviour
    {
        class Layer { public string state; public float start, offset; }
        readonly Dictionary<int, Layer> layers = new Dictionary<int, Layer>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public bool isInitialized => isActiveAndEnabled;
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            var l = Get(layer < 0 ? 0 : layer);
            l.state = stateName; l.start = Time.time; l.offset = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime;
        }
        Layer Get(int layer) { if (!layers.TryGetValue(layer, out var l)) layers[layer] = l = new Layer { start = Time.time }; return l; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var l = Get(layerIndex);
            // The game's controllers scale a state's speed by the float parameter "speed" (-1 plays it backwards).
            float scale = parameters.TryGetValue("speed", out var s) && s is float f ? f : 1f;
            return new AnimatorStateInfo { stateName = l.state, normalizedTime = l.offset + (Time.time - l.start) * speed * scale };
        }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }
    }

    // Legacy animation: Play records the clip's name.
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        string playing;
        public bool Play(string animation) { playing = animation; return true; }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time)); }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float t = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, t), new Keyframe(timeEnd, valueEnd, t, 0));
        }
        // Cubic Hermite between neighbouring keys, clamped outside the key range.
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            if (time >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            int i = 1;
            while (keys[i].time < time) i++;
            Keyframe a = keys[i - 1], b = keys[i];
            float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
    }
}
