/*
 * Each operation uses x and z only: a Vector3 taken in, by the constructor or by implicit
 * conversion, loses its y, so Dot and Distance on converted Vector3 values measure along the
 * ground. The struct is copied on assignment; Normalize changes the vector in place, while
 * normalized works on a copy.
 */
namespace UnityEngine
{
    /// <summary>
    /// A point or direction on the ground plane: Vector3 without its height. Converting back gives
    /// y = 0 unless a height is passed to toVector3.
    /// </summary>
    public struct VectorXZ
    {
        public float x;
        public float z;

        public VectorXZ(float x, float z)
        {
            this.x = x;
            this.z = z;
        }

        public VectorXZ(Vector3 v)
        {
            this.x = v.x;
            this.z = v.z;
        }

        public static VectorXZ zero { get { return new VectorXZ(0f, 0f); } }

        public float sqrMagnitude { get { return x * x + z * z; } }
        public float magnitude { get { return Mathf.Sqrt(sqrMagnitude); } }

        /// <summary>
        /// A zero vector stays zero.
        /// </summary>
        public VectorXZ normalized { get { VectorXZ v = this; v.Normalize(); return v; } }

        public void Normalize()
        {
            float m = magnitude;
            // Below 1E-05 the length counts as zero, and both parts become 0 instead of being
            // divided; (3,4) becomes (0.6,0.8), while (0.000001,0) becomes (0,0).
            if (m > 1E-05f)
            {
                x /= m;
                z /= m;
            }
            else
            {
                x = 0f;
                z = 0f;
            }
        }

        public Vector3 toVector3()
        {
            return new Vector3(x, 0f, z);
        }

        public Vector3 toVector3(float y)
        {
            return new Vector3(x, y, z);
        }

        public static float Dot(VectorXZ a, VectorXZ b)
        {
            return a.x * b.x + a.z * b.z;
        }

        public static float Distance(VectorXZ a, VectorXZ b)
        {
            // E.g. (1,2) and (4,6) differ by (-3,-4), giving 5.
            return (a - b).magnitude;
        }

        public static float SqrMagnitude(VectorXZ v)
        {
            return v.sqrMagnitude;
        }

        public static implicit operator VectorXZ(Vector3 v) { return new VectorXZ(v); }
        public static implicit operator Vector3(VectorXZ v) { return v.toVector3(); }

        public static VectorXZ operator +(VectorXZ a, VectorXZ b) { return new VectorXZ(a.x + b.x, a.z + b.z); }
        public static VectorXZ operator -(VectorXZ a, VectorXZ b) { return new VectorXZ(a.x - b.x, a.z - b.z); }
        // Mixed forms: with both conversions implicit, VectorXZ and Vector3 together would
        // otherwise be ambiguous. The result stays on the ground plane.
        public static VectorXZ operator +(VectorXZ a, Vector3 b) { return new VectorXZ(a.x + b.x, a.z + b.z); }
        public static VectorXZ operator -(VectorXZ a, Vector3 b) { return new VectorXZ(a.x - b.x, a.z - b.z); }
        public static VectorXZ operator -(VectorXZ a) { return new VectorXZ(-a.x, -a.z); }
        public static VectorXZ operator *(VectorXZ a, float d) { return new VectorXZ(a.x * d, a.z * d); }
        public static VectorXZ operator /(VectorXZ a, float d) { return new VectorXZ(a.x / d, a.z / d); }
        /// <summary>
        /// This compares floats exactly, unlike Unity's Vector3 ==, which allows a tiny tolerance,
        /// so values that differ only by rounding can compare unequal.
        /// </summary>
        public static bool operator ==(VectorXZ a, VectorXZ b) { return a.x == b.x && a.z == b.z; }
        public static bool operator !=(VectorXZ a, VectorXZ b) { return !(a == b); }

        public override bool Equals(object other)
        {
            // A boxed Vector3 never equals a VectorXZ here, even with the same x and z, since the
            // is check needs a VectorXZ.
            return other is VectorXZ && this == (VectorXZ)other;
        }

        public override int GetHashCode()
        {
            // Shifting z's hash stops swapped pairs such as (1,2) and (2,1) from always hashing
            // alike, as a plain xor would.
            return x.GetHashCode() ^ (z.GetHashCode() << 2);
        }
    }
}
