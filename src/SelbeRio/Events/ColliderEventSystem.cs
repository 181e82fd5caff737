/*
 * Passes this object's 2D collision and trigger entries on to listeners, with itself as the first
 * argument so one handler can tell many objects apart.
 */
using UnityEngine;

namespace SelbeRio.Events {
	/// <summary>
	/// Hands on this object's collision and trigger entries as events.
	/// </summary>
	public class ColliderEventSystem : MonoBehaviour {

		public delegate void ColliderDelegate(ColliderEventSystem eventTarget, Collider2D other);

		public event ColliderDelegate ColliderEntered;
		public event ColliderDelegate TriggerEntered;

		private void OnCollisionEnter2D(Collision2D collision) {
			if (ColliderEntered != null) {
				// collision.collider is the other object's collider.
				ColliderEntered(this, collision.collider);
			}
		}

		private void OnTriggerEnter2D(Collider2D other) {
			if (TriggerEntered != null) {
				TriggerEntered(this, other);
			}
		}
	}
}
