// Stand-in for Unity's animation and audio holders (Animator, AnimationCurve, AnimationEvent, AudioSource …): they keep parameters and state;
// no clip plays, but a played state whose clip (of the same name on the runtimeAnimatorController) has events calls each
// event's function on the animator's GameObject (SendMessage) at the event's time, as the engine does. A controller's
// default state (defaultState, the stand-in's own) plays from its start whenever the animator's object becomes active.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private static readonly Dictionary<string, int> _hashes = new Dictionary<string, int>();
        private readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();
        private string _state;
        private static readonly List<Animator> s_playing = new List<Animator>();
        private AnimationClip _clip;
        private float _clipTime;

        public RuntimeAnimatorController runtimeAnimatorController = new RuntimeAnimatorController();

        public static int StringToHash(string name)
        {
            // Hashes are handed out in the order names are first asked for (1, 2, 3…), so one name
            // may get different numbers in different runs, while Unity's hash depends only on the
            // name.
            if (!_hashes.TryGetValue(name, out var hash)) _hashes[name] = hash = _hashes.Count + 1;
            return hash;
        }

        /// <summary>
        /// The layer is ignored here, and there is only one current state, while Unity plays the
        /// state on the given layer.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            _state = stateName;
            _clip = System.Array.Find(runtimeAnimatorController.animationClips, c => c.name == stateName && c.events.Length > 0);
            _clipTime = normalizedTime * (_clip?.length ?? 0f);
            if (_clip != null && s_playing.Count == 0) EngineLoop.BeforeFrame += FireEvents;
            if (_clip != null && !s_playing.Contains(this)) s_playing.Add(this);
        }

        // the played clip's events whose time has come, each once, while the animator runs
        private static void FireEvents()
        {
            foreach (var a in s_playing.ToArray())
            {
                var from = a._clipTime;
                a._clipTime += Time.deltaTime;
                if (a == null || !a.isActiveAndEnabled || a._clip == null) a._clip = null;
                else
                    foreach (var e in a._clip.events)
                        if (e.time >= from && e.time < a._clipTime && a._clip != null)
                        {
                            e.animatorStateInfo = new AnimatorStateInfo(a._state);
                            a.gameObject.SendMessage(e.functionName, e);
                        }
                if (a._clip == null || a._clipTime > a._clip.length) s_playing.Remove(a);
            }
            if (s_playing.Count == 0) EngineLoop.BeforeFrame -= FireEvents;
        }

        // the object became active: the default state plays (before the scripts' OnEnable, which may play another)
        internal void PlayDefaultState()
        {
            if (enabled && runtimeAnimatorController.defaultState != null) Play(runtimeAnimatorController.defaultState);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(_state);

        public void SetBool(int id, bool value) => _parameters[id] = value;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public bool GetBool(string name) => _parameters.TryGetValue(StringToHash(name), out var v) && (bool)v;
        public void SetFloat(int id, float value) => _parameters[id] = value;
        /// <summary>
        /// A trigger stays true here because no transition ever consumes it, while Unity resets a
        /// trigger once a transition uses it.
        /// </summary>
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
        public string functionName = "";
        public float time;
        public AnimatorStateInfo animatorStateInfo { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        public string defaultState { get; set; }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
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

        public AnimationCurve() { }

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

        /// <summary>
        /// isPlaying stays true until Stop is called, because nothing plays, while Unity turns it
        /// false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }
}
