using UnityEngine;

namespace SelbeRio.Sound {
	/// <summary>
	/// An audio clip registered on a layer; each Play gives a new AudibleSound.
	/// </summary>
	public class SoundClip {

		public AudioClip Clip;

		public SoundLayer ParentLayer { get; internal set; }

		public string Name { get { return Clip.name; } }

		public float Length { get { return Clip.length; } }

		public SoundClip(AudioClip clip) {
			Clip = clip;
		}

		public AudibleSound Play() {
			return SoundManager.getInstance().Play(this);
		}
	}
}
