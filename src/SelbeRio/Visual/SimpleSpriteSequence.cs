using UnityEngine;

namespace SelbeRio.Visual {
	/// <summary>
	/// A set of sprite objects of which one shows at a time.
	/// </summary>
	public class SimpleSpriteSequence : MonoBehaviour {

		public GameObject[] sprites;

		private int currentSpriteIndex;

		public uint CurrentSpriteIndex {
			get { return (uint)currentSpriteIndex; }
		}

		public GameObject CurrentSprite {
			get { return sprites[currentSpriteIndex]; }
		}

		/// <summary>
		/// Shows the sprite object at index and hides the others.
		/// </summary>
		public void setCurrentSpriteIndex(int index) {
			currentSpriteIndex = index;
			for (int i = 0; i < sprites.Length; i++) {
				sprites[i].SetActive(i == index);
			}
		}
	}
}
