// Part of the Unity engine stand-in (UnityEngine): the mouse messages (OnMouseDown, OnMouseDrag, OnMouseUp, OnMouseEnter, OnMouseExit) sent each frame to the object whose collider is under the pointer.
namespace UnityEngine {
    internal static class SendMouseEvents {
        private static GameObject s_LastHit;
        private static GameObject s_MouseDownHit;

        // The pointer goes through the main camera (screen coordinates are world ones without one); the hit is Physics2D.OverlapPoint's.
        internal static void DoSendMouseEvents() {
            Camera cam = Camera.main;
            Vector3 screen = Input.mousePosition;
            Vector2 point = (object)cam != null ? cam.ScreenToWorldPoint(screen) : screen;
            Collider2D collider = Physics2D.OverlapPoint(point);
            GameObject hit = (object)collider != null ? collider.gameObject : null;

            if (Input.GetMouseButtonDown(0)) {
                if (hit != null) {
                    s_MouseDownHit = hit;
                    Send(hit, "OnMouseDown");
                }
            } else if (!Input.GetMouseButton(0)) {
                if (s_MouseDownHit != null) {
                    GameObject pressed = s_MouseDownHit;
                    s_MouseDownHit = null;
                    Send(pressed, "OnMouseUp");
                }
            } else if (s_MouseDownHit != null) {
                Send(s_MouseDownHit, "OnMouseDrag");
            }

            if (hit != s_LastHit) {
                if (s_LastHit != null) {
                    Send(s_LastHit, "OnMouseExit");
                }
                if (hit != null) {
                    Send(hit, "OnMouseEnter");
                }
            }
            s_LastHit = hit;
        }

        private static void Send(GameObject go, string message) {
            if (go.activeInHierarchy) {
                Messages.SendToObject(go, message, null);
            }
        }

        internal static void ResetState() {
            s_LastHit = null;
            s_MouseDownHit = null;
        }
    }
}
