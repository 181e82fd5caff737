/*
 * A lazily created singleton that keeps named sound layers, wraps AudioClips as SoundClips on
 * those layers, and starts AudibleSounds, recording each in currentlyPlayingSounds. The
 * constructor builds the SFX (default), BACKGROUND and VOICE layers with volumes from settings, or
 * fixed values when there are no settings, and follows later settings changes. reset unhooks that
 * handler and drops the instance, so the next getInstance builds a fresh one. Playlists and
 * delayed plays both go through Play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SelbeRio.Sound {
	
	/// <summary>
	/// Sound Management API 
	/// </summary>

	public class SoundManager {


		private SelbeRio.Data.ISettings volumeSettings;
		private List<SoundLayer> layers = new List<SoundLayer>();
		/// <summary>
		/// Play adds each started sound here; being internal, the list can also be changed by other
		/// types in the assembly.
		/// </summary>
		internal List<AudibleSound> currentlyPlayingSounds = new List<AudibleSound>();
		public const string BACKGROUND = "BACKGROUND";
		public const string VOICE = "VOICE";
		public const string SFX = "SFX";

		/// <summary>
		/// The SFX layer, used by every overload that is given no layer.
		/// </summary>
		public SoundLayer defaultLayer;

		private GameObject defaultGameObject;

		#region Singleton stuff
		private static SoundManager instance;
		private SoundManager(){
			
			// Settings may be null; the else branch then sets fixed volumes instead.
			volumeSettings = SelbeRio.Data.SettingsFactory.Settings;

			defaultLayer = addLayer (SFX);
			if (volumeSettings != null) {
				addLayer (BACKGROUND).Volume = volumeSettings.backgroundVolume;
				addLayer (VOICE).Volume = volumeSettings.voiceVolume;
				defaultLayer.Volume = volumeSettings.sfxVolume;

				// reset unsubscribes the handler when it discards this instance.
				volumeSettings.SettingsChanged += volumeChangeCheck;
			} else {
				addLayer (BACKGROUND).Volume = 0.126f;
				addLayer (VOICE).Volume = 1;
				defaultLayer.Volume = 0.7f;
			}


			// Sounds and playlists given no target GameObject play on this object at the origin.
			defaultGameObject = new GameObject ("DEFAULT_SOUND_PLAYER");
			defaultGameObject.transform.position = Vector3.zero;
		}


		/// <summary>
		/// Each settings type updates only its own layer; other types are ignored.
		/// </summary>
		private void volumeChangeCheck(Data.SettingsType type)
		{
			if (type == Data.SettingsType.BACKGROUND_VOLUME)
				getLayerByName (BACKGROUND).Volume = volumeSettings.backgroundVolume;
			if (type == Data.SettingsType.SFX_VOLUME)
				getLayerByName (SFX).Volume = volumeSettings.sfxVolume;
			if (type == Data.SettingsType.VOICE_VOLUME)
				getLayerByName (VOICE).Volume = volumeSettings.voiceVolume;
		}

		public static SoundManager getInstance(){
			if (instance == null) {
				instance = new SoundManager ();
			}

			// Unity's == treats a destroyed GameObject as null, so the default player is rebuilt
			// if it was destroyed, for example along with a scene.
			if (instance.defaultGameObject == null) {
				instance.defaultGameObject = new GameObject ("DEFAULT_SOUND_PLAYER");
			}


			return instance;
		}

		/// <summary>
		/// The unsubscribe must come before the instance is dropped; otherwise settings would keep
		/// calling into the discarded manager.
		/// </summary>
		public static void reset(){
			if (instance != null && instance.volumeSettings != null)
				instance.volumeSettings.SettingsChanged -= instance.volumeChangeCheck;
			instance = null;
		}

		#endregion

		#region Layers
		public SoundLayer addLayer(string name){
			return addLayer (new SoundLayer(name));

		}

		/// <summary>
		/// Names are compared with exact string equality; a duplicate throws and the layer is not
		/// added.
		/// </summary>
		public SoundLayer addLayer(SoundLayer layer){
			foreach (SoundLayer l in layers) {
				if (l.Name == layer.Name)
					throw new System.Exception ("Layer names should be unique, layer with name " + layer.Name + " already exists.");
			}
			layers.Add (layer);
			return layer;
		}
		#endregion

		#region Sounds
		public SoundClip addSound(AudioClip clip){
			return addSound (clip, defaultLayer);
		}

		/// <summary>
		/// An unknown name gives a null layer, so the call below fails with a
		/// NullReferenceException.
		/// </summary>
		public SoundClip addSound(AudioClip clip, string layer){
			return addSound (clip, getLayerByName (layer));
		}

		public SoundClip addSound(AudioClip clip, SoundLayer layer){
			SoundClip _res = new SoundClip (clip);
			layer.addSound (_res);
			return _res;
		}

		/// <summary>
		/// Returns one SoundClip per clip, in the same order.
		/// </summary>
		public List<SoundClip> addSounds(AudioClip[] clips, SoundLayer layer){

			List<SoundClip> _res = new List<SoundClip> ();
			foreach (AudioClip _clip in clips) {
				_res.Add (addSound (_clip, layer));
			}
			return _res;
		}
		public List<SoundClip> addSounds(List<AudioClip> clips, SoundLayer layer){
			return addSounds (clips.ToArray (), layer);
		}



		public List<SoundClip> addSounds(AudioClip[] clips){
			return addSounds (clips, defaultLayer);
		}
		public List<SoundClip> addSounds(List<AudioClip> clips){
			return addSounds (clips.ToArray(), defaultLayer);
		}
		#endregion 

		public List<SoundLayer> getLayers(){
			return new List<SoundLayer> (layers);
		}

		/// <summary>
		/// Returns the first layer with that name, or null.
		/// </summary>
		public SoundLayer getLayerByName(string name){
			foreach (SoundLayer _layer in layers) {
				if (_layer.Name == name)
					return _layer;
			}
			return null;
		}

		#region Playing sounds
		/// <summary>
		/// Returns null and logs a warning for null arguments, a clip with no layer, or an inactive
		/// layer; only a started sound is recorded.
		/// </summary>
		public AudibleSound Play(SoundClip sound, GameObject playOn){

			if (sound == null || playOn == null) {
				Debug.LogWarning ("Invalid parameters:" + sound + "," + playOn);
				return null;
			}

			if (sound.ParentLayer == null) {
				Debug.LogWarning ("Cannot play " + sound.Name + " because it's not on a layer!");
				return null;
			}

			if (sound.ParentLayer.isActive) {
				AudibleSound _res = new AudibleSound (sound, playOn);
				currentlyPlayingSounds.Add (_res);
				return _res;
			} else {
				Debug.LogWarning ("Cannot play " + sound.Name + " because its layer is not managed by SoundManager, returning null.");
				return null;
			}
		}
		public AudibleSound Play(SoundClip sound){
			return Play (sound, defaultGameObject);
		}

		/// <summary>
		/// The caller must run this with StartCoroutine; the sound started after the wait is not
		/// returned.
		/// </summary>
		public IEnumerator PlayWithDelay(SoundClip sound, UnityEngine.GameObject playOn, float delayInSeconds){
			yield return new WaitForSeconds (delayInSeconds);
			Play (sound, playOn);
		}

		public IEnumerator PlayWithDelay(SoundClip sound, float delayInSeconds){
			yield return new WaitForSeconds (delayInSeconds);
			Play (sound, defaultGameObject);
		}
		#endregion

		#region Playlists
		public SoundPlaylist createPlaylist(List<SoundClip> sounds){
			return createPlaylist(sounds.ToArray(), defaultGameObject);
		}
		public SoundPlaylist createPlaylist(List<SoundClip> sounds, GameObject playOn){
			return createPlaylist(sounds.ToArray(), playOn);
		}
		public SoundPlaylist createPlaylist(SoundClip[] sounds){
			return createPlaylist (sounds, defaultGameObject);
		}
		public SoundPlaylist createPlaylist(SoundClip[] sounds, GameObject playOn){
			return new SoundPlaylist (sounds, playOn);
		}
		#endregion

		#region playlist info
		public List<AudibleSound> getAudibleSounds(){
			return new List<AudibleSound> (currentlyPlayingSounds);
		}
		public List<AudibleSound> getAudibleSoundByName(string name){
			List<AudibleSound> _res = new List<AudibleSound> ();

			foreach (AudibleSound s in currentlyPlayingSounds) {
				if (s.Name == name)
					_res.Add (s);
			}

			return _res;
		}

		public List<AudibleSound> getAudibleSoundsByLayer(SoundLayer layer){
			return getAudibleSoundsByLayer (layer.Name);
		}
		public List<AudibleSound> getAudibleSoundsByLayer(string layerName){
			List<AudibleSound> _res = new List<AudibleSound> ();

			foreach (AudibleSound s in currentlyPlayingSounds) {
				// Assumes each recorded sound's clip still has a ParentLayer.
				if (s.Sound.ParentLayer.Name == layerName)
					_res.Add (s);
			}

			return _res;
		}

		#endregion


		/// <summary>
		/// Stops playback of all the sounds currently playing.
		/// </summary>
		public void StopAll(){
			// Loops over a copy, so the list can change while sounds are stopped without breaking
			// the loop.
			List<AudibleSound> _ToStop = new List<AudibleSound> ();
			_ToStop.AddRange (currentlyPlayingSounds.ToArray ());
			foreach (AudibleSound _sound in _ToStop) {
				_sound.Stop ();
			}
		}

		public bool IsPlaying(SoundClip soundClip){
			bool _res = false;
			List<AudibleSound> _ToStop = new List<AudibleSound> ();
			_ToStop.AddRange (currentlyPlayingSounds.ToArray ());
			foreach (AudibleSound a in _ToStop) {
				// Matches by SoundClip reference and only counts sounds still reporting isPlaying.
				if (a.Sound == soundClip && a.isPlaying) {
					_res = true;
					break;
				}
					
			}
			return _res;
		}


		private SoundManagerEventProccessor getProcessor(GameObject target){
			return target.GetOrAddComponent<SoundManagerEventProccessor> ();
		}

	}
}
