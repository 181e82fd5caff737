/*
 * Shows remaining lives as heart sprites: the count starts at the number of hearts, and each
 * decrease hides the heart at the new count.
 */
using UnityEngine;
using SelbeRio.Events;

namespace SelbeRio.GameUtil
{
    public class LifeHUD : MonoBehaviour {
	
		public SpriteRenderer[] hearts;
		public int _currentLifes = 5;
		
	    private void Awake() {
			_currentLifes = hearts.Length;
	    }

		public int decreaseLifes() {
			_currentLifes--;
			if( _currentLifes < 0) {
				_currentLifes = 0;
				Debug.LogError("Lives tryed to diip below 0. Bug?");
			}
			
			hearts[_currentLifes].enabled = false;
			return _currentLifes;
		}
	}
}
