// Stand-in for Unity's Time: game time advanced by EngineLoop.Step, scaled by timeScale.
namespace UnityEngine
{
    public class Time
    {
        internal static double s_Time;
        internal static double s_Realtime;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static float s_TimeScale = 1f;
        internal static int s_FrameCount;

        public static float time
        {
            get { return (float)s_Time; }
        }

        public static float deltaTime
        {
            get { return s_DeltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_UnscaledDeltaTime; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set
            {
                if (value < 0f)
                {
                    Debug.LogError("Time.timeScale is out of range. The value cannot be negative.");
                    return;
                }
                s_TimeScale = value;
            }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        // Frame time without timeScale since the start (the frame loop's clock, not the wall clock).
        public static float realtimeSinceStartup
        {
            get { return (float)s_Realtime; }
        }

        /// <summary>
        /// Unlike Unity, which caps deltaTime at Time.maximumDeltaTime, this stub scales any
        /// unscaledDelta straight through, so one long step yields an equally long scaled
        /// deltaTime.
        /// </summary>
        internal static void Advance(float unscaledDelta)
        {
            s_FrameCount++;
            s_Realtime += unscaledDelta;
            s_UnscaledDeltaTime = unscaledDelta;
            s_DeltaTime = unscaledDelta * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_Realtime = 0;
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_TimeScale = 1f;
            s_FrameCount = 0;
        }
    }
}
