// Stand-in for the Unity engine's Application (UnityEngine): a desktop player's paths and flags; Quit marks a quit request for the host.
using System;
using System.IO;

namespace UnityEngine {
    public enum RuntimePlatform {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public static class Application {
        internal static bool quitRequested;
        private static int s_TargetFrameRate = -1;

        private const string CompanyName = "DefaultCompany";
        private const string ProductName = "Game";
        public static string version { get { return "1.0"; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        /// <summary>
        /// Always WindowsPlayer here, whatever the machine, unlike Unity, which reports the
        /// platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static int targetFrameRate {
            get { return s_TargetFrameRate; }
            set { s_TargetFrameRate = value; }
        }

        public static string dataPath {
            get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, '/'); }
        }

        public static string streamingAssetsPath {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static string persistentDataPath {
            get {
                // Unity's Windows player uses AppData\LocalLow for this path, but this stub uses
                // LocalApplicationData, which is AppData\Local.
                string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
                string path = Path.Combine(root, CompanyName, ProductName);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit() {
            quitRequested = true;
        }

        public static void OpenURL(string url) {
            Debug.Log("OpenURL: " + url);
        }

        internal static void ResetState() {
            quitRequested = false;
            s_TargetFrameRate = -1;
        }
    }
}
