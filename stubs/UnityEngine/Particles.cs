// Stand-in for UnityEngine's particle components (Shuriken ParticleSystem and legacy ParticleEmitter): value holders.
namespace UnityEngine
{
    public sealed partial class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public float playbackSpeed = 1f;
        public bool playOnAwake = true;
        public bool loop = true;
        public float duration = 5f;
        public float startDelay;
        [System.NonSerialized] bool m_Playing;
        [System.NonSerialized] float m_Time;
        public float time { get => m_Time; set => m_Time = value; }
        public bool isPlaying => m_Playing;

        public void Play() => Play(true);
        public void Play(bool withChildren) { m_Playing = true; if (withChildren) ForChildren(p => p.Play(false)); }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { m_Playing = false; if (withChildren) ForChildren(p => p.Stop(false)); }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { time = 0f; if (withChildren) ForChildren(p => p.Clear(false)); }
        public void Simulate(float t) => Simulate(t, true, true);
        public void Simulate(float t, bool withChildren) => Simulate(t, withChildren, true);
        public void Simulate(float t, bool withChildren, bool restart)
        {
            time = restart ? t : time + t;
            m_Playing = false;
            if (withChildren) ForChildren(p => p.Simulate(t, false, restart));
        }

        void ForChildren(System.Action<ParticleSystem> act)
        {
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) act(p);
        }
    }

    public partial class ParticleEmitter : Component
    {
        public bool enabled = true;
        public bool emit = true;
        /// <summary>
        /// particleCount is always 0 and Emit and ClearParticles do nothing here, whereas Unity's
        /// legacy emitter spawns, counts and clears real particles.
        /// </summary>
        public int particleCount => 0;
        public void ClearParticles() { }
        public void Emit() { }
        public void Emit(int count) { }
    }
}
