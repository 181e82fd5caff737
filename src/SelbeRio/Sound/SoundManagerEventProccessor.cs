/*
 * Resets the SoundManager singleton when its host GameObject is destroyed.
 */
using UnityEngine;

namespace SelbeRio.Sound {
	public class SoundManagerEventProccessor : MonoBehaviour {

		

		void OnDestroy()
		{
			SoundManager.reset ();
		}
	}
}
