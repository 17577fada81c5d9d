// Stand-in for Unity's animation and audio holders (Animator, AnimationCurve, AnimationEvent, AudioSource …): they keep parameters and state; no clip plays and no animation event fires on its own.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private static readonly Dictionary<string, int> _hashes = new Dictionary<string, int>();
        private readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();
        private string _state;

        public RuntimeAnimatorController runtimeAnimatorController = new RuntimeAnimatorController();

        public static int StringToHash(string name)
        {
            if (!_hashes.TryGetValue(name, out var hash)) _hashes[name] = hash = _hashes.Count + 1;
            return hash;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => _state = stateName;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(_state);

        public void SetBool(int id, bool value) => _parameters[id] = value;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public bool GetBool(string name) => _parameters.TryGetValue(StringToHash(name), out var v) && (bool)v;
        public void SetFloat(int id, float value) => _parameters[id] = value;
        public void SetTrigger(int id) => _parameters[id] = true;
        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
    }

    public struct AnimatorStateInfo
    {
        private readonly string _name;

        public AnimatorStateInfo(string name) => _name = name;

        public bool IsName(string name) => _name == name;
    }

    public class AnimationEvent
    {
        public AnimatorStateInfo animatorStateInfo { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value, float inTangent = 0f, float outTangent = 0f)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (var i = 1; i < keys.Length; i++)
            {
                var a = keys[i - 1];
                var b = keys[i];
                if (time > b.time) continue;
                var dt = b.time - a.time;
                var t = (time - a.time) / dt;
                var t2 = t * t;
                var t3 = t2 * t;
                return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
            }
            return keys[keys.Length - 1].value;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }
}
