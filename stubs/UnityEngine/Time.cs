// Stand-in for the Unity engine's UnityEngine.Time: simulated time, advanced by the frame loop (EngineLoop) by
// EngineLoop.FrameTime per frame (deterministic, not the wall clock).
namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeScale { get => scale; set => scale = value < 0f ? 0f : value; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        internal static int frameCount { get; private set; }

        internal static void Advance(float frameTime)
        {
            frameCount++;
            unscaledDeltaTime = frameTime;
            unscaledTime += frameTime;
            deltaTime = frameTime * scale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            scale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
