// Stand-in for UnityEngine.Time: the clock the runner advances each frame (scaled and unscaled time, frame count,
// fixed step, time since the last scene load).
namespace UnityEngine
{
    public class Time
    {
        internal static float s_Time;
        internal static float s_DeltaTime;
        internal static float s_UnscaledTime;
        internal static float s_UnscaledDeltaTime;
        internal static float s_TimeScale = 1f;
        internal static int s_FrameCount;
        internal static float s_Realtime;
        internal static float s_FixedDeltaTime = 0.02f;
        internal static float s_FixedTime;
        internal static float s_LevelLoadTime;
        internal static float s_MaximumDeltaTime = 0.3333333f;
        internal static bool s_InFixedStep;
        internal static float s_SmoothDeltaTime;

        internal static void ResetClock()
        {
            s_Time = 0f;
            s_DeltaTime = 0f;
            s_UnscaledTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_TimeScale = 1f;
            s_FrameCount = 0;
            s_Realtime = 0f;
            s_FixedDeltaTime = 0.02f;
            s_FixedTime = 0f;
            s_LevelLoadTime = 0f;
            s_MaximumDeltaTime = 0.3333333f;
            s_InFixedStep = false;
            s_SmoothDeltaTime = 0f;
        }

        public static float time
        {
            get { return s_InFixedStep ? s_FixedTime : s_Time; }
        }

        public static float deltaTime
        {
            get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; }
        }

        public static float unscaledTime
        {
            get { return s_UnscaledTime; }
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
                // Only negative values are refused here. Unity logs this same error for values
                // above 100 as well, but this stub stores them.
                if (value < 0f)
                {
                    Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
                    return;
                }
                s_TimeScale = value;
            }
        }

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        public static float realtimeSinceStartup
        {
            // Stays fixed until the runner updates s_Realtime. Unity reads the real clock, so its
            // value also moves within a frame.
            get { return s_Realtime; }
        }

        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
            set { s_FixedDeltaTime = value > 0.0001f ? value : 0.0001f; }
        }

        public static float fixedTime
        {
            get { return s_FixedTime; }
        }

        public static float timeSinceLevelLoad
        {
            get { return s_Time - s_LevelLoadTime; }
        }
    }
}
