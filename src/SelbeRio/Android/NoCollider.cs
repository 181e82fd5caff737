/*
 * A component that runs in edit mode, with an Awake that does nothing.
 */
using UnityEngine;

namespace SelbeRio.Android {
	[ExecuteInEditMode]
	public class NoCollider : MonoBehaviour {

		void Awake () {
		}
		
	}
}
