// Stand-in for Unity's Random: one shared pseudo-random generator.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Rng = new System.Random();

        // An emptied world (EngineLoop.Reset) draws the same numbers each time.
        internal static void Reset()
        {
            s_Rng = new System.Random(1);
        }

        // 0..1, both ends included.
        public static float value
        {
            get { return (float)(s_Rng.Next(0, 16777217) / 16777216.0); }
        }

        // min..max, both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // min..max-1 (max excluded); min when they are equal; max+1..min when max < min.
        public static int Range(int min, int max)
        {
            if (max == min)
                return min;
            if (max < min)
                return s_Rng.Next(max + 1, min + 1);
            return s_Rng.Next(min, max);
        }
    }
}
