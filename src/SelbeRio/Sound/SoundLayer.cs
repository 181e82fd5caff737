namespace SelbeRio.Sound {
	/// <summary>
	/// A named group of sounds sharing one volume. Sounds on an inactive layer are not played.
	/// </summary>
	public class SoundLayer {

		private string name;

		/// <summary>
		/// 0..1, multiplied with each sound's own volume while it plays.
		/// </summary>
		public float Volume = 1;

		public bool isActive = true;

		public string Name { get { return name; } }

		public SoundLayer(string name) {
			this.name = name;
		}

		public void addSound(SoundClip sound) {
			sound.ParentLayer = this;
		}
	}
}
