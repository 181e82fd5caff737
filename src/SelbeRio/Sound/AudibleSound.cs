using System.Collections;
using UnityEngine;

namespace SelbeRio.Sound {
	/// <summary>
	/// One playing instance of a SoundClip, on an AudioSource of the object it plays on, at the
	/// layer's volume times its own. It leaves SoundManager's list of playing sounds and raises
	/// SoundComplete when it is stopped or its clip ends.
	/// </summary>
	public class AudibleSound {

		public delegate void SoundDelegate(AudibleSound target);

		public event SoundDelegate SoundComplete;

		private SoundClip sound;
		private AudioSource source;
		private SoundManagerEventProccessor proccessor;
		private Coroutine watcher;
		private bool playing;
		private bool paused;

		/// <summary>
		/// The sound's own volume, 0..1.
		/// </summary>
		public float ActualVolume = 1;

		public SoundClip Sound { get { return sound; } }

		public string Name { get { return sound.Name; } }

		public bool isPlaying { get { return playing && !paused; } }

		/// <summary>
		/// Seconds from the start of the clip.
		/// </summary>
		public float Position {
			get { return source.time; }
			set { source.time = value; }
		}

		public AudibleSound(SoundClip sound, GameObject playOn) {
			this.sound = sound;
			proccessor = playOn.GetOrAddComponent<SoundManagerEventProccessor>();
			source = playOn.AddComponent<AudioSource>();
			source.clip = sound.Clip;
			start();
		}

		/// <summary>
		/// Resumes a paused sound, or plays a stopped or finished one again from the start.
		/// </summary>
		public void Play() {
			if (paused) {
				paused = false;
				source.UnPause();
				return;
			}
			if (!playing) {
				SoundManager.getInstance().currentlyPlayingSounds.Add(this);
				start();
			}
		}

		private void start() {
			playing = true;
			source.volume = sound.ParentLayer.Volume * ActualVolume;
			source.Play();
			watcher = proccessor.StartCoroutine(watch());
		}

		public void Pause() {
			if (playing && !paused) {
				paused = true;
				source.Pause();
			}
		}

		public void Stop() {
			if (!playing) {
				return;
			}
			if (proccessor != null) {
				proccessor.StopCoroutine(watcher);
			}
			if (source != null) {
				source.Stop();
			}
			done();
		}

		private IEnumerator watch() {
			while (source != null && (source.isPlaying || paused)) {
				source.volume = sound.ParentLayer.Volume * ActualVolume;
				yield return null;
			}
			done();
		}

		private void done() {
			playing = false;
			paused = false;
			SoundManager.getInstance().currentlyPlayingSounds.Remove(this);
			if (SoundComplete != null) {
				SoundComplete(this);
			}
		}
	}
}
