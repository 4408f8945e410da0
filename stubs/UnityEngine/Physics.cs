// Stand-in for UnityEngine's physics queries and colliders: real ray/box and ray/sphere tests against
// enabled Box/Sphere colliders (MeshCollider as its mesh bounds) on active objects; a Rigidbody moves by its
// velocity and gravity each frame (no collisions, no rotation); OnTriggerEnter when colliders start to overlap.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        /// <summary>
        /// Unity returns the transform and the attachedRigidbody of the hit body, which may sit on
        /// a parent object; this stub looks only at the collider's own object.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.GetComponent<Rigidbody>() : null;
    }

    public partial class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        static IEnumerable<Collider> Candidates(int layerMask)
        {
            foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) yield return c;
        }

        static List<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Candidates(layerMask))
                if (c.Intersect(ray, radius, maxDistance, out var hit)) hits.Add(hit);
            return hits;
        }

        static bool Nearest(List<RaycastHit> hits, out RaycastHit hit)
        {
            hit = default;
            if (hits.Count == 0) return false;
            hit = hits[0];
            foreach (var h in hits) if (h.distance < hit.distance) hit = h;
            return true;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Nearest(Cast(ray, 0f, maxDistance, layerMask), out hitInfo);
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray, out _, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);

        // Hits in no particular order, as Unity.
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Cast(ray, 0f, maxDistance, layerMask).ToArray();
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            RaycastAll(new Ray(origin, direction), maxDistance, layerMask);

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Nearest(Cast(ray, radius, maxDistance, layerMask), out hitInfo);

        // The pairs found overlapping at the last check, so that each entry is sent once.
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // Once a frame, after FixedUpdate: when an enabled collider starts to overlap (world bounds) an enabled trigger
        // collider and one of the two has a Rigidbody, OnTriggerEnter goes to the scripts of both, each given the other.
        internal static void SendTriggerEnter()
        {
            // Every layer takes part here, so unlike Unity, layers set to ignore each other in the
            // collision matrix still raise trigger entries.
            var all = new List<Collider>(Candidates(~0));
            var body = all.ConvertAll(c => c.GetComponent<Rigidbody>() != null);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!a.isTrigger && !b.isTrigger || !body[i] && !body[j]) continue;
                    Bounds p = a.bounds, q = b.bounds;
                    Vector3 lo = Vector3.Max(p.min, q.min), hi = Vector3.Min(p.max, q.max);
                    if (lo.x > hi.x || lo.y > hi.y || lo.z > hi.z || !now.Add((a, b)) || touching.Contains((a, b))) continue;
                    a.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                    b.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
                }
            touching = now;
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) => Linecast(start, end, out _, layerMask);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(start, end - start), out hitInfo, (end - start).magnitude, layerMask);
    }

    public abstract partial class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Bounds bounds
        {
            get
            {
                var (lo, hi) = LocalBox();
                return TransformBounds(transform.localToWorldMatrix, new Bounds((lo + hi) * 0.5f, hi - lo));
            }
        }

        // This collider alone, whatever its layer; a disabled one or one on an inactive object is not hit.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            return m_Enabled && gameObject.activeInHierarchy && Intersect(ray, 0f, maxDistance, out hitInfo);
        }

        // Local-space box of the shape (spheres override Intersect).
        internal virtual (Vector3, Vector3) LocalBox() => (Vector3.zero, Vector3.zero);

        // Ray (or swept sphere of the given radius, as the box grown by it) against the oriented box.
        // A ray starting inside the shape does not hit it, as in Unity.
        internal virtual bool Intersect(Ray ray, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            var (lo, hi) = LocalBox();
            if (hi.x < lo.x) return false;
            Matrix4x4 m = transform.localToWorldMatrix, inv = m.inverse;
            Vector3 s = LossyScale(m);
            // Growing the box by the radius gives it square corners, so near an edge or corner a
            // sphere cast can hit here where Unity's rounded sweep would miss.
            Vector3 grow = new Vector3(radius / Math.Max(s.x, 1e-6f), radius / Math.Max(s.y, 1e-6f), radius / Math.Max(s.z, 1e-6f));
            Vector3 o = inv.MultiplyPoint3x4(ray.origin), d = inv.MultiplyVector(ray.direction);
            if (!Slab(o, d, lo - grow, hi + grow, out float t, out int axis, out float sign) || t <= 0f || t > maxDistance) return false;
            Vector3 n = new Vector3(inv[axis, 0], inv[axis, 1], inv[axis, 2]) * sign;
            hit = new RaycastHit { collider = this, distance = t, point = ray.GetPoint(t) - n.normalized * radius, normal = n.normalized };
            return true;
        }

        // Entry parameter of o + t*d into the box; false when it misses or the box lies behind.
        internal static bool Slab(Vector3 o, Vector3 d, Vector3 lo, Vector3 hi, out float t, out int axis, out float sign)
        {
            double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
            t = 0; axis = 0; sign = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                double t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                float s = -1;
                if (t1 > t2) { var x = t1; t1 = t2; t2 = x; s = 1; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax || tmax < 0) return false;
            }
            t = (float)tmin;
            return true;
        }

        internal static Vector3 LossyScale(Matrix4x4 m) => new Vector3(
            new Vector3(m.m00, m.m10, m.m20).magnitude, new Vector3(m.m01, m.m11, m.m21).magnitude, new Vector3(m.m02, m.m12, m.m22).magnitude);

        internal static Bounds TransformBounds(Matrix4x4 m, Bounds b)
        {
            Vector3 c = m.MultiplyPoint3x4(b.center), e = b.extents;
            Vector3 ext = new Vector3(
                Math.Abs(m.m00) * e.x + Math.Abs(m.m01) * e.y + Math.Abs(m.m02) * e.z,
                Math.Abs(m.m10) * e.x + Math.Abs(m.m11) * e.y + Math.Abs(m.m12) * e.z,
                Math.Abs(m.m20) * e.x + Math.Abs(m.m21) * e.y + Math.Abs(m.m22) * e.z);
            return new Bounds(c, ext * 2f);
        }
    }

    public partial class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
        internal override (Vector3, Vector3) LocalBox() => (m_Center - m_Size * 0.5f, m_Center + m_Size * 0.5f);
    }

    public partial class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }
        internal override (Vector3, Vector3) LocalBox() => (m_Center - Vector3.one * m_Radius, m_Center + Vector3.one * m_Radius);

        // The sphere scales with the largest axis of the world scale, as Unity.
        internal override bool Intersect(Ray ray, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Matrix4x4 m = transform.localToWorldMatrix;
            Vector3 s = LossyScale(m), c = m.MultiplyPoint3x4(m_Center);
            float r = m_Radius * Math.Max(s.x, Math.Max(s.y, s.z)), R = r + radius;
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - R * R;
            if (q <= 0f) return false;
            float disc = b * b - q;
            if (disc < 0f) return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (t <= 0f || t > maxDistance) return false;
            Vector3 n = (ray.GetPoint(t) - c).normalized;
            hit = new RaycastHit { collider = this, distance = t, point = c + n * r, normal = n };
            return true;
        }
    }

    public partial class MeshCollider : Collider
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        internal override (Vector3, Vector3) LocalBox()
        {
            Mesh mesh = m_Mesh;
            if (mesh == null) { var f = GetComponent<MeshFilter>(); mesh = f != null ? f.sharedMesh : null; }
            if (mesh == null) return (Vector3.one, Vector3.zero);
            Bounds b = mesh.bounds;
            return (b.min, b.max);
        }
    }

    public partial class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public float drag;
        // Forces and torques received (world space); forces change the velocity, torques are only kept.
        public Vector3 force { get; private set; }
        public Vector3 torque { get; private set; }

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            force += f;
            float scale = mode == ForceMode.Impulse ? 1f / mass : mode == ForceMode.VelocityChange ? 1f
                : (mode == ForceMode.Force ? 1f / mass : 1f) * Time.fixedDeltaTime;
            // Velocity changes at once here, while Unity applies added forces at the next physics
            // step; kinematic bodies also take the change, which Unity ignores.
            velocity += f * scale;
        }

        internal override void EngineFrame()
        {
            if (isKinematic) return;
            // Gravity is fixed at 9.81 downward here instead of Unity's settable Physics.gravity,
            // each step uses the frame time rather than fixed physics steps, and drag is never
            // applied.
            if (useGravity) velocity += new Vector3(0f, -9.81f, 0f) * Time.deltaTime;
            transform.position += velocity * Time.deltaTime;
        }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * f, mode);
        public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddRelativeForce(new Vector3(x, y, z), mode);
        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) => torque += t;
        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);
        public void AddRelativeTorque(Vector3 t, ForceMode mode = ForceMode.Force) => AddTorque(transform.rotation * t, mode);
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddRelativeTorque(new Vector3(x, y, z), mode);
    }
}
