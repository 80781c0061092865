// Stand-in for UnityEngine's Time (engine not available here): game time that the host advances 1/30 s a frame.
namespace UnityEngine
{
    /// <summary>
    /// Frame time: each frame lasts 1/30 s of unscaled time and 1/30 * timeScale of game time.
    /// </summary>
    public static class Time
    {
        private const double Step = 1.0 / 30.0;
        internal static double now;
        private static double unscaledNow;
        private static float scale = 1f;

        public static float deltaTime
        {
            get { return (float)(Step * scale); }
        }

        public static float unscaledDeltaTime
        {
            get { return (float)Step; }
        }

        public static float time
        {
            get { return (float)now; }
        }

        public static float unscaledTime
        {
            get { return (float)unscaledNow; }
        }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value; }
        }

        public static int frameCount { get; internal set; }

        internal static void Advance()
        {
            now += Step * scale;
            unscaledNow += Step;
        }

        internal static void Clear()
        {
            now = 0;
            unscaledNow = 0;
            scale = 1f;
            frameCount = 0;
        }
    }
}
