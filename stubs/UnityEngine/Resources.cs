// Stand-in for the Unity engine's Resources (UnityEngine): loads files from the Resources folder next to the program (text and .bytes as TextAsset, .wav as AudioClip).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
    public static class Resources {
        private static readonly string[] s_TextExtensions = { ".txt", ".bytes", ".json", ".html", ".htm", ".xml", ".csv", ".yaml", ".fnt" };
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        /// <summary>
        /// Assets are read as loose files from a Resources folder beside the program, whereas the
        /// engine reads them from the packed build data.
        /// </summary>
        private static string Root {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path) {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object {
            return (T)Load(path, typeof(T));
        }

        // The first file named path (plus any extension) that gives an asset of that type; null when none does.
        public static Object Load(string path, Type systemTypeInstance) {
            if (path == null) {
                return null;
            }
            foreach (string file in Candidates(path)) {
                Object asset = LoadFile(file);
                if ((object)asset != null && !asset.destroyed && systemTypeInstance.IsInstanceOfType(asset)) {
                    return asset;
                }
            }
            return null;
        }

        /// <summary>
        /// This only drops the cached entry, so a later Load reads the file again into a new
        /// object; unlike the engine, it frees no asset data.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) {
            string key = null;
            foreach (KeyValuePair<string, Object> entry in s_Loaded) {
                if (ReferenceEquals(entry.Value, assetToUnload)) {
                    key = entry.Key;
                    break;
                }
            }
            if (key != null) {
                s_Loaded.Remove(key);
            }
        }

        // Files in the folder of path whose name without the last extension matches, ignoring case as the engine does.
        private static List<string> Candidates(string path) {
            List<string> result = new List<string>();
            string relative = path.Replace('\\', '/').Trim('/');
            string dir = Path.Combine(Root, Path.GetDirectoryName(relative) ?? "");
            string fileName = Path.GetFileName(relative);
            if (!Directory.Exists(dir) || fileName.Length == 0) {
                return result;
            }
            string[] files = Directory.GetFiles(dir);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files) {
                if (string.Equals(Path.GetFileNameWithoutExtension(file), fileName, StringComparison.Ordinal)) {
                    result.Add(file);
                }
            }
            foreach (string file in files) {
                if (!result.Contains(file) && string.Equals(Path.GetFileNameWithoutExtension(file), fileName, StringComparison.OrdinalIgnoreCase)) {
                    result.Add(file);
                }
            }
            return result;
        }

        private static Object LoadFile(string file) {
            Object asset;
            if (s_Loaded.TryGetValue(file, out asset)) {
                return asset;
            }
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            if (Array.IndexOf(s_TextExtensions, ext) >= 0) {
                asset = new TextAsset(File.ReadAllBytes(file));
                asset.name = name;
            } else if (ext == ".wav") {
                asset = AudioClip.FromWav(name, File.ReadAllBytes(file));
                if ((object)asset == null) {
                    Debug.LogError("Could not read the WAV file " + file);
                    return null;
                }
            } else {
                // Any other extension gives null here, whereas the engine also loads textures,
                // prefabs and other asset kinds from Resources.
                return null;
            }
            s_Loaded[file] = asset;
            return asset;
        }

        internal static void ClearCache() {
            s_Loaded.Clear();
        }
    }
}
