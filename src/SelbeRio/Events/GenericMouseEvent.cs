using UnityEngine;

namespace SelbeRio.Events {
	/// <summary>
	/// Raises MouseEvent for the pointer events that MouseEventProccessor finds on this object.
	/// The target handed on is the component T of this object, or the GameObject itself.
	/// </summary>
	public class GenericMouseEvent<T> : MonoBehaviour, IMouseEventReceiver where T : class {

		public delegate void MouseDelegate(T target, MouseEventType type);

		public event MouseDelegate MouseEvent;

		// Makes sure the processor that finds this object's events is there (Instance creates it).
		protected void Awake() {
			MouseEventProccessor.Instance.enabled = true;
		}

		public void dispatchMouseEvent(MouseEventType type) {
			if (MouseEvent != null) {
				T target = typeof(T) == typeof(GameObject) ? gameObject as T : GetComponent(typeof(T)) as T;
				MouseEvent(target, type);
			}
		}
	}
}
