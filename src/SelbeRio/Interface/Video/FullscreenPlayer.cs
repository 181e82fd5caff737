/*
 * Plays one full-screen video described by a MovieConfig taken at startup, and turns its end,
 * skip, back, restart and continue actions into scene loads or steps of the current chapter's
 * action list. Start wires the buttons, volume slider, player events and navigation-complete
 * event, then GetConfig consumes the config and calls LoadVideo. The ReadyToPlay or
 * FirstFrameReady event sets mediaPlayer, and its presence (checkVideo) gates Play, Pause, Stop,
 * volume changes and the seek and skip work in Update. canClick is cleared by the first accepted
 * navigation action, so repeated clicks are ignored. On desktop, a clip missing from the Video
 * folder is written to a temp file from a Resources TextAsset, and OnDestroy deletes that file.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using RenderHeads.Media.AVProVideo;
using SelbeRio.Events;
using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Interface.Events;
using SelbeRio.Interface.Navigation;
using SelbeRio.Data;

using System.IO;
namespace SelbeRio.Interface.Video {
	/// <summary>
	/// Start reads the MediaPlayer from this same GameObject, so the attribute makes sure
	/// GetComponent finds one.
	/// </summary>
	[RequireComponent(typeof(MediaPlayer))]
	public class FullscreenPlayer : MonoBehaviour {

		public Image buttonFrame;
		public Button playButton;
		public Button pauseButton;
		public Button stopButton;
		public MouseEventSystem backButton;
		public MouseEventSystem skipButton;
		public Slider volumeSlider;
		public Slider seekBar;
		public Button continueButton;
		public Button restartButton;
		public DisplayUGUI display;

		/// <summary>
		/// video is the component; mediaPlayer is its underlying player, set only by a ready event
		/// and cleared again by UnloadCurrentVideo.
		/// </summary>
		private MediaPlayer video;
		private MovieConfig config;
		private bool canClick;
		private BaseMediaPlayer mediaPlayer;
		private ISettings settings;
		/// <summary>
		/// True from a mouse press on the seek bar until the button is released; while true, Update
		/// moves the player to the bar instead of moving the bar to the player.
		/// </summary>
		private bool seeking;
		/// <summary>
		/// Set once by the navigation-complete event; keyboard skipping in Update waits for it.
		/// </summary>
		private bool sceneLoadFinished;
		/// <summary>
		/// While true, Start sets the settings reference and creates a fixed MovieConfig before
		/// GetConfig runs, so there is always one to consume.
		/// </summary>
		public static bool isDebug = true;

		/// <summary>
		/// Path of the temp copy written by LoadVideo; an empty value means OnDestroy has nothing
		/// to delete.
		/// </summary>
		string lastTempFile = string.Empty;
		void Start() {

			if (isDebug) {
				SelbeRio.Data.SettingsFactory.setSettingsReference(SaveDataManager.getInstance());
				MovieConfig.Create (  "cap1part2.mp4",
					"Interface",
					"Interface",
					true, true, true, true, false, 
					MovieConfig.MovieType.NORMAL);
			}

			video = gameObject.GetComponent<MediaPlayer>();

			settings = SettingsFactory.Settings;
			// The stored volume is set before the listener is added, so this first assignment does
			// not call movieVolumeChange.
			volumeSlider.value = settings.MovieVolume;
			volumeSlider.onValueChanged.AddListener (movieVolumeChange);

			playButton.onClick.AddListener(Play);
			pauseButton.onClick.AddListener(Pause);
			stopButton.onClick.AddListener(Stop);


			backButton.MouseEvent += goBack;
			if(skipButton != null)
				skipButton.MouseEvent += doSkip;


			video.Events.AddListener(playerStateChanged);

			NavigationEventSystem.getInstance ().NavigationCompleteEvent += doNavComplete;

			// Runs after every listener is attached, so events from the load it starts reach
			// playerStateChanged.
			GetConfig();
		}

		/// <summary>
		/// The volume is saved even with no video ready; playerStateChanged applies the saved value
		/// once the player becomes ready.
		/// </summary>
		private void movieVolumeChange(float value){
			settings.MovieVolume = value;
			if (checkVideo ()) {
				mediaPlayer.SetVolume (value);
			}
		}

		/// <summary>
		/// With no ready player, for example after Stop unloaded it, this reloads
		/// config.targetMovie instead, and playback then starts from the ready event.
		/// </summary>
		public void Play() {
			if (checkVideo ()) {
				mediaPlayer.Play ();
				if (config.showControlUI) {
					pauseButton.gameObject.SetActive (true);
					playButton.gameObject.SetActive (false);
				}
			} else {
				LoadVideo (config.targetMovie);
			}
		}

		public void Pause() {

			if (checkVideo ()) {
				mediaPlayer.Pause ();
				if (config.showControlUI) {
					pauseButton.gameObject.SetActive (false);
					playButton.gameObject.SetActive (true);
				}
			}
		}

		/// <summary>
		/// Closing the video after stopping means the next Play reloads it from the start.
		/// </summary>
		public void Stop() {
			if (checkVideo ()) {
				mediaPlayer.Stop ();
				UnloadCurrentVideo ();

				if (config.showControlUI) {
					pauseButton.gameObject.SetActive (false);
					playButton.gameObject.SetActive (true);
				}
			}
		}

		/// <summary>
		/// The event types are checked one by one, not with else, so each matching branch runs on
		/// its own.
		/// </summary>
		void playerStateChanged(MediaPlayer target, MediaPlayerEvent.EventType type, ErrorCode error) {
			if (type == MediaPlayerEvent.EventType.Error) {
				loadScene ("Interface");
				Debug.LogError ("Error playing video:" + error);
			}
			// Either ready event refreshes the seek range in milliseconds (a 90 s clip gives
			// maxValue 90000), reapplies the volume, shows the display and starts playback.
			if (type == MediaPlayerEvent.EventType.ReadyToPlay || type == MediaPlayerEvent.EventType.FirstFrameReady) {
				mediaPlayer = video.Player as BaseMediaPlayer;
				seekBar.minValue = 0;
				seekBar.maxValue = mediaPlayer.GetDurationMs ();
				mediaPlayer.SetVolume (settings.MovieVolume);
				display.color = Color.white;
				Play ();
			}
			if (type == MediaPlayerEvent.EventType.FinishedPlaying) {
				videoDone();
			}

		}

		/// <summary>
		/// The video is closed before its temp file is deleted; each cleanup step has its own try
		/// block so a failure in one does not stop the other.
		/// </summary>
		void OnDestroy(){
			try{
				// The navigation singleton outlives this object, so the handler is removed here.
				NavigationEventSystem.getInstance ().NavigationCompleteEvent -= doNavComplete;
				CancelInvoke ();
				StopAllCoroutines ();
				UnloadCurrentVideo();
			}catch{
			}
			if (lastTempFile != string.Empty) {
				try{
					File.Delete (lastTempFile);
				}catch{
				}
			}
		}

		/// <summary>
		/// The display goes black and the seek bar drops to 0..0, so no old frame or position shows
		/// while the next video loads.
		/// </summary>
		void UnloadCurrentVideo(){
			if (mediaPlayer != null) {
				mediaPlayer.CloseVideo ();
				mediaPlayer = null;
			}

			display.color = Color.black;
			seekBar.minValue = 0;
			seekBar.maxValue = 0;
			seekBar.value = 0;
		}

		bool checkVideo(){
			return mediaPlayer != null;
		}
		/// <summary>
		/// Desktop plays .\Video\path when that file exists and otherwise writes a temp copy;
		/// mobile opens from StreamingAssets, from persistentDataPath when offline storage is set,
		/// or from STREAMING_URL_BASE.
		/// </summary>
		public void LoadVideo(string path) {
			canClick = true;

			UnloadCurrentVideo ();

			if (!UnityEngine.Application.isMobilePlatform) {
				if (!File.Exists (@".\Video\" + path)) {
					FileInfo fi = new FileInfo (@".\Video\" + path);
					string filename = Path.GetFileNameWithoutExtension (path);
					// The resource is looked up by file name without extension, for example
					// "cap1part2" for "cap1part2.mp4".
					TextAsset file = Resources.Load (filename) as TextAsset;
					string folderName = Path.GetTempPath () + ProductConfig.getInstance ().SAVEFILE_FOLDER_NAME + @"\";
					string file_path = folderName + @"temp.mp4";
					if (!Directory.Exists (folderName)) {
						Directory.CreateDirectory (folderName);
					}

					bool done = false;

					int index = 0;
					// When the old temp file cannot be deleted, the loop tries the next name in
					// turn: temp0+.mp4, then temp1+.mp4, and so on until a name is free or
					// deletable.
					while (!done) {
						if (File.Exists (file_path)) {
							try {
								File.Delete (file_path);
								done = true;
							} catch {
								Debug.LogError ("Could not delete old temp....");
								file_path = folderName + @"temp" + index + "+.mp4";
								index++;
								done = false;
							}
						} else {
							done = true;
						}
					}


					File.WriteAllBytes (file_path, file.bytes);
					// Recorded so OnDestroy can delete the copy later.
					lastTempFile = file_path;
					video.OpenVideoFromFile (MediaPlayer.FileLocation.AbsolutePathOrURL, file_path, false);
				} else {
					video.OpenVideoFromFile (MediaPlayer.FileLocation.RelativeToProjectFolder, @".\Video\" + path, false);
				}
			} else if (config.type == MovieConfig.MovieType.STREAMING_ASSETS) {
				video.OpenVideoFromFile (MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder, path, true);
			} else {
				if (settings.OfflineVideoStorage) {
					video.OpenVideoFromFile (MediaPlayer.FileLocation.AbsolutePathOrURL, UnityEngine.Application.persistentDataPath + "/" + path, true);

				} else {
					video.OpenVideoFromFile (MediaPlayer.FileLocation.AbsolutePathOrURL,
						ProductConfig.getInstance ().STREAMING_URL_BASE + "/" + path, true);
				}
			}
		}

		/// <summary>
		/// Left clicks only, and only while canClick holds and the Navigator is not loading;
		/// non-chapter videos load targetScene, chapter videos advance the action list.
		/// </summary>
		private void doSkip(GameObject target, SelbeRio.Events.MouseEventType type){
			if (type == SelbeRio.Events.MouseEventType.LEFT_CLICK && canClick && !SelbeRio.Interface.Navigation.Navigator.getInstance().isLoading) {
				if (config.isNonChapterVideo) {
					SelbeRio.Interface.Navigation.Navigator.getInstance ().LoadLevel (config.targetScene);
				} else {
					canClick = false;
					ActionList.currentChapter.ProccessAction (true);
				}

			}
		}

		/// <summary>
		/// Accepted only when no scene is already queued on the Navigator; chapter videos send a
		/// navigation start event aimed at CAPITOL, and other videos load prevScene.
		/// </summary>
		private void goBack(GameObject target, SelbeRio.Events.MouseEventType type){
			if (type == SelbeRio.Events.MouseEventType.LEFT_CLICK && canClick && SelbeRio.Interface.Navigation.Navigator.getInstance().sceneToLoad == string.Empty) {
				canClick = false;
				if (!config.isNonChapterVideo) {
					NavigationEventSystem.getInstance ().dispatchNavivigationStartEvent (new NavigationEventParams (NavigationEventParams.EventType.START, NavigationEventParams.NavigationTargetType.CAPITOL));
				} else {
					
					loadScene (config.prevScene);
				}
			}


		}

		private void doNavComplete(NavigationEventParams evParam){
			sceneLoadFinished = true;
		}

		/// <summary>
		/// The play and pause buttons are switched to match the player only when a video is ready
		/// and the frame is shown.
		/// </summary>
		public void SetControlUIVisibility(bool state) {
			buttonFrame.gameObject.SetActive(state);
			if (state && checkVideo ()) {
				if (mediaPlayer.IsPlaying ()) {
					playButton.gameObject.SetActive (false);
					pauseButton.gameObject.SetActive (true);
				}
				else {
					playButton.gameObject.SetActive (true);
					pauseButton.gameObject.SetActive (false);
				}
			}
		}

		/// <summary>
		/// Without a config this falls back to the "Interface" scene and stops. Otherwise the back
		/// and skip buttons (skip only when skipable) are shown, or, with showRestartAndContinue
		/// set, they are hidden and restart and continue get listeners.
		/// </summary>
		public void GetConfig() {
			config = MovieConfig.Consume ();
			canClick = true;
			if (config == null) {
				loadScene ("Interface");
				Debug.LogError ("No MovieConfig was found, it was either already consumed, or never created!");
				return;
			}

			LoadVideo (config.targetMovie);



			SetControlUIVisibility (config.showControlUI);
			if (!config.showRestartAndContinue) {
				backButton.gameObject.SetActive (true);
				if (skipButton != null) {
					if (config.skipable)
						skipButton.gameObject.SetActive (true);
					else
						skipButton.gameObject.SetActive (false);
				}
				if (restartButton != null)
					restartButton.gameObject.SetActive (false);
				if (continueButton != null)
					continueButton.gameObject.SetActive (false);
			} else {
				backButton.gameObject.SetActive (false);
				if (skipButton != null)
					skipButton.gameObject.SetActive (false);

				if (continueButton != null)
					continueButton.onClick.AddListener (() => {
						// Same guard as goBack: the first accepted click clears canClick and
						// advances the chapter.
						if (canClick && SelbeRio.Interface.Navigation.Navigator.getInstance().sceneToLoad == string.Empty){
							canClick = false;
							ActionList.currentChapter.ProccessAction (true);
						}
					});
				if (restartButton != null)
					restartButton.onClick.AddListener (() => {
						doRestart ();
					});
			}

			if (config.isNonChapterVideo){
				if (backButton != null){
					// A non-chapter video hides back when it has no previous scene or when going
					// back would reload its own target.
					if (config.prevScene == string.Empty || config.targetScene == config.prevScene){
						backButton.gameObject.SetActive(false);
					}
				}
			}
		}

		/// <summary>
		/// Without prevScene, currentIndex is stepped back by one before ProccessAction(false)
		/// runs; for example, index 5 becomes 4.
		/// </summary>
		void doRestart(){
			if (canClick && SelbeRio.Interface.Navigation.Navigator.getInstance().sceneToLoad == string.Empty) {
				canClick = false;
				if (string.IsNullOrEmpty (config.prevScene)) {
					ActionList.currentChapter.currentIndex--;
					ActionList.currentChapter.ProccessAction (false);
				} else {
					Navigation.Navigator.getInstance ().LoadLevel (config.prevScene);
				}
			}
		}

		void loadScene(string levelName){
			// A null config, as when GetConfig found none, loads the scene directly without the
			// Navigator.
			if (config == null || !config.useLoadingScreen) {
				SceneManager.LoadSceneAsync (levelName);
			} else {
				Navigation.Navigator.getInstance().currentNavParam.targetType = NavigationEventParams.NavigationTargetType.CAPITOL;
				Navigation.Navigator.getInstance().LoadLevel(levelName);
			}
		}

		void Update() {
			if (checkVideo ()) {
				#region skip video
				// Escape or Return skip only when the video is skipable, navigation has completed
				// and canClick still holds.
				if (config.skipable && sceneLoadFinished) {
					if ((Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown (KeyCode.Return)) && canClick) {
						canClick = false;
						videoDone ();
					}
				}
				#endregion

				#region seek bar updating
				// While seeking, the bar value drives the player every frame, and playback is
				// paused first.
				if (!seeking) {
					seekBar.value = mediaPlayer.GetCurrentTimeMs ();
				} else {
					if (mediaPlayer.IsPlaying ()) {
						Pause ();
					}
					mediaPlayer.Seek (seekBar.value);
				}

				// Seeking starts only if the press happens while the seek bar is the EventSystem's
				// selected object.
				if (Input.GetMouseButtonDown (0) && EventSystem.current.currentSelectedGameObject == seekBar.gameObject) {
					Debug.Log ("should start seeking!");
					seeking = true;
				}
				if (Input.GetMouseButtonUp (0) && seeking) {
					Debug.Log ("should stop seeking!");
					seeking = false;
					Play ();
				}
				#endregion
			}
		}
			
		/// <summary>
		/// A chapter advances only when its current action is not a DIALOG or is a
		/// NONE_BLOCKING_OUTRO; otherwise the video ends without navigating. Without a chapter,
		/// targetScene loads.
		/// </summary>
		void videoDone() {
			if (config.isNonChapterVideo) {
				loadScene (config.targetScene);
			}else if(ActionList.currentChapter == null || ActionList.currentChapter.CurrentAction.type != ActionType.DIALOG || ActionList.currentChapter.CurrentAction.subType == ActionSubType.NONE_BLOCKING_OUTRO) {
				//Check if we are in a chapter, and if not, just play the next scene in.
				if (SelbeRio.Interface.InterfacePlayList.ActionList.currentChapter != null)
					SelbeRio.Interface.InterfacePlayList.ActionList.currentChapter.ProccessAction (true);
				else {
					loadScene (config.targetScene);
				}
			}
		}
	}
}
