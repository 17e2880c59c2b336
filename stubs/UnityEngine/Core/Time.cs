// Stand-in for Unity's UnityEngine.Time: the frame loop's clocks (scaled and unscaled), advanced by Engine.Step.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_UnscaledTime, s_FixedTime;
        internal static float s_DeltaTime, s_UnscaledDeltaTime;
        internal static float s_FixedDeltaTime = 0.02f, s_TimeScale = 1f;
        internal static int s_FrameCount;
        internal static bool s_InFixedStep;

        /// <summary>Scaled time; inside FixedUpdate it is the fixed step's time, as in Unity.</summary>
        public static float time => (float)(s_InFixedStep ? s_FixedTime : s_Time);
        public static float deltaTime => s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime;
        public static float unscaledTime => (float)s_UnscaledTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        public static float fixedTime => (float)s_FixedTime;
        public static float fixedDeltaTime { get => s_FixedDeltaTime; set => s_FixedDeltaTime = value > 0.0001f ? value : 0.0001f; }
        public static float timeScale { get => s_TimeScale; set => s_TimeScale = value < 0f ? 0f : value; }
        public static int frameCount => s_FrameCount;
        /// <summary>Unscaled seconds the frame loop has run (wall-clock time when paced by Engine.RunRealtime).</summary>
        public static float realtimeSinceStartup => (float)s_UnscaledTime;

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_FixedTime = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_FixedDeltaTime = 0.02f;
            s_TimeScale = 1f;
            s_FrameCount = 0;
            s_InFixedStep = false;
        }
    }
}
