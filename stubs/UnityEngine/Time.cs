// Stand-in for UnityEngine.Time (Unity is not available here): simulated time advanced by the stand-in's
// Engine, scaled by timeScale; inside FixedUpdate deltaTime is the fixed step.
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        internal static float deltaTimeRaw, levelLoadTime;
        internal static bool inFixedStep;

        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Moves only when Advance is called, unlike Unity's, which reads the real clock and keeps
        /// changing within a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : deltaTimeRaw; } }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float frame)
        {
            frameCount++;
            unscaledDeltaTime = frame;
            unscaledTime += frame;
            deltaTimeRaw = frame * scale;
            time += deltaTimeRaw;
        }

        internal static void Reset()
        {
            time = unscaledTime = deltaTimeRaw = levelLoadTime = 0f;
            frameCount = 0;
            scale = 1f;
            fixedDeltaTime = 0.02f;
            inFixedStep = false;
        }
    }
}
