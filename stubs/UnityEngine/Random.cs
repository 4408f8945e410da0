// Stand-in for UnityEngine.Random: one shared generator, seed settable.
using System;

namespace UnityEngine
{
    public partial struct Random
    {
        static int s_Seed = Environment.TickCount;
        static System.Random s_Rng = new System.Random(s_Seed);

        static bool s_Fixed;

        public static int seed { get => s_Seed; set { if (!s_Fixed) Seed(value); } }
        static void Seed(int value) { s_Seed = value; s_Rng = new System.Random(value); }
        /// <summary>Host: one fixed sequence from this seed; the game's own re-seeding (from the clock) is then ignored.</summary>
        internal static void Fix(int value) { s_Fixed = true; Seed(value); }
        public static float value => (float)s_Rng.NextDouble();
        // Inclusive of both ends, as Unity.
        public static float Range(float min, float max) => min + (max - min) * (float)(s_Rng.Next(0, 16777217) / 16777216.0);
        // Max excluded; max <= min returns min.
        public static int Range(int min, int max) => max <= min ? min : s_Rng.Next(min, max);
        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    var v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
    }
}
