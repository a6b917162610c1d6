// Stand-in for the Unity engine, written from the project's own calls, not from Unity's source.
namespace UnityEngine
{
    /// <summary>The stepped clock: scaled time for the game, unscaled for the host.</summary>
    public static class Time
    {
        internal static double timeAsDouble;
        internal static double unscaledTimeAsDouble;
        internal static bool inFixedStep;
        static float frameDeltaTime;
        static float unscaledFrameDeltaTime;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }

        public static float time
        {
            get { return (float)timeAsDouble; }
        }

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTime : frameDeltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return unscaledFrameDeltaTime; }
        }

        internal static void Reset()
        {
            timeAsDouble = 0;
            unscaledTimeAsDouble = 0;
            frameDeltaTime = 0;
            unscaledFrameDeltaTime = 0;
            inFixedStep = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }

        internal static void BeginFrame(float unscaledDelta)
        {
            frameCount++;
            unscaledFrameDeltaTime = unscaledDelta;
            // The scaled delta is not capped here, while Unity limits deltaTime by
            // Time.maximumDeltaTime.
            frameDeltaTime = unscaledDelta * timeScale;
            unscaledTimeAsDouble += unscaledDelta;
            timeAsDouble += frameDeltaTime;
        }
    }
}
