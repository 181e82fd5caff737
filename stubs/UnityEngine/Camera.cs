// Stand-in for the Unity engine's Camera (UnityEngine): Camera.main by tag and the orthographic screen/world mapping (screen (0,0) bottom-left).
using System.Collections.Generic;

namespace UnityEngine {
    public class Camera : Behaviour {
        // Enabled cameras on active objects, in the order they were enabled.
        private static readonly List<Camera> s_Enabled = new List<Camera>();

        // The mapping is orthographic whatever the flag says: perspective projection is not stood in for (2D scenes set it).
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;

        public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

        // The first enabled camera tagged "MainCamera".
        public static Camera main {
            get {
                foreach (Camera c in s_Enabled) {
                    if (c.CompareTag("MainCamera")) {
                        return c;
                    }
                }
                return null;
            }
        }

        // z of the result is the screen point's z in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position) {
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * halfWidth, (position.y / Screen.height * 2f - 1f) * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * aspect;
            return new Vector3((local.x / halfWidth + 1f) * 0.5f * Screen.width, (local.y / halfHeight + 1f) * 0.5f * Screen.height, local.z);
        }

        // The world rectangle the camera shows (rotation ignored).
        internal Rect ViewRect() {
            Vector3 p = transform.position;
            float halfWidth = orthographicSize * aspect;
            return new Rect(p.x - halfWidth, p.y - orthographicSize, halfWidth * 2f, orthographicSize * 2f);
        }

        internal override void EngineOnEnable() {
            s_Enabled.Add(this);
        }

        internal override void EngineOnDisable() {
            World.RemoveRef(s_Enabled, this);
        }

        internal static void ResetState() {
            s_Enabled.Clear();
        }
    }
}
