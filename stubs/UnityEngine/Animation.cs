// Stand-in for UnityEngine's legacy animation: clips, named states and their timing (time advances by
// Time.deltaTime * speed each frame while enabled); no pose is sampled.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class AnimationClip : Object
    {
        [SerializeField] float m_Length;
        [SerializeField] WrapMode m_WrapMode;
        public float length { get => m_Length; set => m_Length = value; }
        public WrapMode wrapMode { get => m_WrapMode; set => m_WrapMode = value; }
    }

    public sealed partial class AnimationState
    {
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public bool enabled { get; set; }
        public int layer { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float length => clip != null ? clip.length : 0f;
        // A zero-length clip reads as finished once time has moved (back to before the start when rewinding).
        public float normalizedTime
        {
            get => length > 0f ? time / length : Math.Sign(time);
            set => time = value * length;
        }

        internal void Advance(float dt)
        {
            time += dt * speed;
            WrapMode mode = wrapMode == WrapMode.Default ? WrapMode.Once : wrapMode;
            if (mode == WrapMode.Once && (speed >= 0f ? time >= length : time <= 0f))
            {
                enabled = false;
                time = 0f;
            }
        }
    }

    public sealed partial class Animation : Behaviour, IEnumerable
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] List<AnimationClip> m_Animations = new List<AnimationClip>();
        // State name for each entry of m_Animations added under another name (null: the clip's name).
        [SerializeField] List<string> m_Names = new List<string>();
        [SerializeField] WrapMode m_WrapMode;
        [SerializeField] bool m_PlayAutomatically = true;
        [NonSerialized] List<AnimationState> m_States;
        [NonSerialized] bool m_Touched;

        public AnimationClip clip { get => m_Animation; set => m_Animation = value; }
        public bool playAutomatically { get => m_PlayAutomatically; set => m_PlayAutomatically = value; }
        public WrapMode wrapMode { get => m_WrapMode; set { m_WrapMode = value; foreach (var s in States) s.wrapMode = value; } }
        public bool isPlaying { get { foreach (var s in States) if (s.enabled) return true; return false; } }

        List<AnimationState> States
        {
            get
            {
                if (m_States != null) return m_States;
                m_States = new List<AnimationState>();
                for (int i = 0; i < m_Animations.Count; i++)
                    if (m_Animations[i] != null) NewState(m_Animations[i], i < m_Names.Count ? m_Names[i] : null);
                if (m_Animation != null && Find(m_Animation.name) == null) NewState(m_Animation, null);
                return m_States;
            }
        }
        void NewState(AnimationClip c, string stateName)
        {
            var s = new AnimationState { name = stateName ?? c.name, clip = c, wrapMode = c.wrapMode != WrapMode.Default ? c.wrapMode : m_WrapMode };
            m_States.RemoveAll(x => x.name == s.name);
            m_States.Add(s);
        }
        AnimationState Find(string n) { foreach (var s in m_States) if (s.name == n) return s; return null; }

        public AnimationState this[string name] => name == null ? null : States.Find(s => s.name == name);
        public IEnumerator GetEnumerator() => States.ToArray().GetEnumerator();

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            _ = States;
            int i = m_Names.Count;
            while (i < m_Animations.Count) { m_Names.Add(null); i++; }
            m_Animations.Add(clip);
            m_Names.Add(newName);
            NewState(clip, newName);
        }

        public bool Play() => m_Animation != null && Play(m_Animation.name);
        // Starts the state from time 0 and stops the other states of its layer.
        public bool Play(string name)
        {
            m_Touched = true;
            var state = this[name];
            if (state == null) return false;
            foreach (var s in States)
                if (s != state && s.layer == state.layer) { s.enabled = false; s.time = 0f; }
            state.enabled = true;
            state.time = 0f;
            return true;
        }
        /// <summary>
        /// CrossFade switches at once here, exactly like Play; in Unity the named state fades in
        /// over fadeLength (0.3 seconds by default) while the others in its layer fade out.
        /// </summary>
        public void CrossFade(string name) => Play(name);
        public void CrossFade(string name, float fadeLength) => Play(name);
        public void Stop() { m_Touched = true; foreach (var s in States) { s.enabled = false; s.time = 0f; } }
        public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
        /// <summary>
        /// Empty here; Unity's Sample applies the pose of the current states to the object at once.
        /// </summary>
        public void Sample() { }

        internal override void EngineFrame()
        {
            if (!m_Touched)
            {
                m_Touched = true;
                if (m_PlayAutomatically) Play();
            }
            float dt = Time.deltaTime;
            foreach (var s in States.ToArray()) if (s.enabled) s.Advance(dt);
        }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public sealed partial class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public int length => keys.Length;
        public Keyframe this[int i] => keys[i];

        // Linear between keys, clamped outside them.
        public float Evaluate(float t)
        {
            // Tangents are ignored here; Unity evaluates between keys as a Hermite curve using
            // inTangent and outTangent, so curved or stepped keys give other values.
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return b.time > a.time ? a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time) : b.value;
                }
            return keys[keys.Length - 1].value;
        }
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
    }
}
