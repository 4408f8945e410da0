// Stand-in for UnityEngine's audio: no sound is made; an AudioSource plays for its clip's length / pitch.
namespace UnityEngine
{
    public sealed partial class AudioClip : Object
    {
        [SerializeField] float m_Length;
        public float length { get => m_Length; set => m_Length = value; }
        public int frequency { get; set; } = 44100;
    }

    public sealed partial class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [System.NonSerialized] bool m_Playing, m_Paused, m_Touched;
        [System.NonSerialized] float m_OneShotLeft;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        // Position in the clip, in seconds.
        [System.NonSerialized] float m_Time;
        public float time { get => m_Time; set => m_Time = value; }
        public bool isPlaying => m_Playing || m_OneShotLeft > 0f;

        public void Play()
        {
            m_Touched = true;
            if (m_Clip == null) return;
            if (!m_Paused) time = 0f;
            m_Paused = false;
            m_Playing = true;
        }
        /// <summary>
        /// The delay is ignored here and playback starts at once; Unity starts after that many
        /// samples.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void Pause() { if (m_Playing) { m_Playing = false; m_Paused = true; } }
        public void Stop() { m_Touched = true; m_Playing = m_Paused = false; m_OneShotLeft = 0f; time = 0f; }
        // Overlays the clip; the source counts as playing until it has run out.
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            m_Touched = true;
            if (clip != null) m_OneShotLeft = Mathf.Max(m_OneShotLeft, clip.length);
        }

        internal override void EngineFrame()
        {
            if (!m_Touched)
            {
                m_Touched = true;
                if (m_PlayOnAwake) Play();
            }
            // Negative pitch still moves time forward here; in Unity it plays the clip in reverse.
            float step = Time.deltaTime * Mathf.Abs(m_Pitch);
            if (m_OneShotLeft > 0f) m_OneShotLeft -= step;
            if (!m_Playing) return;
            time += step;
            float len = m_Clip != null ? m_Clip.length : 0f;
            if (time < len) return;
            if (m_Loop && len > 0f) time %= len;
            else { m_Playing = false; time = 0f; }
        }
    }

    public sealed partial class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
