// Stand-in for the Unity engine's scene management (UnityEngine.SceneManagement): Scene and SceneManager; scenes are built by builders the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement {
    public struct Scene {
        private readonly int m_Handle;
        private readonly string m_Name;
        private readonly int m_BuildIndex;

        internal Scene(int handle, string name, int buildIndex) {
            m_Handle = handle;
            m_Name = name;
            m_BuildIndex = buildIndex;
        }

        public int handle { get { return m_Handle; } }
        public string name { get { return m_Name; } }
        public int buildIndex { get { return m_BuildIndex; } }

        public bool isLoaded {
            get { return m_Handle != 0 && (m_Handle == SceneManager.s_Active.m_Handle || m_Handle == SceneManager.s_DontDestroy.m_Handle); }
        }

        public bool IsValid() {
            return m_Handle != 0;
        }

        public static bool operator ==(Scene lhs, Scene rhs) {
            return lhs.m_Handle == rhs.m_Handle;
        }

        public static bool operator !=(Scene lhs, Scene rhs) {
            return lhs.m_Handle != rhs.m_Handle;
        }

        public override bool Equals(object other) {
            return other is Scene && ((Scene)other).m_Handle == m_Handle;
        }

        public override int GetHashCode() {
            return m_Handle;
        }
    }

    public static class SceneManager {
        private sealed class PendingLoad {
            internal string name;
            internal readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        }

        private static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        private static readonly List<string> s_BuildOrder = new List<string>();
        private static int s_NextHandle = 2;
        private static PendingLoad s_Pending;
        internal static Scene s_Active = new Scene(1, "", -1);
        internal static readonly Scene s_DontDestroy = new Scene(-1, "DontDestroyOnLoad", -1);

        public static Scene GetActiveScene() {
            return s_Active;
        }

        public static void LoadScene(string sceneName) {
            Request(sceneName, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) {
            AsyncOperation op = new AsyncOperation();
            return Request(sceneName, op) ? op : null;
        }

        // The load happens at the end of the frame; a later request in the same frame replaces an earlier one.
        private static bool Request(string sceneName, AsyncOperation op) {
            if (sceneName == null || !s_Builders.ContainsKey(sceneName)) {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return false;
            }
            if (s_Pending == null) {
                s_Pending = new PendingLoad();
            }
            s_Pending.name = sceneName;
            if (op != null) {
                s_Pending.operations.Add(op);
            }
            return true;
        }

        internal static void Register(string name, Action build) {
            s_Builders[name] = build;
            if (!s_BuildOrder.Contains(name)) {
                s_BuildOrder.Add(name);
            }
        }

        // End of frame: the old scene's objects go (not those kept by DontDestroyOnLoad), then the new scene is built.
        internal static void ProcessPendingLoad() {
            if (s_Pending == null) {
                return;
            }
            foreach (AsyncOperation op in s_Pending.operations) {
                if (!op.allowSceneActivation) {
                    return;
                }
            }
            PendingLoad load = s_Pending;
            s_Pending = null;
            foreach (GameObject go in World.AllGameObjects()) {
                if (!go.destroyed && (object)go.m_Transform.m_Parent == null && go.m_Scene != s_DontDestroy) {
                    World.DestroyNow(go);
                }
            }
            // The build index is the scene's position in the order its builder was first
            // registered, not the engine's build settings list.
            s_Active = new Scene(s_NextHandle++, load.name, s_BuildOrder.IndexOf(load.name));
            try {
                s_Builders[load.name]();
            } catch (Exception e) {
                Debug.LogException(e);
            }
            foreach (AsyncOperation op in load.operations) {
                op.SetDone();
            }
        }

        internal static void ResetState() {
            s_Builders.Clear();
            s_BuildOrder.Clear();
            s_Pending = null;
            s_Active = new Scene(s_NextHandle++, "", -1);
        }
    }
}
