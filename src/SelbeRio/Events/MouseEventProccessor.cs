using UnityEngine;

namespace SelbeRio.Events {
	/// <summary>
	/// Finds, each frame, the object under the pointer and raises the mouse events of its
	/// GenericMouseEvent components: DOWN, RELEASED, CLICK (down and up on the same object) and
	/// DOUBLE_CLICK (a second click on it soon after), and ENTER and EXIT while
	/// captureMouseMouveEvents is on. Kept across scenes.
	/// </summary>
	public class MouseEventProccessor : MonoBehaviour {

		private const float DOUBLE_CLICK_TIME = 0.4f;

		private static MouseEventProccessor instance;

		public bool captureMouseMouveEvents = false;

		private GameObject pressed;
		private GameObject hovered;
		private GameObject lastClicked;
		private float lastClickTime;

		public static MouseEventProccessor Instance {
			get {
				if (instance == null) {
					GameObject go = new GameObject("MOUSE_EVENT_PROCCESSOR");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<MouseEventProccessor>();
				}
				return instance;
			}
		}

		private void Update() {
			GameObject target = objectUnderPointer();

			if (captureMouseMouveEvents && target != hovered) {
				dispatch(hovered, MouseEventType.EXIT);
				dispatch(target, MouseEventType.ENTER);
			}
			hovered = target;

			if (Input.GetMouseButtonDown(0)) {
				pressed = target;
				dispatch(target, MouseEventType.DOWN);
			}
			if (Input.GetMouseButtonUp(0)) {
				dispatch(target, MouseEventType.RELEASED);
				if (target != null && target == pressed) {
					dispatch(target, MouseEventType.CLICK);
					if (target == lastClicked && Time.unscaledTime - lastClickTime <= DOUBLE_CLICK_TIME) {
						dispatch(target, MouseEventType.DOUBLE_CLICK);
						target = null;
					}
					lastClicked = target;
					lastClickTime = Time.unscaledTime;
				}
				pressed = null;
			}
		}

		/// <summary>
		/// The first collider under the pointer that belongs to an object with mouse events.
		/// </summary>
		private GameObject objectUnderPointer() {
			Vector3 point = Camera.main != null ? Camera.main.ScreenToWorldPoint(Input.mousePosition) : Input.mousePosition;
			foreach (Collider2D hit in Physics2D.OverlapPointAll(point)) {
				if (hit.GetComponent<IMouseEventReceiver>() != null) {
					return hit.gameObject;
				}
			}
			return null;
		}

		private static void dispatch(GameObject target, MouseEventType type) {
			if (target == null) {
				return;
			}
			foreach (IMouseEventReceiver receiver in target.GetComponents<IMouseEventReceiver>()) {
				receiver.dispatchMouseEvent(type);
			}
		}
	}

	/// <summary>
	/// What MouseEventProccessor hands the events it finds to.
	/// </summary>
	internal interface IMouseEventReceiver {
		void dispatchMouseEvent(MouseEventType type);
	}
}
