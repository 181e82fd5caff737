/*
 * Plays an array of SoundClips one after another on a target GameObject through SoundManager. Each
 * sound's SoundComplete leads to the next sound, PlaylistJump is raised on each advance, and
 * PlaylistComplete is raised after the last. _isPlaying gates that chain: a completion that
 * arrives while it is false is ignored.
 */
using UnityEngine;

namespace SelbeRio.Sound {
	public class SoundPlaylist {

		private SoundManagerEventProccessor proccessor;

		private bool _isPlaying;

		public delegate void PlaylistDelegate(SoundPlaylist playlist);

		public event PlaylistDelegate PlaylistComplete;
		public event PlaylistDelegate PlaylistJump;

		private AudibleSound _currentSound;
		private int _currentSoundIndex;

		public bool isPlaying{get{ return _isPlaying;}}

		public int currentSoundIndex{get{ return _currentSoundIndex;}}
		public float totalLength{get{
				float _len = 0;
				foreach (SoundClip sound in sounds) {
					_len += sound.Length;
				}
				return _len;
			}}
		private SoundClip[] sounds;


		public SoundPlaylist(SoundClip[] sounds, UnityEngine.GameObject target){
			// Attaching the processor means destroying the target also resets SoundManager.
			proccessor = target.GetOrAddComponent<SoundManagerEventProccessor> ();
			this.sounds = sounds;
		}

		public void Play(){
			_isPlaying = true;
			// Always restarts at the first clip; an empty array makes sounds[0] throw.
			_currentSoundIndex = 0;
			PlayNext ();

		}

		/// <summary>
		/// Play returns null when the clip's layer is missing or inactive; such a clip is passed
		/// over as if it had ended.
		/// </summary>
		public void PlayNext(){
			_isPlaying = true;
			_currentSound = SoundManager.getInstance ().Play (sounds[_currentSoundIndex], proccessor.gameObject);
			if (_currentSound != null)
				_currentSound.SoundComplete += currentSoundDone;
			else
				currentSoundDone (null);
		}

		public void stopAndGoto(int soundIndexInPlaylist){
			// Only the upper bound is checked here; a negative index fails when the array is read.
			if (soundIndexInPlaylist >= sounds.Length)
				throw new System.Exception ("Index " + soundIndexInPlaylist + " is out of range. Max index is: " + (sounds.Length - 1));

			// StopCurrent clears _isPlaying first, so a completion raised by that stop does not
			// advance; PlayNext sets it true again.
			StopCurrent ();
			_currentSoundIndex = soundIndexInPlaylist;
			PlayNext ();

			if(PlaylistJump != null)
			PlaylistJump (this);
		}

		public void StopCurrent(){
			_isPlaying = false;
			if (_currentSound != null)
				_currentSound.Stop ();
		}

		public void Stop(){
			_isPlaying = false;
			if (_currentSound != null) {
				// Unlike StopCurrent, this also unhooks the completion handler from the current
				// sound.
				_currentSound.SoundComplete -= currentSoundDone;
				_currentSound.Stop ();
			}
		}


		public void PausePlaylist(bool pauseCurrent = true){
			// Before the first Play, _currentSound is null, so pausing it throws.
			if (pauseCurrent)
				_currentSound.Pause ();
			
			_isPlaying = false;

		}

		public void UnPausePlayList(bool unPauseCurrentSound = true){
			_isPlaying = true;
			if (unPauseCurrentSound)
				_currentSound.Play ();
		}


		private void currentSoundDone(AudibleSound sound){
			if (!_isPlaying)
				return;
			
			// With 3 sounds, a completion at index 2 finishes the playlist, while one at index 0
			// moves on to index 1.
			if (_currentSoundIndex + 1 >= sounds.Length) {
				_isPlaying = false;
				if(PlaylistComplete != null)
					PlaylistComplete (this);
			} else {
				_currentSoundIndex++;
				PlayNext();
				if(PlaylistJump != null)
					PlaylistJump (this);
			}
		}
	}
}
