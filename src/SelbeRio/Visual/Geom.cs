using UnityEngine;

namespace SelbeRio.Visual {
	public class Geom {
		/// <summary>
		/// Throws the object from a point towards a target point: the force is added to its body.
		/// </summary>
		public static void launchObj(GameObject obj, Vector3 from, Vector3 to, float force) {
			obj.transform.position = from;
			obj.GetComponent<Rigidbody2D>().AddForce((to - from).normalized * force);
		}
	}
}
