using UnityEngine;

namespace SelbeRio.Visual {
	/// <summary>
	/// The scene's game camera, reachable through Instance.
	/// </summary>
	public class EDUCam : MonoBehaviour {

		public static EDUCam Instance;

		public Camera attachedCamera;

		private void Awake() {
			Instance = this;
			attachedCamera = GetComponent<Camera>();
		}
	}
}
