// Stand-in for UnityEngine: the Unity 4 component shortcuts of Component and GameObject (GetComponent on the same
// GameObject, null when absent), for the component types of the engine-math part.
namespace UnityEngine
{
    public partial class Component
    {
        public Animation animation => GetComponent<Animation>();
        public Camera camera => GetComponent<Camera>();
        public Collider collider => GetComponent<Collider>();
        public Renderer renderer => GetComponent<Renderer>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
        public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();
        public AudioSource audio => GetComponent<AudioSource>();
    }

    public sealed partial class GameObject
    {
        public Animation animation => GetComponent<Animation>();
        public Camera camera => GetComponent<Camera>();
        public Collider collider => GetComponent<Collider>();
        public Renderer renderer => GetComponent<Renderer>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
        public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();
        public AudioSource audio => GetComponent<AudioSource>();
    }
}
