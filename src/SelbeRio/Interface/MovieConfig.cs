namespace SelbeRio.Interface
{
    /// <summary>
    /// What the video player scene plays next and where it goes afterwards. Create sets it up and
    /// the player takes it once with Consume.
    /// </summary>
    public class MovieConfig
    {
        public enum MovieType
        {
            NORMAL,
            STREAMING_ASSETS
        }

        private static MovieConfig pending;

        public string targetMovie;
        public string targetScene;
        public string prevScene;
        public bool useLoadingScreen;
        public bool skipable;
        public bool showControlUI;
        public bool showRestartAndContinue;
        public bool isNonChapterVideo;
        public MovieType type;

        public static void Create(string targetMovie, string targetScene, string prevScene, bool useLoadingScreen, bool skipable,
            bool showControlUI, bool showRestartAndContinue, bool isNonChapterVideo, MovieType type = MovieType.NORMAL)
        {
            MovieConfig config = new MovieConfig();
            config.targetMovie = targetMovie;
            config.targetScene = targetScene;
            config.prevScene = prevScene;
            config.useLoadingScreen = useLoadingScreen;
            config.skipable = skipable;
            config.showControlUI = showControlUI;
            config.showRestartAndContinue = showRestartAndContinue;
            config.isNonChapterVideo = isNonChapterVideo;
            config.type = type;
            pending = config;
        }

        /// <summary>
        /// The config made last, or null when there is none; it is handed out only once.
        /// </summary>
        public static MovieConfig Consume()
        {
            MovieConfig config = pending;
            pending = null;
            return config;
        }
    }
}
