// Stand-in for UnityEngine.Random (Unity is not available here): global seeded generator with the members the game calls.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly object gate = new object();
        private static int currentSeed = Environment.TickCount;
        private static System.Random rng = new System.Random(currentSeed);

        // Setting the seed restarts the sequence, so the same seed gives the same values.
        public static int seed
        {
            get { lock (gate) return currentSeed; }
            set { lock (gate) { currentSeed = value; rng = new System.Random(value); } }
        }

        // Uniform in [0, 1], both ends included.
        private static float Value01()
        {
            lock (gate) return rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);
        }

        // Max is excluded; min == max gives min; min > max gives a value in (max, min].
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            long span = Math.Abs((long)max - min);
            long r;
            lock (gate) r = rng.NextInt64(span);
            return min < max ? (int)(min + r) : (int)(min - r);
        }

        // Both ends included.
        public static float Range(float min, float max) => min + (max - min) * Value01();

        // Uniform point inside the unit circle.
        public static Vector2 insideUnitCircle
        {
            get
            {
                double radius = Math.Sqrt(Value01()), angle = Value01() * 2.0 * Math.PI;
                return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
            }
        }
    }
}
