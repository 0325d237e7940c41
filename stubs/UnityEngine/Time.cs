// Stand-in for the engine's UnityEngine.Time. Engine.Frame(dt) advances it by one frame.
namespace UnityEngine
{
    /// <summary>
    /// Advance counts one frame and adds its dt, negative taken as zero, to unscaled time, and dt
    /// times timeScale to time.
    /// </summary>
    public static class Time
    {
        static float scale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        static float levelLoadTime;

        internal static void Advance(float dt)
        {
            if (dt < 0f) dt = 0f;
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * scale;
            time += deltaTime;
        }

        internal static void MarkLevelLoad() { levelLoadTime = time; }

        internal static void ResetState()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = levelLoadTime = 0f;
            frameCount = 0;
            scale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
