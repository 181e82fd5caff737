/*
 * Raises AnimDone with its own GameObject whenever dispatchAnimDoneEvent is called and listeners
 * exist.
 */
using UnityEngine;

public class ExplosionEvent : MonoBehaviour {

	public event GameObjectDelegate AnimDone;

	public void dispatchAnimDoneEvent (){
		if (AnimDone != null){
			AnimDone (this.gameObject);
		}
		
	}
	
	public delegate void GameObjectDelegate(GameObject target);
}
