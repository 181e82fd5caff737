// Stand-in for the Unity engine's Input (UnityEngine): mouse and key state set by the host, with per-frame Down/Up edges.
using System.Collections.Generic;

namespace UnityEngine {
    public static class Input {
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_HeldLastFrame = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        private static Vector3 s_MousePosition;

        /// <summary>
        /// The position is returned exactly as the host last set it, zero after Clear, and the z it
        /// was given is kept, whereas Unity reads the position from the pointer and always gives a
        /// z of 0.
        /// </summary>
        public static Vector3 mousePosition { get { return s_MousePosition; } }

        public static bool GetKey(KeyCode key) {
            return s_Held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key) {
            return s_Down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key) {
            return s_Up.Contains(key);
        }

        public static bool GetMouseButton(int button) {
            return GetKey(MouseKey(button));
        }

        public static bool GetMouseButtonDown(int button) {
            return GetKeyDown(MouseKey(button));
        }

        public static bool GetMouseButtonUp(int button) {
            return GetKeyUp(MouseKey(button));
        }

        // Host surface: the state the next frames see.
        public static void SetMousePosition(Vector3 p) {
            s_MousePosition = p;
        }

        public static void SetMouseButton(int button, bool down) {
            SetKey(MouseKey(button), down);
        }

        public static void SetKey(KeyCode key, bool down) {
            if (down) {
                s_Held.Add(key);
            } else {
                s_Held.Remove(key);
            }
        }

        private static KeyCode MouseKey(int button) {
            if (button < 0 || button > 6) {
                throw new System.ArgumentException("Invalid mouse button index.");
            }
            return KeyCode.Mouse0 + button;
        }

        // Called by the engine at the start of each frame: Down/Up hold for that frame only.
        internal static void BeginFrame() {
            s_Down.Clear();
            s_Up.Clear();
            foreach (KeyCode k in s_Held) {
                if (!s_HeldLastFrame.Contains(k)) {
                    s_Down.Add(k);
                }
            }
            foreach (KeyCode k in s_HeldLastFrame) {
                if (!s_Held.Contains(k)) {
                    s_Up.Add(k);
                }
            }
            s_HeldLastFrame.Clear();
            s_HeldLastFrame.UnionWith(s_Held);
        }

        internal static void Clear() {
            s_Held.Clear();
            s_HeldLastFrame.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_MousePosition = Vector3.zero;
        }
    }
}
