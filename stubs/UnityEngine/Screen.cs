// Stand-in for the Unity engine's Screen (UnityEngine): the window size, 1920x1080 unless the host sets another.
namespace UnityEngine {
    public static class Screen {
        internal const int DefaultWidth = 1920;
        internal const int DefaultHeight = 1080;
        private static int s_Width = DefaultWidth;
        private static int s_Height = DefaultHeight;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static bool fullScreen { get; set; } = true;

        /// <summary>
        /// This only records the values; unlike the engine, no window is resized.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) {
            s_Width = width;
            s_Height = height;
            fullScreen = fullscreen;
        }

        internal static void ResetState() {
            s_Width = DefaultWidth;
            s_Height = DefaultHeight;
            fullScreen = true;
        }
    }
}
