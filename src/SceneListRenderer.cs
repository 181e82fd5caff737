using UnityEngine;

/// <summary>
/// Only logs a line when it starts.
/// </summary>
public class SceneListRenderer : MonoBehaviour {
	// Use this for initialization
		void Start () {
			Debug.Log("Testing");
		}
		
		// Update is called once per frame
		void Update () {
		
		}
	}
