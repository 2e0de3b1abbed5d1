// Stand-in for Unity's Time: game time that each frame advances by a fixed 1/60 s; nothing sleeps.
namespace UnityEngine
{
    public static class Time
    {
        public const float FrameSeconds = 1f / 60f;
        public static float timeScale { get; set; } = 1f;
        public static float unscaledDeltaTime => FrameSeconds;
        public static float deltaTime => FrameSeconds * timeScale;
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = FrameSeconds;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float time { get; private set; }
        public static float fixedTime => time;
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This advances by 1/60 s each frame, so it never moves within a frame. Unity reads the
        /// real clock.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static int frameCount { get; private set; }
        static float levelLoadTime;

        internal static void Advance()
        {
            frameCount++;
            time += deltaTime;
            unscaledTime += unscaledDeltaTime;
        }
        internal static void LevelLoaded() => levelLoadTime = time;
        internal static void Reset() { time = unscaledTime = levelLoadTime = 0; frameCount = 0; timeScale = 1; }
    }
}
