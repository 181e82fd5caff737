// Stand-in for the Unity engine's Cursor (UnityEngine): records the cursor texture that the code sets.
namespace UnityEngine {
    public enum CursorMode {
        Auto = 0,
        ForceSoftware = 1
    }

    public static class Cursor {
        public static bool visible { get; set; } = true;

        // Host surface: the texture and hotspot given by the last SetCursor (null: the system cursor).
        public static Texture2D currentTexture { get; private set; }
        public static Vector2 currentHotspot { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) {
            currentTexture = texture;
            currentHotspot = hotspot;
        }

        internal static void ResetState() {
            visible = true;
            currentTexture = null;
            currentHotspot = Vector2.zero;
        }
    }
}
