using UnityEngine;

namespace SelbeRio.Visual {
	public class Geom {
		/// <summary>
		/// Throws the object from a point towards a target point with the given speed.
		/// </summary>
		public static void launchObj(GameObject obj, Vector3 from, Vector3 to, float force) {
			obj.transform.position = from;
			obj.GetComponent<Rigidbody2D>().velocity = (to - from).normalized * force;
		}
	}
}
