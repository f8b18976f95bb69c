// Stand-in for Unity's Mathf: float maths helpers with Unity's clamping and rounding rules.
using System;

namespace UnityEngine
{
    public struct Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public const float Rad2Deg = 57.29578f;

        public static float Sin(float f)
        {
            return (float)Math.Sin(f);
        }

        public static float Cos(float f)
        {
            return (float)Math.Cos(f);
        }

        public static float Atan2(float y, float x)
        {
            return (float)Math.Atan2(y, x);
        }

        public static float Floor(float f)
        {
            return (float)Math.Floor(f);
        }

        // Halves round to the even number, as in Unity (Math.Round).
        public static float Round(float f)
        {
            return (float)Math.Round(f);
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static int Min(int a, int b)
        {
            return a < b ? a : b;
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
                value = min;
            else if (value > max)
                value = max;
            return value;
        }

        public static int Clamp(int value, int min, int max)
        {
            if (value < min)
                value = min;
            else if (value > max)
                value = max;
            return value;
        }

        public static float Clamp01(float value)
        {
            if (value < 0f)
                return 0f;
            if (value > 1f)
                return 1f;
            return value;
        }

        // t is clamped to 0..1.
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        // Like Lerp, but goes the short way round when the angles wrap at 360 degrees.
        public static float LerpAngle(float a, float b, float t)
        {
            float delta = b - a;
            delta = Clamp(delta - Floor(delta / 360f) * 360f, 0f, 360f);
            if (delta > 180f)
                delta -= 360f;
            return a + delta * Clamp01(t);
        }

        // Where value lies between a and b, as 0..1; 0 when a == b.
        public static float InverseLerp(float a, float b, float value)
        {
            if (a != b)
                return Clamp01((value - a) / (b - a));
            return 0f;
        }
    }
}
