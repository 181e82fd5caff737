/*
 * Rotates the object about Z each frame so its local up axis points at the mouse's world position,
 * unless it is sleeping. Sleep starts a coroutine that stops turning from the end of the current
 * frame for the given seconds. Calling Sleep again restarts that timer, and WakeUp ends it at
 * once.
 */
using System.Collections;
using UnityEngine;

namespace SelbeRio.GameUtil
{
	[RequireComponent(typeof(Rigidbody2D))]
	public class LookAtMouse : MonoBehaviour {
		
		Camera cam;
		Transform my;
		
		bool _isSleeping;

		public bool IsSleeping { get { return _isSleeping; } }
		
		Coroutine sleepRoutine;

		void Awake() {
			cam = Camera.main;
			my = GetComponent<Transform>();
		}
		
		void Update () {
			LookAtCoord( cam.ScreenToWorldPoint(Input.mousePosition) );
		}

		public void Sleep(float seconds) {
			if( sleepRoutine != null) {
				StopCoroutine(sleepRoutine);
			}
			sleepRoutine = StartCoroutine( doSleep(seconds) );
		}

		public void WakeUp() {
			if( sleepRoutine != null) {
				StopCoroutine(sleepRoutine);
			}
			_isSleeping = false;
		}

		public IEnumerator doSleep(float seconds) {
			yield return new WaitForEndOfFrame();
			_isSleeping = true;
			yield return new WaitForSeconds(seconds);
			sleepRoutine = null;
			_isSleeping = false;
		}

		public void LookAtObject(GameObject obj) {
			LookAtCoord(obj.transform.position);
		}

		public void LookAtCoord(Vector3 targetCoord) {
			if( _isSleeping ) {
				return;
			}
			Vector3 dir = targetCoord - transform.position;
			dir.Normalize();
			float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
			// Atan2 measures from +X while the object faces +Y, hence the 90 degree offset: a
			// target straight above gives 90, so the rotation is 0.
			my.rotation = Quaternion.Euler(0, 0, angle - 90.0f);
		}
	}
}
